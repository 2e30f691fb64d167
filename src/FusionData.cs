/*
 * One fusion step of an equipment item, keyed by item level, rarity, evolution stage and fusion
 * level: the XP the step needs, the coins per XP it costs, the XP the item gives when fed to
 * another, and the stat bonus it adds (crit damage apart).
 */
using UnityEngine;

[System.Serializable]
public class FusionData
{
	public int _level;
	public int _rareLevel;
	public int _evolutionLevel;
	public int _fusionLevel;
	public int _needXp;
	public float _needSc;
	public int _outputXp;
	public float _outputEffect;
	public float _crit_damage;

	public string GetKey()
	{
		return GetEvolutionKey() + "_" + _fusionLevel.ToString();
	}

	public string GetEvolutionKey()
	{
		return _level.ToString() + "_" + _rareLevel.ToString() + "_" + _evolutionLevel.ToString();
	}
}
