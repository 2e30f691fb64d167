/*
 * Sends gameplay events to Kontagent and, when enabled, to a second analytics client, attaching to
 * most of them a snapshot of the player's state. Each public Track method builds a string
 * dictionary, fills it through AddPLST, adds its own keys and passes it to LogEvent. LogEvent fans
 * the event out to every enabled backend and rebuilds a debug log line. Counters and per-install
 * markers such as monetization, character choice, recommended gear score and character order live
 * in PlayerPrefs, so they persist across sessions. Awake must run first, then
 * LoadZenmetorAnalyticsState, then Initialize, and only after that any Track call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Zenmetor;
using Zenmetor.Kontagent;
using zenmetor.Telbeto;
using Zenmetor.DynamicContentPipeline;
using Zenmetor.ZenmetorAnalytic;
using Zenmetor.Geolocation;
using Zenmetor.Platform;
using Zenmetor.Utils;

/// <summary>
/// Single live instance, reached through Instance and cleared on game restart so that a fresh
/// object can take its place.
/// </summary>
public class AnalyticManager : MonoBehaviour, IRestartable
{
    /// <summary>
    /// Currency codes that callers pass as the cur argument of TrackECO; an empty or null code
    /// leaves the cur key out of the event.
    /// </summary>
    public const string CurHC = "HC";
    public const string CurSC = "SC";
    public const string CurTC = "TC";
    public const string CurEmpty = "";

    /// <summary>
    /// Off until LoadZenmetorAnalyticsState reads enable as yes; Initialize reads it only once, so
    /// a later change does not create the client.
    /// </summary>
    private bool _enableZenmetorAnalytic = false;
    private bool _isInitialized = false;
    private Zenmetor.ZenmetorAnalytic.IZenmetorAnalytic _zenmetorAnalytics = null;
    /// <summary>
    /// Set back to zero every time CheatLog rebuilds the log line.
    /// </summary>
    private float _elapsedTime = 0f;

    /// <summary>
    /// Holds the region, stream, app and geolocation settings; the defaults apply until
    /// LoadZenmetorAnalyticsState overrides them key by key.
    /// </summary>
    private ZenmetorAnalyticsState _stateZenmetorAnalytics = new ZenmetorAnalyticsState();

    private bool _enableKontagent = true;

    /// <summary>
    /// Character order, which we send in kontagent.
    /// </summary>
    private sbyte[] _characterOrder = new sbyte[3] { -1, -1, -1};

    private string _kontagentApiKeyQA = "YOUR_KONTAGENT_API_KEY_QA";
    private string _kontagentApiKeyProd = "YOUR_KONTAGENT_API_KEY_PROD";

    private static AnalyticManager _instance = null;

    /// <summary>
    /// Text of the most recent event, built by CheatLog and extended with the data pairs by
    /// LogEvent.
    /// </summary>
    private string _cheatLog = string.Empty;

    #region properties

    public bool EnableKontagent
    {
        get { return _enableKontagent; }
        set { _enableKontagent = value; }
    }

    public bool EnableZenmetorAnalytics
    {
        get { return _enableZenmetorAnalytic; }
    }

    public string KontagentAPIKey
    {
        get
        {
            // Debug builds report to the QA key and all other builds to the production key, so the
            // same code never mixes the two data sets.
            if (Debug.isDebugBuild)
                return _kontagentApiKeyQA;
            return _kontagentApiKeyProd;
        }
    }
    
    #endregion

    public string GetKontagentUserID() {
        return Kontagent.GetUserID();
    }

    public ZenmetorAnalyticsState GetZenmetorAnalyticsState() {
        return _stateZenmetorAnalytics;
    }

    /// <summary>
    /// Any exception is swallowed, so a bad region name leaves the enable flag already set while
    /// the later settings keep their defaults.
    /// </summary>
    public void LoadZenmetorAnalyticsState(Hashtable hash) {
        try {
            // Only the exact string yes turns the second backend on; a missing key or any other
            // value turns it off.
            _enableZenmetorAnalytic = (hash["enable"] as string) == "yes";
            _stateZenmetorAnalytics.LoadFromHashtable(hash);
        }
        catch(Exception) {
        }
    }

    #region static methods
    /// <summary>
    /// Writes nothing in release builds, so the test-server choice can only be made on debug
    /// builds.
    /// </summary>
    public static void SetServerMode(bool useTestServer) {
        if (Debug.isDebugBuild) {
            int val = useTestServer ? 1 : 0;
            PlayerPrefs.SetInt("KontagentTestMode", val);
        }
    }

    /// <summary>
    /// Release builds always return false, whatever is stored, so they always open the Kontagent
    /// session against the live server.
    /// </summary>
    public static bool IsTestServerMode() {
        if (Debug.isDebugBuild) {
            int mode = PlayerPrefs.GetInt("KontagentTestMode", 0);
            return mode == 1;
        }
        return false;
    }
    #endregion

    ////////////////////              static properties        /////////////////////
    #region service funcs
    public static AnalyticManager Instance
    {
        // Null before the first Awake and after Restart or OnDestroy, so callers must handle a
        // missing manager.
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // A second copy destroys only this component and returns before it can overwrite the
        // instance or reload the character order.
        if (_instance != null)
        {
            Destroy(this);
            return;
        }

        // Loads the saved character order before any tutorial event, because
        // GetAdditionalTutorialStepId depends on it.
        GetCharacterOrder();

        _instance = this;
        RestartManager.Instance.RegisterRestartable(this);
        DestroyOnRestart.EnsurePresenceOn(gameObject);
        DontDestroyOnLoad(this);
        // Created here rather than at declaration, so TrackDLC works only after Awake has run.
        dlcTimes = new Hashtable();
    }

    public void Restart()
    {
        // Clearing the static reference lets the manager built after a restart pass the duplicate
        // check in Awake.
        _instance = null;
    }

    public void Initialize() {
        // The guard makes repeated calls harmless, so the Kontagent session starts once and only
        // one client and locator are created.
        if (!_isInitialized) { //we should initialize analytics only once
            _isInitialized = true;
            if (_enableKontagent) {
                InitializeKontagent();
            }
            if (_enableZenmetorAnalytic) {
                // The client is created only here, so when the second backend is enabled LogEvent
                // and TrackIAPSuccess need Initialize to have run first.
                _zenmetorAnalytics = new AnalyticsClientDummy();

                //start locator service. It will send geolocation service request after while and return ip
                Locator locator = new Locator(_stateZenmetorAnalytics.geolocationURL);
                // Uses the geolocation URL from the state, which is why LoadZenmetorAnalyticsState
                // has to run before Initialize.
                locator.Start();
            }
        }
    }

    void OnDestroy() {
        // Only the registered instance clears the static, so a destroyed duplicate cannot unset
        // the live manager.
        if (_instance == this) {
            _instance = null;
        }
    }
    #endregion

    private void InitializeKontagent()
    {
        bool needTestServer = IsTestServerMode();
        // CGS events stored in PlayerPrefs are replayed right after the session opens, because
        // they need an active session to be sent.
        Kontagent.StartSession(KontagentAPIKey, needTestServer);
        ProcessCGSEventQueue();
    }

    /// <summary>
    /// Builds one readable line, for example LogEvent: X st1=PROG st2=LEVEL_UP level=5 v=3, adding
    /// st3, level and v only when they are present.
    /// </summary>
    private void CheatLog(string name, string st1, string st2, string st3, int? level, int? val)
    {
        _cheatLog = string.Format("LogEvent: {0}  st1={1} st2={2}", name, st1, st2);
        if ((st3 != null) && (st3 != string.Empty))
        {
            _cheatLog = string.Format("{0} st3={1}", _cheatLog, st3);
        }
        // A null nullable int yields no text, so level and v are left out of the line rather than
        // printed as zero.
        string levelStr = (level != null) ? level.ToString() : null;
        if (levelStr != null)
        {
            _cheatLog = string.Format("{0} level={1}", _cheatLog, levelStr);
        }
        string valStr = (val != null) ? val.ToString() : null;
        if (valStr != null)
        {
            _cheatLog = string.Format("{0} v={1}", _cheatLog, valStr);
        }
        _elapsedTime = 0f;
    }

    /// <summary>
    /// Central dispatch: every event reaches each enabled backend and then refreshes the debug log
    /// line; the second backend gets zero for a null level or value.
    /// </summary>
    private void LogEvent(string name, string st1, string st2, string st3, int? level, int? val, Dictionary<string, string> data)
    {
        if (_enableKontagent) {
            Kontagent.LogEvent(name, st1, st2, st3, level, val, data);
        }
        if (_enableZenmetorAnalytic) {
            Dictionary<string, object> zenmetorData = null;
            if (data != null) {
                // The dictionary itself is changed, so the ab_group key also appears in the debug
                // log line; Track methods that already set it are left as they are.
                if (!data.ContainsKey("ab_group")) {
                    data.Add("ab_group", DynamicContent.ABTestingResolution.VariantId);
                }
                // The second client takes object values, so the string map is copied into a new
                // dictionary and the caller's map is not shared with it.
                zenmetorData = data.ToDictionary(k => k.Key, v => (object)v.Value);
            }
            _zenmetorAnalytics.LogEvent(name, st1, st2, st3, level != null ? level.Value : 0, val != null ? val.Value : 0, zenmetorData);
        }

        CheatLog(name, st1, st2, st3, level, val);
        if (data != null)
        {
            // Appends every key and value pair to the log line, so it reflects the full payload,
            // including ab_group when that was added above.
            foreach (KeyValuePair<string, string> entry in data)
            {
                _cheatLog += " " + entry.Key + ":" + entry.Value;
            }
        }
    }

    // Analitics start here
    #region Kontagent events
    public void TrackMission(string name, string st2, int rec_gs, bool traceConsume, int vpEarned)
    {
        // Mission events carry the snapshot plus rec_gs, an optional potion use pair and
        // vp_earned; the mission id from GetMissionId goes out as the level.
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        
        string gsStr = rec_gs.ToString();
        data.Add("rec_gs", gsStr);
        // Saves the recommended gear score so that later level-up, tutorial and character events,
        // which have no score of their own, can report the last one.
        SetRecGS(gsStr);
        if (traceConsume)
        {
            // Reads the HP and MP cost from the battle summary, giving for example 3,1 when three
            // HP and one MP potions were used.
            string consume = string.Format("{0},{1}", BattleSummary.Instance.HpCost, BattleSummary.Instance.MpCost);
            data.Add("u_con", consume);
        }
        data.Add("vp_earned", vpEarned.ToString());
        LogEvent(name, "PROG", st2, null, GetMissionId(), null, data);
    }

    public void TrackLevelUp(string name, string st3, int level, string itemCategory, string itemStats)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();

        AddPLST(data);
        // The indexer is used because rec_gs may be empty when no mission has stored one yet, and
        // it never clashes with the snapshot keys.
        data["rec_gs"] = GetRecGS();
        data["item"] = name;
        data["item_category"] = itemCategory;
        data["item_stats"] = itemStats;
        // The mission id goes in the level slot and the new player level in the value slot,
        // matching the other PROG events.
        LogEvent(name, "PROG", "LEVEL_UP", st3, GetMissionId(), level, data);
    }

    private bool IsTutorialStarted()
    {
        // Checking also sets the marker on the first call, so only the first tutorial step of an
        // install returns false and triggers the start event.
        bool isStarted = PlayerPrefs.HasKey("TutorialStarted");
        if (!isStarted)
        {
            PlayerPrefs.SetInt("TutorialStarted", 1);
            PlayerPrefs.Save();
        }

        return isStarted;
    }

    public void TrackTutorial(string step_name, int step_number)
    {
        // Offsets the step by 0, 100 or 200 according to the slot the current character took in
        // the saved order, so each character's tutorial steps stay apart.
        int additional = GetAdditionalTutorialStepId();
        step_number += additional;
        bool isStarted = IsTutorialStarted();
        if (!isStarted)
            TrackTutorialStarted();
        
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        // The indexer replaces mid, mt and tier, which AddPLST already added; Add would throw on
        // those duplicate keys.
        data["mid"] = step_name;
        data["mt"] = "tutorial";
        data["tier"] = "00";
        data["rec_gs"] = GetRecGS();
        string strStepNumber = step_number.ToString();
        // Pads the number to three digits so that tid values sort in order: step 5 becomes 005, 42
        // becomes 042, and with the second character's offset 5 becomes 105.
        if (step_number < 10)
            strStepNumber = "00" + strStepNumber;
        else if (step_number < 100)
            strStepNumber = "0" + strStepNumber;
        strStepNumber = strStepNumber + "_" + step_name;
        data.Add("tid", strStepNumber);
        LogEvent(step_name, "PROG", "TUTORIAL_STEP_COMPLETED", null, step_number, null, data);
    }

    public void TrackTutorialStarted()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        data["mid"] = "tutorial_started";
        data["mt"] = "tutorial";
        data["tier"] = "01";
        // Step 000 marks the start and step 029 the end, so they sort around the numbered steps
        // that TrackTutorial reports.
        string strStepNumber = "000" + "_" + "TUTORIAL_STARTED" ;
        data.Add("tid", strStepNumber);
        LogEvent("TUTORIAL_STARTED", "PROG", "TUTORIAL_STARTED", null, 0, null, data);
    }

    public void TrackTutorialCompleted()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        data["mid"] = "tutorial_completed";
        data["mt"] = "tutorial";
        data["tier"] = "01";
        string strStepNumber = "029" + "_" + "TUTORIAL_COMPLETED";
        data.Add("tid", strStepNumber);
        LogEvent("TUTORIAL_COMPLETED", "PROG", "TUTORIAL_COMPLETED", null, 29, null, data);
    }

    public void TrackCharacterChoice(string name)
    {
        // Counts every character choice in PlayerPrefs; the count is reported as n_char in each
        // later snapshot.
        IncrementCharacterChoice();
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        data["rec_gs"] = GetRecGS();
        LogEvent(name, "PROG", "CHARACTER_CHOSEN", null, GetMissionId(), null, data);
    }

    /// <summary>
    /// Every IAP event is logged; only a completed purchase adds iap_pack, and the price goes out
    /// as the value.
    /// </summary>
    public void TrackIAP(string name, string st2, int? price = null, bool purchased = false)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        //we don't need to track each iap event and even impression.
        //          We are only interested buys.
        if (purchased)
        {
            data.Add("iap_pack", name);
        }
        LogEvent(name, "IAP", st2, null, GetMissionId(), price, data);
    }

    public void TrackIAPSuccess(string name, int price)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        //we don't need to track each iap event and even impression.
        //          We are only interested buys.
        data.Add("iap_pack", name);
        // Adds the A/B variant here, so LogEvent's own check would find it already present; this
        // method calls the backends directly and does not update the debug log line.
        data.Add("ab_group", DynamicContent.ABTestingResolution.VariantId);
        if (_enableKontagent)
        {
            Kontagent.LogEvent(name, "IAP", "IAP_SUCCESS", null, GetMissionId(), price, data);
        }
        if (_enableZenmetorAnalytic) {
            // Seconds since the game's start time, clamped at zero and then cut down to whole
            // seconds for the IAP record.
            var playTime = Mathf.Max(Time.time - GameManager.Instance.StartTime, 0.0f);
            Dictionary<string, object> zenmetorData = data.ToDictionary(k => k.Key, v => (object)v.Value);
            AccountProfile account = PlayerInfoManager.Singleton.AccountProfile;
            // Caps each balance at the display maximum, so a larger balance is reported as that
            // maximum.
            int softCurrency = (account.SoftCurrency > EW_CONST.MAX_CURRENCY_VALUE_FOR_DISPLAY ? EW_CONST.MAX_CURRENCY_VALUE_FOR_DISPLAY : account.SoftCurrency);
            int hardCurrency = (account.HardCurrency > EW_CONST.MAX_CURRENCY_VALUE_FOR_DISPLAY ? EW_CONST.MAX_CURRENCY_VALUE_FOR_DISPLAY : account.HardCurrency);
            // The mid, mt and tier values come from AddPLST, so the snapshot must have been added
            // before these lookups or they would throw.
            _zenmetorAnalytics.LogIAP(price, name, data["mid"], data["mt"], data["tier"], hardCurrency, softCurrency, (int)playTime, zenmetorData);
        }
    }

    private string GetNickName()
    {
        string nickname = Gluon.Instance.playerInfo.nickName;
        // Names made only of digits or English letters are sent as they are; any other name is
        // sent as Base64 of its UTF-8 bytes, so a name such as Ön becomes w5Zu.
        bool isEng = Utils.IsAllNumberOrEnglish(nickname);

        if (isEng)
            return nickname;

        byte[] bytes = Encoding.UTF8.GetBytes(nickname);
        return Convert.ToBase64String(bytes);
    }

    /// <summary>
    /// Economy event that also sends item stats; with testPayers set, st3 becomes PAYERS when the
    /// monetization counter is above zero and NONPAYERS otherwise, whatever the caller passed.
    /// </summary>
    public void TrackECO(string eventId, string st3, string name, int? v, string category, string unique_id, string cur, int num_spin, bool testPayers, string upArray)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        data.Add("item", name);
        data.Add("item_category", category);
        data.Add("unique_id", unique_id);
        data.Add("item_stats", upArray);
        if (!string.IsNullOrEmpty(cur))
            data.Add("cur", cur);
        // A spin count of zero or less is left out instead of being sent as 0.
        if (num_spin > 0)
            data.Add("num_spin", num_spin.ToString());
        if (testPayers) {
            int monetization = GetUserMonetization();
            st3 = (monetization > 0) ? "PAYERS" : "NONPAYERS";
        }
        LogEvent(name, "ECO", eventId, st3, GetMissionId(), v, data);
    }

    /// <summary>
    /// Same as the overload above but without item_stats.
    /// </summary>
    public void TrackECO(string eventId, string st3, string name, int? v, string category, string unique_id, string cur, int num_spin = 0, bool testPayers = true)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        data.Add("item", name);
        data.Add("item_category", category);
        data.Add("unique_id", unique_id);
        if (!string.IsNullOrEmpty(cur))
            data.Add("cur", cur);
        if (num_spin > 0)
            data.Add("num_spin", num_spin.ToString());
        if (testPayers) {
            int monetization = GetUserMonetization();
            st3 = (monetization > 0) ? "PAYERS" : "NONPAYERS";
        }
        LogEvent(name, "ECO", eventId, st3, GetMissionId(), v, data);
    }

    /// <summary>
    /// Records a currency source rather than an item: the event name also goes out as source_type,
    /// and cur is always added, even when empty.
    /// </summary>
    public void TrackECO(string eventId, string st3, string name, int? v, string source, string cur)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        data.Add("source_type", name);
        data.Add("source", source);
        data.Add("cur", cur);
        LogEvent(name, "ECO", eventId, st3, GetMissionId(), v, data);
    }

    public void TrackGuild(string name, string st2, string st3 = null, string guildName = null)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        // Overwrites the snapshot's gn, the guild from the local player info, with the guild named
        // in the event; an empty name keeps the snapshot's value.
        if (!String.IsNullOrEmpty(guildName))
            data["gn"] = guildName;
        LogEvent(name, "SOC", st2, st3, GetMissionId(), null, data);
    }

    public void TrackFriend(string st2)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        // The event name is the current player level as text, so friend events are grouped by
        // level.
        string name = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel.ToString();
        LogEvent(name, "SOC", st2, null, GetMissionId(), null, data);
    }

    public void TrackChat(string name, string st2, string st3)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        LogEvent(name, "SOC", st2, st3, GetMissionId(), null, data);
    }

    private Hashtable dlcTimes;
    /// <summary>
    /// Download event with no player snapshot: a call with needToCalcInterval false records a start
    /// time, and a later call for the same pack reports the seconds since then.
    /// </summary>
    public void TrackDLC(string st2, string packname, bool needToCalcInterval)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        string connection = "none";
        Networking.InternetConnectionStatus status = Networking.connectionStatus;

        // The connection type becomes the event name: wifi, cell, or none when there is no
        // connection.
        if (status == Networking.InternetConnectionStatus.WiFi)
        {
            connection = "wifi";
        } else if (status == Networking.InternetConnectionStatus.WWAN)
        {
            connection = "cell";
        }

        string name = packname;
        // A null or empty pack is timed under the key null, while st3 still gets the raw pack
        // name.
        if (String.IsNullOrEmpty(packname))
            name = "null";

        if (needToCalcInterval)
        {
            // With no stored start for this pack, dlt is left out; the start is kept, so every
            // later finish call measures from that same moment.
            if (dlcTimes.ContainsKey(name))
            {
                DateTime prevTime = (DateTime)dlcTimes[name];
                TimeSpan interval = System.DateTime.Now - prevTime;
                // Whole and fractional seconds, for example 12.5 when the download took twelve and
                // a half seconds.
                data["dlt"] = interval.TotalSeconds.ToString();
            }
        }
        else
        {
            dlcTimes[name] = System.DateTime.Now;
            data["dlt"] = "0";
        }

        LogEvent(connection, "APP", st2, packname, null, null, data);
    }

    public void TrackVPEarn(int amount)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        LogEvent("TOURNAMENT", "SOC", "TOURNAMENT", "VP_EARNED", GetMissionId(), amount, data);
    }
    

    #region time navigation
    public void TrackNAV(string name, string st2, string origin, string destination)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        data.Add("origin", origin);
        data.Add("destination", destination);
        LogEvent(name, "NAV", st2, null, GetMissionId(), null, data);
    }

    public void TrackNAV(string name, string st2, Guid guid, string type, string campaign)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);
        data.Add("ad_type", type);
        data.Add("campaign_id", campaign);
        data.Add("ad_guid", guid.ToString());
        LogEvent(name, "NAV", st2, null, GetMissionId(), null, data);
    }
    #endregion

    private bool CanSendCGSEvent()
    {
        if (DataManager.Instance == null)
        {
            return false;
        }
        // A config value above zero allows CGS events; with no DataManager yet the answer is
        // always false.
        int mode = (int)DataManager.Instance._globalConfig.getConfig("kontagent_CGS");
        return (mode > 0) ? true : false;
    }

    /// <summary>
    /// Replays queued CGS events once: the stored JSON maps source to character to condition to
    /// times, total and psize, and each leaf becomes one CUSTOM event.
    /// </summary>
    private void ProcessCGSEventQueue()
    {
        string data = null;
        if (PlayerPrefs.HasKey("CGSEvent"))
        {
            data = PlayerPrefs.GetString("CGSEvent");
            // The key is deleted and saved before parsing, so a payload that fails to parse is
            // dropped rather than retried at every start.
            PlayerPrefs.DeleteKey("CGSEvent");
            PlayerPrefs.Save();
        }
        else
        {
            return;
        }

        Hashtable root = EW3Json.jsonDecode(data) as Hashtable;
        IDictionaryEnumerator rootEnumerator = root.GetEnumerator();
        while (rootEnumerator.MoveNext())
        {
            string source = (string)rootEnumerator.Key;
            Hashtable sourcesHash = rootEnumerator.Value as Hashtable;
            IDictionaryEnumerator sourceEnumerator = sourcesHash.GetEnumerator();
            while (sourceEnumerator.MoveNext())
            {
                string charName = (string)sourceEnumerator.Key;
                Hashtable charHash = sourceEnumerator.Value as Hashtable;
                IDictionaryEnumerator charEnumerator = charHash.GetEnumerator();
                while (charEnumerator.MoveNext())
                {
                    string condition = (string)charEnumerator.Key;
                    Hashtable eventHash = charEnumerator.Value as Hashtable;
                    int times = Convert.ToInt32(eventHash["times"]);
                    // Sends averages rather than sums: times 4, total 100 and psize 40 give a
                    // value of 25 and a psize of 10.
                    int val = Convert.ToInt32(eventHash["total"]) / times;
                    int psize = Convert.ToInt32(eventHash["psize"]) / times;
                    Dictionary<string, string> cgsData = new Dictionary<string, string>();
                    cgsData.Add("times", times.ToString());
                    cgsData.Add("psize", psize.ToString());
                    LogEvent(condition, "CUSTOM", source, charName, 0, val, cgsData);
                }
            }
        }
    }

    private void AddEquipmentData(Dictionary<string, string> data)
    {
        // Each slot lines up by index with a key in the array below, weapon with pw and pet with
        // pp, so both arrays must be changed together.
        PART[] parts = new PART[9] {
            PART.weapon,
            PART.belt,
            PART.helm,
            PART.leggings,
            PART.shoulder,
            PART.armpiece,
            PART.ring,
            PART.necklace,             
            PART.pet,
        };

        string[] parameters = new string[9] {
            "pw",
            "pc",
            "ph",
            "pb",
            "ps",
            "pa",
            "pr",
            "pn",
            "pp",
        };

        for (int i = 0; i < parts.Length; i++)
        {
            ItemInventory item = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetCurrentEqupedItem(parts[i]);
            string val = string.Empty;
            if (item != null)
            {
                string format = "{0}, {1}, {2}, {3}, {4}";
                ItemData itemInfo = DataManager.Instance.GetItemData(item._itemDataId);
                // Gives item id, rarity, fusion, evolution and score, such as 1042, 3, 2, 1, 870;
                // rarity is 0 when the item data cannot be found, and an empty slot sends an empty
                // string.
                val = string.Format(format, item._itemDataId, itemInfo != null ? itemInfo._rareLevel : 0, item._fusionLevel, item._evolutionLevel, item.GetScore());
            }
            data.Add(parameters[i], val);
        }
    }

    private void SetRecGS(string recGS)
    {
        // The stored key is RegGS; GetRecGS reads the same key, so the two must stay in step.
        PlayerPrefs.SetString("RegGS", recGS);
        PlayerPrefs.Save();
    }

    private string GetRecGS()
    {
        return PlayerPrefs.GetString("RegGS", string.Empty);
    }

    public void SetLastMissionOut(string data)
    {
        PlayerPrefs.SetString("LastMissionOut", data);
        PlayerPrefs.Save();
    }

    public string GetLastMissionOut()
    {
        // Reports undefined until a mission result has been stored.
        return PlayerPrefs.GetString("LastMissionOut", "undefined");
    }

    public void SetGameLoadinTime(int glt)
    {
        PlayerPrefs.SetInt("GameLoadinTime", glt);
        PlayerPrefs.Save();
    }

    public int GetGameLoadingTime()
    {
        // Minus one means no loading time has been recorded yet.
        return PlayerPrefs.GetInt("GameLoadinTime", -1);
    }


    public void SetGuildLevel(int level)
    {
        PlayerPrefs.SetInt("GuildLevel", level);
        PlayerPrefs.Save();
    }

    private int GetGuildLevel()
    {
        // Minus one means the guild level has not been set yet.
        return PlayerPrefs.GetInt("GuildLevel", -1);
    }

    public void SetTierSpenderRepetitionNumber(int repetition)
    {
        PlayerPrefs.SetInt("TierSpenderRepetitionNumber", repetition);
        PlayerPrefs.Save();
    }

    public int GetTierSpenderRepetitionNumber()
    {
        return PlayerPrefs.GetInt("TierSpenderRepetitionNumber", 0);
    }

    public void SetTierSpenderPlayerLevel(int level)
    {
        PlayerPrefs.SetInt("TierSpenderPlayerLevel", level);
        PlayerPrefs.Save();
    }

    public int GetTierSpenderPlayerLevel()
    {
        return PlayerPrefs.GetInt("TierSpenderPlayerLevel", 0);
    }


    public int GetUserMonetization()
    {
        return PlayerPrefs.GetInt("UserMonetization", 0);
    }

    public void IncrementUserMonetization()
    {
        // Read, add one and save; the counter only grows, and any value above zero marks the
        // player as a payer in TrackECO.
        int val = GetUserMonetization();
        PlayerPrefs.SetInt("UserMonetization", val + 1);
        PlayerPrefs.Save();
    }

    public int GetCharacterChoice()
    {
        return PlayerPrefs.GetInt("CharacterChoice", 0);
    }

    private void IncrementCharacterChoice()
    {
        int val = GetCharacterChoice();
        PlayerPrefs.SetInt("CharacterChoice", val + 1);
        PlayerPrefs.Save();
    }
    #endregion

    #region kingdom
    ////////////// KONTAGENT /////////////////

    private void AddPLST(Dictionary<string, string> data)
    {
        // Every key is added with Add, so callers that need their own mid, mt, tier or gn must set
        // them with the indexer after this call or the add throws.
        data.Add("glt", GetGameLoadingTime().ToString()); // Game Loading Time - store somewhere after load game
        data.Add("hm", GetUserMonetization().ToString()); // property -> AccountProfile
        int hardCur = PlayerInfoManager.Singleton.AccountProfile.HardCurrency;
        data.Add("hc", hardCur.ToString()); // AccountProfile
        int softCur = PlayerInfoManager.Singleton.AccountProfile.SoftCurrency;
        data.Add("sc", softCur.ToString()); // AccountProfile
        string type = "none";
        string placeRegion = "none";
        // The last mission fills mid, mt and tier at once; both out values start as none, but the
        // profile call assigns them.
        string missionId = GetMissionMId(out type, out placeRegion);
        data.Add("mid", missionId); // may be depricated/
        data.Add("mt", type); 
        data.Add("tier", placeRegion); 
        int playerMissionLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetMaxMissionLevel();
        data.Add("mml", playerMissionLevel.ToString()); // AccountProfile
        int playerRole = PlayerInfoManager.Singleton.AccountProfile._curRole;
        data.Add("char", playerRole.ToString()); // AccountProfile -> _curColor
        data.Add("n_char", GetCharacterChoice().ToString());
        data.Add("nickname", GetNickName()); // AccountProfile
        data.Add("en", TowerManager.Instance.EnergyPoint.ToString()); // TowerManager-> EnergyPoints 0..100
        // Gear score of the current role, taken from the array indexed by role.
        data.Add("gs", PlayerInfoManager.Singleton.AccountProfile._playerGS[playerRole].ToString()); // Everi own records
        int playerLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel;
        data.Add("pl", playerLevel.ToString()); // AccountProfile._curPlayer
        data.Add("pfail", "default");
        data.Add("lmout", GetLastMissionOut());
        AddEquipmentData(data);
        // Reports the value cached by the last CalcItemFindPercentage call, which stays 0 until
        // that method has been called.
        data.Add("itm_find", _itm_find.ToString()); 
        data.Add("gn", PlayerInfoManager.Singleton.LocalPlayerInfo._guildName);
        data.Add("ptl", GetGuildLevel().ToString());

        string tournamentId = string.Empty;
        string tournamentScore = string.Empty;
        TournamentData tournamentData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        if (tournamentData != null)
        {
            tournamentId = tournamentData._tournamentId;
            tournamentScore = PlayerInfoManager.Singleton.AccountProfile.GetTournamentVp(tournamentData._tournamentId).ToString();
        }
        data.Add("tnmt", tournamentId);
        data.Add("vp", tournamentScore);
        data.Add("allvp", PlayerInfoManager.Singleton.AccountProfile.GetTotalVp().ToString());

        // With no spender tournament running, both tier-spender counters are reset, so pl_ts and
        // ts_rep below then report 0.
        tournamentData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);
        if (tournamentData != null)
        {
            data.Add("ts_event", tournamentData._tournamentId);
        }
        else
        {
            data.Add("ts_event", string.Empty);
            SetTierSpenderPlayerLevel(0);
            SetTierSpenderRepetitionNumber(0);
        }
        data.Add("pl_ts", GetTierSpenderPlayerLevel().ToString()); // player level in tier spender competition
        data.Add("ts_rep", GetTierSpenderRepetitionNumber().ToString());

        //////////////////////            SKILLS            /////////////////////////////
        List<SkillData> skillData = DataManager.Instance.GetAllSkill();
        string skillsPL = string.Empty;
        // Skill levels joined by commas in the order GetAllSkill returns them; levels 3, 1 and 0
        // give 3,1,0 once the trailing comma is trimmed below.
        foreach (SkillData skill in skillData)
        {
            int skillLvl = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetSkillLevel(skill._skillId);
            skillsPL += skillLvl.ToString() + ",";
        }
        if (skillsPL.Length > 0)
            skillsPL = skillsPL.Substring(0, skillsPL.Length - 1);
        data.Add("skills", skillsPL);

        //////////////////////            MEDALLIONS            /////////////////////////////
        ItemInventory playerItem = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetCurrentEqupedItem(PART.medallion_damage);
        string medallionPL = string.Empty;
        if (playerItem != null)
        {
            string format = "damage, {0}, {1}";
            medallionPL = string.Format(format, playerItem._itemDataId, playerItem._evolutionLevel);
        }
        data.Add("med1", medallionPL);

        playerItem = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetCurrentEqupedItem(PART.medallion_chance);
        medallionPL = string.Empty;
        if (playerItem != null)
        {
            string format = "chance, {0}, {1}";
            medallionPL = string.Format(format, playerItem._itemDataId, playerItem._evolutionLevel);
        }
        data.Add("med2", medallionPL);

        PlayerInventory playerInventory = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory;
        // Potion stock as HP count then MP count, for example 5,2.
        string consume = string.Format("{0},{1}", playerInventory.GetItemCount("potion_hp"), playerInventory.GetItemCount("potion_mp"));
        data.Add("p_con", consume);

        // Time in game
        float time = Mathf.Max(Time.time - GameManager.Instance.StartTime, 0.0f);
        // Seconds since the game's start time, clamped at zero and sent with its fraction.
        data.Add("tig", time.ToString()); // store somewhere after load game
    }

    private int _itm_find = 0;

    /// <summary>
    /// Adds up the ITEM_FIND attribute values of all items equipped by the current role and caches
    /// the result as a whole percent for the snapshot.
    /// </summary>
    public void CalcItemFindPercentage()
    {
        _itm_find = 0;
        float itemFindMultiplier = 0f;
        int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
        List<int> equipmentInfo = PlayerInfoManager.Singleton.AccountProfile._playerProfiles[role]._equipmentInfos;
        for (int i = 0; i < equipmentInfo.Count; ++i)
        {
            ItemInventory item = PlayerInfoManager.Singleton.AccountProfile._playerProfiles[role]._playerInventory.GetItem(equipmentInfo[i]);
            EquipAttList attList = item.GetEquipAttListTotalValue();
            if (attList != null)
            {
                foreach (EquipAttributes att in attList._list)
                {
                    if (att.HitParames == EW_HIT_PARAMS.ITEM_FIND)
                    {
                        itemFindMultiplier += att.HitValues;
                    }
                }
            }
        }
        // Rounds to the nearest percent: a total of 0.125 gives 12.5 plus 0.5, which is 13.
        _itm_find = (int)(100f * itemFindMultiplier + 0.5f);
    }

    /// <summary>
    /// Maps difficulty 0, 1 and 2 to 0, 100 and 200; any other value also gives 0.
    /// </summary>
    public int MissionDifficulty(int stageDifficulty)
    {
        int val = 0;
        if (stageDifficulty == 0)
        {
            val = 0; //Normal
        }
        else if (stageDifficulty == 1) //Hard
        {
            val = 100; //100
        }
        else if (stageDifficulty == 2) //Nightmare
        {
            val = 200; //200
        }
        return val;
    }

    private int GetMissionId()
    {
        return PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetLastMission();
    }

    private string GetMissionMId(out string type, out string region)
    {
        string mId = string.Empty;
        PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetLastMission(out type, out region, out mId);
        return mId;
    }

    /// <summary>
    /// Unpacks three signed bytes from one saved int, lowest byte first; the byte 0xff comes back
    /// as -1, which marks a free slot.
    /// </summary>
    private void GetCharacterOrder()
    {
        if (PlayerPrefs.HasKey("CharacterOrder"))
        {
            int val = PlayerPrefs.GetInt("CharacterOrder", -1);
            for (int i = 0; i < _characterOrder.Length; ++i)
            {
                // The cast keeps the low eight bits as a signed value, so 0x02 gives 2 and 0xff
                // gives -1.
                _characterOrder[i] = (sbyte)(val & 0xff);
                val = val >> 8;
            }
        }
    }

    /// <summary>
    /// Packs the three slots into one int, the first in bits 0 to 7; for the order 2, 0, -1 the
    /// result is 0xFF0002.
    /// </summary>
    private void SetCharacterOrder()
    {
        int val = 0;
        int shift = 0;
        for (int i = 0; i < _characterOrder.Length; ++i)
        {
            // The shift binds tighter than the mask, so each value is masked to its own byte,
            // which keeps a -1 from spreading into the higher bytes.
            val |= _characterOrder[i] << shift & 0x000000ff << shift;
            shift += 8;
        }
        PlayerPrefs.SetInt("CharacterOrder", val);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Finds the slot of the current role in the saved order; a role not yet seen takes the first
    /// free slot, and that slot's index times 100 is returned.
    /// </summary>
    private int GetAdditionalTutorialStepId()
    {
        int additional = -1;
        sbyte roleId = (sbyte)PlayerInfoManager.Singleton.AccountProfile._curRole;
        if (roleId == _characterOrder[0])
        {
            additional = 0;
        }
        else if (roleId == _characterOrder[1])
        {
            additional = 100;
        }
        else if (roleId == _characterOrder[2])
        {
            additional = 200;
        }
        else
        {
            // When all three slots already hold other roles, no slot is taken and the offset stays
            // -1.
            for(int i = 0; i < _characterOrder.Length; ++i)
            {
                if (_characterOrder[i] == -1)
                {
                    _characterOrder[i] = roleId;
                    additional = i * 100;
                    break;
                }
            }
            // Saves after every lookup for a role not yet seen, so the slot it was given carries
            // over to the next session.
            SetCharacterOrder();
        }

        return additional;
    }

    #endregion

    /////  AD

    public enum AD_TYPE { INTERSTITIAL, VGP };

    /// <summary>
    /// Ad event with the snapshot plus ad type, campaign and the ad's GUID as text, logged under
    /// the AD category.
    /// </summary>
    public void TrackAD(string name, string st2, string st3, Guid guid, string type, string campaign)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        AddPLST(data);        
        data.Add("ad_type", type);
        data.Add("campaign_id", campaign);
        data.Add("ad_guid", guid.ToString());
        LogEvent(name, "AD", st2, st3, GetMissionId(), null, data);
    }
    #region ZenmetorAnalytics

    public class ZenmetorAnalyticsState {
        public AWSRegion region = AWSRegion.USEast1;
        public string accountId = "YOUR_AWS_ACCOUNT_ID";
        public string identityPoolId = "YOUR_COGNITO_IDENTITY_POOL_ID";
        public string unauthRoleArn = "YOUR_UNAUTH_ROLE_ARN";
        public string authRoleArn = "YOUR_AUTH_ROLE_ARN";
        public string streamName = "zenmetor_mobile_kinesis_qa";
        public string appName = "BloodGloryCombats_IOS_QA";
        public string geolocationURL = "http://geolocation.example:8025/geoservice/v1/getlocation";

        /// <summary>
        /// Only keys that are present replace the defaults, so a partial table keeps the other
        /// settings; a region name not in AWSRegion makes Enum.Parse throw.
        /// </summary>
        public void LoadFromHashtable(Hashtable hash) {
            if (hash["region"] != null) {
                region = (AWSRegion)Enum.Parse(typeof(AWSRegion), hash["region"] as string);
            }
            if (hash["accountId"] != null) {
                accountId = hash["accountId"] as string;
            }
            if (hash["identityPoolId"] != null) {
                identityPoolId = hash["identityPoolId"] as string;
            }
            if (hash["unauthRoleArn"] != null) {
                unauthRoleArn = hash["unauthRoleArn"] as string;
            }
            if (hash["authRoleArn"] != null) {
                authRoleArn = hash["authRoleArn"] as string;
            }
            if (hash["streamName"] != null) {
                streamName = hash["streamName"] as string;
            }
            if (hash["appName"] != null) {
                appName = hash["appName"] as string;
            }
            if (hash["geolocationURL"] != null) {
                geolocationURL = hash["geolocationURL"] as string;
            }
        }

        /// <summary>
        /// Lists every setting except the geolocation URL, so that URL has to be checked
        /// separately.
        /// </summary>
        public override string ToString() {
            return string.Format("region - {0}; accountId - {1}; identityPoolId - {2}; unauthRoleArn - {3}; authRoleArn - {4}; streamName - {5}; appName - {6};", 
                region, accountId, identityPoolId, unauthRoleArn, authRoleArn, streamName, appName);
        }
    }

#endregion
}
