/*
 * Polls a custom game server about once a minute for the active live-ops version, the modification
 * to apply and the maintenance state, and keeps the game's data subsystems in step with the
 * answer. Update starts DoCheckLiveOpsVersion. A changed version leads to StartDownload, which
 * fetches and parses the content description. Both paths end in ApplyEffectModification, which
 * enables the chosen modification and notifies the per-book subscribers registered through
 * AddSubscriber. IsUpdatingLiveOpsData and lastSycnServerTimeStamp form a shared gate: every
 * finishing path clears the flag and stamps the time, so the next poll waits a full interval. A
 * reported maintenance time schedules countdown alerts in LiveOpsManagerViewer and, once that time
 * is reached, pauses the game and offers to quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.Utils;
using Zenmetor.LiveOps;
using System;

public class LiveOpsManager : MonoBehaviour
{
    private class Logger : LoggerSingleton<Logger> { public Logger () { SetLoggerName("Package.LiveOpsManager"); } }
    /// <summary>
    /// Handlers receive MS_ENABLE or MS_DISABLE together with the book name they were registered
    /// for.
    /// </summary>
    public delegate void OnMoidificationEvent(ModificationState newState, string bookName);
    public enum ModificationState
    {
        MS_ENABLE,
        MS_DISABLE,
        MS_COUNT,
    }

    public const string DefaultTownHomeName = "town";
    private const string TRACK_ERROR_CODE_LIVEOPS_FAILED = "80001";
    private static LiveOpsManager _instance = null;
    private static string activeTownHomeName = DefaultTownHomeName;
    private Zenmetor.LiveOps.LiveOpsDesc curOpsDesc;
    private Zenmetor.LiveOps.LiveOpsVersionDesc curVersionDesc;
    private Zenmetor.LiveOps.LiveOpsVersionDesc newVersionDesc;
    /// <summary>
    /// Maps a book name to a multicast delegate; several subscribers of one book are combined into
    /// one entry.
    /// </summary>
    private Dictionary<string, OnMoidificationEvent> handlerMap;
    private const double sycnServerTimeDur = 60.0; // one mintues
    /// <summary>
    /// Book names of the modification enabled last, so they can be told MS_DISABLE before another
    /// modification is enabled.
    /// </summary>
    private ArrayList lastEnableBookNames;
    private const bool isCheckVersionReady = false;
    private bool isLiveOpsUpdated = false;
    /// <summary>
    /// Static, so the poll interval is shared across instances and outlives any one of them;
    /// MinValue makes the first poll start at once.
    /// </summary>
    private static DateTime lastSycnServerTimeStamp = DateTime.MinValue;
    private static string CGSID = "ralnofen-cgs";

    // Remember time about Live Ops service halt.
    private DateTime scheduleRebootTimer = DateTime.MaxValue;

    private static string _urlPathPart = "live";

    /// <summary>
    /// Every special service starts enabled until a server reply lists it as closed.
    /// </summary>
    private LiveOpsManager()
    {
        handlerMap = new Dictionary<string, OnMoidificationEvent>();
        IsChatServerEnable = true;
        IsGuildServerEnable = true;
        IsLeaderboardEnable = true;
    }

    public static string liveOpsUrlConfig
    {
        get { return _urlPathPart; }
        set { _urlPathPart = value; }
    }

    public string BaseCGSID
    {
        get { return CGSID; }
    }

    public Zenmetor.LiveOps.LiveOpsVersionDesc NewOpsVersionDesc
    {
        set { newVersionDesc = value; }
    }

    public bool IsChatServerEnable { get; set; }
    public bool IsGuildServerEnable { get; set; }
    public bool IsLeaderboardEnable { get; set; }
    public static string ActiveTownHomeName
    {
        get { return activeTownHomeName; }
        set { activeTownHomeName = value; }
    }

    public static LiveOpsManager instance
    {
        get
        {
            return _instance;
        }
    }

    public string NewLiveOpsVersionFolder
    {
        get
        {
            if (newVersionDesc == null)
            {
                return string.Empty;
            }
            // Drops everything from the last dot on: version 1.2.3 yields folder 1.2.
            return newVersionDesc.OpsVersion.Substring(0, newVersionDesc.OpsVersion.LastIndexOf('.'));
        }
    }

    public string NewLiveOpsVersion
    {
        get { return newVersionDesc == null ? string.Empty : newVersionDesc.OpsVersion; }
    }

    public string NewCGSID
    {
        get { return newVersionDesc == null ? string.Empty : newVersionDesc.CGSID; }
    }

    public string NewEffectModificationID
    {
        get { return newVersionDesc == null ? string.Empty : newVersionDesc.ModificationName; }
    }

    /// <summary>
    /// MinValue makes the elapsed time exceed the interval, so the next Update starts a check if
    /// updates are enabled and none is running.
    /// </summary>
    public void UpdateNow()
    {
        // To skip the timer.
        lastSycnServerTimeStamp = DateTime.MinValue;
    }

    void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("LiveOpsManager: Another LiveOpsManager has already been created previously. " + gameObject.name + " is goning to be destroyed.");
            // Only the component is destroyed, not its GameObject.
            Destroy(this);
            return;
        }
        _instance = this;

        // Overwrites the static default with the ID chosen by the download manager; every later
        // poll sends to this ID.
        CGSID = EW3DownloadManager.Instance.GetGluonCGSIDByABTesting();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static bool IsUpdatingLiveOpsData { get;set; }
    public static bool EnableUpdate { get; set; }
    public ArrayList AllModification
    {
        get
        {
            return curOpsDesc != null ? curOpsDesc.GetAllModifications() : null;
        }
    }

    void Start()
    {
        // Polling stays off until other code sets EnableUpdate; the reboot check in Update runs
        // either way.
        EnableUpdate = false;
    }

    void onAppQuitCallback(ID_BUTTON buttonID)
    {
        // The quit waits in scaled time, which the reboot check stopped.
        Time.timeScale = 1.0f;
        AndroidPluginsManager.Instance.AndroidQuit();
    }

    void Update()
    {
        // Check the Live Ops is reboot.
        if (scheduleRebootTimer <= DateTime.UtcNow)
        {
            // Resetting to MaxValue makes the quit prompt appear only once; a timeScale of 0
            // freezes scaled-time gameplay behind it.
            scheduleRebootTimer = DateTime.MaxValue;
            Time.timeScale = 0.0f;
            string title = Localization.instance.Get("IDS_APPLICATION_QUIT");
            UIMessageBoxManager.Instance.ShowMessageBox(title, null, MB_TYPE.MB_OK, onAppQuitCallback, true);
        }

        if (!EnableUpdate)
        {
            return;
        }

        // Starts a check only when at least 60 seconds have passed since the last one finished and
        // none is in flight. The flag is set before the coroutine starts, so later frames cannot
        // start a second check.
        if ((DateTime.UtcNow - LiveOpsManager.lastSycnServerTimeStamp).TotalSeconds >= LiveOpsManager.sycnServerTimeDur &&
            !IsUpdatingLiveOpsData)
        {
            IsUpdatingLiveOpsData = true;
            isLiveOpsUpdated = false;
            StartCoroutine(DoCheckLiveOpsVersion());
        }
    }

    public IEnumerator DoCheckLiveOpsVersion()
    {
        string buildTag = AppVersion.GetCurrentBuildString();


        string cgsPayload = "{" +
                             "\"messageType\": \"get_cgs_name\", " +
                             "\"binaryBuildTag\":\"" + AppVersion.GetCurrentBuildString() + "\"," +
                             "\"binaryTag\":\"" + AppVersion.GetCurrentVersionString() + "\"," +
                             "\"bundleTag\":\"" + EW3DownloadManager.Instance.CurrentAssetBundleTag + "\"" +
                             "}";

        zenmetor.Telbeto.CustomGameServerMessageMessage cgsMessageMessage = Utils.CustomGameServerMessage(cgsPayload, CGSID, null, false);
        // A null message means nothing was sent; failing here releases the update flag at once.
        if (cgsMessageMessage == null)
        {
            OnUpdateFailed();
            yield break;
        }
        // wait for connection
        while (!cgsMessageMessage.complete)
        {
            yield return null;
        }
        if (cgsMessageMessage.succeeded)
        {
            Hashtable ret = Zenmetor.Utils.EW3Json.jsonDecode(Utils.decodeUnicode(cgsMessageMessage.response.payload as String)) as Hashtable;
            newVersionDesc = new Zenmetor.LiveOps.LiveOpsVersionDesc(ret);
            // Only a non-negative remaining time schedules a reboot, and only once: an existing
            // schedule or a whitelisted client leaves the timer alone.
            int remainMaintainTime = (int)((double)ret["remain_maintain_time"]);
            if (!(EW3DownloadManager.Instance.InWhitelist) && scheduleRebootTimer == DateTime.MaxValue && remainMaintainTime >= 0)
            {
                SetLiveOpsRebootSchedule(remainMaintainTime);
            }
            CheckSpecialServiceState(ret);
            if (ret.ContainsKey("host"))
                GluonManager.Instance.CGSHost = ret["host"].ToString();
            if (ret.ContainsKey("pid"))
                GluonManager.Instance.CGSPID = ret["pid"].ToString();
            // Downloads when nothing has been applied yet or the version string differs; an equal
            // version only re-applies the modification the server names.
            if (curVersionDesc == null || curVersionDesc.OpsVersion != newVersionDesc.OpsVersion)
            {
                StartCoroutine(StartDownload());
            }
            else
            {
                //If Live ops version is the same as current live ops version, just apply the EffectMoidifaction
                OnNoUpdate();
            }


        }
        else
        {
            OnUpdateFailed();
        }
    }

    public IEnumerator StartDownload()
    {
        string targetURL = EW3DownloadManager.LiveOpsRootAddress + "/" + NewLiveOpsVersionFolder + "/" + NewLiveOpsVersion;
        // A random query value gives each request a distinct URL, so caches along the way do not
        // return an earlier copy.
        System.Random rnd = new System.Random();
        targetURL = targetURL + "?" + rnd.Next().ToString();
        WWW www = new WWW(targetURL);
        // Waits until the request finishes, fails or stalls; WWWSucceeded then judges the outcome.
        yield return StartCoroutine(WWWCoroutine(www));
        if (WWWSucceeded(www))
        {
            Hashtable rv = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(Utils.decodeUnicode(www.text));
            // Replaces the whole description with freshly built modification objects.
            curOpsDesc = new LiveOpsDesc(rv);
            OnUpdateSuccess();
        }
        else
        {
            OnUpdateFailed();
        }
        www.Dispose();
    }

    /// <summary>
    /// Ends on completion, on an error, or when progress has not risen for timeOutDur seconds; the
    /// request itself is left running. For example, progress stuck at 0.4 for more than five
    /// seconds ends the wait with isDone false, which WWWSucceeded treats as a failure.
    /// </summary>
    private IEnumerator WWWCoroutine(WWW www, double timeOutDur = 5.0)
    {
        DateTime lastStepTime = DateTime.UtcNow;
        float progress = www.progress;
        while(true)
        {
            if (www.isDone || !string.IsNullOrEmpty(www.error))
            {
                break;
            }
            if (www.progress > progress)
            {
                lastStepTime = DateTime.UtcNow;
                progress = www.progress;
            }
            else if ((DateTime.UtcNow - lastStepTime).TotalSeconds > timeOutDur)
            {
                break;
            }
            yield return null;
        }
    }

    private bool WWWSucceeded(WWW www)
    {
        bool ret = www.isDone && string.IsNullOrEmpty(www.error);
        if (ret)
        {
            try
            {
                // A status line such as HTTP/1.1 404 Not Found splits into HTTP/1.1, 404, Not and
                // Found, which gives code 404 and a failure; a first part without HTTP leaves the
                // result true.
                Dictionary<string, string> headers = www.responseHeaders;
                string status = headers["STATUS"];
                string[] statusParts = status.Split(new char[] { ' ' },
                                                    StringSplitOptions.RemoveEmptyEntries);
                if (statusParts[0].ToUpper().Contains("HTTP"))
                {
                    int status_code = (int)System.Convert.ChangeType(statusParts[1], typeof(int));
                    // 404, 403, etc.  Anything 400-600 is an error.
                    ret = status_code < 400;
                }
            }
            catch (System.Exception)
            {
                // catch the "STATUS" missing error for headers - assume the download succeeds
            }
        }
        return ret;
    }

    /// <summary>
    /// Combines handlers for each book with +=, so registering the same handler twice makes it run
    /// twice per event.
    /// </summary>
    public void AddSubscriber(OnMoidificationEvent handler, string targetBookName)
    {
        if (handlerMap.ContainsKey(targetBookName))
        {
            handlerMap[targetBookName] += handler;
        }
        else
        {
            handlerMap.Add(targetBookName, handler);
        }
    }

    /// <summary>
    /// The time is in UTC, matching the DateTime.UtcNow comparison in Update; calling again
    /// replaces the timer but queues another set of alerts.
    /// </summary>
    public void SetLiveOpsRebootSchedule(DateTime scheduleTimer)
    {
        scheduleRebootTimer = scheduleTimer;
        LiveOpsManagerViewer.Instance.AddLiveOpsRebootAlertText(scheduleTimer);
    }

    public void SetLiveOpsRebootSchedule(int duration)
    {
        // duration is in seconds from now.
        SetLiveOpsRebootSchedule(DateTime.UtcNow.AddSeconds(duration));
    }

    /// <summary>
    /// Returns null while a check is running. Otherwise concatenates the book's contents from every
    /// enabled modification that has it, in the list's priority order, highest first. Expects a
    /// description to have been downloaded already.
    /// </summary>
    public ArrayList GetLiveOpsData(string bookName)
    {
        if (IsUpdatingLiveOpsData)
            return null;

        ArrayList modifications = curOpsDesc.GetAllModifications();
        ArrayList combinedBookData = new ArrayList();
        foreach (LiveOpsModificationDesc modification in modifications)
        {
            if (modification.GetDataContentMap().ContainsKey(bookName) && modification.CurModificationState == ModificationState.MS_ENABLE)
            {
                LiveOpsDataDesc dataDesc = (LiveOpsDataDesc)modification.GetDataContentMap()[bookName];
                combinedBookData.AddRange(dataDesc.dataContents);
            }
        }

        return combinedBookData;
    }

    public void ApplyEffectModification()
    {
        // Adopted before the checks below, so the next poll compares against this version even
        // when no modification changes.
        curVersionDesc = newVersionDesc;
        GameManager.Instance.GLUON_CGSID = NewCGSID;

        // Both early exits stamp the time and clear the flag, as the main path does, so polling
        // resumes after the normal interval; newVersionDesc is kept in these cases.
        if (!isLiveOpsUpdated && curOpsDesc.GetModifications(NewEffectModificationID) != null && curOpsDesc.GetModifications(NewEffectModificationID).CurModificationState == ModificationState.MS_ENABLE)
        {
            //If Live Ops effect modification is already enbale, Just don't apply it to ensure data update in time
            IsUpdatingLiveOpsData = false;
            lastSycnServerTimeStamp = DateTime.UtcNow;
            return;
        }

        // A modification name the description lacks changes no states and notifies no one.
        if (curOpsDesc.GetModifications(NewEffectModificationID) == null)
        {
            IsUpdatingLiveOpsData = false;
            lastSycnServerTimeStamp = DateTime.UtcNow;
            return;
        }

        // Cleared before any handler runs, so a handler that calls GetLiveOpsData gets data rather
        // than null.
        IsUpdatingLiveOpsData = false;
        lastSycnServerTimeStamp = DateTime.UtcNow;
        if (lastEnableBookNames != null && lastEnableBookNames.Count != 0)
        {
            // Every book of the previous modification is told MS_DISABLE first, including books
            // the new modification enables again right after.
            foreach (string curBookName in lastEnableBookNames)
            {
                if (handlerMap.ContainsKey(curBookName))
                {
                    handlerMap[curBookName].Invoke(ModificationState.MS_DISABLE, curBookName);
                }
            }
            lastEnableBookNames = null;
        }

        // apply new moidfication
        lastEnableBookNames = new ArrayList();
        foreach (LiveOpsModificationDesc opsDesc in curOpsDesc.GetAllModifications())
        {
            // Only the named modification is enabled and every other one is marked disabled; the
            // enabled one's state is set before its handlers run.
            if (opsDesc.ModificationName == NewEffectModificationID)
            {
                opsDesc.CurModificationState = ModificationState.MS_ENABLE;
                foreach (string bookName in opsDesc.BookNames)
                {
                    if (handlerMap.ContainsKey(bookName))
                    {
                        if (handlerMap[bookName] != null)
                        {
                            handlerMap[bookName].Invoke(ModificationState.MS_ENABLE, bookName);
                        }
                    }
                    // Books are recorded even without a subscriber, so a later switch still
                    // reports them disabled to anyone registered by then.
                    lastEnableBookNames.Add(bookName);
                }
            }
            else
            {
                opsDesc.CurModificationState = ModificationState.MS_DISABLE;
            }
        }
        // Cleared so the New properties return empty strings until the next server reply.
        newVersionDesc = null;
    }

    public bool GetAnyEffectModification(string bookName)
    {
        return false;
    }

    void OnUpdateSuccess()
    {
        // Marks the cycle as a fresh download, so ApplyEffectModification notifies subscribers
        // even when the same modification name stays enabled.
        isLiveOpsUpdated = true;
        ApplyEffectModification();
    }

    void OnNoUpdate()
    {
        ApplyEffectModification();
    }

    /// <summary>
    /// Ends a failed cycle; stamping the time makes the next attempt wait the full interval instead
    /// of retrying every frame.
    /// </summary>
    void OnUpdateFailed()
    {
        IsUpdatingLiveOpsData = false;
        lastSycnServerTimeStamp = DateTime.UtcNow;
    }

    /// <summary>
    /// Each service is enabled exactly when its name is absent from closed_service, so a service
    /// dropped from that list turns back on at the next reply; the key must be present.
    /// </summary>
    void CheckSpecialServiceState(Hashtable info)
    {
        ArrayList colseSpecialServiceList = info["closed_service"] as ArrayList;
        IsGuildServerEnable = !colseSpecialServiceList.Contains("guild");
        IsLeaderboardEnable = !colseSpecialServiceList.Contains("leaderboard");
        IsChatServerEnable = !colseSpecialServiceList.Contains("chat");
    }

    /// <summary>
    /// Shop and QuestDB each get two subscribers. These must be registered before
    /// ApplyEffectModification runs for them to hear the first switch, and calling this twice
    /// doubles every handler.
    /// </summary>
    public void CollectAllModificationEvent()
    {
        AddSubscriber(StoreDataManager.Instance.OnMoidificationEvent, "Shop");
        AddSubscriber(DataManager.Instance.OnSkillUpgradeDataListMoidificationEvent, "Skill");
        AddSubscriber(DataManager.Instance.OnAcDataListMoidificationEvent, "AcDataList");
        AddSubscriber(DataManager.Instance.OnGochaDataListMoidificationEvent, "Gacha");
        AddSubscriber(DataManager.Instance.OnEquipmentUpgradeDataListMoidificationEvent, "EquipmentUpgrade");
        AddSubscriber(DailyBonusManager.instance.OnDailyBonusListMoidificationEvent, "QuestDB");
        AddSubscriber(QuestManager.instance.OnQuestDataListMoidificationEvent, "QuestDB");
        AddSubscriber(DataManager.Instance.OnItemDataMoidificationEvent, "Prop");
        AddSubscriber(DataManager.Instance.OnLanguageDataMoidificationEvent, "Language");
        AddSubscriber(DataManager.Instance.OnGiftDataListMoidificationEvent, "Shop");
        AddSubscriber(DataManager.Instance.OnGlobalDataListMoidificationEvent, "GlobalConfig");
        AddSubscriber(DataManager.Instance.OnPlayerLevelDataListMoidificationEvent, "PlayerLevelConfig");
        AddSubscriber(LevelManager.Singleton.OnLevelConfigMoidificationEvent, "LevelConfig");
    }
}
