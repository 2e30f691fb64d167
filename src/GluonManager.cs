/*
 * Keeps one game-wide connection to the Gluon backend and drives login, account loading and saving
 * through it. Awake makes the first instance the static Instance. Start initializes Gluon for the
 * build's store, may wait for a platform sign-in, and then calls LoginGluon, which blocks
 * overlapping attempts and arms a timeout. A successful login runs DosometingAfterLogin: it
 * creates the mailbox and friend managers, sends a version/block check to the custom game server,
 * and then downloads account attributes or has the server create a default profile. Reads and
 * writes are registered with ConnectManager as *Op methods, and each Op's response callback
 * reports back through SendACK on that same Op. LateUpdate pumps Gluon every frame, and a
 * disconnect starts a new login.
 */
global using TelbetoManager = GluonManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using UnityEngine;

using Zenmetor;
using zenmetor.Telbeto;

public class GluonManager : MonoBehaviour, IRestartable
{
    public const int MAX_NAME_LENGTH = 30;
    /// <summary>
    /// When set, SaveMyAttributes calls the save delegate at once, and CalibrateTimeByServerTime
    /// returns without touching the clock pair.
    /// </summary>
    public bool _offlinePlay;

    /// <summary>
    /// Set from OnLogin's result and cleared by OnDisconnected. LoginGluon, RetryAuthentication,
    /// CheckLogin and Initialize all branch on it.
    /// </summary>
    private bool _gluonConnected;
    public bool gluonConnected { get { return _gluonConnected; } }

    /// <summary>
    /// True from the moment LoginGluon sends a request until OnLogin answers or the timeout gives
    /// up. While it is true, further LoginGluon calls return without sending.
    /// </summary>
    private bool _gluonConnecting;
    public bool gluonConnecting { get { return _gluonConnecting; } }

    public UIZenmetorOnLoginHandler _uiZenmetorOnHandler;

    string _accountName = null;
    string _password = null;

    /// <summary>
    /// Holds either the last downloaded attribute list or the list last handed to SaveMyAttributes.
    /// SaveAttributesOp sends whichever of the two is here at send time.
    /// </summary>
    public List<PlayerAttribute> _PlayerAttributes = null;

    bool _saving = false;
    /// <summary>
    /// Set only when an account download returns at least one attribute. Initialize resets it, and
    /// DownloadAccountAttributes does nothing while it is true.
    /// </summary>
    bool _attributesLoaded = false;

    public string _townRoomName = "town";

    /// <summary>
    /// Starts as NotAvailable. Initialize sets NotSelected when offline at the launch step, and a
    /// successful account download casts LastUsedRole into it.
    /// </summary>
    private EnumRole _selectedRole = EnumRole.NotAvailable;

    public EnumRole SelectedRole
    {
        get { return _selectedRole; }
        set { _selectedRole = value; }
    }

    Mailbox _maibox = null;
    FriendManager _friends = null;

    /// <summary>
    /// Set to LOGINING whenever a login sequence starts, and moved to LOGIN_OK or
    /// LOGIN_RECONNECTING by OnAuthenticated.
    /// </summary>
    public LOGIN_STEP _LoginStep = LOGIN_STEP.LOGINING;
    /// <summary>
    /// Makes the version check in DosometingAfterLogin run only after the first successful login of
    /// this instance, so later logins skip it unless _clearSaveData is set.
    /// </summary>
    bool _alreadyLogged = false;

    /// <summary>
    /// The getter ignores any stored value and re-reads Gluon's player id on every access,
    /// returning "NoName" when that id is null or empty. A value assigned through the setter is
    /// therefore replaced on the next read.
    /// </summary>
    public string AccountName
    {
        get
        {
            if (!String.IsNullOrEmpty(Gluon.Instance.playerInfo.playerId))
            {
                _accountName = Gluon.Instance.playerInfo.playerId;
            }
            else
            {
                _accountName = "NoName";
            }

            return _accountName;
        }
        set
        {
            _accountName = value;
        }
    }

    public string Password
    {
        // Reads and writes go straight to Gluon's password; the _password field is not involved.
        get { return Gluon.Instance.password; }
        set { Gluon.Instance.password = value; }
    }

    private string _CGSBuildTag = "UNKNOWN";
    public string CGSBuildTag { get { return _CGSBuildTag; } }

    private string _configVersion = "UNKNOWN";
    public string configVersion { get { return _configVersion; } }

    public string DatabaseID
    {
        // Always returns an empty string.
        get { return string.Empty; }
    }

    public string CGSHost = "<unknown>";
    public string CGSPID = "<unknown>";

    /// <summary>
    /// Chooses the follow-up in OnAuthenticated and goes back to NONE after each successful
    /// authentication.
    /// </summary>
    GLUON_STATUS_FLAGS _authenticateReason = GLUON_STATUS_FLAGS.NONE;

    /// <summary>
    /// Stays true until the first successful OnLogin. AuthenticateTimeOut uses it to choose between
    /// showing an alert and retrying silently.
    /// </summary>
    private bool _isFirstLogin = true;

    /// <summary>
    /// A single callback, replaced rather than combined by SetSaveAttributesDelegate. It runs after
    /// a successful attribute save, after a role change, or immediately in offline play.
    /// </summary>
    private saveOKDelegate _saveOKDelegate = null;


    /// <summary>
    /// Captured together with _lastServerTime by CalibrateTimeByServerTime; serverTime extrapolates
    /// from the pair.
    /// </summary>
    float _lastTimeSinceStartUp = 0f;
    DateTime _lastServerTime = DateTime.MinValue;

    public delegate void OnGetServerTime();

    public delegate void saveOKDelegate();

    private List<string> _emailLoginConflictAttributes = new List<string>();

    public bool attributesLoaded { get { return _attributesLoaded; } }
    public Mailbox Mailbox { get { return _maibox; } }
    public FriendManager Friends { get { return _friends; } }

    /// <summary>
    /// Start passes this number and CurEndPoint to InitGluon, so changes only matter before a
    /// component's Start runs.
    /// </summary>
    public static int currentEnvironmentNumber = 1;
    static Endpoint _endPoint = Endpoint.STAGE1;

    /// <summary>
    /// When set, the post-login flow wipes PlayerPrefs and deletes the server-side attributes
    /// instead of running the version check. A successful delete quits the app.
    /// </summary>
    public static bool _clearSaveData = false;

    public static Endpoint CurEndPoint
    {
        get { return _endPoint; }
        set { _endPoint = value; }
    }

    /// <summary>
    /// If non-empty when Start runs, Gluon is pointed at this load balancer before initialization.
    /// </summary>
    public static string loadBalancerUrl
    {
        get;
        set;
    }

    public string DeviceToken
    {
        get
        {
            return _deviceToken;
        }
    }

    private string _deviceToken = "undefined";

    /// <summary>
    /// Its constructor names the logger after this class.
    /// </summary>
    class Logger : LoggerSingleton<Logger>
    {
        public Logger()
        {
            Logger.SetLoggerName("GluonManager");
        }
    }

    private static string _gameIDOverride = null;
    public static string GameID
    {
        // Returns the override when it is non-empty, otherwise the default id. Start chooses its
        // own id per build and does not read this property.
        get { return string.IsNullOrEmpty(_gameIDOverride) ? "com.zenmetor.ralnofen-ios": _gameIDOverride; }
        set { _gameIDOverride = value; }
    }

    private static GluonManager _instance = null;
    /// <summary>
    /// Marks an instance that lost the singleton race in Awake, so OnDestroy leaves Gluon alone.
    /// </summary>
    private bool _isDuplicate = false;
    /// <summary>
    /// Null before the first Awake and after Restart or OnDestroy clears it, which is why the
    /// static callbacks check it.
    /// </summary>
    public static GluonManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Holds the Unix epoch.
    /// </summary>
    public static DateTime k_epoch_time = new DateTime(1970, 1, 1);

    /// <summary>
    /// The first instance claims the static slot, registers for restarts and survives scene loads.
    /// A later instance destroys only this component, not its GameObject, and returns before any
    /// registration.
    /// </summary>
    void Awake()
    {
        if (_instance != null)
        {
            _isDuplicate = true;
            Destroy(this);
            return;
        }

        _instance = this;

        RestartManager.Instance.RegisterRestartable(this);
        DestroyOnRestart.EnsurePresenceOn(gameObject);

        _gluonConnected = false;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Clearing the slot lets the Awake of the next instance after a restart become the singleton.
    /// </summary>
    public void Restart()
    {
        _instance = null;
    }

    /// <summary>
    /// Removing with a new delegate for the same method detaches the earlier subscription, and does
    /// nothing if Start never subscribed. The single Think after Disconnect lets Gluon process the
    /// disconnect before the component goes away.
    /// </summary>
    void OnDestroy()
    {
        Zenmetor.Plugins.ASocial.PlayGameServices.onConnectedToPGSHandler -= new System.EventHandler<System.EventArgs>( onConnectedToPGS );
        Zenmetor.Plugins.ASocial.PlayGameServices.onConnectionToPGSFailed -= new System.EventHandler<System.EventArgs>( onConnectionToPGSFailed );

        // A duplicate never owned the shared connection, so it leaves it alone.
        if (_isDuplicate)
        {
            return;
        }

        Gluon.Instance.Disconnect();
        Gluon.Instance.Think();

        // Restart may already have handed the slot to another instance, so it is cleared only if
        // it still points here.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void DeleteAllAttributesCallback(DeleteAllAttributesMessage deleteAllAttributesMessage)
    {
    }

    void Start()
    {
        // Encryption is switched off before InitGluon runs.
        GluonClient.Instance.allowEncryption = false;

        if (!string.IsNullOrEmpty(loadBalancerUrl)) Gluon.Instance.TestSetLoadBalancerUrl(loadBalancerUrl);

        // Builds flagged for either of the first two stores share one game id; every other build
        // uses the third. Store type follows the same three-way choice.
        string game_id = AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore() ? "com.zenmetor.ralnofen-and" : "com.zenmetor.ralnofen-amz";

        string storeType = AJavaTools.Properties.IsBuildGoogle() ? "GOOGLE_PLAY" : AJavaTools.Properties.IsBuildTStore() ? "TSTORE" : "AMAZON_APP_STORE_FOR_ANDROID";

        // The environment number goes to Gluon as it is, so it must name one of the endpoint's
        // environments.
        Gluon.Instance.InitGluon(game_id, ZenmetorOnFacebookWrapper.instance, OnLogMessage, OnDisconnected, OnException, CurEndPoint, currentEnvironmentNumber, storeType, true, true);
        // Removing before adding keeps this instance's notification callback from being registered
        // twice.
        Gluon.Instance.RemoveCustomGameServerCallback(OnCustomGameServerNotification);
        Gluon.Instance.AddCustomGameServerCallback(OnCustomGameServerNotification);

        // Clears the client's type assemblies and then registers string as a custom game server
        // type.
        GluonClient.Instance.typeAssemblies.Clear();
        Gluon.Instance.RegisterCGSType(typeof(string));

        // On these two store builds with Play services available, login is deferred to
        // GoogleSignIn. Amazon builds defer to AmazonSignIn, and every other case logs in right
        // here. All three paths end with the same login, scene-load and localization-reset
        // sequence.
        if ( AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore() )
        {
            if ( Zenmetor.Plugins.ASocial.PlayGameServices.IsPlayServicesSupportedOnDevice() )
            {
                Zenmetor.Plugins.ASocial.PlayGameServices.onConnectedToPGSHandler += new System.EventHandler<System.EventArgs>( onConnectedToPGS );
                Zenmetor.Plugins.ASocial.PlayGameServices.onConnectionToPGSFailed += new System.EventHandler<System.EventArgs>( onConnectionToPGSFailed );

                StartCoroutine( GoogleSignIn() );
                return;
            }
        }

        if ( AJavaTools.Properties.IsBuildAmazon() )
        {
            StartCoroutine( AmazonSignIn() );
            return;
        }

        LoginGluon();
        _LoginStep = LOGIN_STEP.LOGINING;
        // The scene load starts while the login is still in flight; nothing here waits for
        // OnLogin.
        Application.LoadLevelAsync("enterPointScene");
        Localization.instance.Mode = Localization.EnumResourcePath.language_bundle;
        Localization.instance.Reset();
    }

    /// <summary>
    /// Set by the sign-in failure event so that GoogleSignIn's wait loop can end without a sign-in.
    /// </summary>
    private bool pgsSigninFailed = false;
    /// <summary>
    /// Counts the login requests actually sent, so each AuthenticateTimeOut can tell whether it
    /// still belongs to the latest attempt.
    /// </summary>
    private int _loginAttempt = 0;

    #region initialization

    /// <summary>
    /// Returns without doing anything while connected or while a request is pending. For example,
    /// two calls in the same frame send one request and raise _loginAttempt by one.
    /// </summary>
    public void LoginGluon()
    {
        if (_gluonConnected)
        {
            return;
        }

        if (_gluonConnecting)
        {
            return;
        }

        _gluonConnecting = true;
        _loginAttempt++;
        Gluon.Instance.Login(OnLogin);

        StartCoroutine(AuthenticateTimeOut());
    }

    /// <summary>
    /// Safety net for a login that never answers: it fires a few seconds after the request timeout.
    /// It is started on every login attempt, even successful ones; only the latest attempt's one
    /// acts. It clears the connecting flag and, on the first login, asks the user through a native
    /// alert. On later logins it retries silently.
    /// </summary>
    IEnumerator AuthenticateTimeOut()
    {
        // Example: attempt 1 fails, and attempt 2 starts before attempt 1's timeout fires. Attempt
        // 1's coroutine then sees 1 != 2 and exits. After a successful login, the latest timeout
        // still runs to the end, but with _isFirstLogin false it calls RetryAuthentication, which
        // does nothing while connected.
        int attempt = _loginAttempt;
        // In case Gluon doesn't response, Allow timeout for this authentication
        yield return new WaitForSeconds(EW_CONST.GLUON_REQUEST_TIMEOUT + 3.0f);

        // A newer login attempt has its own timeout.
        if (attempt != _loginAttempt)
        {
            yield break;
        }

        _gluonConnecting = false;

        if (_isFirstLogin == true)
        {
            // The alert reports back by calling RetryAuthentication on this GameObject by name, so
            // the object name must stay reachable.
            AJavaTools.UI.ShowAlert(gameObject.name, "RetryAuthentication", Localization.Localize("IDS_NATIVE_SERVER_AUTH_FAIL_TITLE"), Localization.Localize("IDS_NATIVE_SERVER_AUTH_FAIL_BODY"), Localization.Localize("IDS_NATIVE_SERVER_AUTH_FAIL_BUTTON_RETRY"), string.Empty, string.Empty);
        }
        else
        {
            RetryAuthentication(null);
        }
    }

    //RetryAuthentication calls on UI button pressed in AlertMessageBox
    void RetryAuthentication(string index)
    {
        // The alert's index argument is ignored; it only retries if still disconnected.
        if (!_gluonConnected)
        {
            LoginGluon();
        }
    }

    /// <summary>
    /// A failed login only clears the flags. Retrying is left to the pending AuthenticateTimeOut.
    /// </summary>
    private void OnLogin(bool success)
    {
        _gluonConnected = success;
        _gluonConnecting = false;

        if (success)
        {
            _isFirstLogin = false;

            // When Gluon connection is availiable, process other connection and intialization which depends on gluon.
            StartCoroutine(DosometingAfterLogin());

            ChatManager.Instance.ReconnectChatRoom();
        }
    }

    /// <summary>
    /// Static because it is handed to InitGluon, so it reaches this component through Instance.
    /// </summary>
    private static void OnDisconnected(DisconnectReason reason, string description)
    {
        // don't crash if the disconnect happens after this component is destroyed
        if (Instance == null)
        {
            return;
        }

        Instance._gluonConnected = false;

        // Equals(null) catches a GameObject that Unity has destroyed but that is still referenced.
        // No relogin happens during a restart or while the object is inactive.
        if (!RestartManager.Instance.IsRestarting &&
            Instance.gameObject != null &&
            !Instance.gameObject.Equals(null) &&
            Instance.gameObject.activeInHierarchy)
        {
            Instance.LoginGluon();
        }
    }

    private static void OnLogMessage(string messageText, LogLevel logLevel, int systemId)
    {
        string providedDetails = "Log Message: " + messageText + "\n" +
                               "Level: " + logLevel + "\n" +
                               "System Id: " + systemId;
        switch (logLevel)
        {
            case LogLevel.LOG_LEVEL_ERROR:
                break;
            case LogLevel.LOG_LEVEL_WARN:
                break;
            case LogLevel.LOG_LEVEL_INFO:
                break;
            default:
                break;
        }
    }

    private static void OnException(Exception ex, List<StackFrame> stackFrames)
    {
        string stackTrace = String.Empty;

        // Iterate over the frames extracting the information you need
        foreach (StackFrame stackFrame in stackFrames)
        {
            stackTrace += string.Format("Method: {0} in {1}\r\n", stackFrame.GetMethod(), stackFrame.GetFileName());
        }
    }

    #endregion

    void LateUpdate()
    {
        // Gluon is pumped once per frame here; OnDestroy also pumps it once after disconnecting.
        Gluon.Instance.Think();
    }

    /// <summary>
    /// Only a resume does anything. It pumps Gluon, waits half a second, logs in again if
    /// disconnected, and then, one frame later, asks LiveOpsManager to update.
    /// </summary>
    IEnumerator OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            Gluon.Instance.Think();
            yield return new WaitForSeconds(0.5f);
            if (!_gluonConnected)
            {
                CheckLogin();
            }
            yield return null;
            LiveOpsManager.instance.UpdateNow();
        }
    }

    #region authentication

    /// <summary>
    /// On failure the step moves to LOGIN_RECONNECTING and _authenticateReason is left as it was,
    /// so the next success still acts on it.
    /// </summary>
    public void OnAuthenticated(bool success)
    {
        if (success)
        {
            switch (_authenticateReason)
            {
                case GLUON_STATUS_FLAGS.LOGIN:
                    _LoginStep = LOGIN_STEP.LOGIN_OK;
                    StartCoroutine(DosometingAfterLogin());
                    break;

                case GLUON_STATUS_FLAGS.AUTO_RECONNECT:
                    ChatManager.Instance.ReconnectChatRoom();

                    break;

                case GLUON_STATUS_FLAGS.NONE:
                    break;
            }

            _authenticateReason = GLUON_STATUS_FLAGS.NONE;
        }
        else
        {
            _LoginStep = LOGIN_STEP.LOGIN_RECONNECTING;
        }
    }

    #region connect login
    /// <summary>
    /// Starts a login only when disconnected; LoginGluon's own guards still apply.
    /// </summary>
    public void CheckLogin()
    {
        if (!_gluonConnected)
        {
            LoginGluon();
        }
    }
    #endregion

    #endregion

    /*
     * DosometingAfterLogin will be called when Gluon connected.
     */
    IEnumerator DosometingAfterLogin()
    {
        // Initialize must run before the save check so that the mailbox and friend objects exist
        // and _attributesLoaded is reset.
        yield return new WaitForSeconds(0.1f);

        Instance.Initialize();

        yield return new WaitForSeconds(0.1f);

        if (_clearSaveData)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();

            Instance.DeleteMyAttributes();
        }
        else if (!_alreadyLogged)
        {
            _alreadyLogged = true;
            CheckSave();
        }

        // Waits one frame at a time for push registration, logging on each frame until it is
        // ready.
        while (!AndroidPluginsManager.Instance.IsRegisteredWithGcm)
        {
            UnityEngine.Debug.Log("custom notification not initialized");
            yield return null;
        }

        string token = AndroidPluginsManager.Instance.RegistrationToken;
        
        // The push token goes to Gluon only on non-Amazon builds and only when it is non-empty;
        // the registration result is ignored.
        if(!AJavaTools.Properties.IsBuildAmazon() && !string.IsNullOrEmpty(token))
        {
            Gluon.Instance.RegisterPushNotification(
                pushNotificationToken: token,
                tags: null,
                onRegisterPushNotification: message => {},
                timeoutInSeconds: 10);
        }
    }

    /**
     *  Get mails and friend list.
     */
    public void Initialize()
    {

        // Runs after every successful login, so a reconnect also recreates Mailbox and
        // FriendManager and clears the loaded flag.
        _attributesLoaded = false;

        if (_gluonConnected)
        {
            _maibox = new Mailbox();

            _friends = new FriendManager();

            // Inbox status is requested only when the current level is "town".
            if (LevelManager.Singleton.CurrentLevel == "town")
            {
                _maibox.RequestGetInboxStatus();
            }
        }
        else
        {
            if (GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.LUANCH)
            {
                _selectedRole = EnumRole.NotSelected;
            }
        }
    }

    public void DeleteMyAttributes()
    {
		// Uses a 5-second timeout. On success, OnDeleteAllAttributes quits the app.
		Gluon.Instance.DeleteAllAttributes(AccountName, OnDeleteAllAttributes, 5f);
    }

    public void OnDeleteAllAttributes(DeleteAllAttributesMessage deleteAllAttributesMessage)
    {
        if (deleteAllAttributesMessage.succeeded)
        {
            AndroidPluginsManager.Instance.AndroidQuit();
        }
    }

    #region SaveOP

    private void CheckSave()
    {
        // The actual request goes out in CheckSaveOp, once ConnectManager runs it.
        ConnectManager.Instance.RegisterHandler(CheckSaveOp, true);
    }

    private void CheckSaveOp()
    {
        // Sends a JSON "check_version" message carrying the selected server id to the custom game
        // server.
        Hashtable request = new Hashtable();
        request.Add("messageType", "check_version");
        request.Add("serverId", EW3DownloadManager.Instance.ServerSelectionServerId);

        string message = Zenmetor.Utils.EW3Json.jsonEncode(request);

        Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnCheckSaveResponse);
    }

    void onBanPressCallback(ID_BUTTON buttonID)
    {
        /// Click Banned Message Box
        AndroidPluginsManager.Instance.AndroidQuit();
    }

    private void OnCheckSaveResponse(CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            // The acknowledgement goes out before the payload is parsed, so a block or parse error
            // does not leave the operation pending.
            ConnectManager.Instance.SendACK(CheckSaveOp, cgsmm.succeeded);

            if(cgsmm.response.payload != null && !string.IsNullOrEmpty(cgsmm.response.payload.ToString()))
            {
                try
                {
                    Hashtable responseData = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString());
                    
                    /// check if blocked
                    if(responseData["blocktime"] != null)
                    {
                        int blocktime = System.Convert.ToInt32(responseData["blocktime"]);
                        string msg = string.Format(Localization.instance.Get("IDS_BLOCK"), blocktime.ToString());
                        UIMessageBoxManager.Instance.ShowMessageBox(msg, "", MB_TYPE.MB_OK, onBanPressCallback);
                        return;
                    }
                    
                    // "as string" yields null when a key is missing or is not a string, so these
                    // can become null instead of "UNKNOWN".
                    _CGSBuildTag = responseData["cgsVersion"] as string;
                    _configVersion = responseData["configurationVersion"] as string;
                }
                catch (Exception)
                {
                }
            }
            // Parse errors are swallowed above, so the download still happens for any successful
            // response that is not a block.
            DownloadAccountAttributes();
        }
        else
        {
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);

            // "99999" is reported when no server error code can be extracted, and "70000" when one
            // can. Neither path downloads attributes.
            if(string.IsNullOrEmpty(errorCode))
            {
                ConnectManager.Instance.SendACK(CheckSaveOp, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                ConnectManager.Instance.SendACK(CheckSaveOp, false, "70000", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
        }
    }

    public void DownloadAccountAttributes()
    {
        // Avoid Duplicate Download
        if (_attributesLoaded == true)
        {
            return;
        }
        ConnectManager.Instance.RegisterHandler(DownloadAccountAttributesBlockOp, true);
    }

    /// <summary>
    /// Requests the key list that GluonPlayerAttributes chooses for local storage, for the current
    /// account.
    /// </summary>
    public void DownloadAccountAttributesBlockOp()
    {
        var playerAttribs = GluonPlayerAttributes.GetAttributesForLocal();
        Gluon.Instance.GetAttributes(AccountName, playerAttribs, OnMyLocalAttributesLoadedBlock, EW_CONST.GLUON_ATTRIBUTE_TIMEOUT);
    }

    public void OnMyLocalAttributesLoadedBlock(GetAttributesMessage getAttributesMessage)
    {
        if (getAttributesMessage.succeeded)
        {
            ConnectManager.Instance.SendACK(DownloadAccountAttributesBlockOp, true);

            _PlayerAttributes = getAttributesMessage.response.attributes;
            var lastUsedRole = -1;

            // An empty attribute list means the account has no profile yet. CreateServerFields
            // asks the server for a default one and downloads again once it succeeds.
            if (0 == _PlayerAttributes.Count)
            {
                CreateServerFields();
            }
            else
            {
                _attributesLoaded = true;

                // Calibrating before deserializing gives the managers that run next a valid
                // serverTime.
                CalibrateTimeByServerTime(null);

                PlayerInfoManager.Singleton.DeserializeAttributes(_PlayerAttributes);
                AnalyticManager.Instance.CalcItemFindPercentage();

                lastUsedRole = PlayerInfoManager.Singleton.AccountProfile.LastUsedRole;

                ChatManager.Instance.Initialize();
                DailyBonusManager.instance.Init();
                TournamentManager.Instance.GetTournamentList();

                TowerManager.Instance.UpdateEnergyPoint();

                // lastUsedRole keeps its -1 start value only on the empty-list path, where this
                // cast is not reached.
                _selectedRole = (EnumRole)lastUsedRole;

                // Debug builds only: compares the stored save version with the hard-coded "2.0.0"
                // and shows both values on a mismatch.
                if (UnityEngine.Debug.isDebugBuild && !String.Equals(PlayerInfoManager.Singleton.AccountProfile._saveVersion, "2.0.0"))
                {
                    UIMessageBoxManager.Instance.ShowMessageBox("Check Version Failed\nBinary: " + "2.0.0" + "\nRecord: " + PlayerInfoManager.Singleton.AccountProfile._saveVersion, "Alert", MB_TYPE.MB_OK);
                }
            }
        }
        else
        {
            ConnectManager.Instance.SendACK(DownloadAccountAttributesBlockOp, false, "99999", "OnMyLocalAttributesLoadedBlock");
        }
    }

    public void DownloadInventoryAttributes()
    {
        ConnectManager.Instance.RegisterHandler(DownloadInventoryAttributesOp, true);
    }

    void DownloadInventoryAttributesOp()
    {
        List<String> keys = new List<string>();
        // Keys are chosen from the profile's _curRole.
        int lastUsedRole = PlayerInfoManager.Singleton.AccountProfile._curRole;

        // Each role reads its own keys: Mage "mage", Warrior "warrior", Monk "monk". Any other
        // role sends an empty key list.
        if (lastUsedRole == (int)EnumRole.Mage)
        {
            keys.Add("mage_inventory");
            keys.Add("mage_equipment");
            keys.Add("mage_sc_current");
        }
        else if (lastUsedRole == (int)EnumRole.Warrior)
        {
            keys.Add("warrior_inventory");
            keys.Add("warrior_equipment");
            keys.Add("warrior_sc_current");
        }
        else if (lastUsedRole == (int)EnumRole.Monk)
        {
            keys.Add("monk_inventory");
            keys.Add("monk_equipment");
            keys.Add("monk_sc_current");
        }

        // Unknown roles still send a request, with an empty key list.
        Gluon.Instance.GetAttributes(AccountName, keys, OnDownloadInventoryAttributesResponse, EW_CONST.GLUON_ATTRIBUTE_TIMEOUT);
    }

    void OnDownloadInventoryAttributesResponse(GetAttributesMessage getAttributesMessage)
    {
        if (getAttributesMessage.succeeded)
        {
            ConnectManager.Instance.SendACK(DownloadInventoryAttributesOp, true);
            PlayerInfoManager.Singleton.DeserializeAttributes(getAttributesMessage.response.attributes);

            // When the inventory UI is open in town, its OnBack is called after the new data is
            // deserialized.
            if (GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_TOWN &&
                UIManager.Instance.IsUIOpened("Inventory"))
            {
                UIManager.Instance.GetUI("Inventory").GetComponent<UIInventory>().OnBack();
            }
        }
        else
        {
            ConnectManager.Instance.SendACK(DownloadInventoryAttributesOp, false, "99999", "OnDownloadInventoryAttributesResponse");
        }
    }

    public void SetSaveAttributesDelegate(saveOKDelegate myDelegate)
    {
        _saveOKDelegate = myDelegate;
    }

    public void SaveMyAttributes(List<PlayerAttribute> attributes)
    {
        // The list is stored first, because SaveAttributesOp takes no arguments and reads the
        // field when it runs.
        _PlayerAttributes = attributes;

        ConnectManager.Instance.RegisterHandler(SaveAttributesOp, true);

        // In offline play the delegate fires right away, and SaveAttributesOp is still registered.
        if (_offlinePlay)
        {
            if (_saveOKDelegate != null)
            {
                _saveOKDelegate();
            }
        }
    }

    void SaveAttributesOp()
    {
        Gluon.Instance.SetAttributes(AccountName, _PlayerAttributes, OnSetAttributesResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    void OnSetAttributesResponse(SetAttributesMessage setAttributesMessage)
    {
        // On failure the delegate is not called and _saving stays as it was.
        if (setAttributesMessage.succeeded)
        {
            ConnectManager.Instance.SendACK(SaveAttributesOp, true);

            if (_saveOKDelegate != null)
            {
                _saveOKDelegate();
            }

            _saving = false;
        }
        else
        {
            ConnectManager.Instance.SendACK(SaveAttributesOp, false, "99999", "OnSetAttributesResponse");
        }
    }

    /// <summary>
    /// Stored so that ChangeCharacterOP, which takes no arguments, can read the role to send.
    /// </summary>
    private int _selectedRoleID = -1;

    public void ChangeCharacter(int charType)
    {
        _selectedRoleID = charType;
        ConnectManager.Instance.RegisterHandler(ChangeCharacterOP, true);
    }

    void ChangeCharacterOP()
    {
        List<PlayerAttribute> attribs = new List<PlayerAttribute>();
        // Writes only the "role_current" attribute, leaving the rest of the account untouched.
        GluonUtils.CreatePlayerAttribute("role_current", _selectedRoleID, attribs);
        Gluon.Instance.SetAttributes(AccountName, attribs, OnChangeCharacterResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    void OnChangeCharacterResponse(SetAttributesMessage setAttributesMessage)
    {
            // Shares _saveOKDelegate with attribute saves, so whichever delegate was set last runs
            // for either one.
            if (setAttributesMessage.succeeded)
            {
                ConnectManager.Instance.SendACK(ChangeCharacterOP, true);

                if (_saveOKDelegate != null)
                {
                    _saveOKDelegate();
                }

                _saving = false;
            }
            else
            {
                ConnectManager.Instance.SendACK(ChangeCharacterOP, false, "99999", "OnChangeCharacterResponse");
            }
    }
    #endregion

    private void SaveCurrencies()
    {
    }

    private void GetCurrencies()
    {
    }

    private void OnCustomGameServerNotification(CustomGameServerNotification message)
    {
        // Only notifications with SUCCESS status reach GluonCGSManager; all others are dropped.
        if (message.status == GluonResponseStatus.SUCCESS)
        {
            GluonCGSManager.Instance.receiveNotification(message);
        }
    }

    #region Utils

    public DateTime serverTime
    {
        get
        {
            // Example: calibrated at realtimeSinceStartup 100 s with server time T, a read at
            // 102.5 s returns T plus 2500 ms. Before any calibration the base is DateTime.MinValue
            // and start 0.
            return _lastServerTime.AddMilliseconds((Time.realtimeSinceStartup - _lastTimeSinceStartUp) * 1000);
        }
    }

    public OnGetServerTime delegateOnGetServerTime
    {
        get;
        set;
    }

    public void CalibrateTimeByServerTime(OnGetServerTime delegateOnGetServerTime)
    {
        if (_offlinePlay)
        {
            return;
        }

        _lastTimeSinceStartUp = Time.realtimeSinceStartup;
        // The parameter shadows the property, hence "this."; the callback is added to the stored
        // delegate and also invoked once immediately below.
        this.delegateOnGetServerTime += delegateOnGetServerTime;
        _lastServerTime = Gluon.Instance.GetUtcTime().Value;

        if (delegateOnGetServerTime != null)
        {
            delegateOnGetServerTime();
        }
    }

    #endregion

    #region Guild Operation Test
    public void OnCreateGuild(CreateGroupMessage msg)
    {
        if (msg.response.status == GluonResponseStatus.SUCCESS)
        {

        }
        else
        {

        }
    }

    void CreateGuild()
    {
        // Creates a "clan" group named "GuildTest01" with no attributes, promoting the eldest
        // member if the owner leaves; OnCreateGuild receives the result.
        Gluon.Instance.CreateGroup(
            "GuildTest01",
            "clan",
            new List<GroupAttribute>(),
            true,
            CreateGroupRequest.OwnerAbandonBehaviour.PROMOTE_ELDEST,
            OnCreateGuild,
            EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    void SetMyGuildAttrib()
    {
        // Sets a single member attribute, "coin" = 100, for this player in the named clan group.
        List<PlayerAttribute> playerAttributes = new List<PlayerAttribute>();
        PlayerAttribute playerAttribute = new PlayerAttribute("coin", 100);
        playerAttributes.Add(playerAttribute);

        Gluon.Instance.SetMyGroupMemberAttributes(
            "Guild Test 00",
            "clan",
            playerAttributes,
            OnSetMyGuildAttribResponse,
            EW_CONST.GLUON_REQUEST_TIMEOUT
            );
    }

    void OnSetMyGuildAttribResponse(SetMyGroupMemberAttributesMessage setMyGroupMemberAttributesMessage)
    {
        if (setMyGroupMemberAttributesMessage.succeeded)
        {

        }
    }

    void GetMyGuildAttrib()
    {
        // Requests only the "coin" member attribute from the same group.
        List<String> playerAttributes = new List<string>();
        playerAttributes.Add("coin");

        Gluon.Instance.GetMyGroupMemberAttributes(
            "Guild Test 00",
            "clan",
            playerAttributes,
            OnGetMyGuildAttribResponse,
            EW_CONST.GLUON_REQUEST_TIMEOUT
            );
    }

    void OnGetMyGuildAttribResponse(GetMyGroupMemberAttributesMessage getMyGroupMemberAttributesMessage)
    {
        if (getMyGroupMemberAttributesMessage.succeeded)
        {

        }
    }

    void JoinGuildRequest()
    {
        List<String> playerAttributes = new List<string>();
        playerAttributes.Add("coin");

        // Sends a join request for the clan group whose id is "1234".
        Gluon.Instance.SendJoinGroupRequest(
            "1234",
            "clan",
            9999999,
            OnJoinGuildResponse,
            EW_CONST.GLUON_REQUEST_TIMEOUT
            );
    }

    void OnJoinGuildResponse(SendJoinGroupRequestMessage sendJoinGroupRequestMessage)
    {
        if (sendJoinGroupRequestMessage.succeeded)
        {

        }
    }

    #endregion

    #region GiftQueue Test
    void GetMyQueuedItems()
    {
        // Reads every item in this player's escrow under the named gift queue.
        EscrowAccount escrowAccount = new EscrowAccount(EscrowAccount.EscrowOwnerType.PLAYER, AccountName);

        Gluon.Instance.GetQueuedItems(escrowAccount,
            GetQueuedItemsRequest.Filter.ALL,
            "EW3CGSGIFT",
            OnGetMyQueuedItemsResponse,
            EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    void OnGetMyQueuedItemsResponse(GetQueuedItemsMessage getQueuedItemsMessage)
    {
        if (getQueuedItemsMessage.succeeded)
        {
            if (getQueuedItemsMessage.response.items.Count > 0)
            {

            }
        }
    }

    void AddMyQueuedItems()
    {
        // Queues one gift item with a single "name" attribute from a fixed player escrow account
        // into this account's escrow.
        EscrowAccount fromEscrowAccount = new EscrowAccount(EscrowAccount.EscrowOwnerType.PLAYER, "51e8d5d8e4b067bfaf114a81");
        EscrowAccount toEscrowAccount = new EscrowAccount(EscrowAccount.EscrowOwnerType.PLAYER, AccountName);

        List<EscrowAttribute> escrowAttributeList = new List<EscrowAttribute>();
        EscrowAttribute escrowAttribute = new EscrowAttribute("name", "test item");
        escrowAttributeList.Add(escrowAttribute);

        List<EscrowItem> escrowItemList = new List<EscrowItem>();
        EscrowItem escrowItem = new EscrowItem(null, 0, "gift", 10, new System.DateTime(2020, 1, 1), escrowAttributeList);
        escrowItemList.Add(escrowItem);

        Gluon.Instance.AddQueuedItems(fromEscrowAccount, toEscrowAccount,
            escrowItemList,
            "gift queue",
            100000,
            OnAddMyQueuedItemsResponse,
            EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    void OnAddMyQueuedItemsResponse(AddQueuedItemsMessage addQueuedItemsMessage)
    {
        if (addQueuedItemsMessage.succeeded)
        {

        }
    }

    /*
 * CGS Gift Queue Test
 * 
 * */

    void CGSSendGift()
    {
        // The JSON text is built by concatenation with the current nickname inserted.
        string message = "{\"messageType\":\"gift\", \"goods_id\": \"item00\", \"num\": \"100\", \"nickname\":\"" + Gluon.Instance.playerInfo.nickName + "\"}";

        Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnCGSSendGiftResponse);
    }

    public void OnCGSSendGiftResponse(CustomGameServerMessageMessage cgsmm)
    {
        // Returns on any status other than SUCCESS.
        if (cgsmm.response.status != GluonResponseStatus.SUCCESS)
        {
            return;
        }
        else
        {

        }
    }

    public void CreateServerFields()
    {
        // ConnectManager later runs CreateServerFieldsOp, whose response calls
        // DownloadAccountAttributes again.
        ConnectManager.Instance.RegisterHandler(CreateServerFieldsOp, true);
    }

    public void CreateServerFieldsOp()
    {
        // In case No character saved in Gluon 

        Hashtable request = new Hashtable();
        // Asks the custom game server to create a default account profile for the selected server.
        request.Add("messageType", "account_profile");
        request.Add("op_type", "CreateDefault");
        request.Add("serverId", EW3DownloadManager.Instance.ServerSelectionServerId);

        string message = Zenmetor.Utils.EW3Json.jsonEncode(request);

        Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnCreateDefaultProfile);
    }

    private void OnCreateDefaultProfile(CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            ConnectManager.Instance.SendACK(CreateServerFieldsOp, true);
            // _attributesLoaded is still false on this path, so the download request is
            // registered.
            DownloadAccountAttributes();

            CGSMessage nicknameMessage = new CGSMessage(
                GluonCGSManager.CGSMessageType.change_nickname,
                GluonCGSManager.CGSMessageOP.change_nickname,
                null);

            // The response payload is decoded as a change_nickname message, and its "name" value
            // becomes the player's nickname.
            nicknameMessage.decode(cgsmm.response.payload.ToString());

            Gluon.Instance.playerInfo.nickName = nicknameMessage.getValue("name").ToString();
        }
        else
        {
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);

            if(string.IsNullOrEmpty(errorCode))
            {
                ConnectManager.Instance.SendACK(CreateServerFieldsOp, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                // success for block error
                ConnectManager.Instance.SendACK(CreateServerFieldsOp, true, errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode);
                DownloadAccountAttributes();
            }
        }
    }
    #endregion

#region CGS_AMAZON_GOOGLE_VERIFY
    IEnumerator GoogleSignIn()
    {
        // give default authentication flow a chance to execute
        yield return null;

        // After initializing, it waits one frame at a time until the player is signed in or the
        // failure event sets pgsSigninFailed. The Gluon login then goes ahead either way.
        Zenmetor.Plugins.ASocial.PlayGameServices.Init( false, true, 3 );
        while( !Zenmetor.Plugins.ASocial.PlayGameServices.IsSignedIn && !pgsSigninFailed )
        {
            yield return null;
        }

        LoginGluon();
        _LoginStep = LOGIN_STEP.LOGINING;
        Application.LoadLevelAsync("enterPointScene");
        Localization.instance.Mode = Localization.EnumResourcePath.language_bundle;
        Localization.instance.Reset();
    }

    IEnumerator AmazonSignIn()
    {
        // give default authentication flow a chance to execute
        yield return null;
        UnityEngine.Debug.LogError("Dev -- amazonSingIN");
        // Initializes with achievements and leaderboards and a forced sign-in timeout of 12. The
        // loop waits one frame at a time until sign-in reports true.
        Zenmetor.Plugins.ASocial.Amazon.Init(Zenmetor.Plugins.ASocial.Amazon.GameCircleFeatures.AchievementsGrid | Zenmetor.Plugins.ASocial.Amazon.GameCircleFeatures.Leaderboards, forceSignInTimeout:12f );
        while (!Zenmetor.Plugins.ASocial.Amazon.IsSignedIn())
        {
            yield return null;
        }

        LoginGluon();
        _LoginStep = LOGIN_STEP.LOGINING;
        Application.LoadLevelAsync("enterPointScene");
        Localization.instance.Mode = Localization.EnumResourcePath.language_bundle;
        Localization.instance.Reset();
    }

    private void onConnectedToPGS( object sender, EventArgs args )
    {
        // Only logs; success ends GoogleSignIn's loop through IsSignedIn.
        Logging.Debug("onConnectedToPGS");
    }

    private void onConnectionToPGSFailed( object sender, EventArgs args )
    {
        Logging.Debug("onConnectionToPGSFailed");
        // Ends GoogleSignIn's wait loop so that the Gluon login can proceed without a platform
        // sign-in.
        pgsSigninFailed = true;
    }

#endregion
}
