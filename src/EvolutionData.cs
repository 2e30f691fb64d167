/*
 * One evolution stage of equipment, keyed by item level, rarity and the stage reached: the
 * materials and coins it takes, the stat bonus it adds, and the prices of the rune socket at this
 * stage (drilling it, socketing a rune, taking the rune out).
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EvolutionUpgradeNeed
{
	public string _itemId;
	public int _count;
}

[System.Serializable]
public class EvolutionData
{
	public int _level;
	public int _rareLevel;
	public int _evolutionLevel;
	public List<EvolutionUpgradeNeed> _needList = new List<EvolutionUpgradeNeed>();
	public int _costSc;
	public float _outputEffect;
	public float _crit_damage;
	public string _drillItemId = string.Empty;
	public int _drillItemCount;
	public int _drillHc;
	public float _socketingSc;
	public int _removeHc;

	public string GetKey()
	{
		return _level.ToString() + "_" + _rareLevel.ToString() + "_" + _evolutionLevel.ToString();
	}
}

public class EvolutionDataList : ScriptableObject
{
	public List<EvolutionData> _dataList = new List<EvolutionData>();

	public EvolutionData FindMatch(int level, int rareLevel, int evolutionLevel)
	{
		foreach (EvolutionData data in _dataList)
		{
			if (data._level == level && data._rareLevel == rareLevel && data._evolutionLevel == evolutionLevel)
			{
				return data;
			}
		}
		return null;
	}
}
