/*
 * Drives the character selection scene: three pre-built hero models sit under fixed anchors.
 * Choosing one moves the camera toward it, tints the others grey, places a ray and an info panel
 * at it, and fills in its name, level, difficulty and introduction. A selection usually arrives
 * through GluonManager's SelectedRole, which Update consumes and passes to ShowRoleByID; that
 * refreshes the profiles, dresses every model and opens the selection stage. StartGame plays the
 * role's startup animation, and after a countdown in Update, EnterGame switches the active
 * character and loads either the first battle or the town. Role indices are 0 mage, 1 warrior, 2
 * monk throughout.
 */
using System.Collections.Generic;

/// <summary>
/// A serializable name and path pair whose prefab reference is hidden from the Inspector;
/// CharacterSelector never reads it.
/// </summary>
[System.Serializable]
public class SingletonConfig
{
    public string prefabName;
    public string prefabPath;
    [UnityEngine.HideInInspector]
    public UnityEngine.GameObject prefab;
}

/// <summary>
/// Lives as one scene instance exposed through Instance, and registers with RestartManager in Awake
/// so that Restart can clear that static reference.
/// </summary>
public class CharacterSelector : UnityEngine.MonoBehaviour, IRestartable
{
    public UnityEngine.GameObject stage_3;
    /// <summary>
    /// The loops use N_CHARS, but every per-role array is sized 3, so all of them have to change
    /// together.
    /// </summary>
    private const int N_CHARS = 3;

    //Total animation duration of unsheathing weapons
    private const float k_animation_duration = 1.7f;

    // Starting relative camera positions and orientations
    public UnityEngine.Transform[] dummies;
    /// <summary>
    /// Per-role anchors: rayDummies place the selection light and ray, and uiDummies place the
    /// player info panel.
    /// </summary>
    public UnityEngine.Transform[] rayDummies;
    public UnityEngine.Transform[] uiDummies;
    public UnityEngine.Transform pvtCamera;
    /// <summary>
    /// Per-role offsets added to the camera's starting local pose to give its target pose, so each
    /// array needs three entries.
    /// </summary>
    public UnityEngine.Vector3[] relativeCameraPositions;
    public UnityEngine.Vector3[] relativecameraRotations;
    /// <summary>
    /// Start fills every slot with the camera's initial local position and angles, so all three
    /// roles share one base pose.
    /// </summary>
    private UnityEngine.Vector3[] _cameraPositions = new UnityEngine.Vector3[3];
    private UnityEngine.Vector3[] _cameraRotations = new UnityEngine.Vector3[3];
    /// <summary>
    /// Labels passed to CharacterAssembler to build the three models in role order.
    /// </summary>
    public string[] defaultRoleLabels;

    public UILabel stage1RoleName;
    public UILabel stage1RoleLevel;
    public UILabel stage1DifficultyLevel;

    public UILabel stage3NickName;
    public UILabel stage3RoleName;
    public UILabel stage3RoleLevel;
    public UILabel stage3RoleIntro;
    public UILabel stage3DifficultyLevel;
    public UIImageButton buttonStart;
    public UILabel buttonStartLabel;
    public UIImageButton buttonMoreRoles;
    public UnityEngine.GameObject mageLock;

    public UnityEngine.GameObject _UIButtonFacebookLogin;
    public UnityEngine.GameObject _UIButtonFacebookLogout;
    public UnityEngine.Transform pvtLightSelection;
    public UnityEngine.GameObject charSelectRay;
    public UnityEngine.Transform pvtPlayerInfo;
    public UnityEngine.Transform pvtDescription;
    public UnityEngine.Animation animDescription;

    public LightBinder lightBinder;

    /// <summary>
    /// _time counts down the startup animation; _timeCamChange is the growing lerp factor of the
    /// camera move and is reset to 0 on every selection.
    /// </summary>
    private float _time = 0f;
    private float _timeCamChange = 0f;
    private UnityEngine.Color COLOR_CHAR_SELECTED = UnityEngine.Color.white;
    /// <summary>
    /// Written to _TintColor on each model's materials: white for the chosen role and 43% grey for
    /// the other two.
    /// </summary>
    private UnityEngine.Color COLOR_CHAR_UNSELECTED = new UnityEngine.Color(0.43f, 0.43f, 0.43f, 1f);
    /// <summary>
    /// Added to the lerp factor per second. At 0.1 the factor needs about 10 s to pass 1, but each
    /// frame lerps from the current pose, so the camera gets close much sooner.
    /// </summary>
    public float speedCamChange = 0.1f;
    // Remember to Restart()
    private static CharacterSelector _instance = null;
    public static CharacterSelector Instance
    {
        get { return CharacterSelector._instance; }
    }

    /// <summary>
    /// ShowRoleByID sets _roles to the account's profile array; _selectedRoleID stays -1 until a
    /// role is chosen, and -1 means nothing is selected.
    /// </summary>
    private PlayerProfile[] _roles;
    private UnityEngine.GameObject _lastRole;
    private int _selectedRoleID;
    private UnityEngine.GameObject[] _defaultRoles = new UnityEngine.GameObject[3];
    private LoginCharAnimation[] _roleAnimators = new LoginCharAnimation[3];
    /// <summary>
    /// Holds the distinct shared materials under each role's anchor. UpdateMaterialList rebuilds it
    /// after every re-equip and ShowSelectionParams tints it; a role's entry is null until it is
    /// first equipped.
    /// </summary>
    private List<UnityEngine.Material>[] _characterMaterials = new List<UnityEngine.Material>[3];

    /// <summary>
    /// _isEnteringGame blocks reselection and restarts during the countdown. _isEnteringLevel makes
    /// Update stop entirely once EnterGame has run, so EnterGame runs only once. _startedLaunchGame
    /// makes the launch call happen once.
    /// </summary>
    private bool _isEnteringGame = false;
    private bool _isEnteringLevel = false;
    private bool _startedLaunchGame = false;
    protected string _unlockLevelName;

    private string[] k_sfx_selected = new string[3] { "mage_selection_show_start", "warrior_selection_show", "monk_selection_show" };
    /// <summary>
    /// Indexed by role ID; StartGame plays the entry for the chosen role.
    /// </summary>
    private string[] k_sfx_start_game = new string[3] { "mage_selection_start", "warrior_selection_start", "monk_selection_start" };
    private static string[] Role_Introduction_Keys = new string[3] { "IDS_CLASS_INTRODUCTION_MAGE", "IDS_CLASS_INTRODUCTION_WARRIOR", "IDS_CLASS_INTRODUCTION_MONK" };

    private void Awake()
    {
        CharacterSelector._instance = this;

        // Stage 3 stays hidden until ShowSelection activates it, and until then SelectChar ignores
        // input.
        this.stage_3.gameObject.SetActive(false);
        this.stage3NickName.text = Localization.instance.Get("IDS_TEXT_PLEASE_CHOOSE");
        SetDescriptionVisibility(false);
        // This registration lets Restart clear the static instance when the game restarts.
        RestartManager.Instance.RegisterRestartable(this);
    }

    public void Restart()
    {
        CharacterSelector._instance = null;
    }

    private void SetDescriptionVisibility(bool visible)
    {
        pvtDescription.gameObject.SetActive(visible);
        if (visible)
        {
            animDescription.Play();
        }
    }

    private void Start()
    {
        // -1 must be set before Update runs, so the camera move and ShowSelectionParams stay idle.
        _selectedRoleID = -1;
        for (int i = 0; i < N_CHARS; ++i)
        {
            _cameraPositions[i] = pvtCamera.transform.localPosition;
            _cameraRotations[i] = pvtCamera.transform.localEulerAngles;
        }

        this.InitDefaultRoles();

        PluginManager.Instance.InitPlayHaven();

        // The config value is a localization ID; its localized text fills both the mage unlock
        // banner and the locked warning.
        string temp = (string)DataManager.Instance.CurGlobalConfig.getConfig("unclock_mage_battle_level_IDS");
        _unlockLevelName = Localization.instance.Get(temp);

        stage3NickName.text = Localization.instance.Get("IDS_TEXT_PLEASE_CHOOSE");
        // The placeholder stays unless the account has changed its nickname.
        if (PlayerInfoManager.Singleton.AccountProfile._haveChangeNickname)
        {
            stage3NickName.text = zenmetor.Telbeto.Gluon.Instance.playerInfo.nickName;
        }
    }

    private void InitDefaultRoles()
    {
        for (int i = 0; i < N_CHARS; ++i)
        {
            // Each model is parented to its anchor and reset to local origin, unit scale and no
            // rotation, so the anchor alone decides where it stands.
            UnityEngine.GameObject roleGo = CharacterAssembler.Singleton.AssembleCharacterWithoutAI(defaultRoleLabels[i]);
            roleGo.transform.parent = dummies[i];
            roleGo.transform.localPosition = UnityEngine.Vector3.zero;
            roleGo.transform.localScale = UnityEngine.Vector3.one;
            roleGo.transform.localRotation = UnityEngine.Quaternion.identity;
            roleGo.GetComponent<AvatarController>().Init(string.Empty, string.Empty, i);
            _defaultRoles[i] = roleGo;
            // SetAnimations and StartGame expect every model to carry a LoginCharAnimation.
            _roleAnimators[i] = roleGo.GetComponent<LoginCharAnimation>();
        }
    }

    /// <summary>
    /// Reading Renderer.material gives the renderer its own material instance, and assigning it
    /// back keeps that instance. UpdateMaterialList then finds it through sharedMaterial, so the
    /// tint changes only this hero's cloak.
    /// </summary>
    private void MakeCopyCloakMaterial(UnityEngine.GameObject go)
    {
        CloakAnimator cloakAnimator = go.GetComponentInChildren<CloakAnimator>();
        if (cloakAnimator != null)
        {
            UnityEngine.Renderer render = cloakAnimator.GetComponentInChildren<UnityEngine.Renderer>();
            if (render != null)
            {
                UnityEngine.Material mtl = render.material; //copy
                render.material = mtl;
            }
        }
    }
    private void Update()
    {
        // Once EnterGame has begun loading a level nothing below runs, which also prevents a
        // second EnterGame call.
        if (_isEnteringLevel)
            return;

        // Each frame moves the fraction _timeCamChange of the remaining way to the target. At 60
        // fps with speed 0.1 the factor grows by about 0.0017 per frame, so early frames move
        // little and later ones close the gap.
        if (_selectedRoleID != -1 && _timeCamChange <= 1f)
        {
            _timeCamChange += UnityEngine.Time.deltaTime * this.speedCamChange;
            pvtCamera.transform.localPosition = UnityEngine.Vector3.Lerp(pvtCamera.transform.localPosition,
                _cameraPositions[_selectedRoleID] + relativeCameraPositions[_selectedRoleID], _timeCamChange);
            pvtCamera.transform.localEulerAngles = UnityEngine.Vector3.Lerp(pvtCamera.transform.localEulerAngles,
                _cameraRotations[_selectedRoleID] + relativecameraRotations[_selectedRoleID], _timeCamChange);
        }

        // Waits until GluonManager's attributes are loaded, and the flag keeps this to one call
        // per instance.
        if (!_startedLaunchGame && GluonManager.Instance.attributesLoaded)
        {
            _startedLaunchGame = true;
            PluginManager.Instance.ShowPlayHaven_LaunchGame(true);
        }

        if (_isEnteringGame)
        {
            _time -= UnityEngine.Time.deltaTime;
            // When _time goes below zero EnterGame runs and sets _isEnteringLevel, so the early
            // return above takes over from the next frame.
            if (_time < 0)
            {
                EnterGame();
            }
        }
        
        // SelectedRole is a one-shot request: it is reset to NotAvailable right after use, so each
        // request is applied once.
        if (GluonManager.Instance != null && GluonManager.Instance.SelectedRole != EnumRole.NotAvailable)
        {
            ShowRoleByID((int)GluonManager.Instance.SelectedRole);

            GluonManager.Instance.SelectedRole = EnumRole.NotAvailable; //consume
        }

        // Both login buttons are hidden again on every frame, overriding anything that shows them.
        _UIButtonFacebookLogin.SetActive(false);
        _UIButtonFacebookLogout.SetActive(false);
    }

    private void ShowSelection()
    {
        // WebView
        LiveOpsWebViewNative.DeactivateUI();

        // Activating stage 3 is what lets SelectChar accept input.
        stage_3.SetActive(true);
        UIManager.Instance.CloseUI("GameStart");
        UIManager.Instance.OpenUI("CharacterSelection", null);

        for (int i = 0; i < N_CHARS; ++i)
        {
            // A profile that has not been used yet shows the configured login gear instead of its
            // own equipment.
            bool useFancyGear = !PlayerInfoManager.Singleton.AccountProfile._playerProfiles[i]._used;
            UpdateEquipments(_defaultRoles[i], i, useFancyGear);
        }

        ShowSelectionParams();
        if (AppLoading.Instance != null)
        {
            AppLoading.Instance.FinishLoading();
        }

        // Runs every time the selection is shown.
        BeginBackgroundDownloadBundles();

        // Need energyStorage in OutGameManager to be updated, because it will be called when 
        // the player returns from town or battleField to login scene
        EnergyManager.Instance.UpdateEnergyStorage();
    }

    private void ShowSelectionParams()
    {
        // With a role chosen, the light, ray and info panel move to its anchors and the camera
        // move restarts from factor 0. With -1, the ray and panel are hidden and the nickname
        // prompt shows instead.
        if (_selectedRoleID > -1)
        {
            UpdateRoleInfo();
            pvtLightSelection.position = rayDummies[_selectedRoleID].transform.position;

            charSelectRay.transform.parent = rayDummies[_selectedRoleID].transform;
            charSelectRay.transform.localPosition = UnityEngine.Vector3.zero;
            charSelectRay.SetActive(true);

            _timeCamChange = 0f;

            lightBinder.UpdateLightParams();
            for (int i = 0; i < N_CHARS; i++)
            {
                // A role that has not been equipped yet has no material list and is skipped.
                if (_characterMaterials[i] != null)
                {
                    foreach (UnityEngine.Material mat in _characterMaterials[i])
                    {
                        UnityEngine.Color color = COLOR_CHAR_UNSELECTED;
                        if (i == _selectedRoleID)
                        {
                            color = COLOR_CHAR_SELECTED;
                        }
                        mat.SetColor("_TintColor", color);
                    }
                }
            }
            pvtPlayerInfo.position = uiDummies[_selectedRoleID].position;
            pvtPlayerInfo.gameObject.SetActive(true);
            stage3NickName.gameObject.SetActive(false);
        }
        else
        {
            charSelectRay.SetActive(false);
            pvtPlayerInfo.gameObject.SetActive(false);
            stage3NickName.gameObject.SetActive(true);
        }
    }

    private void SetAnimations(int roleId)
    {
        // Only the chosen role's LoginCharAnimation stays enabled.
        for (int i = 0; i < N_CHARS; i++)
        {
            _roleAnimators[i].enabled = (i == roleId);
        }
    }

    private void UpdateRoleInfo()
    {
        // A difficulty of 0 leaves the label empty; a positive value indexes
        // EW_CONST.k_difficulty_level_names, so it must lie within that array.
        int difficult = PlayerInfoManager.Singleton.AccountProfile._playerProfiles[_selectedRoleID]._difficultyLevel;
        string roleName = Localization.instance.Get(EW_CONST.ROLE_NAME_KEYS[_selectedRoleID]);
        string roleLevel = _roles[_selectedRoleID].CurrentLevel.ToString();

        stage3RoleName.text = roleName;
        stage3RoleLevel.text = roleLevel;
        stage3RoleIntro.text = Localization.instance.Get(Role_Introduction_Keys[_selectedRoleID]);
        SetAnimations(_selectedRoleID);

        stage3DifficultyLevel.text = (difficult > 0) ? Localization.instance.Get(EW_CONST.k_difficulty_level_names[difficult]) : string.Empty;

        bool needDescription = false;
        bool enableButtonStart = true;
        // While _mageUnlock is 0, the mage (role 0) swaps its introduction for the unlock banner,
        // shows the description and disables Start. Other roles keep Start enabled but show the
        // lock icon. Once the mage is unlocked, the icon is hidden and Start is always enabled.
        if (GameManager._mageUnlock == 0)
        {
            if (_selectedRoleID == 0)
            {
                mageLock.SetActive(false);
                stage3RoleIntro.text = string.Format(Localization.instance.Get("IDS_UNLOCK_MAGE_BANNER"), _unlockLevelName);
                needDescription = true;
                enableButtonStart = false;
            }
            else
            {
                mageLock.SetActive(true);
                enableButtonStart = true;
            }
        }
        else
        {
            enableButtonStart = true;
            mageLock.SetActive(false);
        }
        this.buttonStart.isEnabled = enableButtonStart;
        this.buttonStartLabel.text = Localization.instance.Get(enableButtonStart ? "IDS_BUTTON_START" : "IDS_BUTTON_LOCKED");

        SetDescriptionVisibility(needDescription);
    }

    private void ReinitProfileUsed()
    {
        for (int id = 0; id < N_CHARS; id++)
        {
            // A profile whose village level state reaches 2 or more counts as used, so it gets its
            // own gear here and the town route in EnterGame.
            if (!PlayerInfoManager.Singleton.AccountProfile._playerProfiles[id]._used && (int)PlayerInfoManager.Singleton.AccountProfile._playerProfiles[id].GetLevelState("village") >= 2)
            {
                PlayerInfoManager.Singleton.AccountProfile._playerProfiles[id]._used = true;
            }
        }
    }

    public void ShowRoleByID(int roleID)
    {
        GameManager.Instance.CurrentStep = GameManager.EW_GAME_STEPS.CHARACTER_SELECT;
        // Refreshing the used flags before the profile array is taken means both the gear choice
        // and the later routing see the updated values.
        ReinitProfileUsed();
        _roles = PlayerInfoManager.Singleton.AccountProfile._playerProfiles;
        _selectedRoleID = roleID;
        ShowSelection();

        // Repeats the lock-icon rule because UpdateRoleInfo runs only when a role is selected;
        // with roleID -1 the icon shows while the mage is locked.
        mageLock.SetActive(GameManager._mageUnlock == 0 && _selectedRoleID != 0);
    }

    //保留给UI使用
    public void SelectChar1()
    {
        SelectChar(0);
    }
    public void SelectChar2()
    {
        SelectChar(1);
    }
    public void SelectChar3()
    {
        SelectChar(2);
    }

    public void SelectChar(int index)
    {
        // Ignored during the countdown and before stage 3 is active. A valid choice re-runs
        // ShowSelectionParams, which also restarts the camera move.
        if (!_isEnteringGame && stage_3.activeInHierarchy)
        {
            this._selectedRoleID = index;
            ShowSelectionParams();
        }
    }

    void ToggleDescription()
    {
        SetDescriptionVisibility(!pvtDescription.gameObject.activeSelf);
    }

    public void StartGame()
    {
        // Expects a selected role, since _selectedRoleID indexes the animator and sound arrays.
        if (!_isEnteringGame)
        {
            // A locked mage only gets a warning naming the unlock level, and no countdown starts.
            if (_selectedRoleID == 0 && GameManager._mageUnlock == 0)
            {
                string message = string.Format(Localization.instance.Get("IDS_UNLOCK_MAGE_TIPS"), _unlockLevelName);
                UIMessageBoxManager.Instance.ShowMessageBox(message, Localization.instance.Get("IDS_MAIL_WARNING"), MB_TYPE.MB_OK);
                return;
            }

            _roleAnimators[_selectedRoleID].PlayStartupAnimation();
            _isEnteringGame = true;
            _time = k_animation_duration;

            // Both buttons stay disabled, so the start cannot be triggered twice.
            buttonStart.isEnabled = false;
            buttonMoreRoles.isEnabled = false;

            SoundManager.Instance.PlaySoundEffect(k_sfx_start_game[_selectedRoleID]);
            QuestManager.instance.ResetSyncTime();
        }
    }

    void EnterGame()
    {
        // GluonManager is told only when the choice differs from the account's current role.
        if (PlayerInfoManager.Singleton.AccountProfile._curRole != _selectedRoleID)
        {
            GluonManager.Instance.ChangeCharacter(_selectedRoleID);
        }
        this._isEnteringLevel = true;

        if (PlayerInfoManager.Singleton.IsPlayerUsed() && PlayerInfoManager.Singleton.AccountProfile._curRole != _selectedRoleID)
        {
        }

        // update new role
        PlayerInfoManager.Singleton.SelectCharacter(_selectedRoleID);

        //Analysis
        AnalyticManager.Instance.CalcItemFindPercentage();
        GameManager.Instance.StartTime = UnityEngine.Time.time;

        // WebView
        LiveOpsWebViewNative.DeactivateUI();

        LevelManager.Singleton.LoadDefaultLevelConfig();
        // The state is read before it is forced to 2 below, so the later check still sees the
        // earlier value.
        int villageTutorialState = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState("tutorial_0.9.0");

        if (villageTutorialState != 2)
        {
            PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.ChangeTutorialState("tutorial_0.9.0", 2); // In the Operation SS process, the tutorial should not be played
        }

        bool bAllTutorialHaveFinish = TutorialTownManager.Instance.IfAllTutorialHaveFinish();
        // For a used character whose state was not yet 2 and whose tutorials are unfinished, every
        // level and town tutorial is marked finished.
        if (!bAllTutorialHaveFinish
            && villageTutorialState != 2
            && _roles[_selectedRoleID]._used)
        {
            TutorialManager.Instance.CheatFinishALlLevelTutorial();
            TutorialTownManager.Instance.CheatFinishAllTownTutorial();
        }

        //新号流程，去第一个battle，老号流程，直接去town
        if (_roles[_selectedRoleID]._used)
        {
            LevelManager.Singleton.BeginEnterTown();
        }
        else
        {
            // Before the village level loads with a random config, the game step is switched to
            // battle.
            GameManager.Instance.CurrentStep = GameManager.EW_GAME_STEPS.GAME_BATTLE;
            LevelManager.Singleton.LoadLevelWithRandomConfig("village" ,0,true);
        }		
    }

    /// <summary>
    /// Gear comes either from the profile's own items or from the per-role login lists (0 mage, 1
    /// warrior, any other ID monk) at evolution 0. The EWEquipmentsBase parts are taken from the
    /// temporary objects, the weapons are removed, and the parts are assembled onto the avatar.
    /// </summary>
    void UpdateEquipments(UnityEngine.GameObject model, int roleID, bool useFancyGear)
    {
        List<UnityEngine.GameObject> equipments = new List<UnityEngine.GameObject>();
        if (!useFancyGear)
        {
            PlayerInfoManager.Singleton.AccountProfile.GetPlayerProfileByRoleID(roleID).GetSelfEquipmentInstance(equipments, roleID);
        }
        else
        {
            // Fancy Gear
            InitInformation ininInformation = DataManager.Instance._initInformation;
            List<string> idList = (roleID == 0) ? ininInformation._loginEquipment_mage : ((roleID == 1) ? ininInformation._loginEquipment_warrior : ininInformation._loginEquipment_monk);
            List<EWPlayerInfo.EquipmentIdx> equiptIdxList = new List<EWPlayerInfo.EquipmentIdx>();
            foreach (string equipmentId in idList)
            {
                EWPlayerInfo.EquipmentIdx equiptIdx = new EWPlayerInfo.EquipmentIdx();
                equiptIdx._id = equipmentId;
                equiptIdx._evolutionLevel = 0;
                equiptIdxList.Add(equiptIdx);
            }

            PlayerProfile.GetOtherEquipmentInstanceWithIds(equipments, equiptIdxList, roleID);
        }

        List<EWEquipmentsBase> pendingQueue = new List<EWEquipmentsBase>();
        foreach (UnityEngine.GameObject equipment in equipments)
        {
            EWEquipmentsBase[] equipBases = equipment.GetComponentsInChildren<EWEquipmentsBase>();
            pendingQueue.AddRange(equipBases);
            // Object.Destroy takes effect at the end of the frame, so the collected components are
            // still usable below.
            UnityEngine.Object.Destroy(equipment);
        }

        AvatarController avatarController = model.GetComponent<AvatarController>();

        // remove weapon
        avatarController.RemoveWeapons();

        foreach (EWEquipmentsBase equipmentBase in pendingQueue)
        {
            EquipmentAssembler.Singleton.Assemble(equipmentBase, avatarController);
        }
        // Must follow assembly so the new cloak is found, and precede UpdateMaterialList so the
        // copied material is the one tinted.
        MakeCopyCloakMaterial(avatarController.gameObject);
        UpdateMaterialList(roleID);
    }

    /// <summary>
    /// Gathers each distinct shared material under the role's anchor, compared by reference, into a
    /// fresh list; renderers without a material are skipped.
    /// </summary>
    void UpdateMaterialList(int roleID)
    {
        _characterMaterials[roleID] = new List<UnityEngine.Material>();
        UnityEngine.Renderer[] list = dummies[roleID].GetComponentsInChildren<UnityEngine.Renderer>();
        foreach (UnityEngine.Renderer curRenderer in list)
        {
            if (curRenderer != null && curRenderer.sharedMaterial != null)
            {
                UnityEngine.Material curMtl = curRenderer.sharedMaterial;
                bool isExist = false;
                foreach (UnityEngine.Material mat in _characterMaterials[roleID])
                {
                    if (mat == curMtl)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    _characterMaterials[roleID].Add(curMtl);
                }
            }
        }
    }

    private void OnFacebookLogin()
    {
    }

    private void OnFacebookLogout()
    {
    }

    private void OnNicknamePress()
    {
        UIManager.Instance.OpenUI("UserProfile", null);
    }

    /// <summary>
    /// On success, closes GameStart, opens the follow-up panel, plays a sound and updates quests of
    /// the matching target type.
    /// </summary>
    void OnFacebookLoginComplete(bool success)
    {
        if (success)
        {
            UIManager.Instance.CloseUI("GameStart");
            UIManager.Instance.OpenUI("FacebookPanel", null);
            SoundManager.Instance.PlaySoundEffect("item_high_drop");
            QuestManager.instance.UpdateQuests(QuestTargetType.facebook_login);
        }
    }

    /// <summary>
    /// Only worlds flagged for download at launch are handled. Each non-empty bundle index not yet
    /// downloaded is queued in the background unless it is already downloading. Any such index,
    /// queued or in progress, makes the world register for download events.
    /// </summary>
    void BeginBackgroundDownloadBundles()
    {
        BundlesConfig config = Zenmetor.AssetBundles.AssetBundles.Load(GameLauncher.instance._bundleConfigPath, typeof(BundlesConfig)) as BundlesConfig;
        foreach (WorldBundlesData world in config._worlds)
        {
            if(!world._downloadInLaunch)
            {
                continue;
            }

            bool allDownloaded = true;
            foreach (string index in world._bundles)
            {
                if (index != null && index != string.Empty && !EW3DownloadManager.Instance.IsIndexDownloaded(index))
                {
                    if (!EW3DownloadManager.Instance.IsIndexDownloading(index))
                    {
                        EW3DownloadManager.Instance.AddDownloadIndex(index, EW3DownloadManager.DownloadType.DT_Background);
                    }
                    allDownloaded = false;
                }
            }

            if (!allDownloaded)
            {
                EW3DownloadManagerView.Instance.RegisterDownloadEvent(world);
            }
        }
    }

    /// <summary>
    /// A nested logger singleton whose constructor sets its name to RoleSelector.
    /// </summary>
    private class Logger : LoggerSingleton<Logger>
    {
        public Logger()
        {
            SetLoggerName("RoleSelector");
        }
    }
}
