/*
 * The way an ambient creature runs: straight lines through its child points, in order. A position
 * on it is t from 0 (first point) to 1 (last point); speed along it is even, scaled by speedScale.
 */
using UnityEngine;

public class RALNOFENCreeperPath : MonoBehaviour
{
	public float speedScale = 1f;
	public Vector3 startRotation;

	public float GetPathDistance(float t)
	{
		float length = 0f;
		for (int i = 1; i < transform.childCount; i++)
		{
			length += Vector3.Distance(transform.GetChild(i - 1).position, transform.GetChild(i).position);
		}
		return length;
	}

	public float GetPathSpeed(float t)
	{
		return 1f;
	}

	public void PutOnPath(Transform tr, float t)
	{
		int count = transform.childCount;
		if (count == 0)
		{
			tr.position = transform.position;
			return;
		}
		float left = Mathf.Clamp01(t) * GetPathDistance(t);
		for (int i = 1; i < count; i++)
		{
			Vector3 a = transform.GetChild(i - 1).position;
			Vector3 b = transform.GetChild(i).position;
			float segment = Vector3.Distance(a, b);
			if (left <= segment && segment > 0f)
			{
				tr.position = Vector3.Lerp(a, b, left / segment);
				tr.rotation = Quaternion.LookRotation(b - a);
				return;
			}
			left -= segment;
		}
		tr.position = transform.GetChild(count - 1).position;
	}
}
