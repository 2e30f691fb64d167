/*
 * Keeps the characters of the running level: finds one by its collider, finds a character's foes
 * (heroes and enemies are foes of each other) by distance, and keeps each hero's threat, which
 * enemies use to choose whom to go after.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionControllerManager
{
	private static ActionControllerManager _instance;
	private List<ActionController> _controllers = new List<ActionController>();
	private Dictionary<ActionController, float> _threat = new Dictionary<ActionController, float>();

	public static ActionControllerManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ActionControllerManager();
			}
			return _instance;
		}
	}

	public void Add(ActionController ac)
	{
		if (!_controllers.Contains(ac))
		{
			_controllers.Add(ac);
		}
	}

	public void Remove(ActionController ac)
	{
		// Dropping the threat entry along with the controller means a removed hero leaves no stale
		// threat behind.
		_controllers.Remove(ac);
		_threat.Remove(ac);
	}

	public ActionController GetACByCollider(Collider collider)
	{
		if (collider == null)
		{
			return null;
		}
		ActionController ac = collider.GetComponent<ActionController>();
		// Falls back to the parent one level up, so a collider on a child object still maps to its
		// character; anything deeper gives null.
		if (ac == null && collider.transform.parent != null)
		{
			ac = collider.transform.parent.GetComponent<ActionController>();
		}
		return ac;
	}

	static bool IsFoe(ActionController self, ActionController other)
	{
		// A foe is a different, active, living controller whose IsPlayer differs from self's, so
		// heroes and enemies oppose each other; null entries are skipped.
		return other != null && other != self && other.gameObject.activeInHierarchy && other.IsAlived && other.IsPlayer != self.IsPlayer;
	}

	static float Distance(ActionController a, ActionController b)
	{
		Vector3 offset = b.ThisTransform.position - a.ThisTransform.position;
		// Height is dropped, so an offset of (3, 5, 4) gives a distance of 5, not about 7.07.
		offset.y = 0;
		return offset.magnitude;
	}

	public List<ActionController> GetFoesInRange(ActionController self, float minDistance, float maxDistance)
	{
		List<ActionController> result = new List<ActionController>();
		foreach (ActionController ac in _controllers)
		{
			if (IsFoe(self, ac))
			{
				float distance = Distance(self, ac);
				// Both bounds are inclusive: with a range of 0 to 2, a foe at exactly 2 is kept.
				if (distance >= minDistance && distance <= maxDistance)
				{
					result.Add(ac);
				}
			}
		}
		return result;
	}

	public ActionController GetNearestFoe(ActionController self)
	{
		ActionController nearest = null;
		float best = float.MaxValue;
		foreach (ActionController ac in _controllers)
		{
			// Strict less-than keeps the earliest of equally near foes in list order; with no foe
			// at all the result stays null.
			if (IsFoe(self, ac) && Distance(self, ac) < best)
			{
				best = Distance(self, ac);
				nearest = ac;
			}
		}
		return nearest;
	}

	public void InitThreat(ActionController hero)
	{
		_threat[hero] = 0f;
	}

	public void ClearThreat(ActionController hero)
	{
		_threat.Remove(hero);
	}

	/// <summary>
	/// Stony objects (breakable scenery: crates, jars, chests) are gone with the level.
	/// </summary>
	public void RemoveStonyObjects()
	{
		// The walk runs backward so that RemoveAt never shifts an entry that has not been visited
		// yet.
		for (int i = _controllers.Count - 1; i >= 0; i--)
		{
			ActionController ac = _controllers[i];
			// Controllers whose objects Unity has destroyed compare equal to null and are pruned
			// here.
			if (ac == null)
			{
				_controllers.RemoveAt(i);
			}
			else if (ac.Data != null && ac.Data._eliteType >= (int)EW_ELITE_TYPE.Chest)
			{
				_controllers.RemoveAt(i);
				Object.Destroy(ac.gameObject);
			}
		}
	}
}
