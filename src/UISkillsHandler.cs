/*
 * The skills screen ("Skills"): the class's skills in a list, the three equipped slots (filled by
 * dragging a learned active skill onto them), and the selected skill's rank and next-rank price.
 * A skill ranks up when the hero's level reaches the next rank's unlock level, the skill it needs
 * has the rank it needs, and the coins and gems are there: a confirmation box, then the game server
 * takes the price and keeps the rank. New skills (unranked but learnable now)
 * are counted for the town's badge.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISkillsHandler : MonoBehaviour
{
	public UIGrid _skillGrid;
	public GameObject _skillCellPrefab;
	public UISkillCell[] _usedSkillCells;
	public UIDraggablePanel _skillListPanel;
	public UILabel _skillName;
	public UILabel _skillRank;
	public UILabel _upgradeCost;
	public UIButtonMessage _upgradeButton;
	public UIButtonMessage _backButton;

	SkillData _selectedSkill;
	List<GameObject> _cells = new List<GameObject>();

	void Awake()
	{
		_upgradeButton.target = gameObject;
		_upgradeButton.functionName = "OnClickUpgrade";
		_backButton.target = gameObject;
		_backButton.functionName = "OnClickBackToTown";
	}

	void OnInitialize()
	{
		foreach (GameObject cell in _cells)
		{
			NGUITools.Destroy(cell);
		}
		_cells.Clear();
		List<SkillData> skills = DataManager.Instance.GetAllSkill();
		foreach (SkillData skill in skills)
		{
			GameObject cell = NGUITools.AddChild(_skillGrid.gameObject, _skillCellPrefab, true);
			cell.name = "Skill_" + skill._skillId;
			cell.GetComponent<UISkillCell>().Skill = DataManager.Instance.GetSkillData(skill._enemyId, skill._skillId, true, true);
			_cells.Add(cell);
		}
		_skillGrid.Reposition();

		List<string> usedSkill = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._usedSkill;
		for (int i = 0; i < _usedSkillCells.Length; i++)
		{
			string id = i < usedSkill.Count ? usedSkill[i] : string.Empty;
			SetSkill(id == string.Empty ? null : DataManager.Instance.GetSkillData(PlayerInfoManager.Singleton.AccountProfile._curRole, id, true), i);
		}
		SelectSkill(skills.Count > 0 ? skills[0] : null);
	}

	public void SetSkill(SkillData skill, int slotIndex)
	{
		_usedSkillCells[slotIndex].Skill = skill;
	}

	public void EnableDragSkillList(bool enable)
	{
		_skillListPanel.enabled = enable;
	}

	public void SelectSkill(SkillData skill)
	{
		_selectedSkill = skill;
		DisplaySkillInfo();
	}

	// Also sent by GameManager when the currencies change.
	void DisplaySkillInfo()
	{
		if (_selectedSkill == null)
		{
			_skillName.text = _skillRank.text = _upgradeCost.text = string.Empty;
			return;
		}
		SkillUpgradeData upgradeData = DataManager.Instance.GetSkillUpgradeData(_selectedSkill._enemyId, _selectedSkill._skillId);
		int level = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetSkillLevel(_selectedSkill._skillId);
		_skillName.text = Localization.instance.Get(_selectedSkill._nameIds);
		_skillRank.text = string.Format(Localization.instance.Get("IDS_SKILL_RANK"), level, upgradeData._upgradeDataList.Count - 1);
		UpgradeData next = GetNextRank(_selectedSkill);
		_upgradeCost.text = next == null ? string.Empty : next._costHc > 0 ? next._costHc.ToString() : next._costSc.ToString();
		foreach (GameObject cell in _cells)
		{
			cell.GetComponent<UISkillCell>().Refresh();
		}
	}

	// The row of the next rank, or null at the top rank.
	static UpgradeData GetNextRank(SkillData skill)
	{
		SkillUpgradeData upgradeData = DataManager.Instance.GetSkillUpgradeData(skill._enemyId, skill._skillId);
		int level = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetSkillLevel(skill._skillId);
		if (upgradeData == null || level + 1 >= upgradeData._upgradeDataList.Count)
		{
			return null;
		}
		return upgradeData._upgradeDataList[level + 1];
	}

	// The hero's level and the needed skill allow the next rank.
	static bool IsUnlocked(UpgradeData next)
	{
		PlayerProfile profile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;
		return profile.CurrentLevel >= next._unlockLevel
			&& (next._preSkillId == string.Empty || profile.GetSkillLevel(next._preSkillId) >= next._preSkillLevel);
	}

	public static int GetNewSkillCount()
	{
		if (DataManager.Instance == null || PlayerInfoManager.Singleton == null)
		{
			return 0;
		}
		int count = 0;
		foreach (SkillData skill in DataManager.Instance.GetAllSkill())
		{
			UpgradeData next = GetNextRank(skill);
			if (next != null && PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetSkillLevel(skill._skillId) == 0 && IsUnlocked(next))
			{
				count++;
			}
		}
		return count;
	}

	void OnClickUpgrade()
	{
		UpgradeData next = _selectedSkill != null ? GetNextRank(_selectedSkill) : null;
		if (next == null || !IsUnlocked(next))
		{
			UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_SKILL_LOCKED"), string.Empty, MB_TYPE.MB_OK);
			return;
		}
		Cost cost = new Cost();
		cost._hardCurrency = next._costHc;
		cost._softCurrency = next._costSc;
		if (cost._hardCurrency > PlayerInfoManager.Singleton.AccountProfile.HardCurrency
			|| cost._softCurrency > PlayerInfoManager.Singleton.AccountProfile.SoftCurrency)
		{
			GameManager.Instance.ShowNotEnoughPopup(cost);
			return;
		}
		UIManager.Instance.OpenUI("SkillPurchaseConfirm");
		UISkillPurchaseConfirm confirm = UIManager.Instance.GetUI("SkillPurchaseConfirm").GetComponent<UISkillPurchaseConfirm>();
		confirm.SetSkillData(_selectedSkill, DoUpgrade, false, cost._hardCurrency == 0 && cost._softCurrency == 0);
	}

	// The game server takes the price and keeps the rank (<role>_skill); its reply's currencies replace ours.
	void DoUpgrade()
	{
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht["messageType"] = "skill";
		ht["op_type"] = "upgrade_skill";
		ht["skill_id"] = _selectedSkill._skillId;
		Utils.CustomGameServerMessage(Zenmetor.Utils.EW3Json.jsonEncode(ht), GameManager.Instance.CGSID, OnUpgradeResponse);
	}

	void OnUpgradeResponse(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
	{
		if (cgsmm.response.status != zenmetor.Telbeto.GluonResponseStatus.SUCCESS)
		{
			UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(Utils.GetCGSErrorCode(cgsmm.response.payload));
			return;
		}
		GameManager.Instance.ParseCommonReward((System.Collections.Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString()));
		PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.UpgradeSkill(_selectedSkill._skillId);
		PlayerInfoManager.Singleton.SaveGameData();
		DisplaySkillInfo();
	}

	void OnClickBackToTown()
	{
		UIManager.Instance.CloseUI("Skills");
		UIManager.Instance.OpenUI("TownHome");
	}
}
