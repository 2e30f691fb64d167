/*
 * One skill of a hero class (or enemy), by owner id and skill id: its icon, whether it is
 * passive, and the level a player has it at, whose row of the upgrade table (SkillUpgradeData)
 * gives its current values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SkillData
{
	public string _skillId;
	public string _enemyId;
	public string _nameIds;
	public string _iconPath1;
	public bool _isPassive;

	[System.NonSerialized]
	List<UpgradeData> _upgradeDataList;
	int _curLevel;

	public int CurLevel
	{
		get { return _curLevel; }
		set { _curLevel = value; }
	}

	// The table row of the current level (the last row past the top).
	public UpgradeData CurrentLevelData
	{
		get
		{
			if (_upgradeDataList == null || _upgradeDataList.Count == 0)
			{
				return null;
			}
			return _upgradeDataList[Mathf.Clamp(_curLevel, 0, _upgradeDataList.Count - 1)];
		}
	}

	public void InitSkillUpgradeData()
	{
		SkillUpgradeData upgradeData = DataManager.Instance.GetSkillUpgradeData(_enemyId, _skillId);
		_upgradeDataList = upgradeData != null ? upgradeData._upgradeDataList : new List<UpgradeData>();
	}
}
