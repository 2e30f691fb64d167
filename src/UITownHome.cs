/*
 * Runs the town home screen as a Unity component. Start wires the gift and month-card buttons and
 * attaches build-specific buttons under the "Anchor(SelectChar)" transform. OnInitialize, which
 * this class never calls itself, opens chat and event HUDs and runs the nickname, tutorial,
 * unlock, gift-store, daily-bonus and event-list checks in a fixed priority, then starts a server
 * config check. Update redraws the mail, gift, month-card, guild, leaderboard and tier-spender
 * widgets every frame. Static flags carry state across screen instances, and spender VP arrives
 * asynchronously from a leaderboard request before the spender button is redrawn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using zenmetor.Telbeto;
using Zenmetor.Utils;

public class UITownHome : MonoBehaviour
{
    /// <summary>
    /// Read and cleared by OnInitialize: when set and the current role is not ROLE_KNIGHT, the
    /// unlock message is shown once. Being static, it survives this screen being closed and
    /// reopened.
    /// </summary>
    public static bool _flagToShowUnlcokMage = false;

    public GameObject _giftButton;
    public GameObject _monthCardButton;
    public UILabel _giftTime;
    
    public GameObject _tutorialPanel;
    public GameObject _tutorialColliderMask;
    public UILabel _tutorialTip;
    public Transform _offsetTransform;

    public UISprite _guildButtonIcon;
    public UISprite _leaderboardButtonIcon;
    /// <summary>
    /// Enabled/disabled tints applied by UpdateGuildAndLeaderboardState when the live-ops server
    /// state changes.
    /// </summary>
    public Color _buttonServerDisableColor;
    public Color _buttonServerEnableColor;
    /// <summary>
    /// Cached last-applied server state. Starting at true means the icons keep their authored
    /// colour until live-ops first reports a different value.
    /// </summary>
    private bool isGuildEnable = true;
    private bool isLeaderboardEnable = true;

    #region nickname
    /// <summary>
    /// Set from outside to ask for a nickname label refresh; Update consumes it and resets it to
    /// false.
    /// </summary>
    public static bool _hasChangeNickname = false;
    #endregion

    #region Move Tools
    public GameObject _moveBtn;
    #endregion

    #region Mailbox
	public UIImageButton _contextIcon;  // This is the icon that is pressed to activate the context sensitive function
	public UISprite _extendIcon; // This is the Up/Down arrow icon that is pressed to extend the context sensitive tools
    public UILabel _mailNumber;
    public GameObject _mailNumberBG;
    public GameObject _mailFullBG;
    #endregion

    #region Player's basic info
    public UILabel _playerNickname;
    #endregion

    #region Tournament System
    public GameObject _tsButton;
    public UILabel _tsLevel;
    public UILabel _tsTimeLeft;
    /// <summary>
    /// Minute component of the spender time left that was last rendered. OnInitialize resets it to
    /// -1 so the next UpdateSpenderButton redraws the text.
    /// </summary>
    int _tsTriggerMinutes;
    /// <summary>
    /// Seconds accumulated since the last milestone attempt in UpdateSpenderMilestone.
    /// </summary>
    float timer;
    public UISlider _tsSlider;
    public GameObject _tsEffectGroup;
    /// <summary>
    /// Effect position captured once by SetupSpenderButton. The effect's offset is then always
    /// measured from this value, so repeated calls do not accumulate.
    /// </summary>
    Vector3 _tsEffectStartPos;
    bool _tsOrigEffectPosSet;
    #endregion

    #region quest button
    public UILabel labelNewQuestCount;
    public GameObject questNumberBG;
    public GameObject questCompletedBG;
    #endregion
    
    #region new skill and gacha
    public GameObject _skillNewBg;
    public UILabel _skillNewNumber;
    public GameObject _inventoryNewBg;
    public UILabel _inventoryNewNumber;

    public GameObject _tokenNewBg;
    public UILabel _tokenNewNumber;
    public GameObject _tokenGuildNewBg;
    public UILabel _tokenGuildNewNumber;

    public GameObject _totalNewIcon;
    #endregion

    #region Tips
    /// <summary>
    /// Tip panels: all are hidden by OnInitialize and OnCloseTips, and one at a time is shown by
    /// OpenTips.
    /// </summary>
    public GameObject[] _townTips;
    #endregion

    #region arrow tutorial
    /// <summary>
    /// Tutorial arrows indexed by DoStartTutorialTown: 0 for map, 1 for equip/fusion/evolution, 3
    /// for skill, 4 for quest, 5 for gacha.
    /// </summary>
    public GameObject[] _arrow = new GameObject[6];
    #endregion

    /// <summary>
    /// Static, so the event list check in CheckEventList runs at most once per process, not once
    /// per screen open.
    /// </summary>
    static bool isShowEventList = true;

    static bool isShowedRuneTutorial = false;
    /// <summary>
    /// PlayerPrefs key whose presence alone marks the rune tutorial as seen, so the flag persists
    /// between launches.
    /// </summary>
    static string RuneTutorialKey = "rtk";

    /// <summary>
    /// Set outside this class. CheckEventList shows the list only when showWhatNews is true and
    /// versionWhatNews is above the stored "WhatNewsVersion".
    /// </summary>
    public static bool showWhatNews;
    public static int versionWhatNews;

    void Start()
    {
        // An empty sprite name makes SetContextIcon hide the context icon, so the screen starts
        // with no context action.
        SetContextIcon( null, string.Empty );
        ResetQuestButton();

        // Before the quest manager has synced, UpdateQuestButton is passed as a callback so the
        // badge refreshes once quests are activated. Otherwise the badge is refreshed at once.
        if (!QuestManager.instance.HasSyncedWithServer)
        {
            QuestManager.instance.CheckToActivateQuests(UpdateQuestButton);
        }
        else
        {
            UpdateQuestButton();
        }

        // UIButtonMessage sends its click by method name to the target, so clicks reach OnGift and
        // OnMonthCard only while these strings match those method names.
        _giftButton.GetComponent<UIButtonMessage>().target = gameObject;
        _giftButton.GetComponent<UIButtonMessage>().functionName = "OnGift";

        _monthCardButton.GetComponent<UIButtonMessage>().target = gameObject;
        _monthCardButton.GetComponent<UIButtonMessage>().functionName = "OnMonthCard";

        // Collected once and searched by name below. By default GetComponentsInChildren skips
        // inactive objects, so an inactive "Anchor(SelectChar)" would not be found and the added
        // buttons would stay unparented.
        Transform[] topTransforms = GetComponentsInChildren<Transform>();

        // Slot layout: with gifting on, the gift button takes y -126 and the GPGS/Amazon button
        // takes y -210. With gifting off, the else branch moves the GPGS/Amazon button up to -126,
        // and the free gems button uses -210.
        Vector3 positionNoQuest = new Vector3(49.84375f, -126, 0);
        Vector3 positionNoGiftingNoFreeGems = new Vector3(49.84375f, -210, 0);
        Vector3 positionNoGifting = new Vector3(49.84375f, -210, 0);
        // Both plugin support and the build property must be true. When the property is true but
        // Gifting.Supported is false, neither the gift button nor the free gems button is added.
        bool isGiftingEnabled = Zenmetor.Plugins.AAds.Gifting.Supported && AJavaTools.Properties.GetPropertyBool("ANDROID_GIFTING_ENABLED", false);
        if (isGiftingEnabled)
        {
            // The prefab is reparented under the anchor and its own UIPanel is destroyed, so the
            // anchor's panel draws its widgets.
            GameObject giftButtonObj = Instantiate(Resources.Load("Android/Prefabs/ButtonGifting")) as GameObject;
            for (int i = 0; i < topTransforms.Length; i++)
            {
                if (topTransforms[i].gameObject.name == "Anchor(SelectChar)")
                {
                    giftButtonObj.transform.parent = topTransforms[i];
                    if (giftButtonObj.GetComponent<UIPanel>())
                        Destroy(giftButtonObj.GetComponent<UIPanel>());
                    // Assigning transform.parent keeps the world transform, so position and scale
                    // are reset locally afterwards to fit the anchor's space.
                    giftButtonObj.transform.localPosition = positionNoQuest;
                    giftButtonObj.transform.localScale = new Vector3(1, 1, 1);
                    // Adds press feedback: the button grows to 1.2x while pressed, with zero tween
                    // duration so the change is instant.
                    UIButtonScale giftButtonScale = giftButtonObj.AddComponent<UIButtonScale>();
                    giftButtonScale.hover = new Vector3(1, 1, 1);
                    giftButtonScale.pressed = new Vector3(1.2f, 1.2f, 1.2f);
                    giftButtonScale.duration = 0;
                    break;
                }
            }
        }
        else
        {
            positionNoGiftingNoFreeGems = positionNoQuest;
        }

        // Google Play Game Services for Play store and TStore builds
        bool isGpgsButtonShown = false;
        // The GPGS button is added only on Google or TStore builds whose device supports Play
        // Services. isGpgsButtonShown turns true even if the anchor is missing, which still blocks
        // the Amazon button.
        if (AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore())
        {
            if(Zenmetor.Plugins.ASocial.PlayGameServices.IsPlayServicesSupportedOnDevice())
            {
                GameObject gpgsButtonObj = Instantiate(Resources.Load("Android/Prefabs/ButtonGPGS3")) as GameObject;
                for (int i = 0; i < topTransforms.Length; i++)
                {
                    if (topTransforms[i].gameObject.name == "Anchor(SelectChar)")
                    {
                        if (gpgsButtonObj.GetComponent<UIPanel>())
                            Destroy(gpgsButtonObj.GetComponent<UIPanel>());
                        gpgsButtonObj.transform.parent = topTransforms[i];
                        gpgsButtonObj.transform.localPosition = positionNoGiftingNoFreeGems;
                        gpgsButtonObj.transform.localScale = new Vector3(1, 1, 1);
                        break;
                    }
                }
                isGpgsButtonShown = true;
            }
        }
        // For Amazon builds
        if (!isGpgsButtonShown && AJavaTools.Properties.IsBuildAmazon())
        {
            GameObject amazonButtonObj = Instantiate(Resources.Load("Android/Prefabs/ButtonAmazon")) as GameObject;
            for (int i = 0; i < topTransforms.Length; i++)
            {
                if (topTransforms[i].gameObject.name == "Anchor(SelectChar)")
                {
                    if (amazonButtonObj.GetComponent<UIPanel>())
                        Destroy(amazonButtonObj.GetComponent<UIPanel>());
                    amazonButtonObj.transform.parent = topTransforms[i];
                    amazonButtonObj.transform.localPosition = positionNoGiftingNoFreeGems;
                    amazonButtonObj.transform.localScale = new Vector3(1, 1, 1);
                    break;
                }
            }
        }

        // Depends only on the property, not on plugin support, so the free gems button appears
        // whenever gifting is switched off.
        if (!AJavaTools.Properties.GetPropertyBool("ANDROID_GIFTING_ENABLED", false))
        {
            GameObject fgButtonObj = Instantiate(Resources.Load("Android/Prefabs/ButtonFreeGems")) as GameObject;
            for (int i = 0; i < topTransforms.Length; i++)
            {
                if (topTransforms[i].gameObject.name == "Anchor(SelectChar)")
                {
                    fgButtonObj.transform.parent = topTransforms[i];
                    if (fgButtonObj.GetComponent<UIPanel>())
                        Destroy(fgButtonObj.GetComponent<UIPanel>());
                    fgButtonObj.transform.localPosition = positionNoGifting;
                    fgButtonObj.transform.localScale = new Vector3(1, 1, 1);
                    UIButtonScale fgButtonScale = fgButtonObj.AddComponent<UIButtonScale>();
                    fgButtonScale.hover = new Vector3(1, 1, 1);
                    fgButtonScale.pressed = new Vector3(1.2f, 1.2f, 1.2f);
                    fgButtonScale.duration = 0;
                }
            }
        }

        // Gives the quest, mail and spender buttons the same instant 1.2x press scale used for the
        // added buttons.
        for (int i = 0; i < topTransforms.Length; i++)
        {
            if (topTransforms[i].gameObject.name == "Button(Quest)" || topTransforms[i].gameObject.name == "Button(Mail)" || topTransforms[i].gameObject.name == "Button(Spender)")
            {
                UIButtonScale giftButtonScale = topTransforms[i].gameObject.AddComponent<UIButtonScale>();
                giftButtonScale.hover = new Vector3(1, 1, 1);
                giftButtonScale.pressed = new Vector3(1.2f, 1.2f, 1.2f);
                giftButtonScale.duration = 0;
            }
        }
        
        // The tools panel starts in its hidden state; OnExtendToolsFinished toggles this static
        // flag afterwards.
        TownHUDGestureProcessor._hidePanel = true;

        // Check if Rune Tutorial was shown
        isShowedRuneTutorial = PlayerPrefs.HasKey(RuneTutorialKey);

        RestartManager.Instance.FinishRestarting();

        // Check for new lvlUnlocks and CurrentVisibleLevel, their values may have changed:
        PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.UpdateLevelsStates();

        // Update local and server data...
        Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.QueryOwnedItems();

        //Get the newest balance to solve Google the bug.
        if (AJavaTools.Properties.IsBuildGoogle() && GWalletHelper.IsDeviceSupported())
        {
            GWalletHelper.GetBalance();
        }
    }

    /// <summary>
    /// Refreshes the balance on Google builds only. Unlike Start, it does not check
    /// GWalletHelper.IsDeviceSupported first.
    /// </summary>
    void OnApplicationPause()
    {
        //Get the newest balance when pause/resume.
        if (AJavaTools.Properties.IsBuildGoogle())
        {
            GWalletHelper.GetBalance();
        }
    }

    void OnMonthCard()
    {
        UIManager.Instance.OpenUI("UIMonthCard");
    }

    void OnGift()
    {
        UIManager.Instance.OpenUI("UIGift");
    }

    void OnOpenTournament()
    {
        UITopPanel.OpenTournament(TournamentTypes.Normal);
    }

    /// <summary>
    /// Returns true when it has replaced this screen with the "First" naming screen, and
    /// OnInitialize then skips every other popup. The static UIProfileHandler flag is written on
    /// both paths, so it never keeps a stale value.
    /// </summary>
    bool CheckNickname()
    {
        if (TutorialTownManager.Instance.IfAllTutorialHaveFinish() && !PlayerInfoManager.Singleton.AccountProfile._haveChangeNickname)
        {
            UIProfileHandler._isFirstChangeName = true;

            UIManager.Instance.CloseUI("TownHome");
            UIManager.Instance.OpenUI("First");
            SoundManager.Instance.PlaySoundEffect("item_high_drop");

            return true;
        }
        else
        {
            UIProfileHandler._isFirstChangeName = false;
            return false;
        }
    }

    bool CheckFacebook()
    {
        return false;
    }

    void OnOpenDailyBonus()
    {
        UIManager.Instance.OpenUI("Daily Bonus");
    }

    /// <summary>
    /// Opens the daily bonus only when it is ready. The return value lets callers know a popup was
    /// shown.
    /// </summary>
    bool CheckDailyBonus()
    {
        if (DailyBonusManager.instance.isBonusReady)
        {
            UIManager.Instance.OpenUI("Daily Bonus");
            return true;
        }
        return false;
    }

    /// <summary>
    /// The static flag is cleared before the version test, so a session that skips the list does
    /// not retry it later. Example: stored version 3, versionWhatNews 4, showWhatNews true → the
    /// list is shown. The stored version is not written here.
    /// </summary>
    void CheckEventList()
    {
        if (isShowEventList)
        {
            isShowEventList = false;

            int newsVersion = PlayerPrefs.GetInt("WhatNewsVersion", 0);
            if (showWhatNews && newsVersion < versionWhatNews)
            {
                UIMessageBoxManager.Instance.ShowEventList();
            }
        }
    }

    /// <summary>
    /// Each badge pair is shown with its count only when that count is above zero, and
    /// _totalNewIcon is shown when any of the four counts is.
    /// </summary>
    public void SetNewBgAndNewNumber()
    {
        int skillNewCount = UISkillsHandler.GetNewSkillCount();
        if (skillNewCount > 0)
        {
            _skillNewBg.SetActive(true);
            _skillNewNumber.gameObject.SetActive(true);
            _skillNewNumber.text = skillNewCount.ToString();
        }
        else
        {
            _skillNewBg.SetActive(false);
            _skillNewNumber.gameObject.SetActive(false);
        }

        int inventoryNewCount = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.HasNewItems();
        if (inventoryNewCount > 0)
        {
            _inventoryNewBg.SetActive(true);
            _inventoryNewNumber.gameObject.SetActive(true);
            _inventoryNewNumber.text = inventoryNewCount.ToString();
        }
        else
        {
            _inventoryNewBg.SetActive(false);
            _inventoryNewNumber.gameObject.SetActive(false);
        }

        // Token count and token guild count
        int normalTokenCount = 0;
        int guildTokenCount = 0;
        // Tokens named exactly "token_guild" are added to the guild badge and every other name to
        // the normal badge. Example: names [a, token_guild, b] holding 2, 1 and 0 give normal 2
        // and guild 1.
        for (int j = 0; j < EW_CONST.k_token_names.Length; j++)
        {
            if (EW_CONST.k_token_names[j] == "token_guild")
            {
                guildTokenCount += PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.getGachaTokenAmount(EW_CONST.k_token_names[j]);
            }
            else
            {
                normalTokenCount += PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.getGachaTokenAmount(EW_CONST.k_token_names[j]);
            }
        }

        if (normalTokenCount > 0)
        {
            _tokenNewBg.SetActive(true);
            _tokenNewNumber.gameObject.SetActive(true);
            _tokenNewNumber.text = normalTokenCount.ToString();
        }
        else
        {
            _tokenNewBg.SetActive(false);
            _tokenNewNumber.gameObject.SetActive(false);
        }

        if (guildTokenCount > 0)
        {
            _tokenGuildNewBg.SetActive(true);
            _tokenGuildNewNumber.gameObject.SetActive(true);
            _tokenGuildNewNumber.text = guildTokenCount.ToString();
        }
        else
        {
            _tokenGuildNewBg.SetActive(false);
            _tokenGuildNewNumber.gameObject.SetActive(false);
        }

        // If any of them is true, show the new icon
        if (skillNewCount > 0 || inventoryNewCount > 0 || normalTokenCount > 0 || guildTokenCount > 0)
        {
            _totalNewIcon.SetActive(true);
        }
        else
        {
            _totalNewIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Starts the timed gift offer when _giftState is 0 and the conditions hold. It returns false
    /// when the "gift1" data is missing or the offer has already started or expired.
    /// </summary>
    public bool CheckIfStartGiftStore()
    {
        GiftData gift = DataManager.Instance.GetGiftData("gift1");
        if (gift == null)
            return false;

        // Gift state as this class uses it: 0 not started, 1 counting down (button visible), and 2
        // expired, which UpdateGiftTime sets.
        if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftState == 0)
        {
            bool isMeetCondition = true;
            // With no _finishLevelName the condition passes at once. The tutorial requirement is
            // checked only when a level name exists and that level counts as passed.
            if (gift._finishLevelName != null)
            {
                // The int cast compares enum order, so any LevelState at or beyond PASSED meets
                // the condition.
                isMeetCondition = (int)PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetLevelState(gift._finishLevelName) >= (int)LevelState.PASSED;

                if (isMeetCondition && gift._finishTutorial != null)
                {
                    isMeetCondition = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(gift._finishTutorial) == TutorialState.FINISHED;
                    PlayerInfoManager.Singleton.SaveGameData ();
                }
            }

            if (isMeetCondition)
            {
                PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftState = 1;
                // Days, hours and minutes from the gift data, with zero seconds. Example: 1, 2, 30
                // → 1.02:30:00 remaining.
                PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftRemainingTime = new TimeSpan(gift._limitTime_day, gift._limitTime_hour, gift._limitTime_minute, 0);

                UIManager.Instance.OpenUI("UIGift");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Called every frame from Update. It reads the remaining time but does not decrease it, and it
    /// exits early when PlayerInfoManager.Singleton is null.
    /// </summary>
    public void UpdateGiftTime()
    {
        if (PlayerInfoManager.Singleton == null)
            return;
        
        if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftState == 1)
        {
            // Expiry needs strictly negative ticks, so a remaining time of exactly zero still
            // shows its countdown for that frame.
            if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftRemainingTime.Ticks < 0)
            {
                PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftState = 2;
                PlayerInfoManager.Singleton.SaveGameData ();
            }
            else
            {
                _giftTime.text = TimeUtils.GetTimeStringNew(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftRemainingTime);

                GameObject giftGO = UIManager.Instance.GetUI("UIGift");
                if (giftGO != null)
                {
                    // Mirrors the countdown into the gift window while it is open, so both show
                    // the same text.
                    giftGO.GetComponent<UIGift>()._giftTime.text = _giftTime.text;
                }
            }
        }

        // Read after the possible switch to state 2, so the button hides in the same frame the
        // offer expires.
        bool isStartState = (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftState == 1);
        _giftButton.SetActive(isStartState);
    }

    public void UpdateGuildAndLeaderboardState()
    {
        // Colours are reassigned only when the live-ops value differs from the cached one, which
        // avoids touching the sprites every frame.
        if (LiveOpsManager.instance.IsGuildServerEnable != isGuildEnable)
        {
            isGuildEnable = LiveOpsManager.instance.IsGuildServerEnable;
            _guildButtonIcon.color = isGuildEnable ? _buttonServerEnableColor : _buttonServerDisableColor;
        }

        if (LiveOpsManager.instance.IsLeaderboardEnable != isLeaderboardEnable)
        {
            isLeaderboardEnable = LiveOpsManager.instance.IsLeaderboardEnable;
            _leaderboardButtonIcon.color = isLeaderboardEnable ? _buttonServerEnableColor : _buttonServerDisableColor;
        }
    }

    public void UpdateMonthCardButton()
    {
        bool isStartState = false;
        // Visible only while the singleton exists, today's month card has not been claimed, and
        // UIMonthCard._claimMonthCard is set.
        isStartState = PlayerInfoManager.Singleton != null && !PlayerInfoManager.Singleton.AccountProfile._haveClaimMonthCardToday && UIMonthCard._claimMonthCard;
        _monthCardButton.SetActive(isStartState);
    }

    /// <summary>
    /// Sets the tip's local y to 65 when an event HUD is shown and to 26 otherwise, leaving x and z
    /// untouched.
    /// </summary>
    void SetOffsetForHUDEvents(bool enable, Transform tr)
    {
        float _y = enable ? 65 : 26;
        Vector3 pos = tr.localPosition;
        pos.y = _y;
        tr.localPosition = pos;
    }

    void OnInitialize()
    {
        // All tips are hidden each time the screen initialises, so none carry over from a previous
        // visit.
        foreach (GameObject go in _townTips)
        {
            go.SetActive(false);
        }

        // Create Town chat
        UIManager.Instance.OpenUI("UITownChat");

	    // Check if we have an event HUD to display.

        TournamentData currentT = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        // InitEventHud relies on both a current Normal tournament and the "UITownChat" UI opened
        // above, so both the null check and the order matter.
        if (currentT != null)
        {
            InitEventHud();
        }

        // Forces the next UpdateSpenderButton to rebuild the time text whatever minute it is.
        _tsTriggerMinutes = -1;
        GameManager.Instance.CurrGameMode = GameManager.EW_GAME_MODE.SINGLE;

        _moveBtn.SetActive(false);

        _playerNickname.text = Gluon.Instance.playerInfo.nickName;

        PlayerInfoManager.Singleton.LocalPlayerInfo.UpdateTableInfo();

		UpdateQuestButton();

        EndlessLevel._isEndlessLevel = false;

        HideTutorialUI();

        TutorialTownManager.Instance.InitTownCompoment(this);
        TutorialTownManager.Instance.ResetActiveTutorial();

        UIButtonMessage._allowMulti = false;

        UpdateMonthCardButton();

        SetNewBgAndNewNumber ();

        // Priority chain: the nickname screen comes first. Next, tutorial start is checked. If no
        // tutorial is running, the chain shows at most one of the mage unlock notice, the gift
        // store or the daily bonus, in that order.
        if (CheckNickname())
        {
        }
        else
        {
            TutorialTownManager.Instance.CheckIfStartTutorial();
            if (TutorialTownManager.Instance._inTutorialFlag)
            {
            
            }
            else
            {
                if(PlayerInfoManager.Singleton.AccountProfile._curRole != Role.ROLE_KNIGHT && _flagToShowUnlcokMage)
                {
                    UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_UNLOCK_MAGE_NOTIFICATION"), Localization.instance.Get("IDS_CONGRATULATION"), MB_TYPE.MB_OK);
                    _flagToShowUnlcokMage = false;
                }
                else
                {
                    if (CheckIfStartGiftStore())
                    {
                    }
                    else
                    {
                        CheckDailyBonus();
                    }
                }

                // The event list is considered only outside a tutorial and after every tutorial is
                // finished, and CheckEventList itself limits it to once per session.
                if (TutorialTownManager.Instance.IfAllTutorialHaveFinish())
                {
                    CheckEventList();
                }
            }
        }

        // Update the VP counts in all the headers.
        HUDBattleTopBar[] hudBars = GetComponentsInChildren<HUDBattleTopBar>();
        // The header VP text is refreshed for every HUDBattleTopBar below this screen.
        foreach (HUDBattleTopBar hudBar in hudBars)
        {
            if (hudBar != null)
            {
                hudBar.UpdateVpDisplay();
            }
        }

        // Tier Spender Setup
        TournamentData currentTS = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);
        // The spender button becomes visible at once, but its level and slider are filled only
        // when the asynchronous VP reply reaches OnGetSpenderVPForButton.
        if (currentTS != null)
        {
            _tsButton.SetActive(true);
            RequestVPValues(TournamentTypes.Spender, OnGetSpenderVPForButton);
        }
        else
        {
            _tsButton.SetActive(false);
        }

        // Activates the auto-download manager
        UIManager.Instance.OpenUI("UIBundleDownload");

        // Check if the user's config file is consistent with the server config file
        // If the config file is inconsistent, issue the user a message and have
        // them re-download the config file by restarting the game.
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(CheckDynamicConfig());
        }
    }

    /// <summary>
    /// Precondition: a current Normal tournament exists, because its _actionType is read without a
    /// null check. Chat and tutorial tip are offset for every action type, but a HUD opens only for
    /// the types listed below.
    /// </summary>
    void InitEventHud()
    {
        TournamentData currentT = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);

        GameObject chatUI = UIManager.Instance.GetUI("UITownChat");
        UIChatHandler chatHandler = chatUI.GetComponent<UIChatHandler>();
        chatHandler.SetOffsetForHUDEvents(true);

        Transform tutTip = this.transform.FindChild("Others/Anchor(tutorial)/OffsetTip");
        if (tutTip != null)
        {
            SetOffsetForHUDEvents(true, tutTip);
        }

        // Slayer
        GameObject survEv = null;
        // SURVIVAL_KILL opens "UIHUDEvent", and EVOLUTION, FUSION and GACHA open
        // "UIHUDEventFusion". Both are then read through a UIHUDEvent component, so each prefab
        // must carry one.
        if (currentT._actionType == ActionTypes.SURVIVAL_KILL)
        {
            UIManager.Instance.OpenUI("UIHUDEvent");
            survEv = UIManager.Instance.GetUI("UIHUDEvent");
        }
        else if (currentT._actionType == ActionTypes.EVOLUTION || currentT._actionType == ActionTypes.FUSION || currentT._actionType == ActionTypes.GACHA)
        {
            UIManager.Instance.OpenUI("UIHUDEventFusion");
            survEv = UIManager.Instance.GetUI("UIHUDEventFusion");
        }
        if (survEv != null)
        {
            UIHUDEvent uItEvent = survEv.GetComponent<UIHUDEvent>();
            uItEvent.Init(currentT);
        }
    }

    IEnumerator CheckDynamicConfig()
    {
        // Wait a few seconds so that the start up animation
        // wont overlap with the restart dialog
        yield return new WaitForSeconds(2.0f);

        string payload = "{\"op_type\": \"configVersion\",  \"messageType\": \"status\"}";
        // Sends a status request asking for the server's config version; OnCheckDynamicConfig
        // handles the reply.
        Utils.CustomGameServerMessage(payload, GameManager.Instance.CGSID, OnCheckDynamicConfig);
    }

    /// <summary>
    /// On success, the reply's "uuid" is compared with the stored LiveOpsConfigUUID. A restart
    /// prompt is shown only when a stored value exists and differs. Examples: stored empty, server
    /// "x" → stored silently. Stored "x", server "y" → prompt, then "y" is stored.
    /// </summary>
    void OnCheckDynamicConfig(CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            Hashtable ht = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload as string);
            string serverUUID = ht["uuid"] as string;
            if(String.IsNullOrEmpty(serverUUID) == false)
            {
                if (string.IsNullOrEmpty(GameManager.Instance.LiveOpsConfigUUID) == false && GameManager.Instance.LiveOpsConfigUUID != serverUUID)
                {
                    UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_RESTART_GAME_TEXT"), string.Empty, MB_TYPE.MB_OK, OnRestartDialogClickOk);
                }
                GameManager.Instance.LiveOpsConfigUUID = serverUUID;
            }
        }
        else
        {
            // On failure, an error box appears only when an error code can be parsed from the
            // payload; otherwise the failure is silent.
            string errString = Utils.GetCGSErrorCode (cgsmm.response.payload);
            if (!string.IsNullOrEmpty (errString)) {
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox (errString);
            }
        }
    }

    void OnRestartDialogClickOk(ID_BUTTON button)
    {
        RestartManager.Instance.Restart();
    }

    /// <summary>
    /// Closes the UIs that OnInitialize and InitEventHud may have opened. It returns early when
    /// UIManager.Instance is already null.
    /// </summary>
    void OnDisable()
    {
        if (UIManager.Instance == null)
            return;

        UIManager.Instance.CloseUI("UITownChat");
        UIManager.Instance.CloseUI("UIHUDEvent");
        UIManager.Instance.CloseUI("UIHUDEventFusion");
    }

    void OnLevelWasLoaded(int level)
    {
        // Bit test on the substep flags. The whole value is then replaced with GAME_DEFAULT, which
        // clears every other flag as well, so a later load does not re-enter the world map.
        if((GameManager.Instance.CurrentSubStep & GameManager.EW_GAME_SUBSTEPS.GAME_TOWN_WORLDMAP) != 0)
        {
            GameManager.Instance.CurrentSubStep = GameManager.EW_GAME_SUBSTEPS.GAME_DEFAULT;
            OnStartBattle();
        }
    }

    void OnStartBattle()
    {
        GoToWorldMap();
    }

    /// <summary>
    /// Checks login, then swaps this screen for the inventory. The rune tutorial is shown once per
    /// install, and only after every town tutorial is finished while the inventory holds a rune.
    /// </summary>
    void OnInventoryButton()
    {
        GluonManager.Instance.CheckLogin();
        UIManager.Instance.CloseUI("TownHome");
        UIManager.Instance.OpenUI("Inventory");

        // Show Rune Tutorial
        // Check Tutorial Availability & Rune Existence
        if (TutorialTownManager.Instance.IfAllTutorialHaveFinish() && !isShowedRuneTutorial
			&& PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory.HasAnyItem(ItemType.Rune))
        {
            isShowedRuneTutorial = true;
            PlayerPrefs.SetInt(RuneTutorialKey, 0); // there's no value, we only need to save key
            UIMessageBoxManager.Instance.ShowRuneTutorial();
        }
    }

    void OnStoreButton()
    {
        GluonManager.Instance.CheckLogin();
        UIManager.Instance.CloseUI("TownHome");
        UIManager.Instance.OpenUI("Store");
    }

    void OnClickGacha()
    {
        UIManager.Instance.CloseUI("TownHome");
        UIManager.Instance.OpenUI("Gacha");
    }
	
	void OnQuestButtonClick()
	{
        UIManager.Instance.CloseUI("TownHome");
        UIManager.Instance.OpenUI("Quest");
	}

    void OnClickOpenSocial()
    {
        GluonManager.Instance.Friends.TryToOpenFriendsUI(true);
    }

    /// <summary>
    /// This screen closes immediately, while "TieredSpender" opens only when the VP reply arrives.
    /// With no current spender tournament, RequestVPValues sends nothing and no screen opens.
    /// </summary>
    void OnSpenderButtonClick()
    {
        UIManager.Instance.CloseUI("TownHome");
        RequestVPValues(TournamentTypes.Spender, OnGetVPValuesAndShowEvent);
    }

    /// <summary>
    /// Requests only the local account's entry from the tournament's player leaderboard. Example:
    /// tournament id 42 → "player_42_leaderboard". Nothing is sent, and deleg is never called, when
    /// the tournament type has no current tournament.
    /// </summary>
    public void RequestVPValues(TournamentTypes t, GetLeaderboardEntriesMessage.OnResponse deleg)
    {
        TournamentData spenderTournament = TournamentManager.Instance.GetCurrentTournament(t);
        if (spenderTournament != null)
        {
            string tLeaderboard = string.Format("player_{0}_leaderboard", spenderTournament._tournamentId);
            List<System.String> ids = new List<System.String>();
            ids.Add(GluonManager.Instance.AccountName);

            Gluon.Instance.GetLeaderboardEntries(
                                tLeaderboard,
                                ids,
                                zenmetor.Telbeto.EntityType.PLAYER,
                                deleg,
                                EW_CONST.GLUON_REQUEST_TIMEOUT);
        }
    }

    /// <summary>
    /// Exactly one entry stores its value, truncated to int, as the tournament VP; zero or several
    /// entries store 0. A failed request leaves the stored VP unchanged.
    /// </summary>
    void UpdateVPAttribute(GetLeaderboardEntriesMessage getLeaderboardEntriesMessage, TournamentTypes t)
    {
        if (getLeaderboardEntriesMessage.succeeded)
        {
            List<RankedLeaderboardEntry> entries = getLeaderboardEntriesMessage.response.entries;
            TournamentData tournament = TournamentManager.Instance.GetCurrentTournament(t);
            if (entries.Count == 1)
            {
                foreach (RankedLeaderboardEntry entry in entries)
                {
                    PlayerInfoManager.Singleton.AccountProfile.SetTournamentVP(tournament._tournamentId, (int)entry.value);
                    break;
                }
            }
            else
            {
                PlayerInfoManager.Singleton.AccountProfile.SetTournamentVP(tournament._tournamentId, 0);
            }
        }
    }

    /// <summary>
    /// The spender screen opens whether or not the request succeeded, showing whatever VP is
    /// stored.
    /// </summary>
    void OnGetVPValuesAndShowEvent(GetLeaderboardEntriesMessage getLeaderboardEntriesMessage)
    {
        UpdateVPAttribute(getLeaderboardEntriesMessage, TournamentTypes.Spender);
        UIManager.Instance.OpenUI("TieredSpender");
    }

    /// <summary>
    /// Redraws the button after the reply even on failure, in which case the previously stored VP
    /// is used.
    /// </summary>
    void OnGetSpenderVPForButton(GetLeaderboardEntriesMessage getLeaderboardEntriesMessage)
    {
        UpdateVPAttribute(getLeaderboardEntriesMessage, TournamentTypes.Spender);
        SetupSpenderButton();
    }

    GameObject _towerMessageBox;

    /// <summary>
    /// Closes any open tower message box and drops the reference before acting on the result. The
    /// survival mode UI opens only on success.
    /// </summary>
    void OnEnteredMap(bool succeeded)
    {
        if (_towerMessageBox != null)
        {
            UIMessageBoxManager.Instance.CloseMessageBox(_towerMessageBox);
            _towerMessageBox = null;
        }
        if (succeeded)
        {
            UIManager.Instance.OpenUI("UISurvivalMode");
        }
    }

    void OnClickOpenGuild()
    {
        GuildManager.Instance.tryToOpenGuildUI(true);
    }

    /// <summary>
    /// Hides the icon for a null or empty sprite name. Otherwise it sets the sprite on the child
    /// named "Icon" and scales it to fit 80 units on its longer side without enlarging it. A null
    /// functionName keeps the button's current handler.
    /// </summary>
    public void SetContextIcon( string spriteName , string functionName )
    {
        if (string.IsNullOrEmpty (spriteName)) {
            _contextIcon.gameObject.SetActive (false);
        } else {
            _contextIcon.gameObject.SetActive (true);

            UISprite[] sprites = _contextIcon.gameObject.GetComponentsInChildren<UISprite> ();
            UISprite target = null;
            foreach (UISprite sprite in sprites) {
                if (sprite.gameObject.name == "Icon") {
                    target = sprite;
                    break;
                }
            }

            if (target != null) {
                target.spriteName = spriteName;

                Rect outer = target.GetAtlasSprite ().outer;
                float max_size = Mathf.Max (outer.width, outer.height);
                // Example: a 160x40 sprite gives max 160 and scale 0.5, so 80x20. A 50x30 sprite
                // gives min(1.6, 1) = 1, so it stays 50x30.
                float target_scale = Mathf.Min (80f / max_size, 1f);

                target.cachedTransform.localScale = new Vector3 (outer.width * target_scale, outer.height * target_scale, 1f);

                // The button is looked up under the context icon's parent, not under the icon
                // itself.
                UIButtonMessage button = _contextIcon.transform.parent.GetComponentInChildren<UIButtonMessage> ();
                if (functionName != null) {
                    button.functionName = functionName;
                }
            }
        }
    }

    /// <summary>
    /// Toggles the static hidden flag and turns the arrow icon 180 degrees about Y while hidden. It
    /// also re-enables the tool colliders that StartMoveTools turns off.
    /// </summary>
    public void OnExtendToolsFinished()
    {
        TownHUDGestureProcessor._hidePanel = !TownHUDGestureProcessor._hidePanel;
        _extendIcon.transform.localRotation = Quaternion.Euler (Vector3.up * (TownHUDGestureProcessor._hidePanel ? 180f : 0f ));
        ChangeToolsButtonsState (true);
    }

    void OnOpenMailbox()
    {
        UIManager.Instance.CloseUI("TownHome");
        UIManager.Instance.OpenUI("Mailbox");
    }

    /// <summary>
    /// Uses the cached state from UpdateGuildAndLeaderboardState, so a server change takes effect
    /// from the next frame.
    /// </summary>
    void OnOpenLeaderboard()
    {
        if (isLeaderboardEnable)
        {
            UIManager.Instance.CloseUI("TownHome");
            UIManager.Instance.OpenUI("ScoreBoard");
        }
        else
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.Localize("IDS_SERVER_DOWN_LEADERBOARD"), string.Empty, MB_TYPE.MB_OK);
        }
    }

    void OnOpenSkills()
    {
        UIManager.Instance.CloseUI("TownHome");
        UIManager.Instance.OpenUI("Skills");
    }

    /// <summary>
    /// Runs the per-frame refreshes. The spender work is skipped entirely while no spender
    /// tournament is current.
    /// </summary>
    void Update()
    {
        UpdateMailState();
        UpdateGiftTime();
        UpdateGuildAndLeaderboardState();
        UpdateMonthCardButton();

        if (_hasChangeNickname)
        {
            _hasChangeNickname = false;
            _playerNickname.text = Gluon.Instance.playerInfo.nickName;
        }

        if (TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender) != null)
        {
            UpdateSpenderButton();
            UpdateSpenderMilestone();
        }
    }

    /// <summary>
    /// Tries to show a reached milestone about once per second. While one is already showing, the
    /// timer is held at 0, so the next attempt waits a full second after it closes.
    /// </summary>
    void UpdateSpenderMilestone()
    {
        if (RALNOFENSpenderNotificationManager.Instance.isShowingMilestone())
        {
            timer = 0;
        }
        else
        {
            timer += Time.deltaTime;
            if (timer > 1f)
            {
                RALNOFENSpenderNotificationManager.Instance.TryShowMilestoneReached();
                timer = 0;
            }
        }
    }

    /// <summary>
    /// Runs every frame but rebuilds the text only when the minute component of the time left
    /// changes. Time left is measured against TimeUtils.GetPSTDateTime.
    /// </summary>
    void UpdateSpenderButton()
    {
        TournamentData currentTournament = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);
        if (currentTournament == null)
        {
            _tsButton.SetActive(false);
        }
        else
        {
            _tsButton.SetActive(true);
            TimeSpan timeLeft = currentTournament._endTime.Subtract(TimeUtils.GetPSTDateTime());
            if (timeLeft.Minutes != _tsTriggerMinutes)
            {
                string locKey = null;
                // The days format is used for time left of a day or more, the hours format
                // otherwise; both get days, hours and minutes. Example: 2d 3h 15m →
                // IDS_EVENT_TIME_FORMAT with (2, 3, 15).
                if (timeLeft.Days > 0)
                {
                    locKey = "IDS_EVENT_TIME_FORMAT";
                }
                else
                {
                    locKey = "IDS_EVENT_TIME_FORMAT_HOURS";
                }
                _tsTimeLeft.text = string.Format(Localization.instance.Get(locKey), timeLeft.Days, timeLeft.Hours, timeLeft.Minutes);
                _tsTriggerMinutes = timeLeft.Minutes;
            }
        }
    }

    /// <summary>
    /// Precondition: a current spender tournament exists with at least one milestone and a non-zero
    /// last milestoneVp, which divides below. The last milestone's VP is one cycle length, and the
    /// level keeps counting across repeated cycles.
    /// </summary>
    public void SetupSpenderButton()
    {
        TournamentData tourny = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);

        int refLevel = -1;
        // vpToCheck is the VP within the current cycle, and refLevel is the highest milestone
        // index it has reached, or -1 below the first. vpToCheck is always below the last
        // milestone, so refLevel never reaches the last index and refLevel + 1 below stays in
        // range.
        int vpToCheck = PlayerInfoManager.Singleton.AccountProfile.GetTournamentVp(tourny._tournamentId) % tourny.milestones[tourny.milestones.Count - 1].milestoneVp;
        for (int i = 0; i < tourny.milestones.Count; i++)
        {
            if (vpToCheck >= tourny.milestones[i].milestoneVp && i > refLevel)
            {
                refLevel = i;
            }
        }

        // Set to full before reading the foreground scale, so the width read is that of a full
        // bar.
        _tsSlider.sliderValue = 1.0f;
        Vector3 foregroundScale = _tsSlider.foreground.transform.localScale;
        float foregroundWidth = foregroundScale.x;

        int levelGroup = PlayerInfoManager.Singleton.AccountProfile.GetTournamentVp(tourny._tournamentId) / tourny.milestones[tourny.milestones.Count-1].milestoneVp;

        // we need to update the analytics player level property to show the correct level based on 
        // repetition number of tier spender tournament.
        int finalPlayerLevel = (levelGroup * tourny.milestones.Count) + refLevel + 1; 

        _tsLevel.text = string.Format(Localization.instance.Get("IDS_TS_EVENT_BUTTON_LVL"), finalPlayerLevel);
        AnalyticManager.Instance.SetTierSpenderPlayerLevel (finalPlayerLevel);

        // we also need to update tier spender repetition number property with correct levelGroup value
        int repetitionNumber = PlayerInfoManager.Singleton.AccountProfile.GetTournamentVp(tourny._tournamentId) / tourny.milestones[tourny.milestones.Count - 1].milestoneVp;
        AnalyticManager.Instance.SetTierSpenderRepetitionNumber(repetitionNumber);

        float sliderVal = 0;
        if (refLevel >= 0)
        {
            float levelVp = vpToCheck - tourny.milestones[refLevel].milestoneVp;
            // Progress between the reached milestone and the next one. Continuing the example:
            // (250 - 100) / (300 - 100) = 0.75. The slider stays at 0 below the first milestone.
            sliderVal = levelVp / (float)(tourny.milestones[refLevel + 1].milestoneVp - tourny.milestones[refLevel].milestoneVp);
        }

        _tsSlider.sliderValue = sliderVal;

        if (!_tsOrigEffectPosSet)
        {
            _tsEffectStartPos = _tsEffectGroup.transform.localPosition;
            _tsOrigEffectPosSet = true;
        }

        // Moves the effect along the bar by the filled width. Example: width 200 and slider 0.75 →
        // 150 to the right of the start position.
        _tsEffectGroup.transform.localPosition = new Vector3(_tsEffectStartPos.x + (foregroundWidth * sliderVal), 
                                                            _tsEffectStartPos.y, 
                                                            _tsEffectStartPos.z);

        // Also refreshes the time text, so the button is complete right after the VP reply.
        UpdateSpenderButton();
    }

    
	/// <summary>
	/// Priority: a full mailbox shows the full badge and text. Otherwise a zero count hides both
	/// badges, and any other count shows the number. Nothing changes while the mailbox is not
	/// available.
	/// </summary>
	void UpdateMailState()
	{
        if (GluonManager.Instance != null && GluonManager.Instance.Mailbox != null)
        {
            if (GluonManager.Instance.Mailbox.Full)
            {
                _mailFullBG.SetActive(true);
                _mailNumberBG.SetActive(false);
                _mailNumber.text = Localization.instance.Get("IDS_FULL");
            }
            else if (GluonManager.Instance.Mailbox.NewMailCount == 0)
            {
                _mailNumberBG.SetActive(false);
                _mailFullBG.SetActive(false);
                _mailNumber.text = "";
            }
            else
            {
                _mailFullBG.SetActive(false);
                _mailNumberBG.SetActive(true);
                _mailNumber.text = GluonManager.Instance.Mailbox.NewMailCount.ToString();
            }
        }
	}

	void ResetQuestButton()
	{
		questCompletedBG.SetActive (false);

        labelNewQuestCount.gameObject.SetActive(false);
        questNumberBG.SetActive(false);
	}
    
	/// <summary>
	/// A completed quest takes priority: it shows the completed badge and hides the new-quest
	/// count. Only when no quest is completed are new quests counted and shown.
	/// </summary>
	public void UpdateQuestButton()
	{
		int completeQuestNumber = QuestManager.instance.GetCompletedQuestCount ();

		if( completeQuestNumber > 0 )
		{
			questCompletedBG.SetActive(true);

            labelNewQuestCount.gameObject.SetActive(false);
            questNumberBG.SetActive(false);
		}
		else
		{
			questCompletedBG.SetActive(false);
			int newQuests = QuestManager.instance.GetNewQuestCount();
			labelNewQuestCount.gameObject.SetActive(newQuests > 0);
			questNumberBG.SetActive(newQuests > 0);

			if( newQuests > 0 )
			{
				labelNewQuestCount.text = newQuests.ToString();
			}
		}
	}

	// For tutorial & quirkies
	public void Hide()
	{
		// Pushes the screen 10 units along z; Show undoes it. The offsets add up, so calls must be
		// paired: two Hide calls and one Show leave it 10 units back.
		transform.localPosition += 10 * Vector3.forward;
	}
	
	public void Show()
	{
		transform.localPosition -= 10 * Vector3.forward;
	}
	
	void GoToWorldMap()
	{
        // Builds the world map before swapping the screens.
        WorldMapController.Instance.CreateWorldMap (0);

        UIManager.Instance.CloseUI("TownHome");
        UIManager.Instance.OpenUI("WorldMapHome");
	}

	// TUTORIAL FUNCTIONS
	void HideTutorialUI()
	{
		// Hides the tutorial panel, every arrow with its collider change, and the collider mask.
		_tutorialPanel.SetActive(false);
        for (int i = 0; i < _arrow.Length; ++i)
        {
            ChangeArrowAndCollider(i, false);
        }
        _tutorialColliderMask.SetActive(false);
	}

	/// <summary>
	/// Shows the panel and shows the collider mask unless the tutorial's _isOpen is set. The tip
	/// text is replaced only when tip ids are present; otherwise the previous text stays.
	/// </summary>
	public void DoStartTutorialTown(string tutorialId)
	{
		TutorialTown tutorialTown = TutorialTownManager.Instance.GetTutorialTown(tutorialId);
		
		_tutorialPanel.SetActive(true);
		_tutorialColliderMask.SetActive(!tutorialTown._isOpen);

		if (tutorialTown._tipIds != null && tutorialTown._tipIds.Length >0)
		{
			_tutorialTip.text = Localization.instance.Get(tutorialTown._tipIds);
		}

        if (tutorialId == TutorialTownManager._town_equip_10 || tutorialId == TutorialTownManager._town_map_30 || tutorialId == TutorialTownManager._town_skill_50 || tutorialId == TutorialTownManager._town_fusion_60 || tutorialId == TutorialTownManager._town_evolution_70 || tutorialId == TutorialTownManager._town_gacha_80)
        {
            // For the six listed steps, the tools animation is played while _offsetTransform's x
            // is above -300.
            if (_offsetTransform.localPosition.x > -300)
            {
                MyUIButtonPlayAnimation mPlayAnimButtom = gameObject.GetComponentInChildren<MyUIButtonPlayAnimation>();
                if (mPlayAnimButtom != null)
                {
                    mPlayAnimButtom.Play(true);
                }
            }
        }

        // Maps each tutorial step to its arrow index. Ids not listed show no arrow.
        if (tutorialId == TutorialTownManager._town_equip_10 || tutorialId == TutorialTownManager._town_fusion_60 || tutorialId == TutorialTownManager._town_evolution_70)
        {
            ChangeArrowAndCollider(1, true);
        }
        else if (tutorialId == TutorialTownManager._town_map_30)
        {
            ChangeArrowAndCollider(0, true);
        }
        else if (tutorialId == TutorialTownManager._town_quest_40 || tutorialId == TutorialTownManager._town_quest_41
            || tutorialId == TutorialTownManager._town_quest_51 || tutorialId == TutorialTownManager._town_quest_61)
        {
            ChangeArrowAndCollider(4, true);
        }
        else if (tutorialId == TutorialTownManager._town_skill_50)
        {
            ChangeArrowAndCollider(3, true);
        }
        else if (tutorialId == TutorialTownManager._town_gacha_80)
        {
            ChangeArrowAndCollider(5, true);
        }
	}

    /// <summary>
    /// Index must be within _arrow. It hands the arrow's parent object to Utils.ChangeColliderZPos
    /// along with the active flag, then toggles the arrow itself.
    /// </summary>
    public void ChangeArrowAndCollider(int arrowIndex, bool active)
    {
        Utils.ChangeColliderZPos(_arrow[arrowIndex].transform.parent.gameObject, active, -2f, -30f);

        _arrow[arrowIndex].SetActive(active);
    }

	/// <summary>
	/// Ignores the id and always clears all tutorial UI.
	/// </summary>
	public void DoFinishTutorialTown(string tutorialId)
	{
		HideTutorialUI();
	}

    public void StartMoveTools()
    {
        ChangeToolsButtonsState(false);
    }

    /// <summary>
    /// Affects every active collider under _offsetTransform. Inactive ones are not collected, so
    /// they keep their state.
    /// </summary>
    void ChangeToolsButtonsState(bool isEnable)
    {
        Collider[] colliders = _offsetTransform.GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            c.enabled = isEnable;
        }
    }

    /// <summary>
    /// Out-of-range indexes are ignored. Other open tips stay open.
    /// </summary>
    public void OpenTips(int index)
    {
        if (index >= 0 && index < _townTips.Length)
        {
            _townTips[index].SetActive(true);
        }
    }

    void OnCloseTips()
    {
        foreach (GameObject go in _townTips)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Returns false only on a jailbroken device whose global config sets
    /// "jailbroken_forbid_in_pvp" to 1. The direct cast unboxes, so that setting must be stored as
    /// a boxed int.
    /// </summary>
    public bool IsJailbrokenCanEnterPvp()
    {
        bool isJailbroken = Integrity.IsJailbroken();
        if (isJailbroken)
        {
            object option = DataManager.Instance.CurGlobalConfig.getConfig("jailbroken_forbid_in_pvp");
            if (option != null && (int)option == 1)
            {
                return false;
            }
        }
        return true;
    }
}
