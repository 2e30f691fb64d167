/*
 * Arrows at the screen's edge pointing at enemies out of view in a battle: a pool of arrows made
 * when the level loads, one taken for each enemy that wakes, all given back at the level's end.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIIndicatorManager : MonoBehaviour
{
	private List<GameObject> _pool = new List<GameObject>();
	private Dictionary<Transform, GameObject> _active = new Dictionary<Transform, GameObject>();

	public void InitIndicatorPool(int count)
	{
		while (_pool.Count < count)
		{
			GameObject arrow = new GameObject("Indicator");
			arrow.transform.parent = transform;
			arrow.SetActive(false);
			_pool.Add(arrow);
		}
	}

	public void ActiveEnemyIndicator(Transform enemy)
	{
		if (_pool.Count > 0 && !_active.ContainsKey(enemy))
		{
			GameObject arrow = _pool[_pool.Count - 1];
			_pool.RemoveAt(_pool.Count - 1);
			arrow.SetActive(true);
			_active[enemy] = arrow;
		}
	}

	public void Cleanup()
	{
		foreach (GameObject arrow in _active.Values)
		{
			arrow.SetActive(false);
			_pool.Add(arrow);
		}
		_active.Clear();
	}
}
