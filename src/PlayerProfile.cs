/*
 * Holds one character's progress: encrypted currency, XP and level, per-difficulty level unlock
 * states, tutorial, skill, gacha and token counters, guild requests, inventory and equipped slots.
 * Equipped slots store inventory positions, and these are looked up in _playerInventory whenever
 * equipment is read, instanced or replaced. AddXP walks the level table from DataManager to turn
 * total XP into a level and a fraction toward the next level, firing the level-up and percent
 * delegates. Saving goes through hashtables encoded as JSON in separate common, inventory, quest,
 * token and summary sections. The last and highest mission are also written to PlayerPrefs under
 * keys suffixed with the account's current role.
 */
using System.Collections.Generic;
using Zenmetor.RuntimeDataProtection;
using Zenmetor.Utils;
using UnityEngine;
using System.IO;
using System.Collections;
using System;
using Zenmetor;
using Zenmetor.AssetBundles;

[System.Serializable]
public class PlayerProfile
{
	//////////////////////////////////////////////////////////////////////////////////
	/// INNER LOGGER CLASS - support new  Logger API ///
	//////////////////////////////////////////////////////////////////////////////////
	private class Logger : LoggerSingleton<Logger>
	{
		/// <summary>
		/// Gives the shared logger instance for this class its display name when the singleton
		/// creates it.
		/// </summary>
		public Logger()
		{
			SetLoggerName("Player Profile");
		}

	}

    public PlayerProfile()
    {
		
    }

	//main property
	public Encrypted<int> _currentSC = 100;
	/// <summary>
	/// The public int properties convert to and from the Encrypted&lt;int&gt; backing fields, so
	/// callers work with plain ints while the stored value stays wrapped.
	/// </summary>
	public int CurrentSC
	{
		get { return (int)_currentSC; }
		set { _currentSC = value;}
	}
	/// <summary>
	/// Fraction of the way from the current level to the next, from 0 to 1, written only through
	/// XpPercentChange, LoadTableData, CopyDataFrom and the load paths.
	/// </summary>
	public float _currentXpPrecent;
	/// <summary>
	/// Total XP accumulated across all levels, not XP within the current level; AddXP subtracts the
	/// cost of earlier levels to find the remainder.
	/// </summary>
	public Encrypted<int> _currentXp = 0;
	public int CurrentXp
	{
		get { return (int)_currentXp; }
		set { _currentXp = value;}
	}
	public Encrypted<int> _currentLevel = 1;
	public int CurrentLevel
	{
		get { return (int)_currentLevel; }
		set { _currentLevel = value;}
	}

	//some static info
	public int _upgradeWeaponTimes = 0;
	public int _playMultiplayerTimes = 0;
	public int _upgradeSkillTimes = 0;
	public int _maxCombo = 0;
	public int _honour = 0;
	public bool _used = false;
	
	public int _giftState = 0;
	public int _difficultyLevel;
	public int _class;
	public float _skillEffect1;
	public float _skillEffect2;
	/// <summary>
	/// Ten thousand ticks is one millisecond, so a fresh profile starts with a nearly expired gift
	/// timer.
	/// </summary>
	public TimeSpan _giftRemainingTime = new TimeSpan(10000);

	/// <summary>
	/// Keyed by string ids with int values; the three level-state dictionaries hold EW_LEVEL_STATE
	/// values as ints and are chosen by difficulty 0, 1 or 2 in GetLevelStateDict.
	/// </summary>
	public Dictionary<string, int> _gachaFreeCount = new Dictionary<string, int>();
	public Dictionary<string, int> _levelState = new Dictionary<string, int>();
	public Dictionary<string, int> _levelStateHard = new Dictionary<string, int>();
	public Dictionary<string, int> _levelStateLegendary = new Dictionary<string, int>();
	public Dictionary<string, int> _skillState = new Dictionary<string, int>();
	public Dictionary<string, int> _tutorialState = new Dictionary<string, int>();
	public Dictionary<string, int> _titleState = new Dictionary<string, int>();
	public Dictionary<string, int> _playhavenCounter = new Dictionary<string, int>();

	//guild
	public List<System.String> _requestGuilds = new List<System.String>();
	//skill
	public List<System.String> _usedSkill = new List<System.String>();
	
	/// <summary>
	/// Exposed read-only by reference through the properties below, so callers can modify the list
	/// contents directly.
	/// </summary>
	private List<int> _activeQuestIDList = new List<int>();
	private List<QuestProgress> _questProgressList = new List<QuestProgress>();
	
	public List<int> activeIDQuestList
	{
		get { return _activeQuestIDList; }
	}
	
	public List<QuestProgress> questProgressList
	{
		get { return _questProgressList; }
	}
		
	// data save string
	public DictionarySave _gachaFreeCountSave = new DictionarySave();
	/// <summary>
	/// These save companions are only paired with their dictionaries in ShowDebugInfo here.
	/// </summary>
	public DictionarySave _levelStateSave = new DictionarySave();
	public DictionarySave _skillStateSave = new DictionarySave();
	public DictionarySave _tutorialStateSave = new DictionarySave();
	
	//inventory
	public List<int> _equipmentInfos = new List<int>();
	/// <summary>
	/// _playerInventory holds owned items; _equipedInventory is a snapshot of equipped items filled
	/// by GetEquiedItems for the summary save.
	/// </summary>
	public PlayerInventory _playerInventory = new PlayerInventory();
	public PlayerInventory _equipedInventory = new PlayerInventory();
	/// <summary>
	/// Maps gacha token id to an int amount, filled by LoadGachaTokenJson and changed by the token
	/// methods.
	/// </summary>
	public Hashtable _token = new Hashtable();

	//For mobile Tower reward record checkpoint       
	public Hashtable _towerRewardHistoryCheckpoint = new Hashtable();  

	/// <summary>
	/// Copies scalar progress but empties the dictionaries, quest list, guild requests, equipment
	/// and inventory instead of copying them. Skill state is rebuilt from the copied used-skill
	/// list: each non-empty id is set to level 1, so unused skills keep whatever level they had
	/// here. Difficulty, gift, tokens and tower checkpoints are left untouched.
	/// </summary>
	public void CopyDataFrom(PlayerProfile target)
	{

		CurrentXp = target.CurrentXp;
		CurrentSC = target.CurrentSC;
		_currentXpPrecent = target._currentXpPrecent;
		CurrentLevel = target.CurrentLevel;

		_upgradeWeaponTimes = target._upgradeWeaponTimes;
		_playMultiplayerTimes = target._playMultiplayerTimes;
		_upgradeSkillTimes = target._upgradeSkillTimes;
		_maxCombo = target._maxCombo;
		_honour = target._honour;
		_used = target._used;
		
		_gachaFreeCount.Clear();
		_levelState.Clear();
		_levelStateHard.Clear();
		_levelStateLegendary.Clear();
		_skillState.Clear();
		_tutorialState.Clear();
		_questProgressList.Clear();
		_playhavenCounter.Clear();

		

		_usedSkill.Clear();
		_usedSkill.AddRange(target._usedSkill);

		foreach(string skillId in _usedSkill)
		{
			if(skillId != null && skillId != string.Empty)
			{
				ChangeSkillLevel(skillId, 1);
			}
		}

		_requestGuilds.Clear();
		_equipmentInfos.Clear();
		_playerInventory._inventory.Clear();
	}

	/// <summary>
	/// Compares the item count against the bag size of the account profile, so stacks count once
	/// each.
	/// </summary>
	public bool IsInventoryFull()
	{
		return _playerInventory._inventory.Count >= PlayerInfoManager.Singleton.AccountProfile.BagSize;
	}

	/// <summary>
	/// Counts items flagged new in the account's current profile, which is not necessarily this
	/// instance.
	/// </summary>
	public int HasNewItems()
	{
		int newItems = 0;
		List<ItemInventory> inventory = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory;
		foreach(ItemInventory itemInventory in inventory)
		{
			if(itemInventory._isNew)
			{
				++newItems;
			}
		}
		return newItems;
	}

	public int GetGachaFreeCount(string gachaId)
	{
		if(_gachaFreeCount.ContainsKey(gachaId))
		{
			return _gachaFreeCount[gachaId];
		}
		return 0;
	}

	/// <summary>
	/// Adds count as a delta; an unknown id starts at count, so a negative count can create a
	/// negative entry.
	/// </summary>
	public void ChangeGachaFreeCount(string gachaId, int count)
	{
		if(_gachaFreeCount.ContainsKey(gachaId))
		{
			_gachaFreeCount[gachaId] += count;
		}
		else
		{
			_gachaFreeCount[gachaId] = count;
		}
	}

	public void ChangeTutorialState(string tutorialId, int state)
	{
		if(_tutorialState.ContainsKey(tutorialId))
		{
			_tutorialState[tutorialId] = state;
		}
		else
		{
			_tutorialState.Add(tutorialId, state);
		}

	}

	/// <summary>
	/// Starts from the stored value and may raise it to NEW_UNLOCK for three special tutorials,
	/// storing the raised value. If the result is still not NEW_UNLOCK, an only-once tutorial
	/// reports NEW_UNLOCK when the account-wide state allows it, without storing that here.
	/// </summary>
	public int GetTutorialState(string tutorialId)
	{
		int tutorialState = 0;
		if(_tutorialState.ContainsKey(tutorialId))
		{
			tutorialState = _tutorialState[tutorialId];
		}

		// These skill tutorials unlock once their village level is at least NEW_UNLOCK on the
		// current difficulty, regardless of the stored tutorial state.
		if(tutorialId == TutorialManager._level_use_skill1_40 &&
			(int)GetLevelState("village") >= (int)EW_LEVEL_STATE.NEW_UNLOCK)
		{
			tutorialState = (int)EW_LEVEL_STATE.NEW_UNLOCK;
			ChangeTutorialState(tutorialId, (int) EW_LEVEL_STATE.NEW_UNLOCK);
		}

		if(tutorialId == TutorialManager._level_use_skill2_50 &&
			(int)GetLevelState("village2") >= (int)EW_LEVEL_STATE.NEW_UNLOCK)
		{
			tutorialState = (int)EW_LEVEL_STATE.NEW_UNLOCK;
			ChangeTutorialState(tutorialId, (int) EW_LEVEL_STATE.NEW_UNLOCK);
		}
		
		//town resource
		if(tutorialId == TutorialTownManager._town_skill_50 &&_usedSkill.Count >= 3 && tutorialState == 0)
		{
			// The town skill tutorial unlocks only when at least three skills have been used and
			// it was never stored or stored as 0.
			tutorialState = (int) EW_LEVEL_STATE.NEW_UNLOCK;
			ChangeTutorialState(tutorialId, (int) EW_LEVEL_STATE.NEW_UNLOCK);
		}

		if(tutorialState != (int)EW_LEVEL_STATE.NEW_UNLOCK)
		{
			//handle town tutorial
			TutorialTown oneTutorialTown = TutorialTownManager.Instance.GetTutorialTown(tutorialId);
			if(oneTutorialTown != null)
			{
				if(oneTutorialTown._only_once == true)
				{
					int onceCanDo = PlayerInfoManager.Singleton.AccountProfile.GetTutorialStateOnlyOnce(tutorialId);
					if(onceCanDo == (int)EW_LEVEL_STATE.NEW_UNLOCK)
					{
						return (int)EW_LEVEL_STATE.NEW_UNLOCK;
					}
				}
			}
			else
			{
				TutorialLevel oneTutorial = TutorialManager.Instance.GetTutorialLevel(tutorialId);
				if(oneTutorial != null && oneTutorial._only_once == true)
				{
					int onceCanDo = PlayerInfoManager.Singleton.AccountProfile.GetTutorialStateOnlyOnce(tutorialId);
					if(onceCanDo == (int)EW_LEVEL_STATE.NEW_UNLOCK)
					{
						return (int)EW_LEVEL_STATE.NEW_UNLOCK;
					}
				}
			}
		}
		return tutorialState;
	}
	
	//this api is dedicated to determine if a tutorial is only once or always available, please don't use it for any other purpose
	public int GetTutorialStateForOnlyOnce(string tutorialId)
	{
		// Returns only the raw stored value, with none of the overrides or account lookups in
		// GetTutorialState.
		if(_tutorialState.ContainsKey(tutorialId))
		{
			return _tutorialState[tutorialId];			
		}
		return 0;
	}
	
	/// <summary>
	/// Returns the first level on the current difficulty whose state is NEW_UNLOCK in the
	/// dictionary's enumeration order, or null when none is.
	/// </summary>
	public string GetNewestMissionAvailable()
	{
		Dictionary<string, int> states = GetLevelStateDict(_difficultyLevel);
		foreach(KeyValuePair<string, int> one in states)
		{
			int num = (int)(one.Value);
			if(num == (int)EW_LEVEL_STATE.NEW_UNLOCK)
			{
				return one.Key;
			}
		}
		return null;
	}

	//level
	public void ResetLevelState(string levelName, int difficultyLevel)
	{
		// Removing the key makes GetLevelState report LOCKED for this level again.
		Dictionary<string, int> dicState = GetLevelStateDict(difficultyLevel);
		if(dicState.ContainsKey(levelName))
		{
			dicState.Remove(levelName);
		}
	}

	/// <summary>
	/// State only moves forward: an existing entry is overwritten only by a larger enum value, so a
	/// finished level is never dropped back to NEW_UNLOCK. A new key stores whatever state is
	/// passed.
	/// </summary>
	public void ChangeLevelState(string levelName, int difficultyLevel, EW_LEVEL_STATE state)
	{
		Dictionary<string, int> dicState = GetLevelStateDict(difficultyLevel);
		if(dicState.ContainsKey(levelName))
		{
			if(state > (EW_LEVEL_STATE)dicState[levelName])
			{
				dicState[levelName] = (int)state;
			}
		}
		else
		{
			dicState.Add(levelName, (int)state);
		}
	}

	/// <summary>
	/// Difficulty 0 is normal, 1 hard and 2 legendary; any other value returns null.
	/// </summary>
	public Dictionary<string, int> GetLevelStateDict(int difficultyLevel)
	{
		Dictionary<string, int> dicState = null;
		switch(difficultyLevel)
		{
		case 0:
			dicState = _levelState;
			break;
		case 1:
			dicState = _levelStateHard;
			break;
		case 2:
			dicState = _levelStateLegendary;
			break;
		default:
			break;
		}

		return dicState;
	}

	public EW_LEVEL_STATE GetLevelState(string levelName, int difficultyLevel)
	{
		Dictionary<string, int> dicState = GetLevelStateDict(difficultyLevel);

		if(dicState.ContainsKey(levelName))
		{
			return (EW_LEVEL_STATE)dicState[levelName];
		}

		// A level with no entry counts as LOCKED.
		return EW_LEVEL_STATE.LOCKED;
	}

	public EW_LEVEL_STATE GetLevelState(string levelName)
	{
		return GetLevelState(levelName, _difficultyLevel);
	}

	/// <summary>
	/// Unlocks a locked level, and stores the change, when it is the first level of difficulty 0
	/// (no predecessor) or its predecessor on the same difficulty is strictly past NEW_UNLOCK.
	/// Merely unlocking the predecessor is not enough.
	/// </summary>
	public EW_LEVEL_STATE GetLevelState(string levelName, int difficulty, string prelevelName)
	{
		EW_LEVEL_STATE levelState = GetLevelState(levelName, difficulty);
		if(levelState == EW_LEVEL_STATE.LOCKED)
		{
			if((string.IsNullOrEmpty(prelevelName) && difficulty == 0) ||
			(GetLevelState(prelevelName, difficulty) > EW_LEVEL_STATE.NEW_UNLOCK))
			{
				levelState = EW_LEVEL_STATE.NEW_UNLOCK; //update it to new unlock
				ChangeLevelState(levelName, difficulty, levelState);
			}
		}
		return levelState;
	}
	
	public EW_LEVEL_STATE GetLevelState(string levelName, int difficulty, string prelevelName, string predifficultyLevelName)
	{
		EW_LEVEL_STATE levelState = GetLevelState(levelName, difficulty);
		if(levelState == EW_LEVEL_STATE.LOCKED)
		{
			// Same rule as the three-argument overload.
			bool unlockByPrevLevel = (string.IsNullOrEmpty(prelevelName) && difficulty == 0) ||
										(GetLevelState(prelevelName, difficulty) > EW_LEVEL_STATE.NEW_UNLOCK);
			// A harder difficulty can also open from the named level on the difficulty just below
			// it, once that one is past NEW_UNLOCK; for example, hard level X opens when normal
			// level X is completed.
			bool unlockByPrevDif = (difficulty > 0) && (!string.IsNullOrEmpty(predifficultyLevelName)) && 
									(GetLevelState(predifficultyLevelName, difficulty-1) > EW_LEVEL_STATE.NEW_UNLOCK);
			
			// Either condition is enough; the new state is persisted so later plain GetLevelState
			// calls see it.
			if(unlockByPrevLevel || unlockByPrevDif)
			{
				levelState = EW_LEVEL_STATE.NEW_UNLOCK;
				ChangeLevelState(levelName, difficulty, levelState);
			}
		}
		return levelState;
	}

	public void UpdateLevelsStates()
	{
		List<LevelData> dataList = LevelManager.Singleton.GetLevelConfigs(_difficultyLevel)._levels;
		for(int i=0;i<dataList.Count;++i)
		{
			LevelData levelData = dataList[i];
			// Called only for the unlock side effect. One pass is enough because unlocking depends
			// on predecessors already past NEW_UNLOCK, a state this pass never sets.
			GetLevelState(levelData._level, _difficultyLevel, levelData._preLevel, levelData._preDifficultyLevel);
		}
		
	}

	public void SaveLastMissonToLocal(int missionId, string type, LevelRegion region)
	{
		// Ids outside 0 to 255 are stored as 255.
		if(missionId > 255 || missionId < 0)
		{
			missionId = 255;
		}

		int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
		
		PlayerPrefs.SetInt("LASTLEVEL" + role, missionId);
		PlayerPrefs.SetString("LASTTYPE" + role, type);
		// Rome, Crete and Olympus map to the codes 01, 02 and 03; any other region leaves an empty
		// code.
		string sRegion = string.Empty;
		switch(region)
		{
		case LevelRegion.Rome:
			sRegion = "01";
			break;
		case LevelRegion.Crete:
			sRegion = "02";
			break;
		case LevelRegion.Olympus:
			sRegion = "03";
			break;
		}

		PlayerPrefs.SetString("LASTREGION" + role, sRegion);
		// Pads the id to three digits. For example, mission 7 in Crete with type "main" is stored
		// as "02_007_main", while 42 becomes "042".
		string sId = missionId.ToString();
		if(missionId < 10)
		{
			sId = "00" + sId;
		}
		else if(missionId < 100)
		{
			sId = "0" + sId;
		}
		sId = sRegion + "_" + sId + "_" + type;
		PlayerPrefs.SetString("LASTMID" + role, sId);
	}

	/// <summary>
	/// Stores the caller's region and mission id strings verbatim, with no padding or region
	/// mapping.
	/// </summary>
	public void SaveLastMissonIdToLocal(int missionId, string type, string region, string mId)
	{
		if(missionId > 255 || missionId < 0)
		{
			missionId = 255;
		}
		int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
		
		PlayerPrefs.SetInt("LASTLEVEL" + role, missionId);
		PlayerPrefs.SetString("LASTTYPE" + role, type);
		PlayerPrefs.SetString("LASTREGION" + role, region);
		
		PlayerPrefs.SetString("LASTMID" + role, mId);
	}
	
	public int GetLastMission()
	{
		int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
		return PlayerPrefs.GetInt("LASTLEVEL" + role, 0);
	}
	
	/// <summary>
	/// Each out value falls back to "none" when nothing was saved for the current role.
	/// </summary>
	public void GetLastMission(out string type, out string region, out string mId)
	{
		int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
		type = PlayerPrefs.GetString("LASTTYPE" + role , "none");
		region = PlayerPrefs.GetString("LASTREGION" + role, "none");
		mId = PlayerPrefs.GetString("LASTMID" + role, "none");

	}
	
	public void SaveMaxMissionToLocal(int missionId)
	{
		int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
		int maxMissionId = PlayerPrefs.GetInt("MAXMISSIONLEVEL"+ role, 0);
		// Ids above 100 are ignored, and a stored maximum is only ever raised, never lowered.
		if(missionId > 100)
		{
			return;
		}
		if(missionId > maxMissionId)
		{
			PlayerPrefs.SetInt("MAXMISSIONLEVEL"+ role, missionId);
		}
	}

	public int GetMaxMissionLevel()
	{
		int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
		return PlayerPrefs.GetInt("MAXMISSIONLEVEL"+ role, 0);
	}

	/// <summary>
	/// Only the four dictionaries that have save companions are passed to the debug output.
	/// </summary>
	public void ShowDebugInfo()
	{
		AccountProfile.DebugDictionary(_gachaFreeCount, _gachaFreeCountSave);
		AccountProfile.DebugDictionary(_levelState, _levelStateSave);
		AccountProfile.DebugDictionary(_skillState, _skillStateSave);
		AccountProfile.DebugDictionary(_tutorialState, _tutorialStateSave);
	}
	
	/// <summary>
	/// Raised from AddXP; ClearDelegate drops every subscriber at once.
	/// </summary>
	public DelegateLevelUp OnLevelUp;
	public DelegateXpPercent OnXpPerCentChange;

	public void ClearDelegate()
	{
		OnLevelUp = null;
		OnXpPerCentChange = null;
	}

	
	//guild
	public void requestGuild(string name)
	{
		// Duplicates are allowed, so requestGuildTimes counts repeated requests too.
		_requestGuilds.Add(name);
	}
	public bool hasRequestGuild(string name)
	{
		foreach(string oneRequest in _requestGuilds)
		{
			if(name == oneRequest)
			{
				return true;
			}
		}
		return false;
	}
	
	public int requestGuildTimes()
	{
		return _requestGuilds.Count;
	}
	//skill related
	public int GetSkillLevel(string skillName)
	{
		// An unknown skill counts as level 0; UpgradeSkill starts such a skill at 1.
		if(_skillState.ContainsKey(skillName))
		{
			return _skillState[skillName];
		}
		return 0;
	}
	public void UpgradeSkill(string skillName)
	{
		if(_skillState.ContainsKey(skillName))
		{
				++_skillState[skillName];
		}
		else
		{
			_skillState[skillName] = 1;
		}
	}
	public void ChangeSkillLevel(string skillName, int level)
	{
		_skillState[skillName] = level;
	}
	
	
	////item related
	
	public ItemInventory GetCurrentEqupedItem(PART part)
	{
		// Slots hold inventory positions; a slot that no longer resolves to an item is skipped,
		// and the first item in the requested part wins.
		for(int i = 0; i < _equipmentInfos.Count; ++i)
		{
			ItemInventory itemInventory = _playerInventory.GetItem(_equipmentInfos[i]);
			//item could be invalid
			if(itemInventory != null && itemInventory.ItemData._part == part)
			{
				return itemInventory;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Replaces the target's contents with one entry per slot, adding whatever GetItem returns,
	/// null included.
	/// </summary>
	public void GetEquiedItems(PlayerInventory inventory)
	{
		inventory._inventory.Clear();
		for(int i = 0; i < _equipmentInfos.Count; ++i)
		{
			ItemInventory itemInventory = _playerInventory.GetItem(_equipmentInfos[i]);
			inventory._inventory.Add(itemInventory);
		}
	}

    /// <summary>
    /// Builds lightweight id and evolution-level pairs for the equipped items, skipping slots that
    /// no longer resolve.
    /// </summary>
    public void GetSelfEquipmentIds(List<EWPlayerInfo.EquipmentIdx> ids)
    {
		ids.Clear();

        for (int i = 0; i < _equipmentInfos.Count; ++i)
        {
            ItemInventory itemInventory = _playerInventory.GetItem(_equipmentInfos[i]);
			if (itemInventory == null) continue;
			EWPlayerInfo.EquipmentIdx equipmentIdx = new EWPlayerInfo.EquipmentIdx();
			equipmentIdx._id = itemInventory._itemDataId;
			equipmentIdx._evolutionLevel = itemInventory._evolutionLevel;
			ids.Add(equipmentIdx);
        }
	}
	
	/// <summary>
	/// Creates a scene object for each equipped item of equipment, vanity or pet type, and skips
	/// ornaments. The prefab path depends on role; paths of one character or less are skipped. The
	/// caller receives the new instances and must destroy them itself.
	/// </summary>
	public void GetSelfEquipmentInstance(List<GameObject> equipmentInstances, int role)
	{
		equipmentInstances.Clear();

        for (int i = 0; i < _equipmentInfos.Count; ++i)
        {
            ItemInventory itemInventory = _playerInventory.GetItem(_equipmentInfos[i]);
			if (itemInventory == null) continue;

			// Item data is resolved by data id, not by inventory position.
			ItemData itemData = DataManager.Instance.GetItemData(itemInventory._itemDataId);
			
			if (itemData._type == ItemType.Ornament)
			{
				continue;
			}

			if (ItemInventory.IsEquipment(itemData)
                 || itemData._type == ItemType.Vanity
                 || itemData._type == ItemType.Pet)
			{
				string path = itemData.GetInstancePath(role);
                if (path != null && path.Length > 1)
				{
                    var pfb = AssetBundles.Load(path) as GameObject;
                    var instance = UnityEngine.Object.Instantiate(pfb) as GameObject;
					EWEquipmentsBase equipmentsBase = instance.GetComponent<EWEquipmentsBase>();
					// The evolution level is copied onto the instance's EWEquipmentsBase component
					// so that the visual matches the stored item.
					equipmentsBase._evolutionLevel = itemInventory._evolutionLevel;
                    equipmentInstances.Add(instance);

				}
			}
        }
	}

    /// <summary>
    /// Same instancing rules as GetSelfEquipmentInstance, but driven by a list of ids and evolution
    /// levels, such as one produced by GetSelfEquipmentIds, so it needs no inventory.
    /// </summary>
    public static void GetOtherEquipmentInstanceWithIds(List<GameObject> equipmentInstances, List<EWPlayerInfo.EquipmentIdx> ids, int role)
    {
        equipmentInstances.Clear();

        for (int i = 0; i < ids.Count; ++i)
        {
            ItemData itemData = DataManager.Instance.GetItemData(ids[i]._id);

            if (itemData._type == ItemType.Ornament)
            {
                continue;
            }

            if (ItemInventory.IsEquipment(itemData)
                 || itemData._type == ItemType.Vanity
                 || itemData._type == ItemType.Pet)
            {
                string path = itemData.GetInstancePath(role);
                
                if (path != null && path.Length > 1)
                {
                    var pfb = AssetBundles.Load(path) as GameObject;
                    var instance = UnityEngine.Object.Instantiate(pfb) as GameObject;
					EWEquipmentsBase equipmentsBase = instance.GetComponent<EWEquipmentsBase>();
					equipmentsBase._evolutionLevel = ids[i]._evolutionLevel;
					equipmentInstances.Add(instance);
                }
            }
        }
    }
	
	/// <summary>
	/// Starting equipment is rolled, equipped by position and flagged as not new. Each starting bag
	/// item is added once per unit of _count, so every unit gets its own attribute roll and new
	/// flag.
	/// </summary>
	public void CreateDefault(List<string> equipmentIds, List<InitItem> initItems)
	{
		_equipmentInfos.Clear();
		for(int i = 0; i < equipmentIds.Count; ++i)
		{
			int index = AddItemRandom(equipmentIds[i]);
			_equipmentInfos.Add(index);
			_playerInventory.GetItem(index)._isNew = false;
		}
		
		//initial bag items
		foreach(InitItem item in initItems)
		{
			for(int i = 0; i < item._count; ++i)//add one by one
			{
				int index = AddItemRandom(item._itemId);
				_playerInventory.GetItem(index)._isNew = true;
				////initial items will be set as new items
			}
		}
	}
	
	public void CheatAddItmes(List<string> ids)
	{
		for(int i = 0; i < ids.Count; ++i)
		{
			AddItemRandom(ids[i]);
		}
	}
	
	public int AddItemRandom(string itemId)
	{
		ItemData itemData = DataManager.Instance.GetItemData(itemId);
		EquipAttList equipAttList = new EquipAttList();
		CreateAttribute(itemData, equipAttList);
		return AddItemToInvenory(itemData, equipAttList, 1);
	}
	
	/// <summary>
	/// Reads exactly the first three type and value pairs, so both arrays need at least three
	/// entries.
	/// </summary>
	public void CheatAddItem(string itemId, string[] types, float[] vals)
	{
		ItemData itemData = DataManager.Instance.GetItemData(itemId);
		EquipAttList equipAttList = new EquipAttList();
		for(int i = 0; i < 3; ++i)
		{
			equipAttList.AddAttribute(types[i], vals[i]);
		}
		AddItemToInvenory(itemData, equipAttList, 1);
	}
	
	/// <summary>
	/// Returns the inventory position the item was stored at, which is the value the equipment
	/// slots hold.
	/// </summary>
	public int AddItemToInvenory(ItemData itemData, EquipAttList equipAttList, int amount)
	{
		return _playerInventory.AddItemInventory(itemData, equipAttList, amount);
	}
	
	/// <summary>
	/// Gives attributes only to equipment. Random-attribute items use the weighted score split.
	/// Fixed items roll each of up to three attributes within its min and max, and a slot is used
	/// only when its minimum is above zero.
	/// </summary>
	public static void CreateAttribute(ItemData itemData, EquipAttList equipAttList)
	{
		if(itemData == null)
		{
			return;
		}
		
		if(ItemInventory.IsEquipment(itemData))
		{
			if(itemData._isRandomAttr)
			{
				GetRandomAttribute(itemData, equipAttList);
			}
			else
			{
				float val = 0;
				if(itemData._attrMin0 > 0)
				{
					val = UnityEngine.Random.Range(itemData._attrMin0 , itemData._attrMax0);
					equipAttList.AddAttribute(itemData._attrId0 ,val);
				}
				if(itemData._attrMin1 > 0)
				{
					val = UnityEngine.Random.Range(itemData._attrMin1 , itemData._attrMax1);
					equipAttList.AddAttribute(itemData._attrId1 ,val);
				}
				if(itemData._attrMin2 > 0)
				{
					val = UnityEngine.Random.Range(itemData._attrMin2 , itemData._attrMax2);
					equipAttList.AddAttribute(itemData._attrId2 ,val);
				}
			}
		}
	}

	public static void GetRandomAttribute(ItemData itemData, EquipAttList equipAttList)
	{
		int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
		PropertyWeightDataList weightList = DataManager.Instance.GetWeightList(itemData, role);
		
		if(weightList != null)
		{
			// A negative main-percent minimum means the item has no main attribute, so the whole
			// loot score is split over three weighted attributes.
			if(itemData._mainPercentMin < 0)//not possible to be potential attribute
			{
				LootWithScore(weightList._dataList, equipAttList, itemData._lootScore, 3);
			}
			else
			{
				// For example, with a loot score of 200 and a main percent of 0.3, the main
				// attribute gets score 60 and the remaining 140 is split over two more attributes.
				float mainPercent = UnityEngine.Random.Range(itemData._mainPercentMin, itemData._mainPercentMax);
				float mainScore = itemData._lootScore * mainPercent;
				equipAttList.AddAttribute(itemData._mainType, GetValueFromScore(itemData._mainType, mainScore));
				
				float restScore = itemData._lootScore - mainScore;
				LootWithScore(weightList._dataList, equipAttList, restScore, 2);
			}
		}
	}
	
	/// <summary>
	/// Converts an attribute score into an attribute value by dividing by that type's per-unit
	/// score. For example, score 60 with a unit score of 4 gives 15. A type not in the table
	/// returns the score unchanged, matching the unit score of 1 that GetScoreOnUnit assumes.
	/// </summary>
	public static float GetValueFromScore(EW_HIT_PARAMS type, float score)
	{
		float ret = score;
		List<PropertyScore> propertyScoreList = DataManager.Instance._upgradeConfigData._attributeDataList._dataList;
		foreach(PropertyScore one in propertyScoreList)
		{
			if(one._type == type)
			{
				ret = score / one._score;
				break;
			}
			
		}
		return ret;
	}
	
	public static float GetScoreOnUnit(EW_HIT_PARAMS type)
	{
		List<PropertyScore> propertyScoreList = DataManager.Instance._upgradeConfigData._attributeDataList._dataList;
		foreach(PropertyScore one in propertyScoreList)
		{
			if(one._type == type)
			{
				return one._score;
			}
		}
		return 1;
	}
	
	/// <summary>
	/// Splits a score among up to needAttributeCount attributes, each of a randomly weighted type.
	/// The first step takes a random share of the score, the second a share of the remainder, and
	/// the last takes all that is left. Starting with 2 skips the first step.
	/// </summary>
	public static void LootWithScore(List<PropertyWeightData> dataList, EquipAttList equipAttList, float score, int needAttributeCount)
	{
		UpgradeConfigData upgradeConfigData = DataManager.Instance._upgradeConfigData;
		while(true)
		{
			PropertyWeightData weightData = GetRandomWeight(dataList);
			
			if(needAttributeCount == 3)//first attribute
			{
				float percent = UnityEngine.Random.Range(upgradeConfigData._firstAttMin, upgradeConfigData._firstAttMax);
				float needScore = score * percent;
				score -= needScore;
				equipAttList.AddAttribute(weightData._type, GetValueFromScore(weightData._type, needScore));
				needAttributeCount = 2;
				// For example, with score 100 and percent 0.6 the first attribute gets 60 and 40
				// remains. Generation stops here when the unused fraction, 0.4, is below the
				// configured discard threshold.
				if(1 - percent < upgradeConfigData._firstAttDiscard)
				{
					break;
				}
			}
			else if(needAttributeCount == 2)//second attribute
			{
				float percent = UnityEngine.Random.Range(upgradeConfigData._secondAttMin, upgradeConfigData._secondAttMax);
				float needScore = score * percent;
				score -= needScore;
				equipAttList.AddAttribute(weightData._type, GetValueFromScore(weightData._type, needScore));
				needAttributeCount = 1;
				if(1 - percent < upgradeConfigData._secondAttDiscard)//too small to make sense
				{
					break;
				}
			}
			else if(needAttributeCount == 1)//needScore == score
			{
				// The last attribute absorbs all the remaining score, so no score is left over.
				float needScore = score;
				equipAttList.AddAttribute(weightData._type, GetValueFromScore(weightData._type, needScore));
				needAttributeCount = 0;
				break;
			}
			
			if(needAttributeCount <= 0)
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Weighted pick: draws from 0 up to, but not including, the total weight and returns the first
	/// entry whose running sum exceeds the draw. With weights 3, 1 and 6, draws 0 to 2 pick the
	/// first, 3 picks the second, and 4 to 9 pick the third. An empty list, or all weights zero,
	/// returns null.
	/// </summary>
	public static PropertyWeightData GetRandomWeight(List<PropertyWeightData> list)
	{
		if(list.Count == 0)
		{
			return null;
		}
		
		int totalWeight = 0;
		for(int i = 0; i < list.Count; ++i)
		{
			totalWeight += list[i]._weight;
		}
		
		int val = UnityEngine.Random.Range(0, totalWeight);
		int tmpWeight = 0;
		for(int i = 0; i < list.Count; ++i)
		{
			tmpWeight += list[i]._weight;
			if(val < tmpWeight)
			{
				return list[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Adding zero XP takes the rebuild branch of AddXP, which recomputes the level from total XP
	/// starting at level 1.
	/// </summary>
	public void RecalculateLevel()
	{
		AddXP(0);
	}
	
	/// <summary>
	/// Counts how many table entries, from index 0, the XP can pay for in order. For example, with
	/// costs 0, 100 and 200, an XP of 250 pays 0 and 100 and returns 2.
	/// </summary>
	public static int calculateLevel(int xp)
	{
		List<PlayerLevelData> dataList = DataManager.Instance.CurPlayerLevelDataList._dataList;
		int ret = 0;
		foreach(PlayerLevelData one in dataList)
		{
			if(xp < one._xp)
			{
				break;
			}
			++ret;
			xp -= one._xp;
		}
		return ret;
	}
	
    public bool IsReachMaxLevel()
    {
        return CurrentLevel >= (int)DataManager.Instance.CurGlobalConfig.getConfig("player_max_level");
    }
    
    public void AddXP(int xp)
    {
        //return if reach max level
        if (xp > 0 && IsReachMaxLevel())
        {
			// The configured player_max_level blocks any further gain; the table length sets a
			// second, separate cap below.
			return;
        }

		List<PlayerLevelData> dataList = DataManager.Instance.CurPlayerLevelDataList._dataList;
		
		// The last table index is the highest level reachable; a profile already at it is clamped
		// and gets no XP.
		int maxLevel = dataList.Count - 1;
		if(CurrentLevel >= maxLevel)
		{
			CurrentLevel = maxLevel;
			return;
		}
		
		int sumXp = 0;
		int restXp = 0;
		int levelXp = 0;
		
		CurrentXp += xp;
		
		// For a gain, sumXp is the XP spent reaching the current level, summed from table index 1.
		// Index 0 is never counted here.
		if(xp > 0)
		{
			for(int i = 1; i < CurrentLevel; ++i)
			{
				sumXp += dataList[i]._xp;
			}
		}
		else//update old database when player downgrate weapon and make and inconsistency in player profile
		{
			// Zero or negative changes rebuild from level 1 by replaying the full total XP;
			// listeners are told about the reset to level 1 first.
			CurrentLevel = 1;
			
			if(OnLevelUp != null)
			{
				OnLevelUp(CurrentLevel);
			}
			
			if(CurrentXp < 0)
			{
				CurrentXp = 0;
				XpPercentChange(0);
				return;
			}
		}
		
		// Example: costs 0, 100, 200, 300, level 2 and total 350 after the gain. sumXp is 100, so
		// 250 remains. Paying 200 raises the level to 3, leaving 50, and 50 of 300 gives a percent
		// of about 0.17.
		restXp = CurrentXp - sumXp;
		while(restXp > 0)
		{
			levelXp = dataList[CurrentLevel]._xp;
			if(restXp >= levelXp)
			{
				restXp -= levelXp;
				
				// Landing exactly on a level boundary resets the bar to empty before the level
				// increases.
				if(restXp == 0)//don't show level up, it should already be shown
				{
					XpPercentChange(0);
				}
				
				++CurrentLevel;
				
				if(CurrentLevel > maxLevel)
				{
					CurrentLevel = maxLevel;
					XpPercentChange(1);
					restXp = 0;
				}
				
				// The level-up quest update is issued only when a level-up listener is attached.
				if(OnLevelUp != null)
				{
					OnLevelUp(CurrentLevel);
					//quest player_level_up
					QuestManager.instance.UpdateQuests(QuestTargetType.level_up, "-1", CurrentLevel);
				}
			}
			else
			{
				float percent = (restXp * 1.0f)/ levelXp;
				XpPercentChange(percent);
				break;
			}
		}
	}
	
	/// <summary>
	/// Stores the fraction and forwards it to the percent listener, if any.
	/// </summary>
	void XpPercentChange(float percent)
	{
		_currentXpPrecent = percent;
		if(OnXpPerCentChange != null)
		{
			OnXpPerCentChange(_currentXpPrecent);
		}
	}
	
	/// <summary>
	/// Compares inventory positions, so this is true only for the exact equipped copy, not for
	/// another copy of the same item data.
	/// </summary>
	public bool IsEquip(ItemInventory itemInventory)
	{
		foreach(int id in _equipmentInfos)
		{
			if(itemInventory._inventoryPos == id)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Removes the whole stack by passing its full amount.
	/// </summary>
	public void SellItem(ItemInventory itemInventory)
	{
		_playerInventory.RemoveItem(itemInventory, (int)itemInventory._amount);
	}
	
	public void UnEquipItem(ItemInventory itemInventory)
	{
		_equipmentInfos.Remove(itemInventory._inventoryPos);
	}
	
	/// <summary>
	/// Keeps at most one item per part: the first slot whose item is in the same part is swapped
	/// for this item. Re-equipping an item that is already equipped removes it and adds it back, so
	/// there is no duplicate.
	/// </summary>
	public void EquipItem(ItemInventory itemInventory)
	{
		int needRemoveId = -1;
		foreach(int id in _equipmentInfos)
		{
			ItemInventory tmpItemInventory = _playerInventory.GetItem(id);
			if(tmpItemInventory != null && itemInventory.ItemData._part == tmpItemInventory.ItemData._part)
			{
				needRemoveId = id;
				break;
			}
		}
		
		if(needRemoveId != -1)
		{
			_equipmentInfos.Remove(needRemoveId);
		}
		
		_equipmentInfos.Add(itemInventory._inventoryPos);
	}
	
	/// <summary>
	/// True for an empty slot list; false as soon as any slot position no longer resolves to an
	/// item.
	/// </summary>
	public bool CheckEquipedId()
	{
		foreach(int id in _equipmentInfos)
		{
			ItemInventory tmpItemInventory = _playerInventory.GetItem(id);
			if(tmpItemInventory == null)
			{
				return false;
			}
		}
		return true;
	}

	#region log out
	/// <summary>
	/// update global data table, when exit to lobby, sign out and etc.
	/// </summary>
	public void UpdateTableDataTo(PlayerProfile profile)
	{
		// Pushes the summary fields (level, XP percent, skills and an equipped-item snapshot) into
		// another profile, which SaveTableData later writes out.
		profile.CurrentLevel = CurrentLevel;
		profile._currentXpPrecent = _currentXpPrecent;
		CopyDictionary(_skillState, profile._skillState);
		GetEquiedItems(profile._equipedInventory);
	}
	
	/// <summary>
	/// Replaces the target's contents with the original's entries; the original is not changed.
	/// </summary>
	public static void CopyDictionary(Dictionary<string, int> original, Dictionary<string, int> target)
	{
		target.Clear();
		foreach(string key in original.Keys)
		{
			target[key] = original[key];
		}
	}

	/// <summary>
	/// The key names here must match those read in LoadTableData.
	/// </summary>
	public void SaveTableData(Hashtable saveObject)
	{
		saveObject["_currentXpPrecent"] = _currentXpPrecent;
		saveObject["_currentLevel"] = CurrentLevel;
		saveObject["_skillEffect1"] = _skillEffect1;
		saveObject["_skillEffect2"] = _skillEffect2;

		Hashtable equipedInventory = new Hashtable();
		_equipedInventory.SaveToHashtable(equipedInventory);
		saveObject["_equipedInventory"] = equipedInventory;
		
		// Skill state is stored as an ArrayList, which the encoder writes as an array.
		saveObject["_skillState"] = AccountProfile.GetArrayListFromDictionary(_skillState);//ArrayList is encoded as array which is much light weight
		
	}
	
	public void LoadTableData(Hashtable saveObject)
	{
		// Numbers come back from the decoded table as double, hence the double unboxing before
		// narrowing. These four keys have no null check, so they must be present.
		CurrentLevel = (int)(double)saveObject["_currentLevel"];
		_currentXpPrecent = (float)(double)saveObject["_currentXpPrecent"];
		_skillEffect1 = (float)(double)saveObject["_skillEffect1"];
		_skillEffect2 = (float)(double)saveObject["_skillEffect2"];
		
		Hashtable equipedInventory = (Hashtable)saveObject["_equipedInventory"];
		_equipedInventory.LoadFromHashtable(equipedInventory);
		
		//skill
		if(saveObject["_skillState"] != null)
		{
			// Skill state is optional and is loaded only when present.
			AccountProfile.FillDictionary(_skillState, (ArrayList) saveObject["_skillState"]);
		}
	}
	#endregion
	
	
	#region File Save
	
	//save and load file json

    public string SavePlayerProfileCommonJson()
    {
		// Collects counters, difficulty, gift timer, lists, dictionaries and the statistics blob
		// into one table; the JSON returned is the plain encoding of that table.
		Hashtable ht = new Hashtable();
		ht["_currentXp"] = CurrentXp;
		ht["_currentXpPrecent"] = _currentXpPrecent;
		ht["_currentLevel"] = CurrentLevel;
		
		ht["_upgradeWeaponTimes"] = _upgradeWeaponTimes;
		ht["_playMultiplayerTimes"] = _playMultiplayerTimes;
		ht["_upgradeSkillTimes"] = _upgradeSkillTimes;
		ht["_maxCombo"] = _maxCombo;
		ht["_honour"] = _honour;
		ht["_used"] = _used;
		
		ht["_difficultyLevel"] = _difficultyLevel;
		
		ht["_giftState"] = _giftState;
		
		// TimeSpan is stored as its tick count; loading casts it back to long from the decoded
		// double.
		ht["_giftRemainingTime"] = _giftRemainingTime.Ticks;
		
		ht["_usedSkill"] = AccountProfile.GetArrayListFromList(_usedSkill);
		ht["_requestGuilds"] = AccountProfile.GetArrayListFromList(_requestGuilds);
		
		ht["_gachaFreeCount"] = AccountProfile.GetArrayListFromDictionary(_gachaFreeCount);
		ht["_levelState"] = AccountProfile.GetArrayListFromDictionary(_levelState);
		ht["_levelStateHard"] = AccountProfile.GetArrayListFromDictionary(_levelStateHard);
		ht["_levelStateLegendary"] = AccountProfile.GetArrayListFromDictionary(_levelStateLegendary);
		ht["_tutorialState"] = AccountProfile.GetArrayListFromDictionary(_tutorialState);
		ht["_playhavenCounter"] = AccountProfile.GetArrayListFromDictionary(_playhavenCounter);
		
		// The statistics manager serializes itself into a string nested inside this table.
		ht["_CVAStatistics"] = CVA.Manager.Instance.Save();

		
		string json = Zenmetor.Utils.EW3Json.jsonEncode(ht);
		string tmp = SaveManager.Encrypt(json);

		return json;
    }


	public void LoadPlayerProfileCommonJson(string jsonstring)
    {
		// Not all older user profiles will have all needed data.
		if (jsonstring == null || jsonstring == string.Empty)
			jsonstring = "{}";
			
        // Any exception, such as a missing counter key (which makes an unboxing cast fail), ends
        // loading at that point. Fields set before it are kept and the exception is swallowed, so
        // an empty "{}" input sets none of them. XP and level keys are not read here.
        try
        {
            Hashtable ht = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(jsonstring);
            
            _upgradeWeaponTimes = (int)(double)ht["_upgradeWeaponTimes"];
            _playMultiplayerTimes = (int)(double)ht["_playMultiplayerTimes"];
            _upgradeSkillTimes = (int)(double)ht["_upgradeSkillTimes"];
            _maxCombo = (int)(double)ht["_maxCombo"];
            _honour = (int)(double)ht["_honour"];
            // Keys that may be absent are guarded with null checks; the counters above have no
            // such guard.
            if(ht["_difficultyLevel"] != null)
			{
                _difficultyLevel = (int)(double)ht["_difficultyLevel"];
            }
			if(ht["_used"] != null)
			{
	            _used = (bool)(ht["_used"]);
			}
			
			if(ht["_requestGuilds"] != null)
			{
				AccountProfile.FillListString(_requestGuilds, (ArrayList)ht["_requestGuilds"]);
			}

			
			if(ht["_giftState"] != null)
			{
				_giftState = (int)(double)ht["_giftState"];
			}
			
			if(ht["_giftRemainingTime"] != null)
			{
				_giftRemainingTime = new System.TimeSpan((long)(double)ht["_giftRemainingTime"]);
			}
			
			
			// These calls pass the ArrayList to FillDictionary without a null check on the key.
			AccountProfile.FillDictionary(_tutorialState, (ArrayList)ht["_tutorialState"]);
			AccountProfile.FillDictionary(_gachaFreeCount, (ArrayList)ht["_gachaFreeCount"]);
			AccountProfile.FillDictionary(_levelState, (ArrayList)ht["_levelState"]);
			AccountProfile.FillDictionary(_levelStateHard, (ArrayList)ht["_levelStateHard"]);
			AccountProfile.FillDictionary(_levelStateLegendary, (ArrayList)ht["_levelStateLegendary"]);
			AccountProfile.FillDictionary(_playhavenCounter, (ArrayList)ht["_playhavenCounter"]);
			
			if (ht["_CVAStatistics"] != null)
				CVA.Manager.Instance.Load(ht["_CVAStatistics"] as string);

			
        }
        catch (System.Exception)
        {
        }
    }

	public void LoadPlayerProfileInventoryJson(string jsonstring)
	{
		// Not all older user profiles will have all needed data.
		if (jsonstring == null || jsonstring == string.Empty)
		jsonstring = "{}";
			
		try
		{
			// Inventory lives in its own JSON section, and decode or fill errors are swallowed.
			Hashtable ht = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(jsonstring);

			_playerInventory.LoadFromHashtable(ht);
	}
		catch (System.Exception)
		{
		}
	}
	/// <summary>
	/// Counterpart of LoadPlayerProfileInventoryJson; returns the plain JSON of the inventory
	/// table.
	/// </summary>
	public string SavePlayerProfileInventoryJson()
	{
		Hashtable ht = new Hashtable();

		_playerInventory.SaveToHashtable(ht);
		
		string json = Zenmetor.Utils.EW3Json.jsonEncode(ht);
		string tmp = SaveManager.Encrypt(json);

		return json;
	}

    public string SavePlayerProfileQuestJson()
    {
		return Zenmetor.Utils.EW3Json.jsonEncode(AccountProfile.GetArrayListFromList(_questProgressList));
    }
    
	/// <summary>
	/// Decoding or filling errors are swallowed, leaving the quest list however far
	/// FillQuestProgressList got.
	/// </summary>
	public void LoadPlayerProfileQuestProgressJson(string jsonstring)
    {
        
        try
        {
			Hashtable ht = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(jsonstring);
			AccountProfile.FillQuestProgressList(_questProgressList, ht);
        }
        catch (System.Exception)
        {
        }
    }
    
	#endregion

	#region saveFile
	public bool IsEquipedItem(string compareId)
	{
		for(int i = 0; i < _equipmentInfos.Count; ++i)
		{
			ItemInventory itemInventory = _playerInventory.GetItem(_equipmentInfos[i]);
			// Matches by substring of the item data id, so "sword" is true for an equipped item
			// with id "sword_02".
			if(itemInventory != null && itemInventory._itemDataId.Contains(compareId))
			{
				return true;
			}
		}
		return false;
	}
	#endregion
	
	#region token
	
	public void LoadGachaTokenJson(string json)
	{
		Hashtable ht = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(json);
		LoadGachaTokenJson(ht);
	}

	/// <summary>
	/// Replaces all tokens; each decoded double value is stored as an int.
	/// </summary>
	public void LoadGachaTokenJson(Hashtable ht)
	{
		_token.Clear();
		foreach(object cur in ht.Keys)
		{
			_token[cur] = (int)(double)ht[cur];
		}
	}

	/// <summary>
	/// Negative amounts and unknown ids are ignored, and the balance floors at zero. For example,
	/// reducing 5 by 8 leaves 0.
	/// </summary>
	public void reduceGachaToken(string id , int amount)
	{
		if(amount < 0)
		{
			return;
		}
		if(!_token.ContainsKey(id))
		{
			return;
		}
		amount = (int)_token[id] - amount;
		if(amount < 0)
		{
			amount = 0;
		}
		_token[id] = amount;
	}
	
	/// <summary>
	/// Negative amounts are ignored; an unknown id starts at the amount.
	/// </summary>
	public void addGachaToken(string id, int amount)
	{
		if(amount < 0)
		{
			return;
		}
		if(_token.ContainsKey(id))
		{
			amount += (int)_token[id];
		}
		_token[id] = amount;
	}
	
	public int getGachaTokenAmount(string id)
	{
		if(!_token.ContainsKey(id))
		{
			return 0;
		}
		return (int)_token[id];
	}
	
	/// <summary>
	/// Each entry must be a three-element list whose first element is a skill id and whose second
	/// element is a level. Levels are compared as strings. A wrong-sized entry, an unknown id or a
	/// different level returns false. Local skills missing from the list are not checked, and an
	/// empty list is true.
	/// </summary>
	public bool CheckSkillState(ArrayList skillList)
	{
		foreach(ArrayList skillState in skillList)
		{
			if(skillState.Count == 3)
			{
				string id = skillState[0].ToString();
				if(_skillState.ContainsKey(id))
				{
					int state = _skillState[id];
					if(state.ToString() != skillState[1].ToString())
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// For each incoming entry whose id matches a skill of the local player, sets that skill data's
	/// level from the player's state and then writes the cooldown parsed from the third element
	/// into CurrentLevelData.
	/// </summary>
	public void UpdateCooldowns(ArrayList skillList)
	{
		EWPlayerInfo localPlayer = PlayerInfoManager.Singleton.LocalPlayerInfo;
		foreach (ArrayList skillInfo in skillList)
		{
			foreach(string skill in localPlayer._skillState.Keys)
			{

				if(skillInfo[0].ToString() == skill)
				{
					
					SkillData skillData = DataManager.Instance.GetSkillData(localPlayer._class, skill, false);
					skillData.CurLevel = localPlayer._skillState[skill];
					skillData.CurrentLevelData._coolDownTime = float.Parse(skillInfo[2].ToString());
				}
			}
		}
	}
	#endregion

	#region tower reward
	/// <summary>
	/// Keeps only the "rhcp" value of each entry. Add throws on a key that is already present, so
	/// repeated loads need new keys or a cleared table.
	/// </summary>
	public void LoadTowerRewardHistoryCheckpoint(string json)
	{
		Hashtable ht = Zenmetor.Utils.EW3Json.jsonDecode(json) as Hashtable;
		foreach(string key in ht.Keys)
		{
			_towerRewardHistoryCheckpoint.Add(key, (ht[key] as Hashtable)["rhcp"]);
		}
	}

	#endregion

	/// <summary>
	/// Signatures of the level-up listener, which receives the new level, and the XP-percent
	/// listener, which receives a fraction from 0 to 1.
	/// </summary>
	public delegate void DelegateLevelUp(int level);
	public delegate void DelegateXpPercent(float percent);
	//end of class
}
