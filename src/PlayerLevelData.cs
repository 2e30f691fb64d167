/*
 * Holds per-level player stats. Each PlayerLevelData row keeps separate hp, attack, defense and
 * crit values for mage, warrior and monk, and PlayerLevelDataList stores the rows as a
 * ScriptableObject asset. PLevelData has one set of these stat fields with no class prefix.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml.Serialization;

[System.Serializable]
public class PlayerLevelData
{
    /// <summary>
    /// These initializers give the values a newly created row starts with.
    /// </summary>
    public int _level = 1;
    public int _xp = 100;
    public int _reviveHc = 3;
    public int _mage_hp = 100;
    public int _mage_attack;
    public int _mage_defense;
    public float _mage_crit_damage;
    public float _mage_crit_rate;
    public int _warrior_hp = 100;
    public int _warrior_attack;
    public int _warrior_defense;
    public float _warrior_crit_damage;
    public float _warrior_crit_rate;
    public int _monk_hp = 100;
    public int _monk_attack;
    public int _monk_defense;
    public float _monk_crit_damage;
    public float _monk_crit_rate;

    public float _pvpMinDamage = 0.30f;
}

public class PLevelData
{
    public int _level;
    public int _xp;
    public int _reviveHc;
    public int _hp;
    public int _attack;
    public int _defense;
    public float _crit_damage;
    public float _crit_rate;
    public float _pvpMinDamage;
}

public class PlayerLevelDataList : ScriptableObject
{
    public List<PlayerLevelData> _dataList = new List<PlayerLevelData>();
}
