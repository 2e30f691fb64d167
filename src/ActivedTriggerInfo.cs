/*
 * Counts how many enemies from one spawn trigger are still alive.
 */
using UnityEngine;

[System.Serializable]
public class ActivedTriggerInfo
{
	public BornPoint _trigger;
	public int _alived;
	public void OnEnemyDie(int index)
	{
		// The range is half-open: with start 3 and end 6, only deaths at indices 3, 4 and 5 lower
		// the count.
		if(index >= _trigger.StartEnemyIndex && index < _trigger.EndEnemyIndex)
		{
			_alived --;
		}
	}
};
