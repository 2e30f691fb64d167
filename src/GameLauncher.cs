/*
 * Root of the Boot scene; drives the start of the game. It brings up the download manager and
 * waits for the A/B test, fetches the server post (acting on maintenance, force update and a failed
 * check), brings the content bundles up to date, then makes the game's manager set and, last,
 * GluonManager, whose start logs in and loads the character select scene.
 * The manager set is what the managers prefab holds: its objects and their components by name,
 * children of this object so that they live as long as it does; the managers that keep themselves
 * across scenes get objects of their own.
 */
using System.Collections;
using UnityEngine;

public class GameLauncher : MonoBehaviour, IRestartable
{
    public static GameLauncher instance = null;

    public string _bundleConfigPath = "Assets/GlobalManagers/Data/BundlesConfig.asset";

    // Needed before the server post: its analytics and its message boxes.
    static readonly string[][] k_earlyObjects = new string[][]
    {
        new string[] { "AnalyticManager" },
        new string[] { "UIMessageBoxManager" },
    };

    // The manager set, one object a line, components in the order they are added.
    static readonly string[][] k_managerObjects = new string[][]
    {
        new string[] { "GameSettings" },
        new string[] { "DataManager" },
        new string[] { "PlayerInfoManager" },
        new string[] { "GameManager" },
        new string[] { "ConnectManager" },
        new string[] { "GluonCGSManager" },
        new string[] { "LevelManager" },
        new string[] { "GameCenter", "PluginManager" },
        new string[] { "IAPManager" },
        new string[] { "GuildManager" },
        new string[] { "LiveOpsManager" },
        new string[] { "EnergyManager" },
        new string[] { "TowerManager" },
        new string[] { "PushManager" },
        new string[] { "LiveOpsManagerViewer" },
        new string[] { "ChatManager" },
        new string[] { "DailyBonusManager" },
        new string[] { "QuestManager" },
        new string[] { "StoreDataManager" },
        new string[] { "TutorialManager" },
        new string[] { "TutorialTownManager" },
        new string[] { "LoadingManager" },
        new string[] { "EW3DownloadManagerView" },
        new string[] { "SoundManager" },
        new string[] { "UIManager" },
        new string[] { "UIRewardHint" },
        new string[] { "CharacterAssembler" },
        new string[] { "EquipmentAssembler" },
        new string[] { "FpsCounter" },
    };

    private enum ServerCheck
    {
        Waiting,
        Available,
        Stopped,
        Failed,
    }

    private ServerCheck _serverCheck;
    private bool _downloadFailed;

    void Awake()
    {
        instance = this;
        RestartManager.Instance.RegisterRestartable(this);
        DestroyOnRestart.EnsurePresenceOn(gameObject);
        DontDestroyOnLoad(gameObject);
    }

    public void Restart()
    {
        instance = null;
    }

    void Start()
    {
        StartCoroutine(Launch());
    }

    private IEnumerator Launch()
    {
        if (AppLoading.Instance == null)
        {
            new GameObject("AppLoading").AddComponent<AppLoading>();
        }
        if (FindObjectOfType(typeof(Localization)) == null)
        {
            new GameObject("Localization").AddComponent<Localization>();
        }

        EW3DownloadManager downloadManager = EW3DownloadManager.Instance;
        if (downloadManager == null)
        {
            downloadManager = new GameObject("EW3DownloadManager").AddComponent<EW3DownloadManager>();
        }
        downloadManager.Init();
        downloadManager.OnServerAvailable = OnServerAvailable;
        downloadManager.OnServerMaintaining = OnServerMaintaining;
        downloadManager.OnForceUpdate = OnForceUpdate;
        downloadManager.OnServerCheckFailed = OnServerCheckFailed;
        downloadManager.OnDownloadFailed = OnDownloadFailed;

        // The A/B test names the CGS that GameManager and LiveOpsManager talk to.
        yield return StartCoroutine(downloadManager.DoABTesting());

        foreach (string[] components in k_earlyObjects)
        {
            MakeObject(components, null);
        }
        MakeMessageBoxCamera();

        do
        {
            _serverCheck = ServerCheck.Waiting;
            downloadManager.CheckServerPost();
            while (_serverCheck == ServerCheck.Waiting)
            {
                yield return null;
            }
            if (_serverCheck == ServerCheck.Stopped)
            {
                yield break;
            }
        } while (_serverCheck == ServerCheck.Failed);

        // The content bundles: the dynamic content info first, then every index the game needs.
        do
        {
            _serverCheck = ServerCheck.Waiting;
            _downloadFailed = false;
            downloadManager.CheckDynamicContentInfo();
            downloadManager.UpdateAllIndexDownloaded();
            while (_serverCheck == ServerCheck.Waiting && downloadManager.DownloadingListCount > 0)
            {
                if (_downloadFailed)
                {
                    _downloadFailed = false;
                    yield return StartCoroutine(AskRetry());
                    downloadManager.RestartAllDownloads();
                }
                yield return null;
            }
        } while (_serverCheck == ServerCheck.Failed);

        foreach (string[] components in k_managerObjects)
        {
            MakeObject(components, transform);
        }
        LiveOpsManager.instance.CollectAllModificationEvent();

        // Last: its Start logs in and loads the character select scene.
        if (GluonManager.Instance == null)
        {
            new GameObject("GluonManager").AddComponent<GluonManager>();
        }
    }

    /// <summary>
    /// One object of the set with its components; a manager whose class is not in the build is
    /// left out.
    /// </summary>
    private void MakeObject(string[] components, Transform parent)
    {
        System.Type mainType = System.Type.GetType(components[components.Length - 1]);
        if (mainType != null && FindObjectOfType(mainType) != null)
        {
            return;
        }
        GameObject go = new GameObject(components[components.Length - 1]);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        foreach (string component in components)
        {
            System.Type type = System.Type.GetType(component);
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogWarning("GameLauncher: no component " + component + " in this build");
                continue;
            }
            go.AddComponent(type);
        }
    }

    private void MakeMessageBoxCamera()
    {
        if (MessageBoxCamera.Instance != null)
        {
            return;
        }
        GameObject cameraObject = new GameObject("MessageBoxCamera");
        cameraObject.transform.parent = UIMessageBoxManager.Instance.transform;
        cameraObject.AddComponent<MessageBoxCamera>();
        // The tower energy box is a prefab (the box shown is a copy); it holds its handler (nothing asks the box for it,
        // so no placeholder adds it) and the refill-item handler beside it (its close goes through TowerBuyEnergyText).
        GameObject towerBuyEnergy = (GameObject)Resources.Load("Messagebox(TowerBuyEnergy)", typeof(GameObject));
        towerBuyEnergy.AddComponent<TowerBuyEnergyText>();
        towerBuyEnergy.AddComponent<EnergyRefillHandler>();
        UIMessageBoxManager boxes = UIMessageBoxManager.Instance;
        boxes._MB_TowerBuyEnergy = towerBuyEnergy;
        // So is the alert text: its scale tween, then its alpha tween (which LIveOpsManagerHandler starts), report to that
        // handler on the text, whose end has LiveOpsManagerViewer remove the copy.
        GameObject alertText = (GameObject)Resources.Load("Label(AlertText)", typeof(GameObject));
        alertText.AddComponent<LIveOpsManagerHandler>();
        TweenScale alertScale = alertText.AddComponent<TweenScale>();
        alertScale.eventReceiver = alertText;
        alertScale.callWhenFinished = "OnAlertTextScaleFinished";
        TweenAlpha alertAlpha = alertText.AddComponent<TweenAlpha>();
        alertAlpha.to = 0f;
        alertAlpha.duration = 2f;
        alertAlpha.eventReceiver = alertText;
        alertAlpha.callWhenFinished = "OnAlertTextAlphaFinished";
        alertAlpha.enabled = false;
        boxes._MB_AlertText = alertText;
        // The box prefabs' names, which the back key reads (AndroidBackKeyManager.HandleBackKeyBox).
        boxes._MB_OK.name = "MessageBox(OK)";
        boxes._MB_YESNO.name = "Messagebox(YesNo)";
        boxes._MB_OKCANCEL.name = "Messagebox(OKCancel)";
        boxes._MB_INPUT.name = "Messagebox(Input)";
        boxes._MB_BuyEnergy.name = "Messagebox(BuyEnergy)";
        boxes._MB_RuneTutorial.name = "Messagebox(RuneTutorial)";
        // The rune tutorial box's prefab holds its handler, which its OK and the back key reach.
        boxes._MB_RuneTutorial.AddComponent<UIRuneTutorial>();
        boxes._MB_Shortcut_IAP.name = "Panel(ShortcutIAP)";
        boxes._MB_EventList.name = "Panel(event list)";
    }

    #region Server post

    private void OnServerAvailable()
    {
        _serverCheck = ServerCheck.Available;
    }

    private void OnServerMaintaining(string url)
    {
        _serverCheck = ServerCheck.Stopped;
        ShowLeaveBox("IDS_SERVER_MAINTENANCE", url);
    }

    private void OnForceUpdate(string url)
    {
        _serverCheck = ServerCheck.Stopped;
        ShowLeaveBox("IDS_FORCE_UPDATE", url);
    }

    private void OnServerCheckFailed()
    {
        StartCoroutine(RetryServerCheck());
    }

    private IEnumerator RetryServerCheck()
    {
        yield return StartCoroutine(AskRetry());
        _serverCheck = ServerCheck.Failed;
    }

    private void OnDownloadFailed(EW3DownloadManager.EW3IndexDownloadInfo indexInfo)
    {
        _downloadFailed = true;
    }

    /// <summary>
    /// The game cannot go on: the box's OK opens the page the server post names and quits.
    /// </summary>
    private void ShowLeaveBox(string textKey, string url)
    {
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get(textKey), string.Empty, MB_TYPE.MB_OK,
            delegate(ID_BUTTON buttonID)
            {
                Application.OpenURL(url);
                Application.Quit();
            });
    }

    private IEnumerator AskRetry()
    {
        bool answered = false;
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_RETRY"), string.Empty, MB_TYPE.MB_OK,
            delegate(ID_BUTTON buttonID) { answered = true; });
        while (!answered)
        {
            yield return null;
        }
    }

    #endregion
}
