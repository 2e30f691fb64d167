/*
 * For each trigger, picks one index into its Configs by weighted chance and stores it, and can
 * write those indices to a text string or read them back. The chosen group configs are then looked
 * up per trigger name and cached. Randomize or ParseGroupIDString must run before the mapping is
 * requested.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelEnemyConfig 
{	
	public TriggerEnemyConfigMapping[] triggerEnemyConfigMapping;
	
	private class Logger : LoggerSingleton<Logger>
	{
		public Logger()
		{
			SetLoggerName("LevelEnemyConfig");
		}
	}

	List<KeyValuePair<string, EnemyGroupConfig[]>> _mapping = null;
	/// <summary>
	/// Holds one selected index into Configs for each entry of triggerEnemyConfigMapping, in the
	/// same order, and stays null until Randomize or ParseGroupIDString runs.
	/// </summary>
	int[] _selectedConfigIndice = null;

	public void Randomize()
	{
		// Random initialization
		System.Random rng = new System.Random();

		_selectedConfigIndice = new int[triggerEnemyConfigMapping.Length];

		for (int i = 0; i < _selectedConfigIndice.Length; ++i)
		{
			// Get all possibilities together
			int totalPossibility = 0;
			foreach (var enemyConfig in triggerEnemyConfigMapping[i].Configs)
			{
				totalPossibility += enemyConfig.Possibility;
			}
            
			// Randomizing
			int n = rng.Next(0, totalPossibility);

			// Find out which group is selected
			int accumulatePossibility = 0;
			int selectedIndex = 0;
			foreach (var enemyConfig in triggerEnemyConfigMapping[i].Configs)
			{
				// Each config covers the range from accumulated up to accumulated plus
				// Possibility; with Possibility 3 and 5 (total 8), n = 4 skips the first config
				// and selects index 1.
				if (n < enemyConfig.Possibility + accumulatePossibility)
				{
					// This configuration is in the possibility range
					break;
				}
				else
				{
					// Otherwise move past this possibility
					accumulatePossibility += enemyConfig.Possibility;
					selectedIndex += 1;
				}
			}

			// store the selected index
			_selectedConfigIndice[i] = selectedIndex;
		}
	}

	// string format: selectedConfigIndex;selectedConfigIndex;...#
	public string GetSelectedGroupIDs()
	{
		string ret = string.Empty;
		foreach (int selectedConfigIndex in _selectedConfigIndice)
		{
			ret += (';' + selectedConfigIndex.ToString());
		}
		ret += '#';
		// Drops the leading separator, so indices 1 and 0 build ";1;0#" and return "1;0#".
		return ret.Substring(1);
	}

	public void ParseGroupIDString(string idString)
	{
		string[] tokens = idString.Split('#');
		string[] groupIDTokens = tokens[0].Split(';');

		_selectedConfigIndice = new int[triggerEnemyConfigMapping.Length];
		for (int i = 0; i < _selectedConfigIndice.Length; ++i)
		{
			// Reads one token per trigger, so the string needs at least that many numbers; extra
			// tokens are ignored.
			_selectedConfigIndice[i] = int.Parse(groupIDTokens[i]);
		}
	}

	public List<KeyValuePair<string, EnemyGroupConfig[]>> GetTriggerToEnemyConfigMapping()
	{
		// Built once from the current indices and reused, so a later Randomize or parse shows here
		// only after Clear.
		if (_mapping == null)
		{
			_mapping = new List<KeyValuePair<string, EnemyGroupConfig[]>>();
			for (int i = 0; i < triggerEnemyConfigMapping.Length; ++i)
			{
				// Get chosen group configs for each trigger
				KeyValuePair<string, EnemyGroupConfig[]> entry = new KeyValuePair<string, EnemyGroupConfig[]>(
					triggerEnemyConfigMapping[i].TriggerName,
					triggerEnemyConfigMapping[i].Configs[_selectedConfigIndice[i]].GroupConfigs
				);
				_mapping.Add(entry);
			}
		}
		return _mapping;
	}

	public void Clear()
	{
		_selectedConfigIndice = null;
		if (_mapping != null)
		{
			_mapping.Clear();
			_mapping = null;
		}
	}
}
