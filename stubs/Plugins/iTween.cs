// Stands in for the iTween animation library: MoveTo and RotateTo put the object at the end of the move at once.
using UnityEngine;

public class iTween
{
	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		target.transform.position = position;
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		target.transform.eulerAngles = rotation;
	}
}
