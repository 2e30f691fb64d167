/*
 * Stores skill tables and per-enemy skill upgrade tables as Unity ScriptableObject assets.
 * SkillUpgradeDataList holds SkillUpgradeData entries keyed by enemy id and skill id, and each of
 * those keeps an ordered list of UpgradeData entries with costs, timings, damage values, unlock
 * requirements and description keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDataList : ScriptableObject {
	public List<SkillData> _dataList = new List<SkillData>();
	
}











/// <summary>
/// Serializable so Unity saves these entries inside the asset's lists.
/// </summary>
[System.Serializable]
public class UpgradeData
{
	public float			_cost;
	public float			_coolDownTime;
	public int			_bulletEquotient;
	public float			_dotDamageTime;
	public int 			_effect;
	public float			_godTime;
	public float			_attackEffectTime;
	public float			_chargeTime;
	public float			_skillTime;
	public int			_specialAttackType;
	public float			_speed;
	public float			_att1;
	public float 		_att2;
	public float 		_elemPoint;
	public EW_DAMAGE_TYPE	_elemPointType;
	public float		_elemDamageScale;
	/// <summary>
	/// Starts at 1 instead of 0, as do range and attack number, so a new entry is not zeroed.
	/// </summary>
	public float 		_damageScale = 1f;
	public float 		_attackRange = 1f;
	public int		 	_attackNumber = 1;
	public EW_PASSIVE_SKILL_TYPE _passiveType;
	public int			_costSc;					// 스킬 강화 할때 비용
	public int			_costHc;
	public int			_unlockLevel;
	public int			_preSkillLevel;
	/// <summary>
	/// Empty rather than null by default, like the other strings here.
	/// </summary>
	public string  		_preSkillId = string.Empty;
	public string  		_descIDS = string.Empty;
	public float param1;  
	public string  		descForParam1 = string.Empty;
	public float param2;
	public string  		descForParam2 = string.Empty;
	
}

[System.Serializable]
public class SkillUpgradeData
{
	public string	_enemyId;
	public string	_skillId;
	public List<UpgradeData> 	_upgradeDataList = new List<UpgradeData>();
}

public class SkillUpgradeDataList : ScriptableObject
{
	public List<SkillUpgradeData> _dataList = new List<SkillUpgradeData>();
}
