/*
 * Hands out spline paths (jumps and other moves along a curve). Each path is an object of its own
 * under the manager, made on first use in a level.
 */
using UnityEngine;

public class EWCPathManager : MonoBehaviour
{
	private static EWCPathManager _instance;

	public static EWCPathManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("EWCPathManager").AddComponent<EWCPathManager>();
			}
			return _instance;
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public CubicRNSpline GetNewPath()
	{
		GameObject path = new GameObject("Path");
		path.transform.parent = transform;
		return path.AddComponent<CubicRNSpline>();
	}
}
