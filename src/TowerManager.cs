/*
 * Keeps the client-side state of tower mode (energy, each tower's farthest wave, wave data,
 * friends' progress and battle rewards) and runs its server exchanges. Every request follows one
 * path: a public method stores its inputs in fields and registers a private Do method with
 * ConnectManager. The Do method builds a JSON command and sends it through
 * Utils.CustomGameServerMessage. Its On callback passes the response to DefaultCGSFinishAction,
 * which acknowledges it and calls a Process method that parses the payload and notifies the
 * matching delegate. Per-tower getters only work after a tower map response has filled the maps,
 * and Update adds energy on a daily schedule measured against server time.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Zenmetor.Utils;
using Zenmetor.RuntimeDataProtection;
using zenmetor.Telbeto;

public class TowerManager : MonoBehaviour, IRestartable
{
    #region LOG_CONTROL
    /// <summary>
    /// Private logger for this manager, so its output carries its own logger name.
    /// </summary>
    private class Logger:LoggerSingleton<Logger>
    {
        public Logger()
        {
            SetLoggerName("TowerEnergyManager");
        }
    }
    #endregion
    /// <summary>
    /// Set by the first instance in Awake, and cleared by Restart or when that instance is
    /// destroyed.
    /// </summary>
    static TowerManager _instance = null;
    public static TowerManager Instance
    {
        get { return _instance; }
    }
    /// <summary>
    /// PlayerPrefs key under which the tutorial state is stored as the string "yes" or "no".
    /// </summary>
    const string TOWER_TUTORIAL_KEY = "isTTf";
    /// <summary>
    /// PlayerPrefs key holding a JSON array of tower indexes, stored as strings, whose unlock tip
    /// has been shown.
    /// </summary>
    const string TOWER_TOWER_UNLOCKED_TIP = "isTUt";
    public List<String> towerUnlockConfigList = new List<String> { "village" }; // tower_0 opens once the village is passed, as the manager's prefab set it
    /// <summary>
    /// Lazily loaded copy of the PlayerPrefs array under TOWER_TOWER_UNLOCKED_TIP. Entries are
    /// tower indexes turned into strings, so lookups must also use strings.
    /// </summary>
    private ArrayList towerUnlockedTipList;
    /// <summary>
    /// Wave list from the last successful battle_start response, exposed through
    /// BattleWaveDataList.
    /// </summary>
    private ArrayList battleWaveDataList;
    /// <summary>
    /// Savepoint reward from the last battle_end response, or null when that response had none.
    /// </summary>
    private Hashtable curSavepointReward;
    private Hashtable curBattleLevelRewardResult;
    /// <summary>
    /// Items the caller reported in FinishTowerBattle. They are sent as "items" in the battle_end
    /// command, while curBattleLevelRewardResult holds what the server returned.
    /// </summary>
    private Hashtable curBattleLevelReward;
    private Hashtable curBattleLevelCost;
    /// <summary>
    /// Cleared or created on each EnterTowerBattle and filled from outside this class. It is sent
    /// as "killed" in the battle_end command.
    /// </summary>
    public Hashtable enemiesKilled;
    /// <summary>
    /// Inventory slot of the energy refill item being consumed. It is read both when sending the
    /// command and when removing the item after success.
    /// </summary>
    private int curEnergyRefillItemPos;
    private int curRefillCount;
    /// <summary>
    /// Next scheduled recovery entry. While it is non-null, Update adds energy when server time
    /// reaches its timestamp.
    /// </summary>
    private EnergyRecoverConfigItem nextEnergyRecoverInfo;

    void Awake()
    {
        // A second copy removes only this component and leaves the first instance as the
        // singleton.
        if (_instance != null)
        {
            Destroy(this);
            return;
        }
        _instance = this;
        // Registering with RestartManager lets a game restart call Restart, which clears the
        // static instance.
        RestartManager.Instance.RegisterRestartable(this);
        DestroyOnRestart.EnsurePresenceOn(gameObject);
        DontDestroyOnLoad(this);
    }

    public void Restart()
    {
        // Only the static reference is dropped here; a later Awake can then claim the singleton.
        _instance = null;
    }

    void OnDestroy()
    {
        // The instance check stops a destroyed duplicate from clearing the live singleton.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public bool missionSuccess { get; set; }
    #region cgs ACK Delegate
    public delegate void OnCGSFinishedDelegate(bool isSuccessed);
    
    public delegate void OnCGSFailedDelegate(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm);
    public delegate void OnCGSSuccessedDelegate(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm);
		
    /// <summary>
    /// Receives whether the tower map request succeeded. ProcessEnterTowerMessage invokes it on
    /// both outcomes.
    /// </summary>
    private OnCGSFinishedDelegate onEnterTowerCGSFunc;
    public OnCGSFinishedDelegate OnEnterTowerCGS
    {
        set
        {
            onEnterTowerCGSFunc = value;
        }
    }

    /// <summary>
    /// Receives true only when battle_start succeeded and the equipment and skill checks passed.
    /// </summary>
    private OnCGSFinishedDelegate onEnterTowerBattleCGSFunc;
    public OnCGSFinishedDelegate onEnterTowerBattleCGS
    {
        set
        {
            onEnterTowerBattleCGSFunc = value;
        }
    }

    /// <summary>
    /// Receives true on a successful battle_end. It is not invoked when the error code is "666" or
    /// when the failure carries no error code.
    /// </summary>
    private OnCGSFinishedDelegate onFinishTowerBattleCGSFunc;
    public OnCGSFinishedDelegate onFinishTowerBattleCGS
    {
        set
        {
            onFinishTowerBattleCGSFunc = value;
        }
    }
    #endregion cgs ACK Delegate end

    public delegate void OnEnergyChanged();
    /// <summary>
    /// Fired whenever the EnergyPoint setter runs and when a tower map response sets the energy.
    /// </summary>
    public OnEnergyChanged _OnEnergyChanged;
    #region 能量变化的属性

    /// <summary>
    /// Per-tower maps keyed by tower name and rebuilt on every successful tower map response. Their
    /// getters cast with (int), so a tower not in the map throws on unboxing null.
    /// </summary>
    private Hashtable checkPointIntervalMap = new Hashtable();   
    private Hashtable briefPointIntervalMap = new Hashtable();
    /// <summary>
    /// Farthest wave index per tower for the current character ("max_index"). The AllRole map holds
    /// "all_role_max_index", which is used when the local player is ranked among friends.
    /// </summary>
    private Hashtable farestPositionIndexMap = new Hashtable();
    private Hashtable farestPositionIndexAllRoleMap = new Hashtable();
    private Hashtable wavesMap = new Hashtable();
    private Hashtable towerCostMap = new Hashtable();
    private List<FriendData> friendDataList = new List<FriendData>();
    private List<FriendData> friendDataListInOrder = new List<FriendData>();
    /// <summary>
    /// -1 until the first successful tower map response, which resets it to 0 and adds one per
    /// tower.
    /// </summary>
    private int towerCount = -1;
    /// <summary>
    /// Every assignment, including the same value, notifies _OnEnergyChanged. Code that sets
    /// energyPoint directly skips that notification.
    /// </summary>
    public Encrypted<int> EnergyPoint
    {
        get
        {
            return energyPoint;
        }
        set
        {
            energyPoint = value;
            if (_OnEnergyChanged != null)
            {
                _OnEnergyChanged();
            }
        }
    }
    /// <summary>
    /// -1 means energy has not been loaded yet; GetEnergyFullDateTime relies on this.
    /// </summary>
    private int energyPoint = -1;
    public int MaxEnergyPoint
    {
        get
        {
            return maxEnergyPoint;
        }
    }
    private int maxEnergyPoint = -1;
    private int energyPrice = -1;
    private string curTowerId = string.Empty;
    private int curBattleLevel = -1;
    private bool isCurBattleContinue = true;
    private bool isCurBattleLevelPass = true;
    /// <summary>
    /// XP from the last FinishTowerBattle, sent as "exp" in battle_end.
    /// </summary>
    private Encrypted<int> getXp = 0;
    /// <summary>
    /// Number of points the next buy_energy_value command requests.
    /// </summary>
    private Encrypted<int> curBuyEnergyValue = 0;
    public int TowerCount
    {
        get
        {
            return towerCount;
        }
    }
    public ArrayList BattleWaveDataList
    {
        get
        {
            return battleWaveDataList;
        }
    }

    #endregion

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Recovery runs only after a schedule entry has been computed and while GluonManager is
        // available to supply server time.
        if (nextEnergyRecoverInfo != null)
        {
            if (GluonManager.Instance != null)
            {
                if (GluonManager.Instance.serverTime >= nextEnergyRecoverInfo.recoverTimeStamp)
                {
                    // Adds the entry's recovery count, capped at the maximum. For example, energy
                    // 8 with max 10 and a count of 5 gives 10, not 13. The setter then fires
                    // _OnEnergyChanged.
                    EnergyPoint = energyPoint + nextEnergyRecoverInfo.recoverCount > maxEnergyPoint ? maxEnergyPoint : energyPoint + nextEnergyRecoverInfo.recoverCount;
                    // Picks the entry after the one just applied. Because the check runs every
                    // frame, the same entry cannot be applied twice.
                    nextEnergyRecoverInfo = CheckNextUpdateTimeIndex(GluonManager.Instance.serverTime, false);
                }
            }
        }
    }
    
    public Hashtable GetWavesMap()
    {
        return wavesMap;
    }

    /// <summary>
    /// Value of the tower's "cp_interval" field from the tower map response.
    /// </summary>
    public int GetCheckPointInterval(string towerName)
    {
        return (int)checkPointIntervalMap[towerName];
    }

    /// <summary>
    /// Value of the tower's "st_interval" field from the tower map response.
    /// </summary>
    public int GetBriefPointInterval(string towerName)
    {
        return (int)briefPointIntervalMap[towerName];
    }

    public int GetFarestPositionIndex(string towerName)
    {
        return (int)farestPositionIndexMap[towerName];
    }

    public int GetTowerCost(string towerName)
    {
        return (int)towerCostMap[towerName];
    }

    public Hashtable GetSavepointReward()
    {
        return curSavepointReward;
    }

    public Hashtable GetBattleLevelReward()
    {
        return curBattleLevelRewardResult;
    }

    /// <summary>
    /// Reads the reward history of the given character slot and tower from the account profile. The
    /// result is null when the entry is not an ArrayList.
    /// </summary>
    public ArrayList GetRewardHistoryCheckpoint(int charIndex, string towerId)
    {
        return PlayerInfoManager.Singleton.AccountProfile._playerProfiles[charIndex]._towerRewardHistoryCheckpoint[towerId] as ArrayList;
    }

    public int GetNextUpdateEnergyTimeInSeconds()
    {
        // -1 when no recovery entry is scheduled. Otherwise the time is truncated to whole
        // seconds, so it can be 0 or negative once the timestamp has passed but Update has not yet
        // run.
        int nextUpdateTimeInSeconds = -1;
        if (nextEnergyRecoverInfo != null)
        {
            nextUpdateTimeInSeconds = (int)(nextEnergyRecoverInfo.recoverTimeStamp - GluonManager.Instance.serverTime).TotalSeconds;
        }
        return nextUpdateTimeInSeconds;
    }

    public List<FriendData> GetFriendFarestPositionDataList()
    {
        return friendDataList;
    }

    public List<FriendData> GetFriendFatestPositionDataListInOrder(string towerId,bool includeMe=false)
    {
        // The list is a new List, but it holds the same FriendData objects, so the per-tower value
        // written below changes the stored friends too.
        List<FriendData> dataList = new List<FriendData>(friendDataList);
        if (includeMe)
        {
            FriendData meData = new FriendData();
            meData.friendName = PlayerInfoManager.Singleton.LocalPlayerInfo.DisplayNickname;
            meData.GSList.AddRange(PlayerInfoManager.Singleton.AccountProfile._playerGS);
            // The local player is ranked by the all-character maximum, and the map is shared, not
            // copied.
            meData.towerFarestPosition = farestPositionIndexAllRoleMap;
            dataList.Add(meData);
        }
        foreach (FriendData fd in dataList)
        {
            // Convert.ToInt32 of a missing key (null) gives 0, so friends with no record for this
            // tower sort last.
            fd.towerFarsetPositionForSelectedTower = Convert.ToInt32(fd.towerFarestPosition[towerId]);
        }
        // Sorts in descending order of farthest wave. List.Sort is not stable, so the order of
        // equal entries is not fixed.
        dataList.Sort(delegate(FriendData x,FriendData y) {
            if (x.towerFarsetPositionForSelectedTower > y.towerFarsetPositionForSelectedTower)
            {
                return -1;
            }
            else if (x.towerFarsetPositionForSelectedTower == y.towerFarsetPositionForSelectedTower)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        });
        return dataList;
    }

    public void UpdateMyFarestPosition(string towerId, int farestIndex)
    {
        // Keeps the larger of the stored and new index. For example, a stored 12 and a new 10 stay
        // 12. The tower must already be in both maps, or ToString on the null entry throws.
        farestPositionIndexMap[towerId] = Math.Max(int.Parse(farestPositionIndexMap[towerId].ToString()), farestIndex);
        farestPositionIndexAllRoleMap[towerId] = Math.Max(int.Parse(farestPositionIndexAllRoleMap[towerId].ToString()), farestIndex);
    }

    public int GetEnergyPrice()
    {
        return energyPrice;
    }

    public bool IsTowerTutorialFinished()
    {
        // Returns true only when the key exists and holds exactly "yes".
        bool hasKey = PlayerPrefs.HasKey(TOWER_TUTORIAL_KEY);
        bool ret = PlayerPrefs.GetString(TOWER_TUTORIAL_KEY) == "yes";
        return hasKey && ret;
    }

    public void SetTowerUnlockTipShowed(int towerIndex)
    {
        // When no list has been loaded yet, a new one is started here, and that list is what gets
        // written back to PlayerPrefs.
        if (towerUnlockedTipList == null)
        {
            towerUnlockedTipList = new ArrayList();
        }
        // Indexes are stored as strings to match the entries decoded from JSON. The Contains check
        // keeps each index once.
        if (!towerUnlockedTipList.Contains(string.Empty + towerIndex))
        {
            towerUnlockedTipList.Add(string.Empty + towerIndex);
        }
        string ListSerialize = EW3Json.jsonEncode(towerUnlockedTipList);
        PlayerPrefs.SetString(TOWER_TOWER_UNLOCKED_TIP, ListSerialize);
    }

    public bool IsAnyTowerUnlocked()
    {
        // Returns at the first unlocked index, and false when the config list is empty.
        for (int towerIndex = 0; towerIndex < towerUnlockConfigList.Count; towerIndex++)
        {
            if (IsTowerUnlocked(towerIndex)) return true;
        }
        return false;
    }

    public bool IsTowerUnlocked(int towerIndex)
    {
        // A tower counts as unlocked if its config entry passes either the level-name check or the
        // tower-wave check.
        return IsTowerUnlockedByLevelName(towerIndex) || IsTowerUnlockedByTowerWave(towerIndex);
    }

    public bool IsTowerUnlockTipShowed(int towerIndex)
    {
        bool hasKey = PlayerPrefs.HasKey(TOWER_TOWER_UNLOCKED_TIP);
        if (hasKey)
        {
            // Loads the stored list once; after that, the in-memory list is the one consulted.
            if (towerUnlockedTipList == null)
            {
                string ListSerialize = PlayerPrefs.GetString(TOWER_TOWER_UNLOCKED_TIP);
                towerUnlockedTipList = EW3Json.jsonDecode(ListSerialize) as ArrayList;
            }
            return towerUnlockedTipList.Contains((string.Empty + towerIndex));
        }
        else
        {
            return false;
        }
    }

    public bool IsTowerUnlockedByLevelName(int unlockConditionIndex)
    {
        EW_LEVEL_STATE curLevelState = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetLevelState(towerUnlockConfigList[unlockConditionIndex], 0);
        // Every level state other than LOCKED and NEW_UNLOCK counts as unlocked, so a level that
        // has only just been unlocked does not open the tower yet.
        return !(curLevelState == EW_LEVEL_STATE.LOCKED || curLevelState == EW_LEVEL_STATE.NEW_UNLOCK);
    }

    public bool IsTowerUnlockedByTowerWave(int unlockConditionIndex)
    {
        string curCondition = towerUnlockConfigList[unlockConditionIndex];
        // Only entries of the form "tower_<...>:<wave>" are handled. Other entries are false here
        // and left to the level-name check.
        if (!curCondition.StartsWith("tower_")) return false;
        string towerName = curCondition.Split(':')[0];
        // For an entry "tower_0:20", towerName is "tower_0" and the required wave is 20. An entry
        // without ':' throws on the [1] index.
        int curBattleLevel = Int32.Parse(curCondition.Split(':')[1]);
        // True when the recorded farthest index is at least the required wave. For example, 25 for
        // "tower_0:20" is true and 19 is false. Towers absent from the map are false.
        return farestPositionIndexMap.ContainsKey(towerName) && !(Int32.Parse(farestPositionIndexMap[towerName].ToString()) < curBattleLevel);
    }

    public bool IsAnyNewTowerUnlockByLevelName(ref int towerIndex)
    {
        // Reports the lowest index that is unlocked but whose tip is not yet shown. towerIndex is
        // written only when true is returned.
        for (int tempTowerIndex = 0; tempTowerIndex < towerUnlockConfigList.Count; tempTowerIndex++)
        {
            bool isTowerUnlocked = IsTowerUnlockedByLevelName(tempTowerIndex);
            bool isTowerUnlockedTipShowed = IsTowerUnlockTipShowed(tempTowerIndex);
            if (isTowerUnlocked && !isTowerUnlockedTipShowed)
            {
                towerIndex = tempTowerIndex;
                return true;
            }
        }
        return false;
    }

    public bool IsAnyNewTowerUnlockByTowerWave(string curTowerId, int curWave, ref int towerIndex)
    {
        // Same scan as the level-name version, but it uses the tower-wave condition.
        for (int tempTowerIndex = 0; tempTowerIndex < towerUnlockConfigList.Count; tempTowerIndex++)
        {
            bool isTowerUnlocked = IsTowerUnlockedByTowerWave(tempTowerIndex);
            bool isTowerUnlockedTipShowed = IsTowerUnlockTipShowed(tempTowerIndex);
            if (isTowerUnlocked && !isTowerUnlockedTipShowed)
            {
                towerIndex = tempTowerIndex;
                return true;
            }
        }
        return false;
    }
    public void SetTowerTutorialFinised(bool isFinished)
    {
        // Only "yes" is read back as finished by IsTowerTutorialFinished.
        PlayerPrefs.SetString(TOWER_TUTORIAL_KEY, isFinished ? "yes" : "no");
    }

    public void EnterTowerMap()
    {
        // The request is sent later, when ConnectManager runs DoEnterTowerMap.
        ConnectManager.Instance.RegisterHandler(DoEnterTowerMap, true);
    }

    public void UpdateEnergyPoint()
    {
        ConnectManager.Instance.RegisterHandler(DoUpdateEnergyPoint, true);
    }

    public void EnterTowerBattle(string towerId, int battleLevel, bool isContinue)
    {
        // These fields must be set before registering, because DoEnterTowerBattle reads them when
        // ConnectManager runs it.
        curTowerId = towerId;
        curBattleLevel = battleLevel;
        isCurBattleContinue = isContinue;
        // Each battle starts with an empty kill table, which is sent with battle_end.
        if (enemiesKilled == null)
        {
            enemiesKilled = new Hashtable();
        }
        else
        {
            enemiesKilled.Clear();
        }
        ConnectManager.Instance.RegisterHandler(DoEnterTowerBattle, true);
    }

    public void FinishTowerBattle(string towerId, int battleLevel, bool isPassBattle, Hashtable items,Hashtable cost, int xp)
    {
        isCurBattleLevelPass = isPassBattle;
        curBattleLevelReward = items;
        curBattleLevelCost = cost;
        curBattleLevel = battleLevel;
        getXp = xp;
        // A passed wave counts as reached; a failed one counts as the wave before it. For example,
        // failing wave 7 records 6. The local record is raised before the server replies.
        UpdateMyFarestPosition(towerId, isPassBattle?battleLevel:battleLevel-1);
        ConnectManager.Instance.RegisterHandler(DoFinishTowerBattle, true);
    }

    public void BuyTowerEnergyOnePoint()
    {
        curBuyEnergyValue = 1;
        ConnectManager.Instance.RegisterHandler(DoBuyTowerEnergy, true);
    }

    public void BuyTowerEnergyFull()
    {
        // Requests exactly the missing points. For example, max 10 and current 3 buys 7.
        curBuyEnergyValue = Instance.MaxEnergyPoint - Instance.EnergyPoint;
        ConnectManager.Instance.RegisterHandler(DoBuyTowerEnergy, true);
    }

    public void RestoreTowerEnergyOnePoint(int itemPos)
    {
        curEnergyRefillItemPos = itemPos;
        ConnectManager.Instance.RegisterHandler(DoRestoreTowerEnergy, true);
    }

    /// <summary>
    /// Only the item slot goes into the command. curRefillCount feeds only the analytics product id
    /// in ProcessRestoreTowerEnergy.
    /// </summary>
    public void RestoreTowerEnergyFull(int itemPos, int refillCount)
    {
        curEnergyRefillItemPos = itemPos;
        curRefillCount = refillCount;
        ConnectManager.Instance.RegisterHandler(DoRestoreTowerEnergy, true);
    }

    public DateTime GetEnergyFullDateTime()
    {
        // -1 means energy has never been loaded, so no full time can be computed.
        if (EnergyPoint == -1)
        {
            return DateTime.MinValue;
        }
        int energyOffset = EnergyPoint;
        DateTime fetchTimeStamp = GluonManager.Instance.serverTime;
        DateTime recoverTimeStamp = DateTime.MinValue;
        // Steps through the recovery schedule from server time, adding each entry's count until
        // the maximum is reached. With entries at 06:00, 12:00 and 18:00 each giving 2, energy 7
        // of 10 at 10:00 reaches 9 at 12:00 and 11 at 18:00, so the result is 18:00.
        while (energyOffset < maxEnergyPoint)
        {
            // This local shadows the field, so the live schedule entry is not replaced. The call
            // still rewrites the timestamps stored on the shared config items.
            EnergyRecoverConfigItem nextEnergyRecoverInfo = CheckNextUpdateTimeIndex(fetchTimeStamp, false);
            energyOffset += nextEnergyRecoverInfo.recoverCount;
            fetchTimeStamp = nextEnergyRecoverInfo.recoverTimeStamp;
            recoverTimeStamp = nextEnergyRecoverInfo.recoverTimeStamp;
        }
        
        // When energy is already at or above the maximum the loop never runs, and
        // DateTime.MinValue is returned.
        if (recoverTimeStamp != DateTime.MinValue)
        {
            // Turns the server-time result into local clock time by adding the remaining span to
            // DateTime.Now. In the example above, at 10:00 server time that is now plus eight
            // hours.
            recoverTimeStamp = DateTime.Now + (recoverTimeStamp - GluonManager.Instance.serverTime);
        }
        
        return recoverTimeStamp;
    }

    #region TowerOperations
    //进入战役地图相关
    private void DoEnterTowerMap()
    {
        string commandData = "{\"messageType\":\"tower\",\"op_type\":\"tower_enter\",\"isEvent\":0}";
        // During the event, the same command is sent with isEvent set to 1.
        if (LevelManager.Singleton.IsBGCBSEvent)
        {
            commandData = "{\"messageType\":\"tower\",\"op_type\":\"tower_enter\",\"isEvent\":1}";
        }
        Utils.CustomGameServerMessage(commandData, GameManager.Instance.CGSID, OnEnterTowerMapCGS);
    }

    //更新能量
    private void DoUpdateEnergyPoint()
    {
        string commandData = "{\"messageType\":\"energy\", \"op_type\": \"get_energy_value\", \"type\": \"tower\"}";
        Utils.CustomGameServerMessage(commandData, GameManager.Instance.CGSID, OnUpdateEnergyPoint);
    }

    /// <summary>
    /// Static so the battle_start command can be built into a caller-supplied table. The table is
    /// cleared first, so any earlier contents are lost.
    /// </summary>
    public static void Command_tower_battle_start(Hashtable ht,string curTowerId, int curBattleLevel, bool isCurBattleContinue)
    {
        int cont = isCurBattleContinue ? 1 : 0;
        Hashtable data = new Hashtable();
        data.Add("tower_id", curTowerId);
        data.Add("wave_index", curBattleLevel);
        data.Add("battle_continue", cont);
        TournamentData currentTournamentData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        // vp_action is added only for a normal tournament whose action is SURVIVAL_KILL or
        // SURVIVAL_WAVE, and only while the event is on.
        if (currentTournamentData != null && LevelManager.Singleton.IsBGCBSEvent)
        {
            if (currentTournamentData._actionType == ActionTypes.SURVIVAL_KILL ||
                currentTournamentData._actionType == ActionTypes.SURVIVAL_WAVE)
            {
                data.Add("vp_action", currentTournamentData._actionType.ToString());
            }
        }

        // The signed string is the three values joined with no separator. For example, "tower_0",
        // wave 5 and continue 1 give "tower_051".
        data.Add("sign", Utils.Md5Encryt(string.Empty + curTowerId + curBattleLevel + cont));
        string sData = EW3Json.jsonEncode(data);
        ht.Clear();
        ht.Add("messageType", "tower");
        ht.Add("op_type", "battle_start");
        // Only the inner data is passed through Utils.DesEncrypt; messageType and op_type remain
        // plain.
        ht.Add("data", Utils.DesEncrypt(sData));

    }

    private void DoEnterTowerBattle()
    {
        Hashtable ht=new Hashtable();
        Command_tower_battle_start(ht, curTowerId, curBattleLevel, isCurBattleContinue);

        string sMessage = EW3Json.jsonEncode(ht);
        Utils.CustomGameServerMessage(sMessage, GameManager.Instance.CGSID, OnEnterTowerBattle);
    }

    private void DoFinishTowerBattle()
    {
        // Builds the battle_end command from the fields set in FinishTowerBattle. The optional
        // reward, cost and kill tables are included only when non-null.
        Hashtable ht = new Hashtable();
        ht.Add("messageType", "tower");
        ht.Add("op_type", "battle_end");
        Hashtable data = new Hashtable();
        data.Add("wave_index", curBattleLevel);

        if (curBattleLevelReward != null)
        {
            data.Add("items", curBattleLevelReward);
        }
        if (curBattleLevelCost != null)
        {
            data.Add("cost_items", curBattleLevelCost);
        }
        data.Add("exp", getXp.Get());
        data.Add("pass", isCurBattleLevelPass ? 1 : 0);
        // Signs the wave, the pass flag and the battle token received in the battle_start
        // response. For example, wave 7 passed with token "abc" signs "71abc". A battle must
        // therefore have been entered first.
        data.Add("sign", Utils.Md5Encryt(string.Empty + curBattleLevel + (isCurBattleLevelPass ? 1 : 0) + GluonCGSManager.Instance.BattleToken));

        if (enemiesKilled != null)
        {
            data.Add("killed", enemiesKilled);
        }
        data.Add("won", BattleSummary.Instance.IsFinish);
        string sData = EW3Json.jsonEncode(data);
        ht.Add("data", Utils.DesEncrypt(sData));

        // The detection values come from LevelManager and are placed beside the encrypted data,
        // not inside it.
        Hashtable detection=new Hashtable();
        
        detection.Add("hack_0", LevelManager.Singleton.GetHackParam00());
        detection.Add("hack_1", LevelManager.Singleton.GetHackParam01());
        detection.Add("hack_4", LevelManager.Singleton.GetHackParam04());
        detection.Add("hack_5", LevelManager.Singleton.GetHackParam05());
        detection.Add("hack_6", LevelManager.Singleton.GetHackParam06());
        detection.Add("hack_8", LevelManager.Singleton.GetHackParam08());
        detection.Add("hack_9", LevelManager.Singleton.GetHackParam09());
        ht.Add("detection", detection);
        string message = EW3Json.jsonEncode(ht);
        Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnFinishTowerBattle);

        // The rewards UI is flagged for refresh as soon as the request is sent, before any reply.
        UIBattleRewardsHandler.needRefresh = true;
    }

    private void DoBuyTowerEnergy()
    {
        // The string form of curBuyEnergyValue is spliced into the JSON text as "value".
        string commandData = "{\"op_type\": \"buy_energy_value\",  \"messageType\": \"energy\", \"value\": " + curBuyEnergyValue + ", \"type\": \"tower\"}";
        Utils.CustomGameServerMessage(commandData, GameManager.Instance.CGSID, OnBuyTowerEnergy);
    }

    private void DoRestoreTowerEnergy()
    {
        string commandData = "{\"op_type\": \"consumeEnergyItem\",  \"messageType\": \"energy\", \"itemPos\": " + curEnergyRefillItemPos + ", \"type\": \"tower\"}";
        Utils.CustomGameServerMessage(commandData, GameManager.Instance.CGSID, OnRestoreTowerEnergy);
    }

    #endregion

    #region CGS Complete Callback Functions
    void OnEnterTowerMapCGS(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        // The same Process method is given for success and failure, so it runs on both outcomes
        // and checks cgsmm.succeeded itself.
        DefaultCGSFinishAction(cgsmm, DoEnterTowerMap, ProcessEnterTowerMessage, ProcessEnterTowerMessage);
    }
	
    void OnUpdateEnergyPoint(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        DefaultCGSFinishAction(cgsmm, DoUpdateEnergyPoint, ProcessUpdateEnergyPointMessage, ProcessUpdateEnergyPointMessage);
        // The recovery schedule is recomputed after every energy reply, successful or not.
        nextEnergyRecoverInfo = CheckNextUpdateTimeIndex(GluonManager.Instance.serverTime, true);
    }

    void OnEnterTowerBattle(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        DefaultCGSFinishAction(cgsmm, DoEnterTowerBattle, ProcessEnterTowerBattleMessage, ProcessEnterTowerBattleMessage);
    }

    void OnFinishTowerBattle(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        DefaultCGSFinishAction(cgsmm, DoFinishTowerBattle, ProcessFinishTowerBattle, ProcessFinishTowerBattle);
    }

    void OnBuyTowerEnergy(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        // No failure handler is given, so a failed purchase is only acknowledged and, when it
        // carries an error code, shown in a message box.
        DefaultCGSFinishAction(cgsmm, DoBuyTowerEnergy, ProcessBuyTowerEnergy, null);
    }

    void OnRestoreTowerEnergy(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        DefaultCGSFinishAction(cgsmm, DoRestoreTowerEnergy, ProcessRestoreTowerEnergy, null);
    }
    
    #endregion

    #region 处理CGS返回消息部分

    void ProcessEnterTowerMessage(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            // Each successful response replaces all tower state, so the Add calls below cannot hit
            // keys left over from an earlier load.
            farestPositionIndexMap.Clear();
            farestPositionIndexAllRoleMap.Clear();
            towerCostMap.Clear();
            checkPointIntervalMap.Clear();
            briefPointIntervalMap.Clear();
            friendDataList.Clear();
            wavesMap.Clear();
            towerCount = 0;
            Hashtable hash = EW3Json.jsonDecode(cgsmm.response.payload as string) as Hashtable;
            foreach (String key in hash.Keys)
            {
                // Assigns the field directly, then notifies listeners by hand.
                if (key == "energy")
                {
                    energyPoint = int.Parse(hash[key].ToString());
                    if (_OnEnergyChanged != null)
                    {
                        _OnEnergyChanged();
                    }
                }
                else if(key=="next_time")
                {
                    continue;
                }
                else if (key == "max_energy")
                {
                    maxEnergyPoint = int.Parse(hash[key].ToString());
                }
                else if (key == "energy_price")
                {
                    energyPrice = int.Parse(hash[key].ToString());
                }
                else if(key=="friend_data")
                {
                    Hashtable friendHash = hash[key] as Hashtable;
                    foreach(string friendName in friendHash.Keys)
                    {
                        FriendData fData = new FriendData();
                        fData.friendName = friendName;
                        ArrayList friendDatax = friendHash[friendName] as ArrayList;
                        // Each friend entry is an array of three GS values followed by a map from
                        // tower name to farthest wave.
                        fData.GSList.Add(int.Parse(friendDatax[0].ToString()));
                        fData.GSList.Add(int.Parse(friendDatax[1].ToString()));
                        fData.GSList.Add(int.Parse(friendDatax[2].ToString()));
                        Hashtable tPos = friendDatax[3] as Hashtable;
                        foreach(string towerNameForFriend in tPos.Keys)
                        {
                            fData.towerFarestPosition.Add(towerNameForFriend, int.Parse(tPos[towerNameForFriend].ToString()));
                        }
                        
                        friendDataList.Add(fData);
                    }
                }
                else if (key == "towers")
                {
                    Hashtable towerInfo = hash[key] as Hashtable;
                    foreach (String towerName in towerInfo.Keys)
                    {
                        // towerCount ends as the number of tower entries in the response.
                        towerCount++;
                        farestPositionIndexAllRoleMap.Add(towerName, int.Parse((towerInfo[towerName] as Hashtable)["all_role_max_index"].ToString()));
                        int cur_index = int.Parse((towerInfo[towerName] as Hashtable)["max_index"].ToString());
                        farestPositionIndexMap.Add(towerName, int.Parse((towerInfo[towerName] as Hashtable)["max_index"].ToString()));
                        towerCostMap.Add(towerName, int.Parse((towerInfo[towerName] as Hashtable)["cost"].ToString()));
                        checkPointIntervalMap.Add(towerName, int.Parse((towerInfo[towerName] as Hashtable)["cp_interval"].ToString()));
                        briefPointIntervalMap.Add(towerName, int.Parse((towerInfo[towerName] as Hashtable)["st_interval"].ToString()));
                        ArrayList wavesData = (towerInfo[towerName] as Hashtable)["waves"] as ArrayList;
                        ArrayList curWaveData = new ArrayList();
                        if (wavesData != null)
                        {
                            // Copies only waveIndex, rareMonsters, monsters, reward itemID/count
                            // pairs and recommendedGS. A missing list is left out of the copy, not
                            // stored as null.
                            foreach (Hashtable wave in wavesData)
                            {
                                Hashtable waveData = new Hashtable();
                                waveData.Add("waveIndex", wave["waveIndex"]);
                                ArrayList rareMonsters = wave["rareMonsters"] as ArrayList;
                                if (rareMonsters != null)
                                {
                                    waveData.Add("rareMonsters", rareMonsters);
                                }
                                ArrayList monsters = wave["monsters"] as ArrayList;
                                if (monsters != null)
                                {
                                    waveData.Add("monsters", monsters);
                                }
                                ArrayList rewards = wave["rewards"] as ArrayList;
                                if (rewards != null)
                                {
                                    ArrayList rewardsData = new ArrayList();
                                    foreach (Hashtable reward in rewards)
                                    {
                                        Hashtable rewardData = new Hashtable();
                                        rewardData.Add("itemID", reward["itemID"]);
                                        rewardData.Add("count", reward["count"]);
                                        rewardsData.Add(rewardData);
                                    }
                                    waveData.Add("rewards", rewardsData);
                                }
                                if (wave.ContainsKey("recommendedGS"))
                                {
                                    int recommendedGS= int.Parse(wave["recommendedGS"].ToString());
                                    waveData.Add("recommendedGS", recommendedGS);
                                }

                                curWaveData.Add(waveData);
                            }
                        }
                        wavesMap.Add(towerName, curWaveData);
                    }
                    // Runs after all towers are loaded, so the event manager sees the complete
                    // maps.
                    RALNOFENEventManager.Instance.FillStagesInfos();
                }
            }
            nextEnergyRecoverInfo = CheckNextUpdateTimeIndex(GluonManager.Instance.serverTime, true);
        }
        // Invoked on both success and failure so callers can leave their waiting state.
        if (onEnterTowerCGSFunc != null)
        {
            onEnterTowerCGSFunc.Invoke(cgsmm.succeeded);
        }
    }

    void ProcessUpdateEnergyPointMessage(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            Hashtable hash = EW3Json.jsonDecode(cgsmm.response.payload as string) as Hashtable;
            // The setter notifies listeners before maxEnergyPoint is updated, so they still see
            // the old maximum.
            EnergyPoint = int.Parse(hash["energy_value"].ToString());
            maxEnergyPoint = int.Parse(hash["max_point"].ToString());
            if (hash.ContainsKey("price"))
            {
                energyPrice = Convert.ToInt32(hash["price"]);
            }
        }
    }

    void ProcessEnterTowerBattleMessage(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            Hashtable hash = EW3Json.jsonDecode(cgsmm.response.payload as string) as Hashtable;
            PlayerProfile playerProfile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;
            // The server's item list and skill list must both pass the profile checks. Only then
            // are cooldowns, the battle token, the wave list and energy applied.
            if (playerProfile._playerInventory.checkEquipment(hash["items"] as ArrayList) && playerProfile.CheckSkillState(hash["skill"] as ArrayList))
            {
                playerProfile.UpdateCooldowns(hash["skill"] as ArrayList);
                GluonCGSManager.Instance.BattleToken = hash["token"].ToString();
                battleWaveDataList = hash["wave"] as ArrayList;
                EnergyPoint = int.Parse(hash["energy"].ToString());
                if (onEnterTowerBattleCGSFunc != null)
                {
                    onEnterTowerBattleCGSFunc.Invoke(true);
                }
            }
            else
            {
                UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_EQUIPMENT_ILLEGAL"), Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"), MB_TYPE.MB_OK, null, true);
                // When the check fails, an error box is shown and inventory attributes are
                // downloaded again before the caller is told the battle did not start.
                GluonManager.Instance.DownloadInventoryAttributes();
                if (onEnterTowerBattleCGSFunc != null)
                {
                    onEnterTowerBattleCGSFunc.Invoke(false);
                }
            }

        }
        else
        {
            if (onEnterTowerBattleCGSFunc != null)
            {
                onEnterTowerBattleCGSFunc.Invoke(false);
            }
        }
    }

    void ProcessFinishTowerBattle(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            Hashtable hash = EW3Json.jsonDecode(cgsmm.response.payload as string) as Hashtable;
            if (hash.ContainsKey("savepoint_rw"))
            {
                curSavepointReward = hash["savepoint_rw"] as Hashtable;
            }
            else
            {
                // Reset so a reward from an earlier battle is never reported for this one.
                curSavepointReward = null;
            }
            curBattleLevelRewardResult = hash["battle_rw"] as Hashtable;
            if (onFinishTowerBattleCGSFunc != null)
            {
                onFinishTowerBattleCGSFunc.Invoke(true);
            }
        }
        else
        {
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (!string.IsNullOrEmpty(errorCode))
            {
                // For "666", the box's OK button restarts the game through On666Error, and the
                // finish delegate is not invoked.
                if (errorCode == "666")
                {
                    UIMessageBoxManager.Instance.ShowMessageBox("666:" + Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_RETRY"), null, MB_TYPE.MB_OK, On666Error, true);
                }
                else
                {
                    GluonManager.Instance.DownloadInventoryAttributes();
                    if (onFinishTowerBattleCGSFunc != null)
                    {
                        onFinishTowerBattleCGSFunc.Invoke(false);
                    }
                }
            }
        }
    }

    private void On666Error(ID_BUTTON buttonID)
    {
        // Every button restarts; the pressed button is ignored.
        RestartManager.Instance.Restart(0);
    }

    void ProcessBuyTowerEnergy(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            Hashtable hash = EW3Json.jsonDecode(cgsmm.response.payload as string) as Hashtable;
            EnergyPoint = int.Parse(hash["energy"].ToString());
            // "hc_current" is the new hard currency balance. The amount spent is the absolute
            // change, so 120 before and 100 after records 20.
            int byValue = int.Parse(hash["hc_current"].ToString());
            int hc_value = Mathf.Abs(PlayerInfoManager.Singleton.AccountProfile.HardCurrency - byValue);
            PlayerInfoManager.Singleton.AccountProfile.HardCurrency = byValue;
            EnergyManager.Instance.UpdateEnergyStorage();

            //unity trace begin
            Guid guid = Guid.NewGuid();
            AnalyticManager.Instance.TrackECO("HC_SINK", null, "energy", hc_value, "energy", guid.ToString(), "HC", 0, true);

            //unity trace end
            UIBattleRewardsHandler.needRefresh = true;
        }
    }

    void ProcessRestoreTowerEnergy(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            Hashtable hash = EW3Json.jsonDecode(cgsmm.response.payload as string) as Hashtable;
            EnergyPoint = int.Parse(hash["energy"].ToString());
            EnergyManager.Instance.UpdateEnergyStorage();

            PlayerInventory inventory = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory;
            // Item details are read before RemoveItem so the analytics record can still describe
            // the consumed item.
            ItemInventory curItem = inventory.GetItem(curEnergyRefillItemPos);
            string fusion = string.Empty;
            if (curItem != null)
            {
                // Joins five item fields with commas: an analytics id, rare level, fusion level,
                // evolution level and score.
                fusion = string.Format("{0},{1},{2},{3},{4}",
                    curItem.ItemData._kontagentId, curItem.ItemData._rareLevel, curItem._fusionLevel, curItem._evolutionLevel, curItem.GetScore());
            }
            inventory.RemoveItem(curEnergyRefillItemPos, 1);
            
            // With a refill count of 3 the product id is "energy_refill_3".
            string productId = "energy_refill_" + curRefillCount.ToString();
            //unity trace begin
            Guid guid = Guid.NewGuid();
            AnalyticManager.Instance.TrackECO("ITEM_SINK", "SACRIFICE", productId, 1, "energy_refill", guid.ToString(), string.Empty, 0, false, fusion);
            //unity trace end
            UIBattleRewardsHandler.needRefresh = true;
        }
    }




    #endregion

    #region common error handler function
    void DefaultCGSFinishAction(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm, ConnectManager.sourceAPIDelegate sourceAPI, OnCGSSuccessedDelegate successedFunc, OnCGSFailedDelegate failedFunc)
    {
        // sourceAPI is the Do method that sent the request, so the acknowledgement refers to that
        // registered handler.
        if (cgsmm.succeeded)
        {
            ConnectManager.Instance.SendACK(sourceAPI, true, string.Empty, string.Empty, string.Empty);
            if (successedFunc != null)
            {
                successedFunc(cgsmm);
            }
        }
        else
        {
            string cgsErrorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            // A failure without an error code in the payload is acknowledged with false and code
            // "99999", and no box is shown.
            if (string.IsNullOrEmpty(cgsErrorCode))
            {
                ConnectManager.Instance.SendACK(sourceAPI, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                // A failure with a server error code is acknowledged with true and that code, and
                // the matching error box is shown.
                ConnectManager.Instance.SendACK(sourceAPI, true, cgsErrorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(cgsErrorCode, null);
            }
            if (failedFunc != null)
            {
                failedFunc(cgsmm);
            }
        }
    }
    #endregion
    
    private EnergyRecoverConfigItem CheckNextUpdateTimeIndex(DateTime curTimeStamp,bool isInit)
    {
        // The returned item is an entry of the shared config list, and every call rewrites the
        // recoverTimeStamp of all entries. The list must have at least one entry, or the [0]
        // access throws.
        List<EnergyRecoverConfigItem> energyRecoverConfigList = DataManager.Instance._energyRecoverConfig.energyRecoverConfigList;
        // Each entry's recoverTime is taken as minutes after midnight of the given timestamp's
        // day.
        DateTime zeroClock = new DateTime(curTimeStamp.Year, curTimeStamp.Month, curTimeStamp.Day);
        for (int i = 0; i < energyRecoverConfigList.Count; i++)
        {
            energyRecoverConfigList[i].recoverTimeStamp = zeroClock.AddMinutes(energyRecoverConfigList[i].recoverTime);
        }
        for (int i = 0; i < energyRecoverConfigList.Count - 1; i++)
        {
            // Entries are compared in list order, which assumes ascending times. With 06:00, 12:00
            // and 18:00, a time of 13:00 falls between 12:00 and 18:00 and yields the 18:00 entry.
            if (curTimeStamp >= energyRecoverConfigList[i].recoverTimeStamp && curTimeStamp < energyRecoverConfigList[i + 1].recoverTimeStamp)
            {
                return energyRecoverConfigList[i + 1];
            }
        }
        // Past the day's last recovery time, the next one is the first of tomorrow.
        if (curTimeStamp >= energyRecoverConfigList[0].recoverTimeStamp)
        {
            energyRecoverConfigList[0].recoverTimeStamp = energyRecoverConfigList[0].recoverTimeStamp.AddDays(1);
        }
        // Before the first time of the day, for example 05:00, no interval matches and the first
        // entry keeps today's timestamp.
        return energyRecoverConfigList[0];
    }
    
}
