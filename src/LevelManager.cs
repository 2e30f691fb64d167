/*
 * Keeps one live LevelManager and uses it to pick level data, start battles, build enemies and
 * heroes, and return to town. Per-difficulty level tables are loaded once in Awake.
 * LoadLevelConfig then merges one difficulty table with the pvp table and the indexSM table into
 * _levelsConfig, which most later lookups read. A battle starts in LoadLevelWithRandomConfig,
 * which picks enemy groups and stores the pending level and scene. It then waits for the game
 * server or tower reply and only after that loads the scene. The InitLevel coroutine fills
 * _enemyInfos and _heroInfos; SpawnObjectsAtLevelStart and the trigger methods read and change
 * those arrays until ClearLevel releases them. Battle counters in _totalCounter and the encrypted
 * base stats feed the GetHackParam tables and the detection message sent on town entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Zenmetor.AssetBundles;
using Zenmetor.Utils;
using zenmetor.Telbeto;
using Zenmetor.RuntimeDataProtection;
using Zenmetor.Plugins.AAds;
using Zenmetor.Platform;
using Zenmetor.Plugins;

/// <summary>
/// Registers itself with RestartManager in Awake, so a game restart calls Restart on it.
/// </summary>
public class LevelManager : MonoBehaviour, IRestartable {
	/// <summary>
	/// One entry per difficulty: GetLevelConfigs(difficulty) indexes the array built from these
	/// paths, so every difficulty value passed in, and indexSM, must be below this length.
	/// </summary>
	public string[] LevelConfigPaths = { "Assets/Levels/LevelConfig.asset", "Assets/Levels/LevelConfig.asset", "Assets/Levels/LevelConfig.asset", "Assets/Levels/LevelConfig.asset" };
	/// <summary>
	/// Loaded again on every LoadLevelConfigData call; its levels are appended after the chosen
	/// difficulty's levels.
	/// </summary>
	public string PvpLevelConfigPath = "Assets/Levels/LevelConfig.asset";
	/// <summary>
	/// Loaded into _bundlesConfig by LoadDefaultLevelConfig; the download checks below need that to
	/// have run first.
	/// </summary>
	public string BundlesConfigPath = "Assets/GlobalManagers/Data/BundlesConfig.asset";
	/// <summary>
	/// Set by the first instance's Awake and cleared by Restart or by that instance's OnDestroy;
	/// later instances destroy their own component instead.
	/// </summary>
	private static LevelManager _inst;
	
	private bool[] _levelResLoaded = new bool[2];
	private bool[] _levelInited = new bool[2];
	/// <summary>
	/// Index into _levelConfigs used both for the "sm" live-ops sheet and for the table appended to
	/// every merged config; with the default 3 it needs at least four paths.
	/// </summary>
	public int indexSM = 3;
	
	/// <summary>
	/// Set when the local hero is activated and cleared in EndGame; OnLevelUp forwards to it only
	/// while it is set.
	/// </summary>
	private ActionController _playerSelf;
	private string _currentLevel;
	private bool _newDifficultyLevelOpened;
	/// <summary>
	/// _levelForLoad and _sceneForLoad hold the pending battle between the first LoadLevelByName
	/// and InitLevel_Post, which sets both to null.
	/// </summary>
	public string _levelForLoad;
	public string _sceneForLoad;
	private Transform _bulletRoot;
	private Transform _globalEffectRoot;
	private Transform _characterEffectRoot;
	private Transform _charactersRoot;
	/// <summary>
	/// Merged config built by LoadLevelConfigData; level data, enemy configs, loading backgrounds
	/// and camera modes are all looked up here.
	/// </summary>
	private LevelConfig _levelsConfig;
	private BundlesConfig _bundlesConfig;
	/// <summary>
	/// Flat array of every enemy of the level; the position in it is the enemy index that triggers,
	/// delays and kill handling use.
	/// </summary>
	private EnemyInstance[] _enemyInfos;
	private HeroInstance[] _heroInfos;
	/// <summary>
	/// Start offset into _enemyInfos for each trigger, or for each wave in endless mode, in the
	/// same order as _triggerGroupMapping or the wave list.
	/// </summary>
	private int[] _enemyStartingIndices;
	/// <summary>
	/// Ordered trigger-name to group list built by LoadEnemyConfigByLevelName; the order decides
	/// the enemy index ranges.
	/// </summary>
	private List<KeyValuePair<string, EnemyGroupConfig[]>> _triggerGroupMapping;
	private GameObject _pathManager;
	/// <summary>
	/// Triggers polled once a frame in Update until their callback reports they are done.
	/// </summary>
	private List<ActivedTriggerInfo> _activedTriggers;
	private bool _isServer;
	private string _enemyGroupIds;
	/// <summary>
	/// Raised by InitLevel_Pre and lowered at the end of the enemy-building coroutines; InitLevel
	/// waits on it.
	/// </summary>
	private bool _isLoadingEnemy;
	private RALNOFENEventDifficulty _eventDifficulty;
	private GameObject _towerMessageBox;
	/// <summary>
	/// Stays -1 until LoadLevelWithRandomConfig stores the chosen difficulty.
	/// </summary>
	private int _currentDifficultyLevel = -1;
	private List<GameObject> _staticObjectsList = new List<GameObject>();
	private Hashtable _enemyIds = new Hashtable();
	/// <summary>
	/// Filled from the battle-start reply when it carries enemyData and applied to every enemy
	/// built in InitLevel_Enemies.
	/// </summary>
	public BasicWave _enemyDataFromServer = new BasicWave();
	/// <summary>
	/// Keyed by the enemy index at which a group begins; any index without an entry reads as 0
	/// through GetDelayTimeByEnemyIndex.
	/// </summary>
	private Dictionary<int, float> _enemyDelayTimeMapping = new Dictionary<int, float>();
	
	public LevelManager.OnPlayerInitialized _onPlayerInitialized;
	public LevelManager.OnPlayerDestroyed _onPlayerDestroyed;
	
	/// <summary>
	/// The six encrypted base stats are read back as floats in GetHackParam06, 08 and 09.
	/// </summary>
	public Encrypted<float> _base_att_Encrypted;
	public Encrypted<float> _base_def_Encrypted;
	public Encrypted<float> _base_re_Encrypted;
	public Encrypted<float> _base_csc_Encrypted;
	public Encrypted<float> _base_csd_Encrypted;
	public Encrypted<float> _base_mf_Encrypted;
	
	
	/// <summary>
	/// Set by OpenEventSurvivalMode and cleared by OnEnterTowerMap and both exit methods; while set
	/// in endless mode it changes kill counting and death routing.
	/// </summary>
	public bool IsBGCBSEvent;
	public int eventVPEarned;
	public int eventVPTotal;
	public long eventNewRank;
	public bool eventPlayerAlive;
	
	/// <summary>
	/// Resets the event stats.
	/// </summary>
	public void ResetEventStats()
	{
		// eventVPTotal is left unchanged here; only the per-run values are reset.
		eventVPEarned = 0;
		eventNewRank = 0;
		eventPlayerAlive = true;
	}
	
	/// <summary>
	/// Sets the event result state.
	/// </summary>
	/// <param name='vp'>
	/// vp.
	/// </param>
	/// <param name='rank'>
	/// Rank.
	/// </param>
	public void SetEventResultState(int vp, int rank)
	{
	    // The int rank is widened to the long field.
	    eventVPEarned = vp;
	    eventNewRank = rank;
	}
	
	/// <summary>
	/// Indexed by VarNeedCount values; Awake allocates 100 slots to match VarNeedCount.MAX, and
	/// ClearBattleCounter sets it to null, so readers need it assigned again first.
	/// </summary>
	public float[] TotalCounter
    {
        get { return _totalCounter; }
        set { _totalCounter = value; }
    }
	
	protected float[] _totalCounter;
	
	public LevelConfig[] levels;
	private LevelConfig[] _levelConfigs;
	public static LevelManager Singleton {
		get { return _inst; }
	}
	
	#region Live Ops
	public void OnLevelConfigMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		// Rows are applied only when the book is enabled. Each row overwrites an existing LevelData in
		// place, and rows naming unknown levels are skipped.
		if(newState == LiveOpsManager.ModificationState.MS_ENABLE){
			// Each row is a Hashtable of column name to value.
			System.Collections.ArrayList liveOpsRows = Utils.GetLiveOpesDataStep1(bookName);
			foreach(System.Collections.Hashtable row in liveOpsRows){
                // The sheet defaults to 0 when the row has no _sheet_name or an unknown one; for
                // example "hard" gives 1 and "sm" gives indexSM, 3 by default.
                int sheetIndex = 0;
                if (row.ContainsKey("_sheet_name"))
				{
                    string sheetName = (string)row["_sheet_name"];
					if (sheetName == "normal")
						sheetIndex = 0;
					else if (sheetName == "hard")
						sheetIndex = 1;
					else if (sheetName == "sm")
						sheetIndex = indexSM;
                }
				
				string levelName = GetString(row, "level");
				// Edits go to the per-difficulty tables; LoadLevelConfigData copies references
				// from these lists, so a config merged earlier shares the same edited LevelData
				// objects.
				LevelData levelInstance = (LevelData) GetLevelConfigs(sheetIndex).GetLevelData(levelName);
				if(levelInstance == null){
					continue;
				}
                #region LevelData
                // A column missing from the row becomes an empty string, false or 0 through the
                // helpers below, so a partial row blanks fields rather than keeping the old
                // values.
                levelInstance._sceneName = GetString(row, "sceneName");
				levelInstance._levelNameIDS = GetString(row, "levelNameIDS");
				levelInstance._levelDescIDS = GetString(row, "levelDescIDS");
				levelInstance._available = GetBool(row, "available");
				levelInstance._levelTips = Utils.ExtractTips(GetString(row, "levelTips"));
				levelInstance._levelLoadingBGTexture = GetString(row, "levelLoadingBGTexture");
				levelInstance._unlockLevel = GetInt(row, "unlockLevel");
				levelInstance._suggestLevel = GetInt(row, "suggestLevel");
				levelInstance._requiredGS = GetInt(row, "requiredGS");
				levelInstance._preLevel = GetString(row, "preLevel");
				levelInstance._preDifficultyLevel = GetString(row, "preDifficultyLevel");
				// Enum.Parse throws on an empty or unknown region name, which ends processing of
				// the remaining rows.
				levelInstance._region = (LevelRegion) Enum.Parse(typeof(LevelRegion), GetString(row, "region"));
				// The camera mode is a raw integer cast with no range check.
				levelInstance._cameraMode = (CameraController.CameraMode) GetInt(row, "cameraMode");
				levelInstance._timeOfMinScore = GetInt(row, "timeOfMinScore");
				levelInstance._timeOfMaxScore = GetInt(row, "timeOfMaxScore");
				levelInstance._triggerID = GetInt(row, "triggerID");
				levelInstance._worldName = GetString(row, "worldName").Trim();
				levelInstance._nextWorldName = GetString(row, "nextWorldName").Trim();
				levelInstance._missionId = GetInt(row, "missionId");
				levelInstance._largeChest = GetString(row, "largeChest").Trim();
				levelInstance._largeChestPrefab = GetString(row, "largeChestPrefab").Trim();
				// A new enemy config replaces the old one, so its earlier trigger mappings are
				// dropped.
				levelInstance._enemies = new LevelEnemyConfig();
				List<TriggerEnemyConfigMapping> triggerEnemyConfigMappingList = new List<TriggerEnemyConfigMapping>();
				int triggerCount = 0;
				// Reads trigger_0, trigger_1 and so on until a column is missing or blank; with
				// trigger_0 and trigger_1 filled and trigger_2 blank, two mappings are built and
				// any later columns are ignored.
				while (true)
				{
					string triggerColumnName = "trigger_" + triggerCount;
					if (row.ContainsKey(triggerColumnName))
					{
						string triggerRowValue = row[triggerColumnName].ToString().Trim();
						if (triggerRowValue != string.Empty)
						{
							triggerEnemyConfigMappingList.Add(Utils.GetEnemyTriggerInfo(triggerRowValue, triggerColumnName));
						}
						else
							break;
					}
					else
						break;
					triggerCount++;
				}
				levelInstance._enemies.triggerEnemyConfigMapping = triggerEnemyConfigMappingList.ToArray();
				
				string scoringChestIds = GetString(row, "ChestInfos");
				levelInstance._chestInfos = Utils.ExtractChestInfos(scoringChestIds);
				#endregion
			}
		}
	}
	
	/// <summary>
	/// Returns an empty string when the column is absent.
	/// </summary>
	private string GetString(System.Collections.Hashtable row, string fieldName)
	{
		string fieldValue = string.Empty;
		if(row.ContainsKey(fieldName)){
			fieldValue = row[fieldName].ToString();
		}
		return fieldValue;
	}
	
	/// <summary>
	/// Returns false when the column is absent, otherwise Utils.GetBool's reading of the value.
	/// </summary>
	private bool GetBool(System.Collections.Hashtable row, string fieldName)
	{
		bool fieldValue = false;
		if(row.ContainsKey(fieldName)){
			fieldValue = Utils.GetBool(row[fieldName]);
		}
		return fieldValue;
	}
    
	/// <summary>
	/// Returns 0 when the column is absent.
	/// </summary>
	private int GetInt(System.Collections.Hashtable row, string fieldName)
	{
		int fieldValue = 0;
		if(row.ContainsKey(fieldName)){
			fieldValue = Utils.GetInt(row[fieldName]);
		}
		return fieldValue;
	}
	#endregion
	
	/// <summary>
	/// No bounds check: an index outside LevelConfigPaths throws, and _levelConfigs is null before
	/// Awake.
	/// </summary>
	public LevelConfig GetLevelConfigs(int difficulty)
	{
		return _levelConfigs[difficulty];
	}
	
	private void InitLevelConfigData()
    {
        _levelConfigs = new LevelConfig[LevelConfigPaths.Length];
        for (int i = 0; i < LevelConfigPaths.Length; i++)
        {
            // The as cast yields null when the asset is missing or not a LevelConfig; later
            // merging dereferences the entry.
            _levelConfigs[i] = AssetBundles.Load(LevelConfigPaths[i]) as LevelConfig;
        }
    }

	#region Framework
	/// <summary>
	/// A second instance destroys only its own component, not its GameObject, and leaves the first
	/// registered.
	/// </summary>
	private void Awake() {
		if( _inst != null ) {
			UnityEngine.Object.Destroy(this);
			return;
		}
		_activedTriggers = new List<ActivedTriggerInfo>();
		_inst = this;
		RestartManager.Instance.RegisterRestartable(_inst);
		// 100 slots, matching VarNeedCount.MAX.
		_totalCounter = new float[100];
        InitLevelConfigData();
	}
	
	public void Restart() {
		// Clears only the static reference; the component and its data stay in place.
		_inst = null;
	}
	
	private void OnDestroy() {		
		// The check keeps a duplicate destroyed in Awake from clearing the live instance.
		if(_inst == this) {
			_inst = null;
		}
	}
	
	private void Start() {
	}
	#endregion
	
	public void LoadDefaultLevelConfig()
	{
		// Uses the difficulty stored in the current player profile.
		LoadLevelConfig(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._difficultyLevel);
		_bundlesConfig = AssetBundles.Load(BundlesConfigPath) as BundlesConfig;
	}
	
	public void LoadLevelConfig(int difficultyLevel)
	{
        _levelsConfig = (LevelConfig)LoadLevelConfigData(difficultyLevel);
	}
	
	/// <summary>
	/// Builds a new LevelConfig whose list holds the chosen difficulty's levels, then the pvp
	/// levels, then the indexSM levels; with difficulty 1 and indexSM 3 that is tables 1, pvp and
	/// 3. When difficultyLevel equals indexSM, that table's levels appear twice.
	/// </summary>
	public LevelConfig LoadLevelConfigData(int difficultyLevel)
    {
        LevelConfig easyLevelConfig = GetLevelConfigs(difficultyLevel);
		LevelConfig pvpLevelConfig = AssetBundles.Load(PvpLevelConfigPath) as LevelConfig;
		LevelConfig StandardModeConfig = GetLevelConfigs(indexSM);
		
		List<LevelData> levels = new List<LevelData>();
		levels.AddRange(easyLevelConfig._levels);
		levels.AddRange(pvpLevelConfig._levels);
		levels.AddRange(StandardModeConfig._levels);
		
		// A fresh ScriptableObject is created on every call, so each load gives a new merged
		// config.
		LevelConfig result = ScriptableObject.CreateInstance<LevelConfig>();
		result._levels = levels;
		return result;
	}
	
	public LevelConfig LoadLevelConfigData_endless()
	{
		// Returns the shared base table itself, not a merged copy.
		LevelConfig StandardModeConfig = GetLevelConfigs(indexSM);
		
		return StandardModeConfig;
	}
	
	private void EndGame()
	{
		// Runs from ClearLevel; clearing _playerSelf stops OnLevelUp from forwarding to a hero
		// that is being unloaded.
		PlayerInfoManager.Singleton.AccountProfile.ClearProfileDelegate();
		_playerSelf = null;
		DebugManager.SendGraphiteEvent("Exit Level " + CurrentLevel, "level");
	}
	
	public bool LevelFinishFlag
	{
		set;get;
		
	}

	/// <summary>
	/// The level-up and XP handlers are added with += on every call. The endless branch returns
	/// early and skips the tutorial setup, the last-mission save and the FPS reset.
	/// </summary>
	public void BeginGame()
	{
		PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.OnLevelUp += OnLevelUp;
		PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.OnXpPerCentChange += OnXpPercentChange;
		if(EndlessLevel._isEndlessLevel) {
			PlayerInfoManager.Singleton.CombatInventory.Clear();
			BattleSummary.Instance.BeginBattle();
			LevelFinishFlag = false;
            TutorialManager.Instance.InitHudCompoment();
			DebugManager.SendGraphiteEvent("Enter Level " + CurrentLevel, "level");
			LevelData levelData = GetCurrentLevelData();
			AnalyticManager.Instance.TrackMission("MISSION_STARTED", "MISSION_STARTED", levelData._suggestLevel, false, 0);
			return;	
		}
		
		LevelFinishFlag = false;
		
		PlayerInfoManager.Singleton.CombatInventory.Clear();
        // ETC  init
        TutorialManager.Instance.InitHudCompoment();
        // tutorial ui part init
        if (IsTutorialLevel())
        {
            TutorialManager.Instance.EnterTutorialLevel();
        }

		// The battle summary is started here only in single-player mode.
		if(GameManager.Instance.CurrGameMode == GameManager.EW_GAME_MODE.SINGLE)
		{
			BattleSummary.Instance.BeginBattle();
		}
		DebugManager.SendGraphiteEvent("Enter Level " + CurrentLevel, "level");
		
		LevelData levelDataStandart = GetCurrentLevelData();
		int difficultyLevel = AnalyticManager.Instance.MissionDifficulty(_currentDifficultyLevel);
		// The saved mission id is the level's _missionId plus the offset returned by
		// MissionDifficulty; for example 100 and 2 give 102.
		PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.SaveLastMissonToLocal(levelDataStandart._missionId + difficultyLevel, "standart", levelDataStandart.GetRegion());
		AnalyticManager.Instance.TrackMission("MISSION_STARTED", "MISSION_STARTED", levelDataStandart._suggestLevel, false, 0);
		
		StartCoroutine(ResetFPSCounter());
	}
	
	/// <summary>
	/// Waits one second after battle start, then finds the counter anywhere under this object's
	/// root.
	/// </summary>
	private IEnumerator ResetFPSCounter()
	{
		yield return new WaitForSeconds(1.0f);
		FpsCounter counter = gameObject.transform.root.GetComponentInChildren<FpsCounter>();
		if(counter != null)
		{
			counter.Reset();
		}
		else
		{
			Debug.LogError("Can't find FPS Counter");
		}
	}
	
	public bool IsTutorialLevel()
	{
		// The tutorial is identified only by the current level name.
		return _currentLevel == "village";
	}
	
	public void OnXpPercentChange(float percent)
	{
			
	}
	
	/// <summary>
	/// Plays the sound and effect, forwards to the local hero when one is set, and reports the new
	/// level as an achievement.
	/// </summary>
	private void OnLevelUp(int level)
	{			
		SoundManager.Instance.PlaySoundEffect("warrior_levelup");
		DoLevelUpEffect();
		
		if(_playerSelf != null)
		{
			_playerSelf.OnLevelUp(level);
		}
		
        PluginManager.Instance.gameCenter.ReportAchievement(GameCenter.AchievementType.PlayerLevel, level, PlayerInfoManager.Singleton.AccountProfile.GetCurrentRoleName());		
	}
			
	public void DoLevelUpEffect() {
		StartCoroutine(OnLevelUpEffect());
	}
	
	IEnumerator OnLevelUpEffect() {
		yield return new WaitForSeconds(1.0f);
	}
	
	protected void Update() {
		
		// Triggers are polled only in battle while the managers exist and the local hero is alive,
		// so they pause while the hero is dead.
		if( ObjectManager.Instance == null || GameManager.Instance == null ) {
			return;
		}
		
		if( GameManager.Instance.CurrentStep != GameManager.EW_GAME_STEPS.GAME_BATTLE ) {
			return;
		}
		
		ActionController acSelf = ObjectManager.Instance.GetMyActionController();
		
		if(acSelf == null || !acSelf.IsAlived)
		{
			return;
		} 
		
		// Walks backwards so RemoveAt does not skip the next trigger; a callback returning true
		// removes that trigger.
		for(int i=_activedTriggers.Count-1; i>=0; --i)
		{
			ActivedTriggerInfo info = _activedTriggers[i];
			if( info._trigger.CallbackPerFrame(info)){
				_activedTriggers.RemoveAt(i);
                continue;
			}
		}
	}
	
	public string CurrentLevel
	{
		get { return _currentLevel; }
		set { _currentLevel = value; }
	}
	
	public bool NewDifficultyLevelOpened
	{
		get { return _newDifficultyLevelOpened; }
		set { _newDifficultyLevelOpened = value; }
	}
	
	public int CurrentDifficultyLevel
	{
		get { return _currentDifficultyLevel; }
	}
	
	public Transform BulletRoot {
		get { return _bulletRoot; }
	}
	
	public Transform GlobalEffectRoot {
		get { return _globalEffectRoot; }
	}

	public Transform CharacterEffectRoot {
		get { return _characterEffectRoot; }
	}

		
	public Transform CharactersRoot {
		get { return _charactersRoot; }
	}
	
	public LevelConfig LevelsConfig {
		get { return _levelsConfig; }
	}
	
	public BundlesConfig BundleConfig {
		get { return _bundlesConfig; }
	}
	
	public GameObject PathManager {
		get{ return _pathManager;}
		set{ _pathManager = value;}
	}	
	
	public void OnSaveOK()
	{
		// Passed to CancelBattle as the completion callback.
		LevelManager.Singleton.ExitLevel();
	}
	
	private void MessageCallBack_BagFull(ID_BUTTON buttonID)
	{
		// Only the OK button acts: the combat inventory is cleared and the battle cancelled.
		if(buttonID == ID_BUTTON.ID_OK){
			PlayerInfoManager.Singleton.CombatInventory.Clear();
			BattleSummary.Instance.CancelBattle(BattleSummary.EnumBattleQuitSource.Full_of_pack,OnSaveOK);
		}
	}

	/// <summary>
	/// Closes the world map and home screens, then opens Inventory on OK or the Store on the grid
	/// tab otherwise.
	/// </summary>
	private void MessageCallBack(ID_BUTTON buttonID)
	{
		WorldMapController mapCtrl = WorldMapController.Instance;
		if( mapCtrl != null ) {
			mapCtrl.DestroyWorldMap();
		}
		
		UIManager.Instance.CloseUI("WorldMapHome");
		UIManager.Instance.CloseUI("EnterLevel");
		UIManager.Instance.CloseUI("TownHome");
		UIManager.Instance.CloseUI("UISurvivalMode");
		if(buttonID == ID_BUTTON.ID_OK)
		{
			UIManager.Instance.OpenUI("Inventory",null);			
		}
		else
		{
			UIManager.Instance.OpenUI("Store",null);
			UIStore._gotoType = StoreItemType.GRID;
		}
	}
    
	/// <summary>
	/// Picks the config, the random enemy groups and the pending level in that order. When
	/// locationName is given, enemies come from levelName while the level data and scene come from
	/// locationName.
	/// </summary>
	public void LoadLevelWithRandomConfig(string levelName,int difficultyLevel,bool checkInventory= true, string locationName = null)
	{
		if(!checkInventory || CheckInventory())
		{
			// Must run first: LoadEnemyConfigByLevelName reads _levelsConfig.
			LoadLevelConfig(difficultyLevel);
			_currentDifficultyLevel = difficultyLevel;
			string selectedGroupIDs = LoadEnemyConfigByLevelName(levelName, true);
			if(string.IsNullOrEmpty(locationName))
				LoadLevelByName(levelName, difficultyLevel, selectedGroupIDs, true);
			else
				LoadLevelByName(locationName, difficultyLevel, selectedGroupIDs, true);
		}
	}
	
	/// <summary>
	/// Shows a message box and returns false when the bag blocks the battle. A continued endless
	/// run checks the item count against MaxBagSize and offers to go back to town. A new endless
	/// run checks IsInventoryFull. Other battles check both in turn.
	/// </summary>
	private bool CheckInventory() {
		string title = Localization.instance.Get("IDS_INVENTORY_FULL_TITLE");
		string content = Localization.instance.Get("IDS_INVENTORY_FULL_TIP");
		if(EndlessLevel._isEndlessLevel) {
			if(EndlessLevel._isContinue) {
				if(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory.Count >= GameSettings.Instance.MaxBagSize) {
					UIMessageBoxManager.Instance.ShowMessageBox(content, title, "IDS_GAMEPAUSE_BACK_TOWN", null, MB_TYPE.MB_OK, MessageCallBack_BagFull);		
					return false;
				}
			}
			else
				if(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.IsInventoryFull()) {
				UIMessageBoxManager.Instance.ShowMessageBox(content, title, "IDS_INVENTORY_FULL_TO_BATTLE_BUTTON_2", "IDS_INVENTORY_FULL_TO_BATTLE_BUTTON_1", MB_TYPE.MB_OKCANCEL, MessageCallBack);		
				return false;
			}
		}
		else {
			if(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory.Count >= GameSettings.Instance.MaxBagSize) {
				UIMessageBoxManager.Instance.ShowMessageBox(content, title, "IDS_INVENTORY_FULL_TO_BATTLE_BUTTON_2", string.Empty, MB_TYPE.MB_OK, MessageCallBack);		
				return false;
			}
			if(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.IsInventoryFull()) {
				UIMessageBoxManager.Instance.ShowMessageBox(content, title, "IDS_INVENTORY_FULL_TO_BATTLE_BUTTON_2", "IDS_INVENTORY_FULL_TO_BATTLE_BUTTON_1", MB_TYPE.MB_OKCANCEL, MessageCallBack);		
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// With isServer false it returns null and leaves _triggerGroupMapping as it was.
	/// </summary>
	public string LoadEnemyConfigByLevelName(string levelName,  bool isServer)
	{
		if(isServer)
		{
            LevelEnemyConfig selectedEnemyConfig = _levelsConfig.GetEnemyConfig(levelName);
			// Randomize changes the shared config in place, so each call may pick different
			// groups; the mapping and group ids are read after it.
			selectedEnemyConfig.Randomize();
			_triggerGroupMapping = selectedEnemyConfig.GetTriggerToEnemyConfigMapping();
			string selectedGroupIDs = selectedEnemyConfig.GetSelectedGroupIDs();
			return selectedGroupIDs;
		}
		return null;
	}
	
	/// <summary>
	/// Stores the pending level, scene, trigger set and group ids, then starts the server step.
	/// Endless runs ask the tower manager and continue in EnterBattle_endless; other battles hand
	/// sendBeginBattle to ConnectManager, and the reply arrives in OnSendBeginBattle.
	/// </summary>
	private void LoadLevelByName(string levelName, int difficultyLevel, string enemyGroupIDs, bool isServer)
	{
		_levelForLoad = levelName;
		// The level must exist in the merged config; a null result fails on the next line.
		LevelData levelData = _levelsConfig.GetLevelData(levelName);
		
		_sceneForLoad = levelData._sceneName;
		TriggerManager.ActivedTriggerManager = levelData._triggerID;
		
		_enemyGroupIds = enemyGroupIDs;
		
		_isServer = isServer;
		
		if(EndlessLevel._isEndlessLevel) {
			TowerManager.Instance.onEnterTowerBattleCGS = EnterBattle_endless;
			TowerManager.Instance.EnterTowerBattle(EndlessLevel._towerId, EndlessLevel._startWaveIndex, EndlessLevel._isContinue);
		} else {
			ConnectManager.Instance.RegisterHandler(sendBeginBattle, true);
		}
		if(string.Compare(levelName, "greece_market") == 0) {
			// Entering greece_market sets the account's _bundleProgress to 1.
			PlayerInfoManager.Singleton.AccountProfile._bundleProgress = 1;
		}
	}
	
	/// <summary>
	/// On failure nothing happens and the pending level stays stored.
	/// </summary>
	public void EnterBattle_endless(bool success)
	{
		if(success) {
			EndlessLevel.ParseWaveData(TowerManager.Instance.BattleWaveDataList);
			// Reuses the _isServer flag stored by the first LoadLevelByName.
			LoadLevelByName(_isServer, true);
		}
	}
	
	/// <summary>
	/// Fills ht with the battle-start request. The data table holds the enemy counts, the counted
	/// ids from the tournament list, the level id and the difficulty; vp_action is added when a
	/// tournament is running and either it is a kill-enemy tournament or checkFinishLevel accepts
	/// this level.
	/// </summary>
	public static void Commmand_BattleStart(string levelId, int difficultyLevel, Hashtable ht)
	{
		// The caller's table is cleared first, so it can be reused.
		ht.Clear();
		
		Hashtable enemyIds = new Hashtable();
		Hashtable vpEnemyIds = new Hashtable();
		TournamentData tData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
		
		GetLevelInformation(levelId, enemyIds, vpEnemyIds);
									
		ht.Add("messageType", "battle");
		ht.Add("op_type", "battle_start");
		Hashtable data = new Hashtable();
		data.Add("enemyIds", enemyIds);
		data.Add("enemys", vpEnemyIds);
		data.Add("level_id", levelId);
		data.Add("difficulty", difficultyLevel);
		if(tData != null)
		{
			if((tData._actionType == ActionTypes.KILL_ENEMY) || TournamentManager.Instance.checkFinishLevel(levelId, difficultyLevel, tData))
			{
				data.Add("vp_action", tData._actionType.ToString());
			}
		}
		
		// The data table is JSON-encoded and then encrypted, so it travels as one string inside
		// the outer JSON message.
		string st = EW3Json.jsonEncode(data);
	    st = Utils.DesEncrypt(st);
		ht.Add("data", st);
	}
	
	/// <summary>
	/// Reads _levelForLoad and _currentDifficultyLevel, so it has to run between the first
	/// LoadLevelByName and InitLevel_Post.
	/// </summary>
	private void sendBeginBattle()
	{
		Hashtable ht = new Hashtable();
		
		Commmand_BattleStart(_levelForLoad, _currentDifficultyLevel, ht);
		
		Utils.CustomGameServerMessage(EW3Json.jsonEncode(ht),
					                GameManager.Instance.CGSID,
					                OnSendBeginBattle);
	}
	
	/// <summary>
	/// Fallback when a group asset cannot be loaded: builds a one-element array for the enemy named
	/// by the group path.
	/// </summary>
	private static EnemyInstanceInfo[] CreateEnemyInstanceInfo(EnemyGroupConfig egc)
	{
		EnemyInstanceInfo[] eii = new EnemyInstanceInfo[1];
		eii[0] = new EnemyInstanceInfo();

		// we want the last part without the path or file extension.
		string[] pathParts = egc.GroupName.Split('/');
		string enemyName = pathParts[pathParts.Length - 1];
		enemyName = enemyName.Replace(".asset", String.Empty);
		eii[0]._enemyLabel = enemyName;
		
		// The label must exist in the current AcData list, because the result is dereferenced on
		// the next line.
		AcData curData = DataManager.Instance.CurAcDataList.Find(enemyName);
		eii[0]._enemyType = (BornPoint.EnemyType)curData._eliteType;
		eii[0]._path = String.Empty;
		eii[0]._grade = 0;
		eii[0]._waveIndex = 0;
		return eii;
	}
	
	/// <summary>
	/// Counts every enemy the level can spawn, walking all configs and groups, plus each chest
	/// repeated _count times and the large chest. For example two "orc" entries and one chest with
	/// _count 3 give {orc: 2, chest: 3}; vpEnemyIds gets the same counts for ids in the tournament
	/// list.
	/// </summary>
	public static void GetLevelInformation(string levelId, Hashtable enemyIds, Hashtable vpEnemyIds)
	{
		// Refreshes the tournament's enemy list before _vpEnemys is read.
		TournamentManager.Instance.getVpEnemys(levelId);
		Dictionary<string, int> vp_enemys = TournamentManager.Instance._vpEnemys;
		
		// Although static, it reads the live instance's merged config.
		LevelData levelData = Singleton._levelsConfig.GetLevelData(levelId);
		LevelEnemyConfig levelEC = levelData._enemies;
		List<AcData> battleEnemys = new List<AcData>();
		
		foreach(TriggerEnemyConfigMapping mappingConfig in levelEC.triggerEnemyConfigMapping)
		{
			foreach(EnemyConfig enemyConfig in mappingConfig.Configs)
			{
				foreach(EnemyGroupConfig egc in enemyConfig.GroupConfigs)
				{
					EnemyGroup group = AssetBundles.Load(egc.GroupName) as EnemyGroup;
					EnemyInstanceInfo[] eiis;
					if(group == null) {
						eiis = CreateEnemyInstanceInfo(egc);
					} else {
						eiis = group._enemyInfos;
					}
					foreach(EnemyInstanceInfo eii in eiis)
					{
						AcData curData = DataManager.Instance.CurAcDataList.Find(eii._enemyLabel);
                        battleEnemys.Add(curData);
					}
				}
			}
		}
		
		if(levelData._chestInfos != null)
		{
			foreach(ChestInfo chestInfo in levelData._chestInfos)
			{
				AcData chestdata = DataManager.Instance.CurAcDataList.Find(chestInfo._id);
				for(int i=0; i<chestInfo._count; i++)
				{
					battleEnemys.Add(chestdata);
				}
			}
		}
		if(!string.IsNullOrEmpty(levelData._largeChest))
		{
			AcData largeChestData  = DataManager.Instance.CurAcDataList.Find(levelData._largeChest);
			battleEnemys.Add(largeChestData);
		}
		
		// Both tables are cleared before counting, so callers may pass reused tables.
		enemyIds.Clear();
		vpEnemyIds.Clear();
		foreach(AcData data in battleEnemys)
		{
			if(enemyIds.Contains(data._id))
			{
				// The Hashtable stores boxed ints, so the count is cast back before adding one.
				enemyIds[data._id] = (int)enemyIds[data._id] + 1;
			}
			else
			{
				enemyIds[data._id] = 1;
			}
			if(vp_enemys.ContainsKey(data._id))
			{
				if(vpEnemyIds.Contains(data._id))
				{
					vpEnemyIds[data._id] = (int)vpEnemyIds[data._id] + 1;
				}
				else
				{
					vpEnemyIds[data._id] = 1;
				}
			}
		}
		battleEnemys = null;
	}
	
	/// <summary>
	/// On success the reply is acknowledged, then the equipment and skills it lists are checked.
	/// The level loads only when both checks pass; otherwise an error box is shown and the
	/// inventory attributes are downloaded again. The tutorial save runs after either outcome of a
	/// successful reply.
	/// </summary>
	private void OnSendBeginBattle(CustomGameServerMessageMessage msg)	
	{
		if(msg.response.status == GluonResponseStatus.SUCCESS)
		{
			ConnectManager.Instance.SendACK(sendBeginBattle, true);
			Hashtable resData = (Hashtable)EW3Json.jsonDecode(msg.response.payload.ToString());
			if(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory.checkEquipment((System.Collections.ArrayList)resData["items"]) && PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CheckSkillState((System.Collections.ArrayList)resData["skill"]))
			{
				PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.UpdateCooldowns((System.Collections.ArrayList)resData["skill"]);
				GluonCGSManager.Instance.BattleToken = resData["token"].ToString();
				// Enemy data is optional in the reply; without it _enemyDataFromServer keeps its
				// earlier contents.
				if(resData["enemyData"] != null)
				{
					_enemyDataFromServer.ReadFrom(resData["enemyData"]);
				}
				LoadLevelByName(_isServer, false);
			}
			else 
			{
				UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_EQUIPMENT_ILLEGAL"), 
					Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"), MB_TYPE.MB_OK, null);
				GluonManager.Instance.DownloadInventoryAttributes();
			}
			TutorialTownManager.Instance.SaveAfterCompleteTutorial();
		}
		else
		{
			string errorCode = Utils.GetCGSErrorCode(msg.response.payload);
			// A failure without an error code is acknowledged as false with code "99999"; one with
			// a code is acknowledged as true and its error box shown.
			if(string.IsNullOrEmpty(errorCode)){
				ConnectManager.Instance.SendACK(sendBeginBattle, false, "99999", msg.response.errorType.ToString(), msg.response.description);
			}
			else
			{
				ConnectManager.Instance.SendACK(sendBeginBattle, true, errorCode, msg.response.errorType.ToString(), msg.response.description);
				UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode);
			}
		}
		
	}
	
	/// <summary>
	/// Second stage of a battle start, run after the server or tower reply.
	/// </summary>
	private void LoadLevelByName(bool isServer, bool useCurrentTournamentName)
	{
		// CurrentLevel must be set before StartLoadingScreenForBattle, which reads it.
		CurrentLevel = _levelForLoad;
		_newDifficultyLevelOpened = false;
		
		StartLoadingScreenForBattle(useCurrentTournamentName);
		
		GameManager.Instance.CurrentStep = GameManager.EW_GAME_STEPS.GAME_BATTLE;
		UIButtonMessage._allowMulti = true;
		
		LoadingManager.Instance.SetLoadingScreenActive(true);
		if(!isServer)
		{
			// A non-server load gets an empty mapping, so InitLevel_Enemies builds no trigger
			// enemies.
			_triggerGroupMapping= new List<KeyValuePair<string, EnemyGroupConfig[]>>();
		}
		
		// Scene names starting with "egypt_" are rewritten to "Egypt_" plus the second part;
		// "egypt_01" gives "Egypt_01", and "egypt_a_b" gives "Egypt_a".
		string[] sceneNames = _sceneForLoad.Split('_');
		if(sceneNames.Length > 1 && sceneNames[0] == "egypt")
		{
			_sceneForLoad = "Egypt_" + sceneNames[1];
		}
		
        AsyncOperation aos = Application.LoadLevelAsync(_sceneForLoad);
        LoadingManager.Instance.SetLoadingAsyncOp(aos);
        GluonManager.Instance.CalibrateTimeByServerTime(null);
        LoadingManager.Instance.StartEnterBattle();
        ClearStaticObjects();
	}
	#region Town related

	/// <summary>
	/// Uses the live-ops town scene name, or "town" when it is null or empty, and starts the
	/// loading screen before the async load.
	/// </summary>
	public void BeginEnterTown()
	{
		StartLoadingScreenForTown();
		string townName = LiveOpsManager.ActiveTownHomeName;
		if( string.IsNullOrEmpty(townName) ) {
			townName = "town";
		}
        AsyncOperation aos = Application.LoadLevelAsync(townName);
        LoadingManager.Instance.SetLoadingAsyncOp(aos);
        LoadingManager.Instance.StartEnterTown();
		
        PluginManager.Instance.ShowPlayHaven("town_entery");
	}
	/// <summary>
	/// Sets the town state, starts the town services, then clears the battle counters and runs the
	/// one-time detection.
	/// </summary>
	public void EnterTown()
	{
		UIMonthCard.CheckMonthCard();
		TournamentManager.Instance.GetTournamentList();
		if(GluonManager.Instance.Mailbox != null){
			GluonManager.Instance.Mailbox.RequestGetInboxStatus();
		}
		GluonCGSManager.Instance.refreshGiftMail();
		LoadingManager.Instance.SetLoadingScreenActive(false);
		
		
		PlayerInfoManager.Singleton.SendQueryPlayersRequest();
		
		CurrentLevel = "town";
		GameManager.Instance.CurrentStep = GameManager.EW_GAME_STEPS.GAME_TOWN;
		
		LiveOpsManager.EnableUpdate = true;
		
		IAPManager.Instance.StartWaitingForNickNameAndPlayerId();
		
		EnergyManager.Instance.UpdateEnergyStorage();
		
		PluginManager.Instance.InitVideo();
		PluginManager.Instance.InitHelpShift();
		// Push notifications are not set up in the Unity editor.
		if(Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
			PluginPushNotifications.Init();
		}
		
		AAds.Tapjoy.GetPoints();
		Zenmetor.Plugins.AAds.SponsorPay.QueryRewards();
		
		//OutOfSpacePrompt must be called after InitHelpShift.
        if(EW3DownloadManagerView.Instance != null) {
            if(EW3DownloadManagerView.Instance.IsBundleDownloading())
            {
                AndroidPluginsManager.Instance.OutOfSpacePrompt("Town");
            }
        }
		
		// Sets _totalCounter to null, so the GetHackParam readers need it assigned again before
		// use.
		ClearBattleCounter();
		ExecutableHackDetect();
        StartCoroutine(SendHeartbeatCGS());
	}
	
	/// <summary>
	/// Sends a single heartbeat ten seconds after town entry; the reply handler does nothing with
	/// it.
	/// </summary>
	private IEnumerator SendHeartbeatCGS() {
		yield return new WaitForSeconds(10);
		
		Hashtable ht = new Hashtable();
		ht.Add("messageType", "heartbeat");
		Utils.CustomGameServerMessage(EW3Json.jsonEncode(ht), GameManager.Instance.CGSID, OnSendHeartbeatCGS);
	}
	
	private void OnSendHeartbeatCGS(CustomGameServerMessageMessage msg) {
	}
	#endregion
	#region level / cahce manager 
	/// <summary>
	/// Releases the effect pools, then the level through ClearLevel, which needs _levelsConfig and
	/// CurrentLevel, then the object manager, and finally leaves endless mode.
	/// </summary>
	public void CleanAllCache()
	{
		//release effectController
		CharacterEffectManager.Instance.DestroyPool();
		//release static effect
		GlobalEffectManager.Instance.DestroyPool();
		//release objectManager
		ClearLevel();
		ObjectManager.Instance.Clear();
		EndlessLevel.FinishWave();
		EndlessLevel._isEndlessLevel = false;
	}
	
	/// <summary>
	/// Same teardown as ExitLevel without loading the town.
	/// </summary>
	public void ExitLevelNoTown()
	{
		GameManager.Instance.CurrentStep = GameManager.EW_GAME_STEPS.GAME_BATTLE_QUIT;
		CleanAllCache();
		// CleanAllCache leaves CurrentLevel set, so the tutorial check still sees the level just
		// left.
		bool isTutorial  = IsTutorialLevel();
		if(isTutorial)
		{
			UIProfileHandler._isFirstChangeName = true;
		}
        ChatManager.Instance.ReconnectChatRoom();
		IsBGCBSEvent = false;
	}
	
	public void ExitLevel()
	{
		GameManager.Instance.CurrentStep = GameManager.EW_GAME_STEPS.GAME_BATTLE_QUIT;
		CleanAllCache();
		bool isTutorial  = IsTutorialLevel();
		if(isTutorial)
		{
			UIProfileHandler._isFirstChangeName = true;
		}
        BeginEnterTown();
        ChatManager.Instance.ReconnectChatRoom();
		IsBGCBSEvent = false;
	}
	#endregion
	
	/// <summary>
	/// Acts only on resume. The pause screen opens in battle unless the battle is finished, loading
	/// is running, a revive or summary screen is open, or a tutorial or purchase is in progress.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(!pauseStatus)
		{
			bool isFinished = false;
			
			if(GameManager.Instance.CurrGameMode == GameManager.EW_GAME_MODE.SINGLE)
			{
				// Only single-player mode can count as finished; a missing summary counts as
				// finished.
				isFinished = BattleSummary.Instance == null || BattleSummary.Instance.IsFinish;
			}
			if(isFinished || LoadingManager.Instance.IsLoading || UIManager.Instance.IsUIOpened("BattleReviveUI") ||
				UIManager.Instance.IsUIOpened("BattleSummeryTimerUI")||UIManager.Instance.IsUIOpened("PvPBattleSummaryUI"))
			{
				return;
			}
			if(GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_BATTLE && !LevelManager.Singleton.IsTutorialLevel() && !TutorialManager.Instance.InTutorialFlag && !IAPManager.InIapTransaction())
			{
				UIManager.Instance.OpenUI("UIGamePaused",null);
			}
		}
	}

	/// <summary>
	/// Returns null when no config is loaded or no level is current.
	/// </summary>
	public LevelData GetCurrentLevelData()
	{
        if( (_levelsConfig != null) && !string.IsNullOrEmpty(CurrentLevel) )
        {
            return _levelsConfig.GetLevelData(CurrentLevel);
		}
		return null;
	}
	
	/// <summary>
	/// The town's background, name and tips come from the "town" entry of the merged config, so
	/// that entry must exist.
	/// </summary>
	private void StartLoadingScreenForTown()
	{
		string levelName = "town";
        string loadingBackground = _levelsConfig.GetLevelLoadingBGTexture(levelName);
        LoadingManager.Instance.SetLoadingBG(loadingBackground);

        LevelData levelData = _levelsConfig.GetLevelData(levelName);
        LoadingManager.Instance._name.text = Localization.instance.Get(levelData._levelNameIDS);
        if (levelData._levelTips.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so the tip index stays within 0 to
            // Count - 1.
            int tip = UnityEngine.Random.Range(0, levelData._levelTips.Count);
            LoadingManager.Instance._tip.text = Localization.instance.Get(levelData._levelTips[tip]);
        }
		
		LoadingManager.Instance.SetLoadingScreenActive(true);
	}
	
	/// <summary>
	/// When asked to, the running tournament's name replaces the level name on the loading screen.
	/// </summary>
	public void StartLoadingScreenForBattle(bool useCurrentTournamentName)
	{
		string loadingBackground = _levelsConfig.GetLevelLoadingBGTexture(CurrentLevel);
		LoadingManager.Instance.SetLoadingBG(loadingBackground);
		
		LevelData levelData = _levelsConfig.GetLevelData(CurrentLevel);
		string levelName = Localization.instance.Get(levelData._levelNameIDS);
		if(useCurrentTournamentName)
		{
			TournamentData tData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
			if(tData != null)
			{
				levelName = Localization.instance.Get(tData._name);
			}
		}
		LoadingManager.Instance._name.text = levelName;
		
		if(levelData._levelTips.Count > 0)
		{
			int tip = UnityEngine.Random.Range(0, levelData._levelTips.Count);
			LoadingManager.Instance._tip.text = Localization.instance.Get(levelData._levelTips[tip]);
		}
		
        LoadingManager.Instance.ClearScreen();
	}	
	
	/// <summary>
	/// Creates a new bullet root each time but reuses top-level effect roots that already exist;
	/// the leading slash limits Find to root objects.
	/// </summary>
	public void InitLevel_Pre() {
		_isLoadingEnemy = true;
		_bulletRoot = Utils.NewGameObjectWithParent("Bullet_Root");
		GameObject testGameObject = GameObject.Find("/Global_Effect_Root");
		if(testGameObject == null)
		{	
		_globalEffectRoot = Utils.NewGameObjectWithParent("Global_Effect_Root");
		}
		else
		{
			_globalEffectRoot = testGameObject.transform;
		}
		testGameObject = GameObject.Find("/Character_Effect_Root");
		if(testGameObject == null)
		{
			_characterEffectRoot = Utils.NewGameObjectWithParent("Character_Effect_Root");
		}else
		{
			_characterEffectRoot = testGameObject.transform;
		}
	}
	
	/// <summary>
	/// Ends the pending-load window; sendBeginBattle and LoadLevelByName must not run after this.
	/// </summary>
	public void InitLevel_Post() {
		_levelForLoad = null;
		_sceneForLoad = null;
	}	
	public void InitLevel_Camera() {
		LevelData levelData = _levelsConfig.GetLevelData(CurrentLevel);
		// Set CameraController
		CameraController.Instance.SetCurrentCamera(levelData._cameraMode);
	}
	
	/// <summary>
	/// Endless runs skip trigger index setup.
	/// </summary>
	public void InitLevel_Triggers() {
		if(EndlessLevel._isEndlessLevel) {
			return;
		}
		TriggerManager.Singleton.InitTriggerIndexRange();
	}
	
	/// <summary>
	/// Each spawner creates its prefab and then destroys its own GameObject.
	/// </summary>
	public void InitLevel_StaticObjects() {
		GameObject staticObjects = GameObject.Find("/level_root/static_objects");
		if (staticObjects)
		{
			StaticObjectSpawner[] staticObjectsSpawners = staticObjects.GetComponentsInChildren<StaticObjectSpawner>();
			foreach (StaticObjectSpawner staticObjectsSpawner in staticObjectsSpawners)
			{
				staticObjectsSpawner.InstantiateNormalPrefab();
				Destroy(staticObjectsSpawner.gameObject);
			}		
		}
	}
	
	/// <summary>
	/// Run as a later step than InitLevel_StaticObjects: enables every NavMeshObstacle under the
	/// static objects.
	/// </summary>
	public void InitLevel_StaticObjects2() {
		GameObject staticObjects = GameObject.Find("/level_root/static_objects");
		if (staticObjects)
		{
			NavMeshObstacle[] allNavMesh = staticObjects.GetComponentsInChildren<NavMeshObstacle>();
			foreach (NavMeshObstacle nms in allNavMesh)
			{
				nms.enabled = true;
			}
		}
	}	
	
	/// <summary>
	/// Only single-player mode fills _heroInfos, with one hero whose label follows the role; any
	/// role other than mage or warrior gets "monk0".
	/// </summary>
	public void InitLevel_Players() {
		if(GameManager.Instance.CurrGameMode == GameManager.EW_GAME_MODE.SINGLE) {
			_heroInfos = new HeroInstance[1];
			_heroInfos[0] = new HeroInstance();
			_heroInfos[0]._index = 0;
			int roleType = PlayerInfoManager.Singleton.AccountProfile._curRole;
			if(roleType ==(int)EnumRole.Mage){
				_heroInfos[0]._instLabel = "mage0";
			}else if(roleType == (int)EnumRole.Warrior){
				_heroInfos[0]._instLabel = "warrior0";
			}else{
				_heroInfos[0]._instLabel = "monk0";
			}
		}
	}
	
	/// <summary>
	/// Each step is followed by yield return null to spread work over frames. Enemies load in a
	/// separate coroutine, and this one waits on _isLoadingEnemy before triggers, static objects
	/// and players are set up.
	/// </summary>
	public IEnumerator InitLevel() {
				
		InitLevel_Pre();
		
		//--------resource loading --------------------
		yield return null;

		InitLevel_Camera();
		yield return null;	
		
		StartCoroutine(InitLevel_Enemies());
		yield return null;
		
		//While loading enemies, wait for loading to finish.
		while(_isLoadingEnemy) {
			yield return null;
		}
		
		InitLevel_Triggers();
		yield return null;

		InitLevel_StaticObjects();
		yield return null;
		InitLevel_StaticObjects2();
		yield return null;
		
		InitLevel_Players();
		yield return null;
		
		InitLevel_Post();
		
		yield return null;	
		//--------resource loading end--------------------
	}
	
	/// <summary>
	/// Flattens the trigger mapping into _enemyInfos. Trigger A with groups of 3 and 2 enemies and
	/// trigger B with 4 give starts [0, 5], delay keys 0, 3 and 5, and nine enemies. The endless
	/// branch hands off to Init_Enemies_endless, which lowers _isLoadingEnemy itself.
	/// </summary>
	private IEnumerator InitLevel_Enemies() {
		_charactersRoot = Utils.NewGameObjectWithParent("Characters");
		if(EndlessLevel._isEndlessLevel) {
			StartCoroutine(Init_Enemies_endless());
			yield break;
		}
		_pathManager = GameObject.Find("PathManager");

		// Clear all
		ClearEnemy();
		
		List<EnemyInstanceInfo> enemyInfoList = new List<EnemyInstanceInfo>();
		_enemyStartingIndices = new int[_triggerGroupMapping.Count];
				
		yield return null;
		int index = 0;
		foreach(KeyValuePair<string, EnemyGroupConfig[]> kvp in _triggerGroupMapping)
		{
			_enemyStartingIndices[index] = enemyInfoList.Count;
			foreach(EnemyGroupConfig groupConfig in kvp.Value)
			{
				EnemyGroup group = AssetBundles.Load(groupConfig.GroupName) as EnemyGroup;
				EnemyInstanceInfo[] eiis;
				
				if(group == null) {
					eiis = CreateEnemyInstanceInfo(groupConfig);
				} else {
					eiis = group._enemyInfos;
				}
				// A group with no enemies shares its index with the next group, whose delay then
				// overwrites this one.
				_enemyDelayTimeMapping[enemyInfoList.Count] = groupConfig.DelayTime;
				for(int i = 0; i < eiis.Length; i++)
				{
					enemyInfoList.Add(eiis[i]);
				}
			}
			index++;
			yield return null;
		}
        _enemyInfos = new EnemyInstance[enemyInfoList.Count];
		int enemyIdx = 0;
		
		// The spawn point is set before any InitCharacter call.
		CharacterFactory.Singleton.BornPoint = TriggerManager.Singleton.SpawnPoint;
		foreach(EnemyInstanceInfo eii in enemyInfoList)
		{
			
			_enemyInfos[enemyIdx] = new EnemyInstance();
			_enemyInfos[enemyIdx]._index = enemyIdx;
			_enemyInfos[enemyIdx].InitCharacter(eii._enemyLabel, String.Empty);
			
			_enemyInfos[enemyIdx]._abilities = new EnemyInstanceInfo();
			eii.Copy(ref _enemyInfos[enemyIdx]._abilities);
			
			_enemyInfos[enemyIdx]._actionController.ThisTransform.parent = _charactersRoot;
			_enemyInfos[enemyIdx]._actionController.Data._pathName = eii._path;
			_enemyInfos[enemyIdx]._actionController.Data._type = eii._enemyType;
			
			// Server wave data is applied to each enemy after its path and type are set.
			EndlessLevel.ReadEnemyDataFromWave(_enemyInfos[enemyIdx]._actionController.Data, LevelManager.Singleton._enemyDataFromServer);
			LootManager.Instance.PrepareLootPrefabs(_enemyInfos[enemyIdx]._actionController.Data._lootItems);
			// Enemies are created inactive; SpawnObjectsAtLevelStart or a trigger activates them
			// later.
			DeactiveEnemy(enemyIdx);
			enemyIdx++;
			yield return null;
		}
		if(UIManager.Instance._indicatorManager!= null)
		{
			UIManager.Instance._indicatorManager.InitIndicatorPool(5);
		}
		
		_isLoadingEnemy = false;
	}
	
	/// <summary>
	/// Replaces slot char_index with a random enemy of the current wave. The pool repeats each
	/// enemy by its _count, so enemy x with count 2 and y with count 1 give [x, x, y] and a
	/// two-in-three chance of x. An empty pool makes Next return 0 and the list index throw.
	/// </summary>
	public void ReInitEnemyEndless(int char_index) {
		List<EnemyInstanceInfo> enemyInfoList = new List<EnemyInstanceInfo>();
		int waveIdx = 0;
		EndlessWave wave = EndlessLevel.CurWave;
		_enemyStartingIndices[waveIdx] = enemyInfoList.Count;
		_enemyDelayTimeMapping[enemyInfoList.Count] = 0;
		foreach(EndlessEnemy enemy in wave.enemys)
		{
			for(int i=0; i<enemy._count; i++)
			{
				EnemyInstanceInfo eInfo = new EnemyInstanceInfo();
				eInfo._enemyLabel = enemy._enemyId;
				eInfo._waveIndex = wave.waveIndex;
				enemyInfoList.Add(eInfo);
				_enemyDelayTimeMapping[enemyInfoList.Count] = 0;
			}
		}
		CharacterFactory.Singleton.BornPoint = TriggerManager.Singleton.SpawnPoint;
		EnemyInstanceInfo eii = enemyInfoList[new System.Random().Next(enemyInfoList.Count)];
		{
			
			_enemyInfos[char_index] = new EnemyInstance();
			_enemyInfos[char_index]._index = char_index;
			_enemyInfos[char_index].InitCharacter(eii._enemyLabel, String.Empty);
			
			_enemyInfos[char_index]._abilities = new EnemyInstanceInfo();
			eii.Copy(ref _enemyInfos[char_index]._abilities);
			
			_enemyInfos[char_index]._actionController.ThisTransform.parent = _charactersRoot;
			_enemyInfos[char_index]._actionController.Data._pathName = String.Empty;
			
			// Here the type flows from the created character data into the abilities, the reverse
			// of the non-endless path.
			_enemyInfos[char_index]._abilities._enemyType = _enemyInfos[char_index]._actionController.Data._type;
            
			EndlessLevel.ReadEnemyDataFromServer(_enemyInfos[char_index]._actionController.Data, eii._waveIndex);
			LootManager.Instance.PrepareLootPrefabs(_enemyInfos[char_index]._actionController.Data._lootItems);
			
			DeactiveEnemy(char_index);
		}
	}
	
	/// <summary>
	/// Builds one enemy range per endless wave. A sequenced wave adds sequenceLength entries from
	/// GetSequencedEnemy, and any other wave repeats each enemy by its _count. All delays are 0.
	/// </summary>
	private IEnumerator Init_Enemies_endless() {
		_pathManager = GameObject.Find("PathManager");
		
		// Clear all
		ClearEnemy();
		
		List<EnemyInstanceInfo> enemyInfoList = new List<EnemyInstanceInfo>();
		// One start offset per wave, so the wave order is the range order GetIndexRangeByTrigger
		// uses.
		_enemyStartingIndices = new int[EndlessLevel._waves.Count];
		
		yield return null;
		
		int waveIdx = 0;
		foreach(EndlessWave wave in EndlessLevel._waves) {
			_enemyStartingIndices[waveIdx] = enemyInfoList.Count;
			_enemyDelayTimeMapping[enemyInfoList.Count] = 0;

			if (wave.isSequenced)
			{
				int count = wave.sequenceLength;

				for(int i=0; i<count; i++)
				{
					EndlessEnemy sequenceEnemy = wave.GetSequencedEnemy(i);
					EnemyInstanceInfo eInfo = new EnemyInstanceInfo();
					eInfo._enemyLabel = sequenceEnemy._enemyId;
					eInfo._waveIndex = wave.waveIndex;
					enemyInfoList.Add(eInfo);
					_enemyDelayTimeMapping[enemyInfoList.Count] = 0;
				}
			}
			else
			{
				foreach(EndlessEnemy enemy in wave.enemys)
				{
					for(int i=0; i<enemy._count; i++)
					{
						EnemyInstanceInfo eInfo = new EnemyInstanceInfo();
						eInfo._enemyLabel = enemy._enemyId;
						eInfo._waveIndex = wave.waveIndex;
						enemyInfoList.Add(eInfo);
						_enemyDelayTimeMapping[enemyInfoList.Count] = 0;
					}
				}
			}
			waveIdx++;
			yield return null;
		}
		
		_enemyInfos = new EnemyInstance[enemyInfoList.Count];
		int enemyIdx = 0;
		
		CharacterFactory.Singleton.BornPoint = TriggerManager.Singleton.SpawnPoint;
		foreach(EnemyInstanceInfo eii in enemyInfoList) {
			_enemyInfos[enemyIdx] = new EnemyInstance();
			_enemyInfos[enemyIdx]._index = enemyIdx;
			_enemyInfos[enemyIdx].InitCharacter(eii._enemyLabel, String.Empty);
			
			_enemyInfos[enemyIdx]._abilities = new EnemyInstanceInfo();
			eii.Copy(ref _enemyInfos[enemyIdx]._abilities);
			
			_enemyInfos[enemyIdx]._actionController.ThisTransform.parent = _charactersRoot;
			_enemyInfos[enemyIdx]._actionController.Data._pathName = String.Empty;
			_enemyInfos[enemyIdx]._abilities._enemyType = _enemyInfos[enemyIdx]._actionController.Data._type;
			EndlessLevel.ReadEnemyDataFromServer(_enemyInfos[enemyIdx]._actionController.Data, eii._waveIndex);
			LootManager.Instance.PrepareLootPrefabs(_enemyInfos[enemyIdx]._actionController.Data._lootItems);
			
			DeactiveEnemy(enemyIdx);
			enemyIdx++;
			yield return null;
		}
		if(UIManager.Instance._indicatorManager != null) {
			UIManager.Instance._indicatorManager.InitIndicatorPool(5);
		}
		_isLoadingEnemy = false;
	}
	
	/// <summary>
	/// Enemies with a path are activated at once; the rest wait for their trigger. Heroes take born
	/// points in order, and the four fixed entries support at most four heroes.
	/// </summary>
	public void SpawnObjectsAtLevelStart() {
		int index = 0;
		foreach(EnemyInstance inst in _enemyInfos)
		{
			if(inst._actionController.Data._pathName.Length > 0)
			{
				ActiveEnemy(index, null);
			}
			index++;
		}

		if(_heroInfos != null) {
			Vector3[] bornpoints = {
				TriggerManager.Singleton._player1BornPoint, 
				TriggerManager.Singleton._player2BornPoint, 
				TriggerManager.Singleton._player3BornPoint, 
				TriggerManager.Singleton._player4BornPoint
			};
			float[] rotations = {
				TriggerManager.Singleton._player1RotationY,
				TriggerManager.Singleton._player2RotationY,
				TriggerManager.Singleton._player3RotationY,
				TriggerManager.Singleton._player4RotationY
			};
			for(int i = 0; i < _heroInfos.Length; i++) {
				ActiveHero(i, bornpoints[i], rotations[i]);
			}
		}
	}
	
	/// <summary>
	/// Finds the trigger's position by a linear search, then returns an end-exclusive range. With
	/// starts [0, 5] and nine enemies, the first trigger gives 0 to 5 and the last gives 5 to 9.
	/// </summary>
	public void GetIndexRangeByTrigger(string triggerName, out int startIndex, out int endIndex)
	{
		int triggerIndex = 0;
		foreach(KeyValuePair<string, EnemyGroupConfig[]> kvp in _triggerGroupMapping)
		{
			if(kvp.Key == triggerName)
			{
				break;
			}
			triggerIndex++;
		}
		startIndex = _enemyStartingIndices[triggerIndex];
		if(EndlessLevel._isEndlessLevel && triggerIndex < EndlessLevel._waves.Count && EndlessLevel._waves[triggerIndex].isSequenced)
		{
			// For a sequenced endless wave the end is the wave's maxSimultaneousEnemies value, not
			// the next wave's start.
			endIndex = EndlessLevel._waves[triggerIndex].maxSimultaneousEnemies;
		}
		else
		{
			endIndex = triggerIndex == _triggerGroupMapping.Count - 1 ? _enemyInfos.Length : _enemyStartingIndices[triggerIndex + 1];
		}
	}
	
	/// <summary>
	/// Returns Invalid when enemies are not built or the slot is empty; the index itself is not
	/// range-checked.
	/// </summary>
	public BornPoint.EnemyType GetEnemyTypeByIndex(int index)
	{
		if(_enemyInfos == null || _enemyInfos[index] == null)
		{
            return BornPoint.EnemyType.Invalid;
		}
		return _enemyInfos[index]._abilities._enemyType;
	}
	
	private bool CreateHero(int index) {
		Transform newParent = null;
		// Heroes are parented under a root named "Characters" when one exists, and stay at the
		// scene root otherwise.
		GameObject characterRoot = GameObject.Find("Characters");
		if(characterRoot != null)
            newParent = characterRoot.transform;
		// Returns false for an index outside the array or an empty slot.
		if(_heroInfos != null && _heroInfos.Length > index && index >= 0 && _heroInfos[index] != null) {
			_heroInfos[index].InitCharacter(_heroInfos[index]._instLabel, String.Empty);
			_heroInfos[index]._actionController.ThisTransform.parent = newParent;
			return true;
		}
		return false;
	}
	
	public void ClearLevel() {
		// Runs EndGame first, so profile delegates are dropped before characters unload.
		EndGame();
		
		if( UIManager.Instance._indicatorManager != null )
			UIManager.Instance._indicatorManager.Cleanup();
		
		// Stopping by name works because DeadEnemy starts this coroutine by its string name.
		StopCoroutine("PlayEnemyDeadAnim");
		
		ClearStaticObjects();
		ActionControllerManager.Instance.RemoveStonyObjects();
		ClearEnemy();
		ClearHeros();
		_pathManager = null;
		_bulletRoot = null;
		// CurrentLevel must still name a level with an enemy config here, and _triggerGroupMapping
		// must be non-null two lines below.
		LevelEnemyConfig enemyConfig = _levelsConfig.GetEnemyConfig(CurrentLevel);
		enemyConfig.Clear();
		_triggerGroupMapping.Clear();
		_activedTriggers.Clear();
		_enemyDelayTimeMapping.Clear();
	}
	
	/// <summary>
	/// Removes shadows and unloads every built enemy, then nulls the array so GetEnemyTypeByIndex
	/// reports Invalid.
	/// </summary>
	private void ClearEnemy() {
		if(_enemyInfos != null ) {
			foreach(EnemyInstance inst in _enemyInfos) {
				if(inst != null) {
					CameraController.Instance.RemoveCharacterForShadow(inst._avatarController);
					inst.Unload();
				}
			}
			_enemyInfos = null;
		}
	}
	private void ClearStaticObjects(){
		// Drops the references only; the objects themselves are not destroyed here.
		_staticObjectsList.Clear();
	}
	
	public void AddStaticObjects(GameObject staticObj)
	{
		_staticObjectsList.Add(staticObj);
	}
	
	private void ClearHeros() {
		if(_heroInfos != null) {
			foreach(HeroInstance inst in _heroInfos) {
				CameraController.Instance.RemoveCharacterForShadow(inst._avatarController);
				inst.Unload();	
			}
			_heroInfos = null;
		}
	}
	
	public float GetDelayTimeByEnemyIndex(int enemyIndex)
	{
		// Only indices where a group begins have entries.
		if(_enemyDelayTimeMapping.ContainsKey(enemyIndex))
		{
			return _enemyDelayTimeMapping[enemyIndex];
		}
		return 0f;
	}
	
	public EnemyInstance ActiveEnemy(int index, EnemySpot spot) {
		// Returns null once the level is finished or when the index is out of range.
		if(LevelFinishFlag)
		{
			return null;
		}
		EnemyInstance result = null;
		if( (index < _enemyInfos.Length) && (index >= 0) ) {
			_enemyInfos[index].Active(spot, 0);
			if(UIManager.Instance._indicatorManager!= null) {
				UIManager.Instance._indicatorManager.ActiveEnemyIndicator(_enemyInfos[index]._actionController.ThisTransform);
			}
			result = _enemyInfos[index];
		}
		return result;
	}

	public void DeactiveEnemy(int index)
	{
		if ((index < _enemyInfos.Length) && (index >= 0)) {
			_enemyInfos[index].Deactive();
		}
	}
	
	/// <summary>
	/// Plays the dying effect and the global dead effect, then deactivates the character two
	/// seconds later.
	/// </summary>
	IEnumerator PlayEnemyDeadAnim(CharacterInstance ci) {
		
		ci._avatarController.PlayDyingEffect();
		GlobalEffectManager.Instance.PlayEffect(EW_GLOBAL_EFFECT.DEAD_EFFECT,ci._actionController.ThisTransform.position);
		// wait
		yield return new WaitForSeconds(2.0f);
		
		ci.Deactive();		
	}
	
	/// <summary>
	/// Stops the enemy's AI owner before deactivating; the index is checked only against an empty
	/// array.
	/// </summary>
	public void DeactivateEnemy(int index)
	{
		if(_enemyInfos.Length > 0)
		{
			EnemyInstance instance = _enemyInfos[index];
			instance._actionController.AIUse.ACOwner.ACStop();
			_enemyInfos[index].Deactive();
		}
	}
	
	public void AddEnemyToEnemyKilledList(int index)
	{
		// Kills are counted per enemy label only for RALNOFEN event runs in endless mode.
		if(IsBGCBSEvent && EndlessLevel._isEndlessLevel)
		{
			// Counts kills per enemy label; three kills of one label leave 3 under that label.
			string enemyId = _enemyInfos[index]._abilities._enemyLabel;
			if(TowerManager.Instance.enemiesKilled.ContainsKey(enemyId))
			{
				TowerManager.Instance.enemiesKilled[enemyId] = (int)TowerManager.Instance.enemiesKilled[enemyId] + 1;
			}
			else
			{
				TowerManager.Instance.enemiesKilled.Add(enemyId, 1);
			}
		}
	}
	
	/// <summary>
	/// Marks the enemy dead at once, even when its deactivation waits for the two-second death
	/// animation.
	/// </summary>
	public void DeadEnemy(int index, bool playAnim) {
		if((_enemyInfos.Length > 0) && (index < _enemyInfos.Length) && (index >= 0)) {
			if(playAnim) {
				StartCoroutine("PlayEnemyDeadAnim", _enemyInfos[index]);
			}
			else{
				_enemyInfos[index].Deactive();
			}
			_enemyInfos[index]._dead = true;
			CameraController.Instance.RemoveCharacterForShadow(_enemyInfos[index]._avatarController);

			foreach(ActivedTriggerInfo info in _activedTriggers) {
				// In RALNOFEN event endless mode, only triggers whose range holds the index are told
				// about the death. During auto-kill and in all other modes, every active trigger
				// gets OnEnemyDie.
				if(IsBGCBSEvent && EndlessLevel._isEndlessLevel && !EndlessLevel.autoKillInProgress)
				{
					if(index >= info._trigger.StartEnemyIndex && index < info._trigger.EndEnemyIndex )
						info._trigger.HandleEnemyDeath(index);
				}
				else
					info.OnEnemyDie(index);
			}
		}
	}	
	
	/// <summary>
	/// Marks the hero as the local player, sends RegisterEvents to the UI (RequireReceiver logs an
	/// error when nothing handles it), points and unfreezes the camera, and hides the loading
	/// screen.
	/// </summary>
	public void DoSomethingWhenMyHeroActive(ActionController myHeroAc) {
        myHeroAc.IsPlayerSelf = true;
        _playerSelf = myHeroAc;
        ((Component)UIManager.Instance).gameObject.BroadcastMessage("RegisterEvents",myHeroAc, SendMessageOptions.RequireReceiver);
        
        CameraController.Instance.SetTarget(myHeroAc.ThisTransform);
		// unfreeze camera
		CameraController.Instance.Defreeze();
		
		LoadingManager.Instance.SetLoadingScreenActive(false);
	}
	
	/// <summary>
	/// Endless runs start the beginning born point; other levels prepare loot on the recorded
	/// static objects.
	/// </summary>
	public void DoSomethingAfterMyHeroActive() { 
		if(EndlessLevel._isEndlessLevel) {
			TriggerManager.Singleton._beginningBornPoint.Active_endless();
			return;
		}
        foreach(GameObject staticObj in _staticObjectsList)
        {
            // Destroyed objects compare equal to null in Unity, so they are skipped.
            if(staticObj == null)
                continue;			
			
            StaticObjectLoot sol = staticObj.GetComponentInChildren<StaticObjectLoot>();
            if(sol != null){
                sol.InitLootDataList();
            }
        }
	}
	
	/// <summary>
	/// Creates the hero on first use. The order is register as local player, activate, run the
	/// post-activation step, set threat, then notify listeners.
	/// </summary>
	public void ActiveHero(int index, Vector3 pos, float rotationY) {
		if(index >= 0 && index < _heroInfos.Length)
		{
			if((_heroInfos[index]._inst == null) && (!CreateHero(index)))
			{
				return;
			}
			DoSomethingWhenMyHeroActive(_heroInfos[index]._actionController);
			_heroInfos[index].Active(pos, rotationY);
			DoSomethingAfterMyHeroActive();
			
			//Init threat value
			ActionControllerManager.Instance.InitThreat(_heroInfos[index]._actionController);
			
			if(_onPlayerInitialized != null)
				_onPlayerInitialized(index);
		}
	}
	
	public void DeactiveHero(int index) {
        // Skips when no heroes exist or the slot has no created instance; threat is cleared before
        // deactivation.
        if(_heroInfos == null || _heroInfos[index]._inst == null) {
            return;
        }
		
		ActionControllerManager.Instance.ClearThreat(_heroInfos[index]._actionController);
		
		if((_heroInfos.Length > 0) && (index < _heroInfos.Length) && (index >= 0)) {
            _heroInfos[index].Deactive();
			if(_onPlayerDestroyed != null)
				_onPlayerDestroyed(index);
		}
	}
	
	public void AddActivedTrigger(ActivedTriggerInfo info)
	{
		_activedTriggers.Add(info);
	}
	
	/// <summary>
	/// Rebuilds the active trigger list from enemy states. A born point with an actived enemy in
	/// its range, and that point's next triggers, become candidates. A candidate with actived and
	/// alive enemies is tracked with its alive count, and one with no actived enemies is activated.
	/// One whose actived enemies are all dead is left alone.
	/// </summary>
	public void RefreshTriggersViaEnemies() {
		_activedTriggers.Clear();
		List<BornPoint> shouldActiveTriggers = new List<BornPoint>();
		TriggerManager trigerManager = TriggerManager.Singleton;
		int childCount = trigerManager.transform.childCount;
		int[] triggerEnemyAlive = new int[childCount];
		int[] triggerEnemyActived = new int[childCount];
		for(int i=0; i<childCount; i++)
		{
			triggerEnemyAlive[i] = 0;
			triggerEnemyActived[i] = 0;
			// Every direct child of the trigger manager must carry a BornPoint, since the result
			// is used without a null check.
			BornPoint trigger = trigerManager.transform.GetChild(i).GetComponent<BornPoint>();
			// Shielding is reset on all born points before counting.
			trigger.Shielding = false;
			int enemyIndex = 0;
			foreach(EnemyInstance enemy in _enemyInfos)
			{
				if(enemyIndex >= trigger.StartEnemyIndex && enemyIndex < trigger.EndEnemyIndex)
				{
					if(enemy._actived)
					{
						triggerEnemyActived[i]++;
						foreach(BornPoint next in trigger._nextTriggers)
						{
							if(!shouldActiveTriggers.Contains(next))
							{
								shouldActiveTriggers.Add(next);
							}
						}
						if(!shouldActiveTriggers.Contains(trigger))
						{
							shouldActiveTriggers.Add(trigger);
						}
					}
					if(!enemy._dead)
					{
						triggerEnemyAlive[i]++;
					}
				}
				enemyIndex++;
			}
		}
		
		foreach(BornPoint shouldActiveTrigger in shouldActiveTriggers)
		{
			int triggerIndex = -1;
			for(int i=0; i<childCount; i++)
			{
				if(trigerManager.transform.GetChild(i) == shouldActiveTrigger.transform)
				{
					triggerIndex = i;
					break;
				}
			}
			// Candidates must be direct children of the trigger manager; otherwise triggerIndex
			// stays -1 and the array access throws.
			if(triggerEnemyActived[triggerIndex] > 0)
			{
				if(triggerEnemyAlive[triggerIndex] > 0)
				{
					ActivedTriggerInfo activedTriggerInfo = new ActivedTriggerInfo();
					activedTriggerInfo._trigger = shouldActiveTrigger;
					activedTriggerInfo._alived = triggerEnemyAlive[triggerIndex];
					AddActivedTrigger(activedTriggerInfo);
				}
			}
			else
			{
				shouldActiveTrigger.Active();
			}
		}
	}
	
	#region [ Downloading Assetbundle ]
	
	public bool IsLevelDownloaded(string levelName)
	{
		// An empty level name or a level without a world counts as downloaded.
		if(levelName == String.Empty)
		{
			return true;
		}
        LevelData ld = LevelsConfig.GetLevelData(levelName);

		if( ld._worldName == String.Empty )
		{
			return true;
		}
		
		// The world counts as downloaded only when every bundle index is fully finished.
		WorldBundlesData wbd = BundleConfig.GetBundlesByWorld( ld._worldName );
        EW3DownloadManager.IndexCheckResult result = EW3DownloadManager.Instance.CheckIndexState (wbd._bundles);
        if( result != EW3DownloadManager.IndexCheckResult.ICR_AllFinished )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Queues each missing bundle that is not already downloading as a background download, and
	/// shows progress when any is missing; a null world does nothing.
	/// </summary>
	public void CheckDownloadByGroup(WorldBundlesData world)
	{
		bool result = true;
        if( world != null ) {
            foreach(string ib in world._bundles) {
                if(!EW3DownloadManager.Instance.IsIndexDownloaded(ib)) {
                    if(!EW3DownloadManager.Instance.IsIndexDownloading(ib)) {
                        EW3DownloadManager.Instance.AddDownloadIndex(ib, EW3DownloadManager.DownloadType.DT_Background);
                    }
                    result = false;
                }
            }
            
            if(!result) {
                EW3DownloadManagerView.Instance.RegisterDownloadEvent(world);
                EW3DownloadManagerView.Instance.ShowDownloadProgress (true);
            }
        }
	}
	
	/// <summary>
	/// Returns false for a null tournament. Missing bundles are queued and shown under a temporary
	/// world named after the tournament id.
	/// </summary>
	public bool CheckDownloadByTournament(TournamentData td)
	{
		bool result = true;
		if(td == null)
		{
			return false;
		}
		foreach(string ib in td.bundlesList)
		{
            if(!EW3DownloadManager.Instance.IsIndexDownloaded(ib))
			{
                if(!EW3DownloadManager.Instance.IsIndexDownloading(ib))
				{
					EW3DownloadManager.Instance.AddDownloadIndex(ib, EW3DownloadManager.DownloadType.DT_Background);
				}
				result = false;
			}
		}
		if(!result)
		{
			WorldBundlesData wData = new WorldBundlesData();
			wData._worldName = td._tournamentId;
			wData._downloadTipsIDS = td.bundlesTip;
			wData._bundles = td.bundlesList.ToArray();
			EW3DownloadManagerView.Instance.RegisterDownloadEvent(wData);
			EW3DownloadManagerView.Instance.ShowDownloadProgress(true);
		}
		return result;
	}
	
	public bool CheckDownloadByLevel(string levelName)
	{
        LevelData ld = LevelsConfig.GetLevelData(levelName);
		bool result = CheckDownloadByWorld(ld._worldName);
		
		return result;
	}
	
	/// <summary>
	/// Registers the download event once per missing bundle and does not show progress;
	/// CheckDownloadAndEnterLevel does that.
	/// </summary>
	public bool CheckDownloadByWorld(string worldName)
	{
		bool result = true;
		if(worldName != null && worldName != String.Empty)
		{
			WorldBundlesData wbd = BundleConfig.GetBundlesByWorld(worldName);
			foreach(string ib in wbd._bundles)
			{
                if(!EW3DownloadManager.Instance.IsIndexDownloaded(ib))
				{
                    if( !EW3DownloadManager.Instance.IsIndexDownloading(ib) )
					{
						EW3DownloadManager.Instance.AddDownloadIndex(ib, EW3DownloadManager.DownloadType.DT_Background);
					}
					EW3DownloadManagerView.Instance.RegisterDownloadEvent(wbd);
					result = false;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// On success stores the level and difficulty on WorldMapController for the later start;
	/// otherwise shows download progress.
	/// </summary>
	public bool CheckDownloadAndEnterLevel(string levelName, int difficultyLevel)
	{
		bool result = CheckDownloadByLevel(levelName);
		if(result)
		{
			WorldMapController.LevelName = levelName;
			WorldMapController.DifficultyLevel = difficultyLevel;
		}
		else
		{
			EW3DownloadManagerView.Instance.ShowDownloadProgress(true);
		}
		return result;
	}
	#endregion 
	
	#region [ SURVIVAL MODE ]
	/// <summary>
	/// The waiting box is kept in _towerMessageBox so the tower callback can close it.
	/// </summary>
	public void OpenSurvivalMode()
	{
		string waitText = Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_WAIT");
		_towerMessageBox = UIMessageBoxManager.Instance.ShowMessageBox(waitText, waitText, MB_TYPE.MB_WAITING, null);
		TowerManager.Instance.OnEnterTowerCGS = OnEnterTowerMap;
		TowerManager.Instance.EnterTowerMap();
	}
	
	/// <summary>
	/// Sets the event flag and difficulty used by OnEnterEventMap.
	/// </summary>
	public void OpenEventSurvivalMode(RALNOFENEventDifficulty difficulty)
	{
		string waitText = Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_WAIT");
		_towerMessageBox = UIMessageBoxManager.Instance.ShowMessageBox(waitText, waitText, MB_TYPE.MB_WAITING, null);
		TowerManager.Instance.OnEnterTowerCGS = OnEnterEventMap;
		IsBGCBSEvent = true;
		TowerManager.Instance.EnterTowerMap();
		_eventDifficulty = difficulty;
	}
	
	/// <summary>
	/// Closes the waiting box, opens the event stages UI and sends the chosen tower to the survival
	/// UI. A running tournament and an open UISurvivalMode are required.
	/// </summary>
	private void OnEnterEventMap(bool succeeded)
	{
		if(_towerMessageBox != null)
		{
			UIMessageBoxManager.Instance.CloseMessageBox(_towerMessageBox);
			_towerMessageBox = null;
		}
		if(succeeded)
		{
			UIManager.Instance.OpenUI("UIBGCEventStages", null);
			GameObject uiObject = UIManager.Instance.GetUI("UIBGCEventStages");
			if(uiObject != null)
			{
				UIBGCEventStages eventStages = uiObject.GetComponent<UIBGCEventStages>();
				TournamentData tData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
				eventStages.Init(tData.GetRALNOFENEventSettingsIDByDifficulty(_eventDifficulty), _eventDifficulty, tData._name);
				uiObject = UIManager.Instance.GetUI("UISurvivalMode");
				UISurvivalMode survivalMode = uiObject.GetComponent<UISurvivalMode>();
				string settingsId = tData.GetRALNOFENEventSettingsIDByDifficulty(_eventDifficulty);
				// The tower id is the number after the last underscore in the settings id. For
				// example, "ralnofen_tower_7" gives 7.
				int towerId = int.Parse(settingsId.Substring(settingsId.LastIndexOf('_') + 1));
				survivalMode.TowerSelectedRALNOFEN(towerId, tData.GetRALNOFENEventLevelByDifficulty(_eventDifficulty));
			}
		}
		else
		{
			UIMessageBoxManager.Instance.ShowMessageBox("Can not load survival mode inforamtion", "error", MB_TYPE.MB_OK, null);
		}
	}
	
	/// <summary>
	/// Clears the event flag after both outcomes, unlike OnEnterEventMap.
	/// </summary>
	private void OnEnterTowerMap(bool succeeded)
	{
		if(_towerMessageBox != null)
		{
			UIMessageBoxManager.Instance.CloseMessageBox(_towerMessageBox);
			_towerMessageBox = null;
		}
		if(succeeded)
		{
			UIManager.Instance.OpenUI("UISurvivalMode", null);
		}
		else
		{
			UIMessageBoxManager.Instance.ShowMessageBox("Can not load survival mode inforamtion", "error", MB_TYPE.MB_OK, null);
		}
		IsBGCBSEvent = false;
	}
	#endregion
    
    /// <summary>
    /// Sends an immediate key release for every input client.
    /// </summary>
    public void StopActorMoving()
    {
		List<EWObject> clients = InputManager.Instance.Clients;
		IEnumerator iterator = clients.GetEnumerator();
		while(iterator.MoveNext()) {
			EWObject client = (EWObject)iterator.Current;
			CommandManager.Instance.Send(EWCommand.CMD.INPUT_KEY_RELEASE,0,EW_PARAM_TYPE.INT,client.ObjectID,EWCommand.STATE.RIGHTNOW,true);
		}
    }
	
	public void DestroyTriggerManager(){
		TriggerManager trigger = TriggerManager.Singleton;
		if (trigger != null) {
			// Destroys only the TriggerManager component.
			Destroy(trigger);
		}
	}
	
	public void ClearBattleCounter()
	{
		_totalCounter = null;
	}
	
	/// <summary>
	/// Each value is a slot in _totalCounter, and MAX is its size; numbers between the groups are
	/// unused slots.
	/// </summary>
	public enum VarNeedCount
    {
        ENERGY_CURRENT = 0,
        ENERGY_GAIN_TOTAL = 1,
        ENERGY_COST = 2,
        ENERGY_GAIN_BY_POTION = 3,
        ENERGY_GAIN_BY_OTHER = 4,
        ENERGY_MAX = 5,

        SKILL_1_UES_TIMES = 15,
        SKILL_2_UES_TIMES = 16,
        SKILL_3_UES_TIMES = 17,
        SKILL_4_UES_TIMES = 18,
        SKILL_5_UES_TIMES = 19,
        SKILL_6_UES_TIMES = 20,
        SKILL_7_UES_TIMES = 21,
        SKILL_8_UES_TIMES = 22,
        SKILL_9_UES_TIMES = 23,
        SKILL_10_UES_TIMES = 24,

        SKILL_1_CD_MIN_TIME = 30,
        SKILL_2_CD_MIN_TIME = 31,
        SKILL_3_CD_MIN_TIME = 32,
        SKILL_4_CD_MIN_TIME = 33,
        SKILL_5_CD_MIN_TIME = 34,
        SKILL_6_CD_MIN_TIME = 35,
        SKILL_7_CD_MIN_TIME = 36,
        SKILL_8_CD_MIN_TIME = 37,
        SKILL_9_CD_MIN_TIME = 38,
        SKILL_10_CD_MIN_TIME = 39,

        SKILL_1_ENG_COST = 40,
        SKILL_2_ENG_COST = 41,
        SKILL_3_ENG_COST = 42,
        SKILL_4_ENG_COST = 43,
        SKILL_5_ENG_COST = 44,
        SKILL_6_ENG_COST = 45,
        SKILL_7_ENG_COST = 46,
        SKILL_8_ENG_COST = 47,
        SKILL_9_ENG_COST = 48,
        SKILL_10_ENG_COST = 49,

        HIT_POINT = 50,
        HIT_PLAYER = 55,
        BLOCK_PLAYER = 56,
        NOT_HIT_PLAYER = 57,
        ATTACK_TOTAL = 58,
        ATTACK_IGNORE = 59,
        ATTACK_EFFECT = 60,

        ATTACK_MAX_POINT = 65,
        ATTACK_MAX_POINT_FD = 66,
        CC_MAX_FD = 67,
        CP_MAX_FD = 68,
        DEFENCE_MAX_POINT_FD = 69,


        MAX = 100,
    }
	
	/// <summary>
	/// Keys are the enum names, for example "ENERGY_MAX".
	/// </summary>
	public Hashtable GetHackParam00()
	{
		Hashtable dataGot = new Hashtable();
		dataGot.Add(VarNeedCount.ENERGY_MAX.ToString(), TotalCounter[(int)VarNeedCount.ENERGY_MAX]);
		dataGot.Add(VarNeedCount.ENERGY_CURRENT.ToString(), TotalCounter[(int)VarNeedCount.ENERGY_CURRENT]);
		dataGot.Add(VarNeedCount.ENERGY_GAIN_TOTAL.ToString(), TotalCounter[(int)VarNeedCount.ENERGY_GAIN_TOTAL]);
		dataGot.Add(VarNeedCount.ENERGY_GAIN_BY_POTION.ToString(), TotalCounter[(int)VarNeedCount.ENERGY_GAIN_BY_POTION]);
		dataGot.Add(VarNeedCount.ENERGY_GAIN_BY_OTHER.ToString(), TotalCounter[(int)VarNeedCount.ENERGY_GAIN_BY_OTHER]);
		dataGot.Add(VarNeedCount.ENERGY_COST.ToString(), TotalCounter[(int)VarNeedCount.ENERGY_COST]);
		return dataGot;
	}
	
	public Hashtable GetHackParam01()
	{
		Hashtable dataGot = new Hashtable();
		dataGot.Add(VarNeedCount.HIT_PLAYER.ToString(), TotalCounter[(int)VarNeedCount.HIT_PLAYER]);
		dataGot.Add(VarNeedCount.NOT_HIT_PLAYER.ToString(), TotalCounter[(int)VarNeedCount.NOT_HIT_PLAYER]);
		dataGot.Add(VarNeedCount.ATTACK_TOTAL.ToString(), TotalCounter[(int)VarNeedCount.ATTACK_TOTAL]);
		return dataGot;
	}
	
	public Hashtable GetHackParam04()
	{
		Hashtable dataGot = new Hashtable();
		dataGot.Add (VarNeedCount.ENERGY_COST.ToString(), TotalCounter[(int)VarNeedCount.ENERGY_COST]);
		dataGot.Add(VarNeedCount.SKILL_1_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_1_ENG_COST]);
		dataGot.Add(VarNeedCount.SKILL_2_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_2_ENG_COST]);
		dataGot.Add(VarNeedCount.SKILL_3_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_3_ENG_COST]);
		dataGot.Add(VarNeedCount.SKILL_4_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_4_ENG_COST]);
		dataGot.Add(VarNeedCount.SKILL_5_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_5_ENG_COST]);
		dataGot.Add(VarNeedCount.SKILL_6_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_6_ENG_COST]);
		dataGot.Add(VarNeedCount.SKILL_7_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_7_ENG_COST]);
		dataGot.Add(VarNeedCount.SKILL_8_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_8_ENG_COST]);
		dataGot.Add(VarNeedCount.SKILL_9_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_9_ENG_COST]);
		dataGot.Add(VarNeedCount.SKILL_10_ENG_COST.ToString(), TotalCounter[(int)VarNeedCount.SKILL_10_ENG_COST]);
		return dataGot;
	}
	
	public Hashtable GetHackParam05()
	{
		Hashtable dataGot = new Hashtable();
		dataGot.Add(VarNeedCount.ATTACK_TOTAL.ToString(), TotalCounter[(int)VarNeedCount.ATTACK_TOTAL]);
		dataGot.Add(VarNeedCount.BLOCK_PLAYER.ToString(), TotalCounter[(int)VarNeedCount.BLOCK_PLAYER]);
		dataGot.Add(VarNeedCount.ATTACK_IGNORE.ToString(), TotalCounter[(int)VarNeedCount.ATTACK_IGNORE]);
		dataGot.Add(VarNeedCount.ATTACK_EFFECT.ToString(), TotalCounter[(int)VarNeedCount.ATTACK_EFFECT]);
		return dataGot;
	}
	
	/// <summary>
	/// Returns an empty table when there is no local player info; otherwise adds counter slots, the
	/// local item-find value and the decrypted base stats.
	/// </summary>
	public Hashtable GetHackParam06()
	{
		Hashtable dataGot = new Hashtable();
		EWPlayerInfo enemyPlayer = PlayerInfoManager.Singleton.LocalPlayerInfo;
		if(enemyPlayer != null){
			dataGot.Add("MF_FD", enemyPlayer._item_find);
		}else{
			return dataGot;
		}
		dataGot.Add(VarNeedCount.ATTACK_MAX_POINT_FD.ToString(), TotalCounter[(int)VarNeedCount.ATTACK_MAX_POINT_FD]);
		dataGot.Add(VarNeedCount.DEFENCE_MAX_POINT_FD.ToString(), TotalCounter[(int)VarNeedCount.DEFENCE_MAX_POINT_FD]);
		dataGot.Add(VarNeedCount.CC_MAX_FD.ToString(), TotalCounter[(int)VarNeedCount.CC_MAX_FD]);
		dataGot.Add(VarNeedCount.CP_MAX_FD.ToString(), TotalCounter[(int)VarNeedCount.CP_MAX_FD]);
		dataGot.Add("ATTACK", (float)_base_att_Encrypted);
		dataGot.Add("DEFENCE", (float)_base_def_Encrypted);
		dataGot.Add("RE", (float)_base_re_Encrypted);
		dataGot.Add("CC", (float)_base_csc_Encrypted);
		dataGot.Add("CP", (float)_base_csd_Encrypted);
		dataGot.Add("MF", (float)_base_mf_Encrypted);
		return dataGot;
	}
	
	/// <summary>
	/// Returns an empty table when there is no local player info.
	/// </summary>
	public Hashtable GetHackParam08()
	{
		Hashtable dataGot = new Hashtable();
		EWPlayerInfo enemyPlayer = PlayerInfoManager.Singleton.LocalPlayerInfo;
		if(enemyPlayer == null){
			return dataGot;
		}
		dataGot.Add(VarNeedCount.ATTACK_MAX_POINT_FD.ToString(), TotalCounter[(int)VarNeedCount.ATTACK_MAX_POINT_FD]);
		dataGot.Add("ATTACK", (float)_base_att_Encrypted);
		return dataGot;
	}
	
	public Hashtable GetHackParam09()
	{
		Hashtable dataGot = new Hashtable();
		EWPlayerInfo enemyPlayer = PlayerInfoManager.Singleton.LocalPlayerInfo;
		if(enemyPlayer == null){
			return dataGot;
		}
		dataGot.Add(VarNeedCount.DEFENCE_MAX_POINT_FD.ToString(), TotalCounter[(int)VarNeedCount.DEFENCE_MAX_POINT_FD]);
		dataGot.Add("DEFENCE", (float)_base_def_Encrypted);
		return dataGot;
	}
	
	// Check whether program has been decrypted
	public string GetHackParam10()
	{
		string encryptedMark;
		bool tempEncrypted = Integrity.IsEncrypted();
		if(tempEncrypted)
		{
			encryptedMark = "1";
		}
		else
		{
			encryptedMark = "0";
		}
		return encryptedMark;
	}
	
	// Check if there are any dynamic link libraries injected
	public string GetHackParam11()
	{
		// A null list also comes back as an empty string.
		string DYLD_list = HackValidator.GetDYLDList();
		if(!string.IsNullOrEmpty(DYLD_list))
		{
			return DYLD_list;
		}
		return string.Empty;
	}
	
	// Check if there are any illegal addons on unity
	public string GetHackParam12()
	{
		string illegalAddOn;
		if(HackValidator.Instance.IsIllegalAddOnPluginExist)
		{
			illegalAddOn = "1";
		}
		else
		{
			illegalAddOn = "0";
		}
		
		return illegalAddOn;
	}
	
	/// <summary>
	/// Set once a detection message has been sent, so later town entries skip it.
	/// </summary>
	private bool _hasExecutableHackDetect = false;
	
	// Grab binary validation mark
	public string GetHackParam13()
	{
		return HackValidator.Instance.BinValidtionMark;
	}
	
	/// <summary>
	/// Runs once per manager: if the validator is not done yet, the flag stays false and the next
	/// EnterTown tries again.
	/// </summary>
	private void ExecutableHackDetect()
	{
		if(_hasExecutableHackDetect)
		{
			return;
		}
		
		if(HackValidator.Instance.IsDone)
		{
			_hasExecutableHackDetect = true;
		}
		else
		{
			return;
		}
		
		Hashtable ht = new Hashtable();
		
		ht.Add("messageType","detect");
		
		Hashtable data = new Hashtable();
		
		data.Add("hack_13", GetHackParam13());
		ht.Add("detection", data);
		
		Utils.CustomGameServerMessage(EW3Json.jsonEncode(ht),
					                GameManager.Instance.CGSID,
					                OnDetect);
	}
	
	/// <summary>
	/// A successful reply with a positive cheat_record quits the application; failed replies are
	/// ignored.
	/// </summary>
	protected void OnDetect(CustomGameServerMessageMessage msg) {
		if(msg.response.status == GluonResponseStatus.SUCCESS) {
		  	Hashtable ht = (Hashtable)EW3Json.jsonDecode(msg.response.payload.ToString());
			
			if(ht["cheat_record"] != null && Convert.ToInt32(ht["cheat_record"]) > 0)
			{
				AndroidPluginsManager.Instance.AndroidQuit();
			}
		}
	}
	
    /// <summary>
    /// Logger instance named "LevelManager".
    /// </summary>
    protected class Logger : LoggerSingleton<Logger> {
        public Logger() {
            SetLoggerName("LevelManager");
        }
    }
    /// <summary>
    /// Invoked by ActiveHero and DeactiveHero with the hero's index.
    /// </summary>
    public delegate void OnPlayerInitialized(int index);
    public delegate void OnPlayerDestroyed(int index);
}
