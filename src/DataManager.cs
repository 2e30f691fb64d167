/*
 * Holds the game's configuration tables as Unity-serialized assets and answers lookups over them:
 * items, runes, medallions, gifts, player levels, fusion, evolution, skills, skill upgrades, gacha
 * and global settings. Many tables have a shipped field plus a private current field. The Cur/My
 * properties fall back to the shipped asset while the current field is null, and the LiveOps
 * callbacks either swap in a merged copy or point back at the shipped asset on reset. Awake
 * publishes the static instance, loads items into ItemDataManager, builds the fusion dictionaries
 * and initialises the global config. Fusion lookups read only those dictionaries, so
 * InitFusionLevelCount must run again whenever the current fusion table changes.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton MonoBehaviour that registers itself with RestartManager in Awake; Restart and
/// OnDestroy only clear the static Instance.
/// </summary>
public class DataManager : MonoBehaviour, IRestartable
{
	/// <summary>
	/// Every array here is handed to ItemDataManager.SetData, both in Awake and when an item
	/// LiveOps change is reset.
	/// </summary>
	public ItemDataList[] _itemDataList;
	
	public RuneDataList _runeDataList;
	public MedallionDataList _medallionDataList;
	
	public GlobalConfig _globalConfig;
	
	public ItemSetsData _itemSetsData;
	
	public GuildsData _guildsData;
	
	/// <summary>
	/// Shipped asset assigned in the inspector. The private _cur field beside it holds either this
	/// same reference or a LiveOps-merged copy, and the matching Cur property reads through it.
	/// </summary>
	public PlayerLevelDataList _playerLevelDataList;
	PlayerLevelDataList _curPlayerLevelDataList;
	
	public GiftDataList _giftDataList;
	GiftDataList _curGiftDataList;
	
	public InitInformation _initInformation;
	public AcDataList _acDataList;
	AcDataList _curAcDataList;
	public SkillDataList _skillDataList;
	
	public FusionDataList _fusionDataList;
	FusionDataList _curFusionDataList;
	
	public EvolutionDataList _evolutionDataList;
	EvolutionDataList _curEvolutionDataList;
	
	public SocketDataList _socketDataList;
	
	public UpgradeConfigData _upgradeConfigData;
	public HeroEquipmentWeight _mageWeight;
	public HeroEquipmentWeight _warriorWeight;
	public HeroEquipmentWeight _monkWeight;
	
	public SkillUpgradeDataList _skillUpgradeDataList;
	SkillUpgradeDataList _curSkillUpgradeDataList;
	
	public EnergyRecoverConfig _energyRecoverConfig; 
	
	public GachaItemList _gachaItemList;
	public GachaGroupList _gachaGroupList;
	GachaItemList _curGachaItemList;
	GachaGroupList _curGachaGroupList;
	
    /// <summary>
    /// Null until Awake runs and again after Restart or OnDestroy, so callers of Instance must cope
    /// with null.
    /// </summary>
    static DataManager _instance = null;
    public static DataManager Instance { get { return DataManager._instance; } }

    ItemDataManager _itemDataManager = new ItemDataManager();
    public ItemDataManager ItemDataManager
    {
        get
        {
            return _itemDataManager;
        }
    }
    
    /// <summary>
    /// Returns the shipped asset directly; runes have no LiveOps override.
    /// </summary>
    public RuneDataList CurRuneDataList {
    	get {
    		return _runeDataList;
    	}
    }
    
    /// <summary>
    /// Like runes, medallions are served straight from the shipped asset.
    /// </summary>
    public MedallionDataList CurMedallionDataList {
    	get {
    		return _medallionDataList;
    	}
    }
    
    public GlobalConfig CurGlobalConfig
	{
		get {
			return _globalConfig;
		}
	}
	
    public ItemSetsData ItemSetsData
    {
    	get
    	{
    		return _itemSetsData;
    	}
    }
    
    public GuildsData GuildsData
    {
    	get
    	{
    		return _guildsData;
    	}
    }
    
    public PlayerLevelDataList CurPlayerLevelDataList
    {
    	get
    	{
    		// Lazy fallback: the first read adopts the shipped asset. Later reads return whatever
    		// a LiveOps callback has stored since then.
    		if(_curPlayerLevelDataList == null)
    		{
    			_curPlayerLevelDataList = _playerLevelDataList;
    		}
    		return _curPlayerLevelDataList;
    	}
    }
    
    public GiftDataList CurGiftDataList
    {
    	get
    	{
    		if(_curGiftDataList == null)
    		{
    			_curGiftDataList = _giftDataList;
    		}
    		return _curGiftDataList;
    	}
    }
    
    /// <summary>
    /// Linear scan of the current gift list that returns the first entry whose _id equals id, or
    /// null when none does.
    /// </summary>
    public GiftData GetGiftData(string id)
    {
    	GiftDataList giftList = CurGiftDataList;
    	foreach(GiftData data in giftList._dataList)
    	{
    		if(data._id == id)
    		{
    			return data;
    		}
    	}
    	return null;
    }
    
    public AcDataList CurAcDataList
    {
    	get
    	{
    		if(_curAcDataList == null)
    		{
    			_curAcDataList = _acDataList;
    		}
    		return _curAcDataList;
    	}
    }
    
    public FusionDataList CurFusionDataList
    {
    	get
    	{
    		if(_curFusionDataList == null)
    		{
    			_curFusionDataList = _fusionDataList;
    		}
    		return _curFusionDataList;
    	}
    }
    
    public EvolutionDataList CurEvolutionDataList
    {
    	get
    	{
    		if(_curEvolutionDataList == null)
    		{
    			_curEvolutionDataList = _evolutionDataList;
    		}
    		return _curEvolutionDataList;
    	}
    }
    
    public SkillUpgradeDataList CurSkillUpgradeDataList
    {
    	get
    	{
    		if(_curSkillUpgradeDataList == null)
    		{
    			_curSkillUpgradeDataList = _skillUpgradeDataList;
    		}
    		return _curSkillUpgradeDataList;
    	}
    }
    
    /// <summary>
    /// Scans the current (possibly LiveOps-merged) group list and returns the first group with the
    /// matching id, or null.
    /// </summary>
    public GachaGroup GetGachaGroup(string groupId)
    {
    	foreach(GachaGroup group in MyGachaGroupList._dataList)
    	{
    		if(group._groupId == groupId)
    			return group;
    	}
    	return null;
    }
    
    public GachaGroupList MyGachaGroupList
    {
    	get
    	{
    		if(_curGachaGroupList == null)
    		{
    			_curGachaGroupList = _gachaGroupList;
    		}
    		return _curGachaGroupList;
    	}
    }
    
    public GachaItemList MyGachaItemList
    {
    	get
    	{
    		if(_curGachaItemList == null)
    		{
    			_curGachaItemList = _gachaItemList;
    		}
    		return _curGachaItemList;
    	}
    }
    
    // Update is called once per frame
    public void Update ()
    {  	
    	// Runs only while the current player's gift state is START. The check covers only a null
    	// Singleton, not a missing profile.
    	if(PlayerInfoManager.Singleton != null && PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftState == (int)E_GIFT_STATE.START)
    	{
    		// Frame time is truncated to whole milliseconds before it is subtracted. A 0.0166 s
    		// frame removes 16 ms, and a frame shorter than 1 ms removes nothing.
    		PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftRemainingTime -= new TimeSpan(0, 0, 0, 0, (int)(Time.deltaTime * 1000));
    	}
    }

	/// <summary>
	/// Resolves the class from the account's current role and delegates to the two-argument
	/// overload.
	/// </summary>
	public PLevelData GetCurrentClassLevelData(int level)
    {
    	return GetCurrentClassLevelData(level, PlayerInfoManager.Singleton.AccountProfile._curRole);
    }
    
    public PLevelData GetCurrentClassLevelData(int level, int curClass)
    {
    	PLevelData data = new PLevelData();
    	// An out-of-range level is replaced by index 1, not 0. With 100 rows, level 500 or -3 both
    	// read row 1, which requires the list to have at least two rows.
    	if(level < 0 || level >= CurPlayerLevelDataList._dataList.Count)
    	{
    		level = 1;
    	}
    	// The level is used directly as the list index. The returned _level is copied from that
    	// row, not from the argument.
    	PlayerLevelData levelData = CurPlayerLevelDataList._dataList[level];
    	data._level = levelData._level;
    	data._xp = levelData._xp;
    	data._reviveHc = levelData._reviveHc;
    	data._pvpMinDamage = levelData._pvpMinDamage;
    	// Mage and Warrior get their own columns; any other class value, including unknown ones,
    	// gets the monk columns.
    	if(curClass == (int)EnumRole.Mage)
    	{
    		data._hp = levelData._mage_hp;
			data._attack = levelData._mage_attack;
			data._defense = levelData._mage_defense;
			data._crit_rate = levelData._mage_crit_rate;
			data._crit_damage = levelData._mage_crit_damage;
    	}
    	else if(curClass == (int)EnumRole.Warrior)
    	{
    		data._hp = levelData._warrior_hp;
			data._attack = levelData._warrior_attack;
			data._defense = levelData._warrior_defense;
			data._crit_rate = levelData._warrior_crit_rate;
			data._crit_damage = levelData._warrior_crit_damage;
    	}
    	else
    	{
    		data._hp = levelData._monk_hp;
			data._attack = levelData._monk_attack;
			data._defense = levelData._monk_defense;
			data._crit_rate = levelData._monk_crit_rate;
			data._crit_damage = levelData._monk_crit_damage;
    	}
    	return data;
    }
	
	/// <summary>
	/// Number of fusion rows with a nonzero fusion level per evolution key; filled only by
	/// InitFusionLevelCount.
	/// </summary>
	private Dictionary<string, int> _fusionLevelCount = new Dictionary<string, int>();
    /// <summary>
    /// Rebuilds all four fusion dictionaries from the current fusion table. Rows with _fusionLevel
    /// 0 are left out of the counts and totals but still go into _fusionMap. Example: rows sharing
    /// one evolution key with fusion levels 0, 1, 2 and output effects 3, 5, 7 give a count of 2
    /// and an effect total of 12.
    /// </summary>
    public void InitFusionLevelCount()
    {
        // Clearing first keeps the rebuild idempotent. Without it, the Add on _fusionMap would
        // throw on the second run for every key already present.
        _fusionMap.Clear();
        _fusionLevelCount.Clear();
        _fusionEffect.Clear();
        _fusionEffect_crit_damage.Clear();
        foreach (FusionData data in CurFusionDataList._dataList)
        {
            string key = data.GetEvolutionKey();
            if(data._fusionLevel != 0)
            {
	            if (_fusionLevelCount.ContainsKey(key))
	            {
	                ++_fusionLevelCount[key];
	            }
	            else
	            {
	                _fusionLevelCount[key] = 1;
	            }
            }
            
            string evolutionKey = data.GetEvolutionKey();
            if(data._fusionLevel != 0)
            {
	            if(_fusionEffect.ContainsKey(evolutionKey))
	            {
	            	_fusionEffect[evolutionKey] += data._outputEffect;
	            }
	            else
	            {
	            	_fusionEffect[evolutionKey] = data._outputEffect;
	            }
	            
	            if (_fusionEffect_crit_damage.ContainsKey(evolutionKey))
	            {
	            	_fusionEffect_crit_damage[evolutionKey] += data._crit_damage;
	            }
	            else
	            {
	            	_fusionEffect_crit_damage[evolutionKey] = data._crit_damage;
	            }
            }
            // Dictionary.Add throws on a duplicate GetKey. A table with two rows sharing a key
            // stops the rebuild partway, leaving the maps partly filled.
            _fusionMap.Add(data.GetKey(), data);
        }
    }
    
    /// <summary>
    /// Sums of _outputEffect and of _crit_damage per evolution key, over rows with a nonzero fusion
    /// level.
    /// </summary>
    private Dictionary<string, float> _fusionEffect = new Dictionary<string, float>();
    private Dictionary<string, float> _fusionEffect_crit_damage = new Dictionary<string, float>();
    /// <summary>
    /// Returns the summed output effect for the evolution key, or 0 when no nonzero fusion row used
    /// that key.
    /// </summary>
    public float GetTotalFusionEffcctInThisEvolution(string evolutionLevel)
    {
    	if(_fusionEffect.ContainsKey(evolutionLevel))
    		return _fusionEffect[evolutionLevel];
    	return 0f;
    }
    
    public float GetTotalFusionEffcctInThisEvolution_crit_damage(string evolutionLevel) {
    	if(_fusionEffect_crit_damage.ContainsKey(evolutionLevel))
    		return _fusionEffect_crit_damage[evolutionLevel];
    	return 0f;
    }

    /// <summary>
    /// Key comes from the inventory item. An item whose key has no nonzero fusion rows yields 0.
    /// </summary>
    public int GetFusionLevelCount(ItemInventory itemInventory)
    {
        string key = itemInventory.GetFusionLevelCountKey();
        if (_fusionLevelCount.ContainsKey(key))
        {
            return _fusionLevelCount[key];
        }
        return 0;
    }

	/// <summary>
	/// Same lookup as GetFusionLevelCount, but with the key for the item's next fusion step;
	/// returns 0 when absent.
	/// </summary>
	public int GetNextFusionLevelCount(ItemInventory itemInventory)
    {
        string key = itemInventory.GetNextFusionLevelCountKey();
        if (_fusionLevelCount.ContainsKey(key))
        {
            return _fusionLevelCount[key];
        }
        return 0;
    }

    private Dictionary<string, FusionData> _fusionMap = new Dictionary<string, FusionData>();
    public FusionData GetFusionData(int level, int rareLevel, int evolutionLevel, int fusionLevel)
    {
        // Builds keys such as "10_3_2_1" for level 10, rarity 3, evolution 2, fusion 1. It finds a
        // row only if FusionData.GetKey produced the same string when the map was built.
        string key = level.ToString() + "_" + rareLevel.ToString() + "_" + evolutionLevel.ToString() + "_" + fusionLevel.ToString();
        if (_fusionMap.ContainsKey(key))
        {
            return _fusionMap[key];
        }
        return null;
    }

    public FusionData GetFusionData(ItemInventory itemInventory)
    {
        string key = itemInventory.GetFusionKey();
        if (_fusionMap.ContainsKey(key))
        {
            return _fusionMap[key];
        }
        return null;
    }
    
    /// <summary>
    /// Returns the localized name of the first attribute whose type matches, or the literal
    /// "IDS_NULL" when none does.
    /// </summary>
    public string GetAttriubteName(EW_HIT_PARAMS type)
    {
    	foreach(PropertyScore data in _upgradeConfigData._attributeDataList._dataList)
    	{
    		if(data._type == type )
    		{
    			return Localization.instance.Get(data._nameIds);
    		}
    	}
    	return "IDS_NULL";
    }
    
    /// <summary>
    /// First matching attribute's value; 1.0f when the type has no entry.
    /// </summary>
    public float GetAttriubteValue(EW_HIT_PARAMS type)
    {
    	foreach(PropertyScore  data in _upgradeConfigData._attributeDataList._dataList)
    	{
    		if(data._type == type )
    		{
    			return data._value;
    		}
    	}
    	return 1.0f;
    }
 
    /// <summary>
    /// Builds the attribute list for the item definition, then wraps it in a throwaway
    /// ItemInventory only to call GetMaxScore on it.
    /// </summary>
    public float getItemDataMaxScore(ItemData data)
    {
    	EquipAttList attList = new EquipAttList();
    	PlayerProfile.CreateAttribute(data, attList);
    	return new ItemInventory(){_itemDataId = data._id, _equipAttList = attList}.GetMaxScore();
    }
    
    /// <summary>
    /// Roles are compared with the literals 0, 1 and 2 rather than EnumRole. Any other role, or a
    /// part not listed below, returns null.
    /// </summary>
    public PropertyWeightDataList GetWeightList(ItemData itemData, int role)
    {
    	// temporary solution
    	HeroEquipmentWeight weight = null;
    	if(role == 0)
    	{
    		weight = _mageWeight;
    	}
    	else if(role == 1)
    	{
    		weight = _warriorWeight;
    	}
    	else if(role == 2)
    	{
    		weight = _monkWeight;
    	}
    	
    	if(weight != null)
    	{
    		if(itemData._part == PART.weapon)
	    	{
	    		return weight._weaponWeight;
	    	}
	    	else if(itemData._part == PART.helm)
	    	{
	    		return weight._helmWeight;
	    	}
	    	else if(itemData._part == PART.shoulder)
	    	{
	    		return weight._shoulderWeight;
	    	}
	    	else if(itemData._part == PART.belt)
	    	{
	    		return weight._beltWeight;
	    	}
	    	else if(itemData._part == PART.armpiece)
	    	{
	    		return weight._armpieceWeight;
	    	}
	    	else if(itemData._part == PART.leggings)
	    	{
	    		return weight._leggingsWeight;
	    	}
	    	else if(itemData._part == PART.necklace)
	    	{
	    		return weight._necklaceWeight;
	    	}
	    	else if(itemData._part == PART.ring)
	    	{
	    		return weight._ringWeight;
	    	}
    	}
    	
    	return null;
    }
    
    /// <summary>
    /// First entry in the current skill-upgrade list matching both the enemy id and the skill id,
    /// or null.
    /// </summary>
    public SkillUpgradeData GetSkillUpgradeData(string enemyId, string skillName)
    {
    	foreach(SkillUpgradeData skillData in CurSkillUpgradeDataList._dataList)
    	{
    		if(skillData._enemyId == enemyId && skillData._skillId == skillName)
    		{
    			return skillData;
    		}
    	}
    	return null;
    }
    
    /// <summary>
    /// Static mapping to a fixed skill id: Mage, Warrior, and every other value falls to the third.
    /// </summary>
    public static string GetSkillName(int roleId)
    {
    	string skill = string.Empty;
    	if(roleId == (int)EnumRole.Mage)
       	{
       		skill = "MageTraining";
       	}
       	else if(roleId == (int)EnumRole.Warrior)
       	{
       		skill = "Fortified";
       	}
       	else
       	{
       		skill = "ChiBreak";
       	}
       	return skill;
    }
    
     /// <summary>
     /// Maps the role to its entity id from GameSettings. Skill lookups compare that id with
     /// SkillData._enemyId, and any non-Mage, non-Warrior value yields the monk entity.
     /// </summary>
     public static string GetRoleName(int roleId)
    {
    	string role = string.Empty;
    	if(roleId == (int)EnumRole.Mage)
       	{
       		role = GameSettings.Instance._mageEntity;
       	}
       	else if(roleId == (int)EnumRole.Warrior)
       	{
       		role = GameSettings.Instance._warriorEntity;
       	}
       	else
       	{
       		role = GameSettings.Instance._monkEntity;
       	}
       	return role;
    }
    
    /// <summary>
    /// Skips empty slots, so the result indices do not match slot indices. Slots ["A", "", "B"]
    /// give two entries. A name with no skill row adds a null entry.
    /// </summary>
    public List<SkillData> GetCurrentUsedSkill()
    {
    	List<SkillData> datas = new List<SkillData>();
    	string curRole = GetRoleName(PlayerInfoManager.Singleton.AccountProfile._curRole);
    	for(int i = 0; i < PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._usedSkill.Count; i ++)
    	{
    		string skillName = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._usedSkill[i];
    		if(skillName == string.Empty)
    		{
    			continue;
    		}
	    	SkillData data = GetSkillData(curRole, skillName, true);
	    	datas.Add(data);
    	}
    	return datas;
    }
    
    public SkillData GetSkillByKey(EW_KEY_BIND key)
    {
    	// Key bindings map onto slots in order from ATTACK_1, so the second skill key gives
    	// index 1. A key below that value gives a negative index, and the List indexer throws on
    	// it.
    	int index = ((int)key) - (int)EW_KEY_BIND.ATTACK_1;
    	List<string> usedSkills = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._usedSkill;
    	// The resolved list is searched by skill id rather than indexed, because empty slots were
    	// dropped and positions shifted.
    	List<SkillData> currentSkills = GetCurrentUsedSkill();
    	// Returns null for a slot past the end of the list or an empty slot.
    	if(index >= usedSkills.Count || usedSkills[index] == string.Empty)
    	{
			return null;
    	}
    	
    	foreach (SkillData data in currentSkills)
    	{
    		if(usedSkills[index] == data._skillId)
    		{
    			return data;
    		}
    	}
		return null;
    }
    
    /// <summary>
    /// Reads the shipped skill list directly, keeps only the current role's rows, and drops the two
    /// names IsSkill rejects.
    /// </summary>
    public List<SkillData> GetAllSkill()
    {
    	List<SkillData> datas = new List<SkillData>();
    	string curRole = GetRoleName(PlayerInfoManager.Singleton.AccountProfile._curRole);
    	foreach(SkillData data in _skillDataList._dataList)
    	{
    		if(data._enemyId == curRole && IsSkill(data._skillId))
    		{
    			datas.Add(data);
    		}
    	}
    	return datas;
    }
    
    /// <summary>
    /// Rejects exactly two skill ids; every other id counts as a selectable skill.
    /// </summary>
    bool IsSkill(string skillName)
    {
    	if(skillName == "Slashx4" || skillName == "MagicBall")
    	{
    		return false;
    	}
    	return true;
    } 
    
    public SkillData GetSkillData(int roleId, string skillName, bool getLevel = false)
    {
    	string role = GetRoleName(roleId);
    	return GetSkillData(role, skillName, getLevel);
    }
    
	/// <summary>
	/// Without copy, the returned object is the list entry itself, so the InitSkillUpgradeData and
	/// CurLevel writes below change the shared asset entry. With copy, they land on the object from
	/// Utils.Clone instead.
	/// </summary>
	public SkillData GetSkillData(string enemyId, string skillName, bool getLevel, bool copy = false)
    {
    	foreach(SkillData data in _skillDataList._dataList)
    	{
    		if(data._enemyId == enemyId && data._skillId == skillName)
    		{
    			SkillData t = data;
    			if (copy)
    			{
    				t = (SkillData)Utils.Clone (data);
    			}
				// Runs on every successful lookup, whether or not copy or getLevel is set.
				t.InitSkillUpgradeData();
    			if (getLevel)
    			{
					// The level is read from the current player profile by skill name alone, not
					// by role.
					t.CurLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetSkillLevel(skillName);
    			}
				return t;
    		}
    	}
		return null;
    }
	
	// Use this for initialization
	void Awake ()
	{
        // Instance is set first, before any other step that might fail. InitFusionLevelCount then
        // reads CurFusionDataList, which adopts the shipped fusion asset on this first access.
        _instance = this;
		RestartManager.Instance.RegisterRestartable(this);
        
        _itemDataManager.SetData(_itemDataList);
        
        InitFusionLevelCount();
        CurGlobalConfig.initMap();
        // Iterates the shipped AC list, not CurAcDataList, so a later LiveOps merge builds from
        // these already processed entries.
        foreach(AcData acData in _acDataList._dataList)
        {
        	acData.Encrypt();
        }
	}
	
	public void Restart()
	{
		// Only the static reference is cleared; the tables and dictionaries stay as they are.
		DataManager._instance = null;
	}
	
	void OnDestroy()
	{
		DataManager._instance = null;
	}
	
	//-----------------------------------------------------------
	// Tool function
	//-----------------------------------------------------------
	public EvolutionData GetEvolutionData(ItemInventory itemInventory)
	{
		// Matches on the item definition's level and rarity plus the inventory item's own
		// evolution level.
		return CurEvolutionDataList.FindMatch(itemInventory.ItemData._level, itemInventory.ItemData._rareLevel, itemInventory._evolutionLevel);
	}
	
	public RuneData GetRuneData(string itemId)
	{
		// Null or empty ids return null before any scan.
		if(null == itemId || 0 == itemId.Length)
		{
			return null;
		}
		
		for(int idx = 0, maxIdx = CurRuneDataList._dataList.Count; idx < maxIdx; ++idx)
		{
			if(CurRuneDataList._dataList[idx]._id == itemId)
			{
				return CurRuneDataList._dataList[idx];
			}
		}
		
		return null;
	}

	public MedallionData GetMedallionData(string itemId)
	{
		if(null == itemId || 0 == itemId.Length)
		{
			return null;
		}
		
		for(int idx = 0, maxIdx = CurMedallionDataList._dataList.Count; idx < maxIdx; ++idx)
		{
			if(CurMedallionDataList._dataList[idx]._id == itemId)
			{
				return CurMedallionDataList._dataList[idx];
			}
		}
		
		return null;
	}

    public ItemData GetItemData(string itemId)
    {
        return _itemDataManager.GetItemData(itemId);
    }
	//-----------------------------------------------------------
	// on LiveOps modified callback.
	//-----------------------------------------------------------
	public void OnGiftDataListMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		// On enable, keeps only rows from the "giftStore" sheet and merges them over the current
		// list into a new list. Because the base is CurGiftDataList, repeated enables build on
		// earlier merges. Reset points back at the shipped asset.
		if(LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{	// modified
			ArrayList table = Utils.GetLiveOpesDataStep1(bookName);
			
			ArrayList removeOrAddTable = new ArrayList();
			foreach(Hashtable curTable in table)
			{
				if(curTable.ContainsKey("_sheet_name"))
				{
					string sheetName = (string)curTable["_sheet_name"];
					if(sheetName.Equals("giftStore"))
					{
						removeOrAddTable.Add(curTable);
					}
				}		
			}
			
			// A fresh instance is filled so the shipped asset is not edited in place.
			GiftDataList curData = ScriptableObject.CreateInstance<GiftDataList>();
			Utils.GetLiveOpesData<GiftData>(removeOrAddTable, curData._dataList, CurGiftDataList._dataList);
			_curGiftDataList = curData;
		}
		else
		{	// reset
			_curGiftDataList = _giftDataList;
		}
	}
	
	public void OnAcDataListMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		if(LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{	// modified
			AcDataList curData = ScriptableObject.CreateInstance<AcDataList>();
				// The sub-object delegate fills EquipmentIdx lists from columns "equip" + n, for n
				// from Weapon through Ring. Ids shorter than two characters are skipped, and every
				// entry starts at evolution level 0.
				Utils.GetLiveOpesData<AcData>(bookName, curData._dataList, CurAcDataList._dataList, null, null, null, delegate(IList subObjList, Hashtable table, string key, Type subType)
					{
					if(subType.Equals(typeof(EWPlayerInfo.EquipmentIdx)))
					{
						for(int equipmentIndex = (int)EquipmentType.Weapon;equipmentIndex <= (int)EquipmentType.Ring;++equipmentIndex)
						{
							string curKey = "equip" + equipmentIndex.ToString();
							if(table.ContainsKey(curKey))
							{
								string itemId = table[curKey].ToString();
								if(!string.IsNullOrEmpty(itemId) && itemId.Length >= 2)
								{
									EWPlayerInfo.EquipmentIdx equipmentIdx = new EWPlayerInfo.EquipmentIdx();
									equipmentIdx._id = itemId;
									equipmentIdx._evolutionLevel = 0;
									subObjList.Add(equipmentIdx);
								}
							}
						}
					}
				});
			_curAcDataList = curData;
		}
		else
		{	// reset
			_curAcDataList = _acDataList;
		}
	}

	public void OnSkillUpgradeDataListMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		if(LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{	// modified
			SkillUpgradeDataList curData = ScriptableObject.CreateInstance<SkillUpgradeDataList>();
			ArrayList table = Utils.GetLiveOpesDataStep1(bookName);
			// Builds one new entry per row of the current list, so the merge can change upgrade
			// steps but cannot add new enemy/skill pairs.
			for(int skillUpgradeDataIndex = 0;skillUpgradeDataIndex < CurSkillUpgradeDataList._dataList.Count;++skillUpgradeDataIndex)
			{
				SkillUpgradeData skillUpgradeData = new SkillUpgradeData();
				skillUpgradeData._enemyId = CurSkillUpgradeDataList._dataList[skillUpgradeDataIndex]._enemyId;
				skillUpgradeData._skillId = CurSkillUpgradeDataList._dataList[skillUpgradeDataIndex]._skillId;
				skillUpgradeData._upgradeDataList = new List<UpgradeData>();
				Utils.GetLiveOpesData<UpgradeData>(table, skillUpgradeData._upgradeDataList, CurSkillUpgradeDataList._dataList[skillUpgradeDataIndex]._upgradeDataList, delegate(Type t, object obj, int index)
					{
						// Each upgrade step is keyed as enemyId_skillId_index, for example "X_Y_3"
						// for the fourth step of skill Y.
						return skillUpgradeData._enemyId + "_" + skillUpgradeData._skillId + "_" + index.ToString();
					});
				curData._dataList.Add(skillUpgradeData);
			}
			_curSkillUpgradeDataList = curData;
		}
		else
		{	// reset
			_curSkillUpgradeDataList = _skillUpgradeDataList;
		}
	}
	
	/// <summary>
	/// Splits the rows by sheet into item and group tables and merges each into a new list. Both
	/// lists are replaced together on enable and reset together on reset.
	/// </summary>
	public void OnGochaDataListMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		if(LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{	// modified
			ArrayList tables = Utils.GetLiveOpesDataStep1(bookName);
			
			ArrayList removeOrAddItemTable = new ArrayList();
			ArrayList removeOrAddGroupTable = new ArrayList();
			foreach(Hashtable curTable in tables)
			{
				if(curTable.ContainsKey("_sheet_name"))
				{
					string sheetName = (string)curTable["_sheet_name"];
					if(sheetName.Equals("GachaItem"))
					{
						removeOrAddItemTable.Add(curTable);
					}
					else if(sheetName.Equals("GachaGroup"))
					{
						removeOrAddGroupTable.Add(curTable);
					}
				}		
			}
			
			GachaItemList curData = ScriptableObject.CreateInstance<GachaItemList>();
			Utils.GetLiveOpesData<GachaItem>(removeOrAddItemTable, curData._dataList, MyGachaItemList._dataList, null, null, null, delegate(IList subObjList, Hashtable table, string key, Type subType)
				{
					if(subType.Equals(typeof(GachaGroupLoot)))
					{
						// Reads up to twenty group columns, each paired with weight and hit
						// columns of the same number; ids of one character or less are skipped.
						for(int groupIdx = 1;groupIdx <= 20;++groupIdx)
						{
							string curKey = "group" + groupIdx;
							if(table.ContainsKey(curKey))
							{
								string groupId = (string)table[curKey];
								int weight = Utils.GetInt(table[("weight" + groupIdx)]);
								bool hit = Utils.GetBool(table[("hit" + groupIdx)]);
								if(groupId.Length > 1)
								{
									GachaGroupLoot groupLoot = new GachaGroupLoot();
									groupLoot._groupId = groupId;
									groupLoot._weight = weight;
									groupLoot._hit = hit;
									subObjList.Add(groupLoot);
								}
							}
						}
					}
				});
			_curGachaItemList = curData;
			
			GachaGroupList curData2 = ScriptableObject.CreateInstance<GachaGroupList>();
			// Group rows are matched by reading _groupId through reflection and by the "groupId"
			// column of the incoming table.
			Utils.GetLiveOpesData<GachaGroup>(removeOrAddGroupTable, curData2._dataList, MyGachaGroupList._dataList, 
				delegate(Type t, object obj, int index)
				{
					FieldInfo sampleKey = t.GetField("_groupId");
					return sampleKey.GetValue(obj).ToString();
				},
				delegate(Hashtable usingTable)
				{
					return "groupId";
				}
				, null, delegate(IList subObjList, Hashtable table, string key, Type subType)
				{
					if(subType.Equals(typeof(GachaLoot)))
					{
						// Up to twenty loot slots per group, each as itemIdN, weightN and countN;
						// ids of one character or less are skipped.
						for(int itemIdx = 1;itemIdx <= 20;++itemIdx)
						{
							string curKey = "itemId" + itemIdx;
							if(table.ContainsKey(curKey))
							{
								string itemId = (string)table[curKey];
								int weight = Utils.GetInt(table[("weight" + itemIdx)]);
								int count = Utils.GetInt(table[("count" + itemIdx)]);
								if(itemId.Length > 1)
								{
									GachaLoot groupLoot = new GachaLoot();
									groupLoot._itemId = itemId;
									groupLoot._weight = weight;
									groupLoot._count = count;
									subObjList.Add(groupLoot);
								}
							}
						}
					}
				});
			_curGachaGroupList = curData2;
		}
		else
		{	// reset
			_curGachaItemList = _gachaItemList;
			_curGachaGroupList = _gachaGroupList;
		}
	}
	
	/// <summary>
	/// Splits the book into "fusion" and "evolution" sheets and merges each over its current list.
	/// The fusion dictionaries are rebuilt on both the enable and the reset path.
	/// </summary>
	public void OnEquipmentUpgradeDataListMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		if(LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{
			ArrayList tables = Utils.GetLiveOpesDataStep1(bookName);
			ArrayList fusionTable = new ArrayList();
			ArrayList evolutionTable = new ArrayList();
			foreach(Hashtable curTable in tables)
			{
				if(curTable.ContainsKey("_sheet_name"))
				{
					string sheetName = (string)curTable["_sheet_name"];
					if(sheetName.Equals("fusion"))
					{
						fusionTable.Add(curTable);
					}
					else if(sheetName.Equals("evolution"))
					{
						evolutionTable.Add(curTable);
					}
				}		
			}
			
			FusionDataList fusionData = ScriptableObject.CreateInstance<FusionDataList>();
			// Merge keys drop the underscores from GetKey, so "10_3_2_1" becomes "10321".
			Utils.GetLiveOpesData<FusionData>(fusionTable, fusionData._dataList, CurFusionDataList._dataList, delegate(Type t, object obj, int index)
				{
					FusionData temp = (FusionData)obj;
					return temp.GetKey().Replace("_", string.Empty);
				});
			_curFusionDataList = fusionData;
			// The fusion totals and map depend on the table just swapped in, so they are rebuilt
			// right after the assignment. The evolution list does not need a rebuild. The reset
			// branch below rebuilds them the same way from the shipped table.
			InitFusionLevelCount();
			
			EvolutionDataList evolutionData = ScriptableObject.CreateInstance<EvolutionDataList>();
			Utils.GetLiveOpesData<EvolutionData>(evolutionTable, evolutionData._dataList, CurEvolutionDataList._dataList, delegate(Type t, object obj, int index)
				{
					EvolutionData temp = (EvolutionData)obj;
					return temp.GetKey().Replace("_", string.Empty);
				}, null, null, delegate(IList subObjList, Hashtable table, string key, Type subType)
				{
					if(subType.Equals(typeof(EvolutionUpgradeNeed)))
					{
						// Evolution costs come from up to three column pairs, itemIdN and countN;
						// short ids are skipped.
						for(int itemIdx = 1;itemIdx <= 3;++itemIdx)
						{
							string curKey = "itemId" + itemIdx;
							if(table.ContainsKey(curKey))
							{
								string itemId = (string)table[curKey];
								int count = Utils.GetInt(table[("count" + itemIdx)]);
								if(itemId.Length > 1)
								{
									EvolutionUpgradeNeed itemNeed = new EvolutionUpgradeNeed();
									itemNeed._itemId = itemId;
									itemNeed._count = count;
									subObjList.Add(itemNeed);
								}
							}
						}
					}
				});
			_curEvolutionDataList = evolutionData;
		}
		else
		{
			_curFusionDataList = _fusionDataList;
			InitFusionLevelCount();
			_curEvolutionDataList = _evolutionDataList;
		}
	}

	/// <summary>
	/// On enable, each row with a non-empty id overlays its columns on a clone of the existing
	/// item, or on a new ItemData, and stores it under that id. Edits stay in ItemDataManager
	/// across enables. Reset clears the database and reloads the shipped arrays.
	/// </summary>
	public void OnItemDataMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		if(LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{	// modified
			ArrayList table = Utils.GetLiveOpesDataStep1(bookName);
			foreach(Hashtable curTable in table)
			{
				if(curTable.ContainsKey("id"))
				{
					string id = curTable["id"].ToString();
					if(!string.IsNullOrEmpty(id))
					{
						ItemData itemData = null;
						ItemData oriData = ItemDataManager.GetItemData(id);
						if(oriData != null)
						{
							itemData = Utils.Clone(oriData) as ItemData;
						}
						else
						{// new item.
							itemData = new ItemData();
						}
						Utils.LoadFromTable(itemData, curTable);
						ItemDataManager.SetData(id, itemData);
					}
				}
			}
		}
		else
		{	// reset
			_itemDataManager.DataBase.Clear();
			_itemDataManager.SetData(_itemDataList);
		}
	}
	
	public void OnLanguageDataMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		if(LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{	// modified
			// Only the active language's column is applied. Rows without it are ignored, and
			// switching language later does not pick up these edits.
			string currentLanguage = Localization.instance.currentLanguage;
			ArrayList table = Utils.GetLiveOpesDataStep1(bookName);
			foreach(Hashtable curTable in table)
			{
				if(curTable.ContainsKey("IDS"))
				{
					string ids = curTable["IDS"].ToString();
					if(!string.IsNullOrEmpty(ids) && curTable.ContainsKey(currentLanguage))
					{
						string textData = curTable[currentLanguage].ToString();
						
						if(Localization.instance.GetTextDictionary().ContainsKey(ids))
						{
							// Existing ids are overwritten and unknown ids are added, directly in
							// Localization's dictionary; Reset is the only way back.
							Localization.instance.GetTextDictionary()[ids] = textData;
						}
						else
						{
							Localization.instance.GetTextDictionary().Add(ids, textData);
						}
					}
				}
			}
		}
		else
		{	// reset
			Localization.instance.Reset();
		}
	}

	/// <summary>
	/// Applies each row with a non-empty id, value and type to the current config through SetValue.
	/// Rows whose type is not int, string, bool or float are ignored, and reset calls
	/// GlobalConfig.Reset.
	/// </summary>
	public void OnGlobalDataListMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		if(LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{	// modified
			ArrayList table = Utils.GetLiveOpesDataStep1(bookName);
			GlobalConfig curData = ScriptableObject.CreateInstance<GlobalConfig>();
			foreach(Hashtable curTable in table)
			{
				string id = string.Empty;
				if(curTable.ContainsKey("id"))
				{
					id = curTable["id"].ToString();
				}
				
				string valueData = string.Empty;
				if(curTable.ContainsKey("value"))
				{
					valueData = curTable["value"].ToString();
				}

				string type = string.Empty;
				if(curTable.ContainsKey("type"))
				{
					type = curTable["type"].ToString();
				}
				
				if(!string.IsNullOrEmpty(id) &&
				   !string.IsNullOrEmpty(valueData) &&
				   !string.IsNullOrEmpty(type))
				{
					BaseConfigData addData = null;
					if(type == "int")
					{
						// Convert.ToInt32 throws on non-numeric text, which aborts the rest of the
						// loop.
						addData = new IntConfigData();
						((IntConfigData)addData)._value = Convert.ToInt32(valueData);
					}
					if(type == "string")
					{
						addData = new StringConfigData();
						((StringConfigData)addData)._value = valueData;
					}
					if(type == "bool")
					{
						// The value is parsed as an integer, and only 1 is true: "1" gives true,
						// while "0" and "2" give false.
						addData = new BoolConfigData();
						((BoolConfigData)addData)._value = (Convert.ToInt32(valueData) == 1)? true : false;
					}
					if(type == "float")
					{
						addData = new FloatConfigData();
						((FloatConfigData)addData)._value = (float)Convert.ToDouble(valueData);
					}
					
					if(addData != null)
					{
						addData._id = id;
						addData._type = type;
						CurGlobalConfig.SetValue(addData);
					}
				}
			}
		}
		else
		{
			CurGlobalConfig.Reset();
		}
	}

	/// <summary>
	/// Keeps only rows from the "Sheet1" sheet and merges them by level. The existing entry's
	/// _level is read through reflection and matched against the table's "level" column.
	/// </summary>
	public void OnPlayerLevelDataListMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		if(LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{
			ArrayList table = Utils.GetLiveOpesDataStep1(bookName);
			ArrayList removeOrAddTable = new ArrayList();
			foreach(Hashtable curTable in table)
			{
				if(curTable.ContainsKey("_sheet_name"))
				{
					string sheetName = (string)curTable["_sheet_name"];
					if(sheetName.Equals("Sheet1"))
					{
						removeOrAddTable.Add(curTable);
					}
				}		
			}
			
			PlayerLevelDataList curData = ScriptableObject.CreateInstance<PlayerLevelDataList>();
			Utils.GetLiveOpesData<PlayerLevelData>(removeOrAddTable, curData._dataList, CurPlayerLevelDataList._dataList, delegate(Type t, object obj, int index)
				{
					FieldInfo sampleKey = t.GetField("_level");
					return sampleKey.GetValue(obj).ToString();
				},
				delegate(Hashtable usingTable)
				{
					return "level";
				});
			_curPlayerLevelDataList = curData;
		}
		else
		{
			_curPlayerLevelDataList = _playerLevelDataList;
		}
	}
    /// <summary>
    /// Nested logger singleton named "DataManager".
    /// </summary>
    class Logger : LoggerSingleton<Logger>
    {
        public Logger()
        {
            SetLoggerName("DataManager");
        }
    }
}
