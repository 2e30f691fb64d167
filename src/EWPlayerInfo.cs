/*
 * Keeps one player's three class profiles and derives the combat stats of the selected one.
 * UpdateTableInfo or SetProperty refresh the profiles; UpdateData then sums equipment, rune and
 * item-set attributes into tmpAttributes, and GetTotalAttributes adds level base stats and passive
 * skills into _totalAttributes. Those totals are copied into the per-type attack and defence
 * arrays, the scalar stat fields and a text list for display. Profiles round-trip as JSON keyed by
 * slot index. Equipment ids, skill levels, equipment attributes and matchmaking values travel as
 * '/'-separated strings, where "0" or an empty string leaves the current value unchanged.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using zenmetor.Telbeto;

[System.Serializable]
public class EWPlayerInfo
{
	/// <summary>
	/// Length of every attribute array, so that each EW_HIT_PARAMS value up to and including
	/// PVPPOWER can be used directly as an index.
	/// </summary>
	public const int ATT_SIZE = (int)EW_HIT_PARAMS.PVPPOWER + 1;
	
	public string _version = "0.0.0";

	public string _id;
	string _nickname;
	public string Nickname
	{
		get { return _nickname; }
		set { _nickname = value; }
	}
	/// <summary>
	/// Nicknames longer than 16 characters are replaced by the localized IDS_NO_NAME text; names of
	/// 16 characters or fewer are returned unchanged.
	/// </summary>
	public string DisplayNickname
	{
		get
		{
			if(_nickname.Length > 16)
				return Localization.instance.Get("IDS_NO_NAME");
			return _nickname;
		}
	}
	/// <summary>
	/// Matchmaking values that round-trip through GetMultiPlayerParams and SetMultiPlayerParams as
	/// "mmr/ap".
	/// </summary>
	public int _mmr;
	public int _ap;
	/// <summary>
	/// Number of equipped ids whose item data has a positive _pvpPower, recounted by
	/// CopyEWPlayerInfo and SetAllEquipmentIds.
	/// </summary>
	public int _pvpEquipmentCount = 0;
	public string _guildName = string.Empty;
	
	public string _saveVersion = string.Empty;
	public int _class;
	public int _lastLoginTime;
	public int _level;
	public float _hp;
	public float _critical_strike_change;
	public float _critical_strike_damage;          //暴击伤害
	public float _exp_add;
	public float _sc_add;
	public float _item_find;
	public float _reduce_energy;
	public float _gScore;
	public float _gScoreMax;
	
	[System.Serializable]
	public class EquipmentIdx
	{
		public string _id;
		public int _evolutionLevel;
	}
	/// <summary>
	/// Lightweight list of equipped items (id plus evolution level), rebuilt from the inventory by
	/// UpdateEquipedIds or parsed by SetAllEquipmentIds.
	/// </summary>
	public List <EquipmentIdx>_equipIds = new List <EquipmentIdx>();
	public Dictionary <string, int> _skillState = new Dictionary <string, int>();
	/// <summary>
	/// Five entries indexed by This_ATTACK_TYPE, filled from _totalAttributes in UpdateData;
	/// _defence below is indexed by This_DEFENCE_TYPE in the same way.
	/// </summary>
	public float[] _attack = new float[5];
	public float[] _defence = new float[5];
	/// <summary>
	/// Stays 1 until UpdateData copies physical damage and physical resist into these two values.
	/// </summary>
	public float _attackValue = 1.0f;
	public float _defenseValue = 1.0f;
	
	public bool _haveSpawned = false;
	public bool _haveDonwloadedData = false;
	/// <summary>
	/// _selectedClass must be 0, 1 or 2, because the profile table always has three slots.
	/// </summary>
	public PlayerProfile CurPlayerProfile
	{
		get
		{
			return _tablePlayerProfile[_selectedClass];
		}
	}
	public int _otherSelectedClass = 0;
	public int _selectedClass = 0;
	/// <summary>
	/// Display lines rebuilt on every UpdateData, one per positive attribute.
	/// </summary>
	public List< string > _playerInformations = new List< string >();
	public PlayerProfile [] _tablePlayerProfile = new PlayerProfile[3];
	
	/// <summary>
	/// _totalAttributes holds equipment plus level plus passive skills; tmpAttributes holds the
	/// equipment-only sum that GetTotalAttributes starts from.
	/// </summary>
	public float[] _totalAttributes = new float[ATT_SIZE];
	public float [] tmpAttributes = new float[ATT_SIZE];
	
	/// <summary>
	/// Creates all three profiles up front with _class equal to the slot index, so that later
	/// lookups by class number hit the matching profile.
	/// </summary>
	public EWPlayerInfo()
	{
		_haveDonwloadedData = false;
		_haveSpawned = false;
		for(int i = 0; i < 3; i++){
			_tablePlayerProfile[i] = new PlayerProfile();
			_tablePlayerProfile[i]._class = i;
		}
	}
	
	/// <summary>
	/// Copies the account's profile for each slot into the same slot here, index for index.
	/// </summary>
	void UpdateAllTableData()
	{
		AccountProfile accountProfile = PlayerInfoManager.Singleton.AccountProfile;
		for(int i = 0; i < 3; i ++){
			accountProfile._playerProfiles[i].UpdateTableDataTo(_tablePlayerProfile[i]);
		}
	}
	
	/// <summary>
	/// When GluonManager.Instance is null, the id, nickname and class keep their old values, but
	/// the profile table is still refreshed and stats are recomputed for the old class.
	/// </summary>
	public void UpdateTableInfo()
	{
		if(GluonManager.Instance!= null)
		{
			_id = GluonManager.Instance.AccountName;
			Nickname = Gluon.Instance.playerInfo.nickName;
			_class = PlayerInfoManager.Singleton.AccountProfile._curRole;
		}
		UpdateAllTableData();
		UpdateCurrentClassData();
	}
	
	/// <summary>
	/// Selects the profile of the current _class and recomputes every derived stat from it.
	/// </summary>
	public void UpdateCurrentClassData()
	{
		_selectedClass = _class;
		UpdateSelectClassData();
	}
	public void UpdateSelectClassData()
	{
		UpdateData(_tablePlayerProfile[_selectedClass]);
	}
	
	public void UpdateTotalAttributes()
	{
		GetTotalAttributes(this, _totalAttributes);
	}
	
	/// <summary>
	/// Requires tmpAttributes to be filled first, by HandleEquipmentData or SetEquipmentAttribute,
	/// because the totals start as a copy of it. Level base stats are added next, and passives
	/// apply to that sum. For example, 100 equipment damage plus 50 from the level gives 150; a
	/// DAMAGE passive with _att1 0.2 raises it to 180, and a second passive with _att1 0.1 raises
	/// it to 198. Percentage passives therefore compound, so their order does not change the
	/// result. Critical damage passives add _att1 as a flat amount.
	/// </summary>
	public static void GetTotalAttributes(EWPlayerInfo playerInfo, float[] dataAttributes)
	{
		for(int i=0; i<ATT_SIZE; i++)
		{
			dataAttributes[i] = playerInfo.tmpAttributes[i];
		}
		PLevelData pLevelData = DataManager.Instance.GetCurrentClassLevelData(playerInfo._level, playerInfo._class);
	
		
		dataAttributes[(int)EW_HIT_PARAMS.HITPOINT]					+= pLevelData._hp;
		dataAttributes[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE]			+= pLevelData._attack;
		dataAttributes[(int)EW_HIT_PARAMS.PHYSICAL_RESIST]			+= pLevelData._defense;
		dataAttributes[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE] 	+= pLevelData._crit_rate;
		dataAttributes[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE] 	+= pLevelData._crit_damage;
		
		foreach(string name in playerInfo._skillState.Keys)
		{
			SkillData skillData = DataManager.Instance.GetSkillData( playerInfo._class, name, false );
			skillData.CurLevel = playerInfo._skillState[name];
			if(skillData._isPassive)
			{
				if(skillData.CurrentLevelData._passiveType == EW_PASSIVE_SKILL_TYPE.DAMAGE)
				{
					dataAttributes[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE] += dataAttributes[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE]*skillData.CurrentLevelData._att1;
				}
				else if(skillData.CurrentLevelData._passiveType == EW_PASSIVE_SKILL_TYPE.ARMOR)
				{
					dataAttributes[(int)EW_HIT_PARAMS.PHYSICAL_RESIST] += dataAttributes[(int)EW_HIT_PARAMS.PHYSICAL_RESIST]*skillData.CurrentLevelData._att1;
				}
				else if(skillData.CurrentLevelData._passiveType == EW_PASSIVE_SKILL_TYPE.CRITICLE_DAMAGE_PERCENTS)
				{
					dataAttributes[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE] += skillData.CurrentLevelData._att1;
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Recomputes the totals into the player's own _totalAttributes, then returns the nickname, a
	/// level line, one line per positive attribute and a gear score line truncated to a whole
	/// number.
	/// </summary>
	public static List <string > GetPlayerInformationForPVP (EWPlayerInfo playerInfo)
	{
		GetTotalAttributes(playerInfo, playerInfo._totalAttributes);
		List <string > allInfos = new List<string>();
		
		allInfos.Add(playerInfo.Nickname);
		string level = Localization.instance.Get("IDS_LEVEL_TITLE") + "[ffffff]" + playerInfo._level.ToString()+ "[-]";
		allInfos.Add(level);
		AddEquipmentAttributeToList(playerInfo._totalAttributes, allInfos);
		string gearScore = "GS:[ffffff]" + ((int)playerInfo._totalAttributes[(int)EW_HIT_PARAMS.GEARSCORE]).ToString()+ "[-]";
		allInfos.Add(gearScore);
		return allInfos;
	}
	
	/// <summary>
	/// Order matters: the equipment ids and skill levels are taken first, HandleEquipmentData
	/// overwrites tmpAttributes, and only then are the totals built from it. The list is cleared
	/// before refilling so lines do not pile up across calls.
	/// </summary>
	void UpdateData (PlayerProfile profile)
	{
		_level = profile.CurrentLevel;
		_class = profile._class;
		
		UpdateEquipedIds(_equipIds, profile._equipedInventory);
		PlayerProfile.CopyDictionary(profile._skillState, _skillState);
		
		HandleEquipmentData(profile._equipedInventory, tmpAttributes);
		GetTotalAttributes(this, _totalAttributes);
		
		_attack[(int)This_ATTACK_TYPE.NORMAL]		= _totalAttributes[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE];
		_attack[(int)This_ATTACK_TYPE.COLD]			= _totalAttributes[(int)EW_HIT_PARAMS.ICE_DAMAGE];
		_attack[(int)This_ATTACK_TYPE.THUNDER]	 	= _totalAttributes[(int)EW_HIT_PARAMS.THUNDER_DAMAGE];
		_attack[(int)This_ATTACK_TYPE.FIRE]				= _totalAttributes[(int)EW_HIT_PARAMS.FIRE_DAMAGE];
		_attack[(int)This_ATTACK_TYPE.POISON]			= _totalAttributes[(int)EW_HIT_PARAMS.POISON_DAMAGE];


		_defence[(int)This_DEFENCE_TYPE.PASSIVE]		= _totalAttributes[(int)EW_HIT_PARAMS.PHYSICAL_RESIST];
		_defence[(int)This_DEFENCE_TYPE.COLD]			= _totalAttributes[(int)EW_HIT_PARAMS.ICE_RESIST];
		_defence[(int)This_DEFENCE_TYPE.THUNDER]		= _totalAttributes[(int)EW_HIT_PARAMS.THUNDER_RESIST];
		_defence[(int)This_DEFENCE_TYPE.FIRE]			= _totalAttributes[(int)EW_HIT_PARAMS.FIRE_RESIST];
		_defence[(int)This_DEFENCE_TYPE.POISON]		= _totalAttributes[(int)EW_HIT_PARAMS.POISON_RESIST];
		
		
		_hp = _totalAttributes[(int)EW_HIT_PARAMS.HITPOINT];
		_critical_strike_change = _totalAttributes[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE];
		_critical_strike_damage = _totalAttributes[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE];
		
		_exp_add = _totalAttributes[(int)EW_HIT_PARAMS.EXP_ADD];
		_sc_add = _totalAttributes[(int)EW_HIT_PARAMS.SC_ADD];
		_item_find = _totalAttributes[(int)EW_HIT_PARAMS.ITEM_FIND];
		_reduce_energy = _totalAttributes[(int)EW_HIT_PARAMS.REDUCE_ENERGY];
		_gScore = _totalAttributes[(int)EW_HIT_PARAMS.GEARSCORE];
		_gScoreMax = _totalAttributes[(int)EW_HIT_PARAMS.GEARSCORE_MAX];
		
		_attackValue = _totalAttributes[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE];
		_defenseValue = _totalAttributes[(int)EW_HIT_PARAMS.PHYSICAL_RESIST];
		
		_playerInformations.Clear();
		AddEquipmentAttributeToList (_totalAttributes, _playerInformations);
	}
	
	/// <summary>
	/// Sums GetScore of the role's equipped items only, so unlike the GEARSCORE attribute it leaves
	/// out item-set bonus score; role must be 0 to 2.
	/// </summary>
	public int GetGearScore(int role)
	{
		int gs = 0;
		PlayerProfile playerProfile = _tablePlayerProfile[role];
		foreach(ItemInventory item in playerProfile._equipedInventory._inventory)
		{
			gs += item.GetScore();
		}
		return gs;
	}
	
	/// <summary>
	/// Clears the target list and rebuilds it in inventory order, calling ForceUpdateItemData on
	/// each item before its id and evolution level are read.
	/// </summary>
	public static void UpdateEquipedIds(List <EquipmentIdx>_equipIds, PlayerInventory _inventory)
	{
		_equipIds.Clear();
		for(int i = 0; i < _inventory._inventory.Count; i ++)
		{
			ItemInventory item = _inventory._inventory[i];
			item.ForceUpdateItemData();
			EquipmentIdx tmpIdx = new EquipmentIdx();
			tmpIdx._id = item._itemDataId;
			tmpIdx._evolutionLevel = item._evolutionLevel;
			_equipIds.Add(tmpIdx);
		}
	}
	
	/// <summary>
	/// Only positive values produce a line; zero and negative attributes are skipped.
	/// </summary>
	public static void AddAttributeDescrption(List<string> description, EW_HIT_PARAMS hitParames, float hitValues)
	{
		if(hitValues > 0)
		{
			description.Add(ItemInventory.GetAttributeTextWithTitle(hitParames, hitValues));
		}
	}
	
	/// <summary>
	/// Lines come out in this fixed order, and PvP power is appended last, formatted as a percent
	/// with one decimal.
	/// </summary>
	public static void AddEquipmentAttributeToList(float []totalAttributes, List<string> list)
	{
		AddAttributeDescrption(list, EW_HIT_PARAMS.HITPOINT, totalAttributes[(int)EW_HIT_PARAMS.HITPOINT]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.PHYSICAL_DAMAGE, totalAttributes[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.ICE_DAMAGE, totalAttributes[(int)EW_HIT_PARAMS.ICE_DAMAGE]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.THUNDER_DAMAGE, totalAttributes[(int)EW_HIT_PARAMS.THUNDER_DAMAGE]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.FIRE_DAMAGE, totalAttributes[(int)EW_HIT_PARAMS.FIRE_DAMAGE]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.POISON_DAMAGE, totalAttributes[(int)EW_HIT_PARAMS.POISON_DAMAGE]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.PHYSICAL_RESIST, totalAttributes[(int)EW_HIT_PARAMS.PHYSICAL_RESIST]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.ICE_RESIST, totalAttributes[(int)EW_HIT_PARAMS.ICE_RESIST]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.THUNDER_RESIST, totalAttributes[(int)EW_HIT_PARAMS.THUNDER_RESIST]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.FIRE_RESIST, totalAttributes[(int)EW_HIT_PARAMS.FIRE_RESIST]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.POISON_RESIST, totalAttributes[(int)EW_HIT_PARAMS.POISON_RESIST]);
		
		AddAttributeDescrption(list, EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE, totalAttributes[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE, totalAttributes[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.EXP_ADD, totalAttributes[(int)EW_HIT_PARAMS.EXP_ADD]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.SC_ADD, totalAttributes[(int)EW_HIT_PARAMS.SC_ADD]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.ITEM_FIND, totalAttributes[(int)EW_HIT_PARAMS.ITEM_FIND]);
		AddAttributeDescrption(list, EW_HIT_PARAMS.REDUCE_ENERGY, totalAttributes[(int)EW_HIT_PARAMS.REDUCE_ENERGY]);
		if(totalAttributes[(int)EW_HIT_PARAMS.PVPPOWER] > 0f)
		{
			string power = UIUtils.GetFloat1WithPercent(totalAttributes[(int)EW_HIT_PARAMS.PVPPOWER]);
			string powerString = Localization.instance.Get("IDS_PVP_POWER") + ":[FFFFFF]" + power + "[-]";
			list.Add(powerString);
		}
	}
	
	/// <summary>
	/// Overwrites the whole array: every slot is zeroed before the equipped items are summed in.
	/// </summary>
	public static void HandleEquipmentData(PlayerInventory playerInventory, float []attributeData)
	{
		for(int i=0; i<ATT_SIZE; i++)
		{
			attributeData[i] = 0;
		}
		
		foreach(ItemInventory item in playerInventory._inventory)
		{
			// Rune attributes are merged into the item's attribute list before that list is routed
			// slot by slot through HandleEquipmentAttribute.
			EquipAttList equipAttList = item.GetEquipAttListTotalValue();
			item.AddRuneAttributeTo(equipAttList);
			if(equipAttList!=null)
			{
				foreach(EquipAttributes att in equipAttList._list)
					HandleEquipmentAttribute(att, attributeData);
			}
			attributeData[(int)EW_HIT_PARAMS.GEARSCORE] += item.GetScore();
			attributeData[(int)EW_HIT_PARAMS.GEARSCORE_MAX] += item.GetMaxScore();
			attributeData[(int)EW_HIT_PARAMS.GEARSCORE_BUFF] += item.GetScore(false);
			
			if(item.ItemData._pvpPower > 0)
			{
				attributeData[(int)EW_HIT_PARAMS.PVPPOWER] += item.ItemData._pvpPower;
			}
		}
		
		// Adds the gap between the score and the unbuffed score to the maximum, after truncating
		// both to whole numbers. For example, a score of 120, an unbuffed score of 100 and a
		// maximum of 150 give a maximum of 170.
		attributeData[(int)EW_HIT_PARAMS.GEARSCORE_MAX] += ((int)attributeData[(int)EW_HIT_PARAMS.GEARSCORE]- (int)attributeData[(int)EW_HIT_PARAMS.GEARSCORE_BUFF]);
		
		// Set bonuses come last and add the same bonusGS to all three score slots, so the gap
		// above is unchanged by them.
		AddItemSetAttributes(playerInventory, attributeData);
	}
	
	/// <summary>
	/// For each set, counts the equipped items whose id matches one of the set's ids. An item is
	/// counted once for each matching id entry, so duplicate ids raise the count. Sets with fewer
	/// than two matches give nothing.
	/// </summary>
	public static void AddItemSetAttributes(PlayerInventory playerInventory, float []attributeData)
	{
		ItemSetsData itemSetsData = DataManager.Instance.ItemSetsData;
		int count = 0;
		foreach(ItemSet itemSet in itemSetsData._dataList)
		{
			count = 0;
			foreach(string itemSetId in itemSet._itemsIDs)
			{
				foreach(ItemInventory item in playerInventory._inventory)
				{
					if(item._itemDataId == itemSetId)
					{
						count ++;
					}
				}
			}
			
			if(count > 1)
			{
				EquipAttList attList = new EquipAttList();
				foreach(ItemSetBonus itemBonus in itemSet._bonuses)
				{
					// Bonus tiers add up: with a count of 3, tiers requiring 2 and 3 both apply
					// and a tier requiring 4 does not.
					if(count >= itemBonus.bonusReq)
					{
						attList.AddAttribute(itemBonus.bonusName, itemBonus.bonusMin, true);
						attributeData[(int)EW_HIT_PARAMS.GEARSCORE] += itemBonus.bonusGS;
						attributeData[(int)EW_HIT_PARAMS.GEARSCORE_MAX] += itemBonus.bonusGS;
						attributeData[(int)EW_HIT_PARAMS.GEARSCORE_BUFF] += itemBonus.bonusGS;
					}
				}
				foreach(EquipAttributes tmpAtt in attList._list)
				{
					HandleEquipmentAttribute(tmpAtt, attributeData);
				}
			}
		}
	}
	
	/// <summary>
	/// Copies attribute slots into the AcData fields. Hit points are rounded to the nearest whole
	/// number, and BufferData[0] gets PvP power only when isPvp is true, otherwise it is zeroed.
	/// </summary>
	public static void ReadAttributesFrom(AcData data, float []tmpAttributes, bool isPvp)
	{
		data._physicalDamage	= tmpAttributes[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE];	
		data._iceDamage 		= tmpAttributes[(int)EW_HIT_PARAMS.ICE_DAMAGE];	
		data._thunderDamage		= tmpAttributes[(int)EW_HIT_PARAMS.THUNDER_DAMAGE];
		data._fireDamage 		= tmpAttributes[(int)EW_HIT_PARAMS.FIRE_DAMAGE];
		data._poisonDamage 		= tmpAttributes[(int)EW_HIT_PARAMS.POISON_DAMAGE];
		
		data._physicalResist	= tmpAttributes[(int)EW_HIT_PARAMS.PHYSICAL_RESIST];
		data._iceResist 		= tmpAttributes[(int)EW_HIT_PARAMS.ICE_RESIST];	
		data._thunderResist		= tmpAttributes[(int)EW_HIT_PARAMS.THUNDER_RESIST];
		data._fireResist 		= tmpAttributes[(int)EW_HIT_PARAMS.FIRE_RESIST];
		data._poisonResist 		= tmpAttributes[(int)EW_HIT_PARAMS.POISON_RESIST];

		data.HitPoint 			= Mathf.RoundToInt(tmpAttributes[(int)EW_HIT_PARAMS.HITPOINT]);
		data._critRate 			= tmpAttributes[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE];	
		data._critDamage 		= tmpAttributes[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE];	
		
		data._exp_add 			= tmpAttributes[(int)EW_HIT_PARAMS.EXP_ADD];	
		data._sc_add 			= tmpAttributes[(int)EW_HIT_PARAMS.SC_ADD];	
		data._item_find			= tmpAttributes[(int)EW_HIT_PARAMS.ITEM_FIND];	
		data._reduce_energy 	= tmpAttributes[(int)EW_HIT_PARAMS.REDUCE_ENERGY];
		
		if(isPvp)
		{
			// pvp
			data.BufferData[0] 		= tmpAttributes[(int)EW_HIT_PARAMS.PVPPOWER];;
		}
		else
		{
			data.BufferData[0] 		= 0;
		}
	}
	
	/// <summary>
	/// Adds the attribute's value to its own slot for the 17 listed parameters; any other
	/// parameter, such as the gear score or PvP power slots, is ignored.
	/// </summary>
	static void HandleEquipmentAttribute(EquipAttributes att, float []attributeData)
	{
		switch( att.HitParames )
		{
		case EW_HIT_PARAMS.PHYSICAL_DAMAGE:
			attributeData[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE] += att.HitValues;
			break;
		case EW_HIT_PARAMS.ICE_DAMAGE:
			attributeData[(int)EW_HIT_PARAMS.ICE_DAMAGE] += att.HitValues;
			break;
		case EW_HIT_PARAMS.THUNDER_DAMAGE:
			attributeData[(int)EW_HIT_PARAMS.THUNDER_DAMAGE] += att.HitValues;
			break;
		case EW_HIT_PARAMS.FIRE_DAMAGE:
			attributeData[(int)EW_HIT_PARAMS.FIRE_DAMAGE] += att.HitValues;
			break;
		case EW_HIT_PARAMS.POISON_DAMAGE:
			attributeData[(int)EW_HIT_PARAMS.POISON_DAMAGE] += att.HitValues;
			break;

		case EW_HIT_PARAMS.PHYSICAL_RESIST:
			attributeData[(int)EW_HIT_PARAMS.PHYSICAL_RESIST] += att.HitValues;
			break;
		case EW_HIT_PARAMS.ICE_RESIST:
			attributeData[(int)EW_HIT_PARAMS.ICE_RESIST] += att.HitValues;
			break;
		case EW_HIT_PARAMS.THUNDER_RESIST:
			attributeData[(int)EW_HIT_PARAMS.THUNDER_RESIST] += att.HitValues;
			break;
		case EW_HIT_PARAMS.FIRE_RESIST:
			attributeData[(int)EW_HIT_PARAMS.FIRE_RESIST] += att.HitValues;
			break;
		case EW_HIT_PARAMS.POISON_RESIST:
			attributeData[(int)EW_HIT_PARAMS.POISON_RESIST] += att.HitValues;
			break;

		case EW_HIT_PARAMS.HITPOINT:
			attributeData[(int)EW_HIT_PARAMS.HITPOINT] += att.HitValues;
			break;
		case EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE:
			attributeData[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE] += att.HitValues;
			break;
		case EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE:
			attributeData[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE] += att.HitValues;
			break;
		case EW_HIT_PARAMS.EXP_ADD:
			attributeData[(int)EW_HIT_PARAMS.EXP_ADD] += att.HitValues;
			break;
		case EW_HIT_PARAMS.SC_ADD:
			attributeData[(int)EW_HIT_PARAMS.SC_ADD] += att.HitValues;
			break;
		case EW_HIT_PARAMS.ITEM_FIND:
			attributeData[(int)EW_HIT_PARAMS.ITEM_FIND] += att.HitValues;
			break;
		case EW_HIT_PARAMS.REDUCE_ENERGY:
			attributeData[(int)EW_HIT_PARAMS.REDUCE_ENERGY] += att.HitValues;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Writes each profile under its slot index as a string key ("0", "1", "2"), and the current
	/// role is read from the account profile rather than from _class.
	/// </summary>
	public string SaveToJson()
	{
		Hashtable playerInfoMap = new Hashtable();
		for(int i = 0; i < 3; i++)
		{
			Hashtable tableJsonHashTable = new Hashtable();
			_tablePlayerProfile[i].SaveTableData(tableJsonHashTable);
			playerInfoMap[i.ToString()] = tableJsonHashTable;
		}
		playerInfoMap["_curRole"] = PlayerInfoManager.Singleton.AccountProfile._curRole ;
		return Zenmetor.Utils.EW3Json.jsonEncode(playerInfoMap);
	}
	
	
	/// <summary>
	/// A null or empty input is decoded as an empty object. Any exception is swallowed, so slots
	/// loaded before the failure keep their new data while the rest keep the old data.
	/// </summary>
	public void LoadFromJson(string jsonstring)
	{
		if(jsonstring==null || jsonstring == string.Empty)
		{
			jsonstring = "{}";
		}
		try
		{
			Hashtable playerInfoMap = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(jsonstring);
			for(int i = 0; i < 3 ; i ++)
			{
				Hashtable tableJsonHashTable =  (Hashtable)playerInfoMap[i.ToString()];
				_tablePlayerProfile[i].LoadTableData(tableJsonHashTable);
			}
			if(playerInfoMap["_curRole"] != null)
			{
				// The JSON decoder yields numbers as double, so the value is unboxed as double
				// before it is narrowed to int; all three class fields are then set to that role.
				this._class = (int)(double)playerInfoMap["_curRole"];
				this._selectedClass = _class;
				this._otherSelectedClass = _class;
			}
		}
		catch(System.Exception)
	    {
		}
	}
	
	public string GetProperty()
	{
		return SaveToJson();
	}

	/// <summary>
	/// Marks the data as downloaded even if loading fails, then recomputes stats for whatever
	/// _class ends up holding.
	/// </summary>
	public void SetProperty(string PropertyData)
	{
		_haveDonwloadedData = true;
		LoadFromJson(PropertyData);
		UpdateCurrentClassData();
	}
	
	/// <summary>
	/// Copies identity, class, level, matchmaking values, equipment ids, skill levels and
	/// equipment-only attributes. The EquipmentIdx objects are shared with this instance rather
	/// than cloned. Totals and profiles are not copied, so callers derive totals on the copy, for
	/// example through GetPlayerInformationForPVP.
	/// </summary>
	public EWPlayerInfo CopyEWPlayerInfo()
	{
		EWPlayerInfo playerInfo = new EWPlayerInfo();
		
		playerInfo._id 			= _id;
		playerInfo.Nickname		= _nickname;
		
		playerInfo._class 		= _class;
		playerInfo._level		= _level;
		playerInfo._mmr 		= _mmr;
		playerInfo._ap 			= _ap;
		
		// Recounts PvP equipment on this instance as well as on the copy.
		_pvpEquipmentCount = 0;
		for(int i = 0; i < _equipIds.Count; i ++)
		{
			playerInfo._equipIds.Add(_equipIds[i]);
			ItemData tmpItem = DataManager.Instance.GetItemData(_equipIds[i]._id);
			if(tmpItem != null && tmpItem._pvpPower > 0 )
			{
				_pvpEquipmentCount ++;
			}
		}
		playerInfo._pvpEquipmentCount = this._pvpEquipmentCount;
		
		foreach(string name in _skillState.Keys)
		{
			playerInfo._skillState[name] = _skillState[name];
		}
		
		for(int i = 0; i < tmpAttributes.Length; i ++)
		{
			playerInfo.tmpAttributes[i] = tmpAttributes[i];
		}
		
		return playerInfo;
	}
	
	/// <summary>
	/// For example, _mmr 1200 and _ap 35 give "1200/35".
	/// </summary>
	public string GetMultiPlayerParams()
	{
		string returnStr = string.Empty;
		returnStr += _mmr.ToString();
		returnStr += "/";
		returnStr += _ap.ToString();
		
		return returnStr;
	}
	
	/// <summary>
	/// A string without '/' or with non-numeric parts throws from the indexing or int.Parse below.
	/// </summary>
	public void SetMultiPlayerParams(string mParams)
	{
		if(mParams == "0" || mParams == string.Empty)
		{
			return;
		}
		char[] chars = {'/'};
		string[] events = mParams.Split(chars);
		_mmr = int.Parse(events[0]);
		_ap = int.Parse(events[1]);
	}
	
	/// <summary>
	/// Joins every slot, including zero slots, with '/', so the string has ATT_SIZE entries and
	/// ATT_SIZE - 1 separators.
	/// </summary>
	public string GetEquipmentAttribute()
	{
		string returnStr = string.Empty;
		for(int i = 0; i < tmpAttributes.Length; i ++)
		{
			returnStr += tmpAttributes[i].ToString();
			if(i != tmpAttributes.Length - 1)
				returnStr += "/";
		}
		return returnStr;
	}
	
	public void SetEquipmentAttribute(string attributes)
	{
		if(attributes == "0" || attributes == string.Empty)
		{
			return;
		}
		char[] chars = {'/'};
		string[] events = attributes.Split(chars);
		// A length mismatch is only logged, and parsing continues with the entries that fit.
		if(events.Length != tmpAttributes.Length)
		{
			Debug.LogError("SetEquipmentAttribute:["+attributes+"]");
		}
		// Slots beyond a short string keep their previous values.
		for(int i = 0; i < events.Length && i < tmpAttributes.Length; i ++)
		{
			tmpAttributes[i] = float.Parse(events[i]);
		}
	}
	
	/// <summary>
	/// Produces "id#evolution" entries joined by '/'. An empty list gives an empty string, which
	/// SetAllEquipmentIds treats as no change.
	/// </summary>
	public string GetAllEquipmentIds()
	{
		string returnStr = string.Empty;
		for(int i = 0; i < _equipIds.Count; i ++)
		{
			returnStr += _equipIds[i]._id;
			returnStr += "#";
			returnStr += _equipIds[i]._evolutionLevel;
			
			if(i != _equipIds.Count - 1)
				returnStr += "/";
		}
		return returnStr;
	}
	
	/// <summary>
	/// Replaces the list and recounts PvP equipment. An entry without "#level" keeps evolution
	/// level 0.
	/// </summary>
	public void SetAllEquipmentIds(string allIds)
	{
		if(allIds == "0" || allIds == string.Empty)
		{
			return;
		}
		_equipIds.Clear();
		_pvpEquipmentCount = 0;
		char[] chars = {'/'};
		string[] events = allIds.Split(chars);
		
		for(int i = 0; i < events.Length; i ++)
		{
			EquipmentIdx equipmentIdx = new EquipmentIdx();
			string []subeventStr = events[i].Split(new char[] {'#'});
			equipmentIdx._id = subeventStr[0];
			ItemData tmpItem = DataManager.Instance.GetItemData(subeventStr[0]);
			if(tmpItem != null && tmpItem._pvpPower > 0)
			{
				_pvpEquipmentCount ++;
			}
			if(subeventStr.Length > 1)
			{
				equipmentIdx._evolutionLevel = int.Parse(subeventStr[1]);
			}
			_equipIds.Add(equipmentIdx);
		}
	}
	
	/// <summary>
	/// The counter only advances when a separator is written, so no slash follows the last entry.
	/// For example, {a:2, b:1} gives "a#2/b#1", in dictionary enumeration order.
	/// </summary>
	public string GetAllSkillState()
	{
		string returnStr = string.Empty;
		int count = 0;
		foreach(string name in _skillState.Keys)
		{
			returnStr += name;
			returnStr += "#";
			returnStr += _skillState[name];
			if(count != _skillState.Count - 1)
			{
				returnStr += "/";
				count ++;
			}
		}
		return returnStr;
	}
	
	/// <summary>
	/// Replaces all skill levels. A name given without a level gets 0, and a repeated name keeps
	/// its last level.
	/// </summary>
	public void SetAllSkillState(string allIds)
	{
		if(allIds == "0" || allIds == string.Empty)
		{
			return;
		}
		_skillState.Clear();
		char[] chars = {'/'};
		string[] events = allIds.Split(chars);
		
		for(int i = 0; i < events.Length; i ++)
		{
			string []subeventStr = events[i].Split(new char[] {'#'});
			string name = subeventStr[0];
			int level = 0;
			if(subeventStr.Length > 1)
			{
				level = int.Parse(subeventStr[1]);
			}
			_skillState[name] = level;
		}
	}
	
	/// <summary>
	/// Skills that are not present count as level 0.
	/// </summary>
	public int GetSkillLevel(string skillName)
	{
		if(_skillState.ContainsKey(skillName))
		{
			return _skillState[skillName];
		}
		return 0;
	}
	
	public delegate void OnFinishDownload(EWPlayerInfo p);
	public OnFinishDownload _onFinishDownload;
	
	/// <summary>
	/// Requests the attributes of the player whose id is in _id, so _id must be set first; the
	/// callback is stored for the response handler.
	/// </summary>
	public void GetSelfInformation(OnFinishDownload finishCallBack)
	{
		_onFinishDownload = finishCallBack;
		Gluon.Instance.GetAttributes(this._id, 
									 GluonPlayerAttributes.GetAttributesForSearch(), 
				                 	OnGetPlayerInformationResponse, EW_CONST.GLUON_REQUEST_LONG_TIMEOUT);
	}
	
	/// <summary>
	/// Clears any earlier callback so an older caller is not notified by this request.
	/// </summary>
	public void GetSelfInformation()
	{
		_onFinishDownload = null;
		Gluon.Instance.GetAttributes(this._id, 
									 GluonPlayerAttributes.GetAttributesForSearch(), 
				                 	OnGetPlayerInformationResponse, EW_CONST.GLUON_REQUEST_LONG_TIMEOUT);
	}
	
	/// <summary>
	/// Failed requests change nothing. On success the nickname is always updated, but attributes
	/// are applied and the callback invoked only when at least one attribute came back.
	/// </summary>
	public void OnGetPlayerInformationResponse(GetAttributesMessage getAttributesMessage)
	{
		if (getAttributesMessage.succeeded)
		{
			Nickname = getAttributesMessage.response.playerInfo.nickName;
			if (getAttributesMessage.response.attributes.Count > 0)
			{
				PlayerInfoManager.InitializePlayerAttributes(this, getAttributesMessage.response.attributes);
				if(_onFinishDownload != null)
					_onFinishDownload(this);
			}
		}
	}
	
}

/// <summary>
/// Holds the two coin counts, both starting at zero.
/// </summary>
public class GameSaveData
{
	public GameSaveData()
	{
		_sc = 0;
		_hc = 0;
	}
	public int _sc;				// soft coin
	public int _hc;				// hard coin
}
