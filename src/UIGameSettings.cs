/*
 * Drives the settings panel. On open it stops the player's movement, sets a static flag marking
 * the panel active, places the forum and server-switch buttons by system language, and reads the
 * customer-support unread count into a badge. Start labels the sound and music toggles and
 * subscribes to support notifications, and OnDestroy removes that subscription. Update retries
 * registering the player id with the support plugin until player info exists. The click handlers
 * toggle sound, open other panels or external pages, or confirm and relaunch for a server change;
 * handlers that leave the panel clear _UIIsActive, and Restart also clears it.
 */
using UnityEngine;
using System;

public class UIGameSettings : MonoBehaviour, IRestartable
{
    public UILabel _labelSoundFX;
    public UILabel _labelMusic;

    public GameObject buttonForum;
	public GameObject buttonSwitchServer;
	public GameObject buttonSwitchHero;
    public GameObject buttonMoreGames;
    public GameObject moreGamesBadge;

    public GameObject buttonHelpShift;
    public GameObject helpShiftBadge;

    private bool _needShowSwitchServerButton;
    private int notificationCount;
    /// <summary>
    /// This guard makes sure the support user id is registered once, either in OnInitialize or
    /// later in Update.
    /// </summary>
    private bool isCustomerSupportIdSet;

    /// <summary>
    /// The flag is static, so it is shared across panel instances and outlives them; Restart clears
    /// it.
    /// </summary>
    public static bool _UIIsActive = false;

    private void OnInitialize()
    {
        _needShowSwitchServerButton = LocalizationContainer.CurSystemLang == "zh-Hans";
        UIGameSettings._UIIsActive = true;

        LevelManager.Singleton.StopActorMoving();

        // Without player info, notificationCount keeps its earlier value (0 the first time), and
        // the badge shows that until Update or a notification event refreshes it.
        if (zenmetor.Telbeto.Gluon.Instance != null)
        {
            Zenmetor.Plugins.ACustomerSupport.CustomerSupport.SetUserId(zenmetor.Telbeto.Gluon.Instance.playerInfo.playerId);
            isCustomerSupportIdSet = true;
            notificationCount = Zenmetor.Plugins.ACustomerSupport.CustomerSupport.NotificationCount;
        }
        OnHelpShiftNotificationCount(notificationCount);

        // When the system language is Simplified Chinese, the server-switch button is shown and
        // the forum button is moved right to x=109 to sit beside it. Otherwise the forum button is
        // placed at x=0 and the switch button is hidden.
        if (LocalizationContainer.CurSystemLang == "zh-Hans")
        {
            buttonSwitchServer.SetActive(true);
            buttonForum.transform.localPosition = new Vector3(109, -250, -1);
        }
        else
        {
            buttonForum.transform.localPosition = new Vector3(0, -250, -1);
            buttonSwitchServer.SetActive(false);
        }
        // The more-games badge is always hidden here, and the more-games button itself is hidden
        // for two particular store builds.
        moreGamesBadge.SetActive(false);
        if (AJavaTools.Properties.IsBuildTStore() || AJavaTools.Properties.IsBuildAmazon())
        {
            Debug.Log("ABC: Setting buttonMoreGames.SetActive(false) in UIGameSettings");
            buttonMoreGames.SetActive(false);
        }
    }

    void Start()
    {
        _needShowSwitchServerButton = LocalizationContainer.CurSystemLang == "zh-Hans";

        if (SoundManager.Instance.EnableSFX)
        {
            _labelSoundFX.text = Localization.instance.Get("IDS_GAMEPAUSE_SOUNDFX_ON");
        }
        else
        {
            _labelSoundFX.text = Localization.instance.Get("IDS_GAMEPAUSE_SOUNDFX_OFF");
        }

        if (SoundManager.Instance.EnableBGM)
        {
            _labelMusic.text = Localization.instance.Get("IDS_GAMEPAUSE_MUSIC_ON");
        }
        else
        {
            _labelMusic.text = Localization.instance.Get("IDS_GAMEPAUSE_MUSIC_OFF");
        }
        
        // The subscription made here is removed in OnDestroy. QueryNotifications asks the plugin
        // for a fresh count, which arrives through this event.
        Zenmetor.Plugins.ACustomerSupport.CustomerSupport.NotificationReceived += OnCustomerSupportNotificationReceived;
        Zenmetor.Plugins.ACustomerSupport.CustomerSupport.QueryNotifications();

        // Register for restarts since we may need to reset static variables
        RestartManager.Instance.RegisterRestartable(this);
    }

    //to call once CustomerSupport API identifies the respawn of the Application
    void Update()
    {
        // This runs every frame, but the body executes at most once, as soon as player info
        // becomes available.
        if (!isCustomerSupportIdSet && zenmetor.Telbeto.Gluon.Instance != null)
        {
            isCustomerSupportIdSet = true;
            Zenmetor.Plugins.ACustomerSupport.CustomerSupport.SetUserId(zenmetor.Telbeto.Gluon.Instance.playerInfo.playerId);
            notificationCount = Zenmetor.Plugins.ACustomerSupport.CustomerSupport.NotificationCount;
            OnHelpShiftNotificationCount(notificationCount);
        }       
    }

    public void Restart()
    {
        // Called through IRestartable; the static flag would otherwise survive a restart and still
        // report the panel as active.
        UIGameSettings._UIIsActive = false;
    }

    void OnDestroy()
    {
        // unsubscribe from events to avoid problems/leaks
        Zenmetor.Plugins.ACustomerSupport.CustomerSupport.NotificationReceived -= OnCustomerSupportNotificationReceived;
    }

	// Sound control
    void OnClickSoundFX()
    {
        // Turning effects on plays the open sound as an audible check, and turning them off stops
        // any effects that are playing.
        SoundManager.Instance.EnableSFX = !SoundManager.Instance.EnableSFX;
        if (SoundManager.Instance.EnableSFX)
        {
            _labelSoundFX.text = Localization.instance.Get("IDS_GAMEPAUSE_SOUNDFX_ON");
            SoundManager.Instance.PlayOpenSoundEffect();
        }
        else
        {
            _labelSoundFX.text = Localization.instance.Get("IDS_GAMEPAUSE_SOUNDFX_OFF");
            SoundManager.Instance.StopAllSoundEffect();
        }
    }

    void OnClickMusic()
    {
        // Music toggles the same way, and turning it on also plays the open sound.
        SoundManager.Instance.EnableBGM = !SoundManager.Instance.EnableBGM;
        if (SoundManager.Instance.EnableBGM)
        {
            _labelMusic.text = Localization.instance.Get("IDS_GAMEPAUSE_MUSIC_ON");
            SoundManager.Instance.PlayOpenSoundEffect();
        }
        else
        {
            _labelMusic.text = Localization.instance.Get("IDS_GAMEPAUSE_MUSIC_OFF");
        }
    }

	// Credits
    void OnClickCredits()
    {
        // The panel is closed before Credits opens, and the credits achievement is reported on
        // every visit.
        UIManager.Instance.CloseUI("UIGameSettings");
        UIManager.Instance.OpenUI("Panel(Credits)", null);
        UIGameSettings._UIIsActive = false;
        PluginManager.Instance.gameCenter.ReportAchievement(GameCenter.AchievementType.Credits);
    }

    void OnClickTermAndUse()
    {
        Application.OpenURL("http://www.publisher.example/legal");
    }

    void OnClickForum()
    {
        Application.OpenURL("http://forum.publisher.example/forumdisplay.php?177-Blood-amp-Glory-Immortals");
    }

    void OnClickAccountSetting()
    {
        UIManager.Instance.OpenUI("Nickname", null);
        UIManager.Instance.CloseUI("UIGameSettings");
        UIGameSettings._UIIsActive = false;
    }

    void OnClickChangeCharacter()
    {
        // Sets the game step to launch and loads the entry scene, and preselects the current role
        // so hero selection starts from it.
        GameManager.Instance.CurrentStep = GameManager.EW_GAME_STEPS.LUANCH;
        Application.LoadLevel("enterPointScene");
        GluonManager.Instance.SelectedRole = (EnumRole)PlayerInfoManager.Singleton.AccountProfile._curRole;
        UIGameSettings._UIIsActive = false;
    }

    void OnClickChangeServer()
    {
           // Asks for confirmation with a yes/no box; only a yes answer in OnChangeServerCallback
           // acts.
           UIMessageBoxManager.Instance.ShowMessageBox(
               Localization.instance.Get("IDS_CHANGE_SERVER_CONFIRM"),
               Localization.instance.Get("IDS_CHANGE_SERVER_TITLE"),
               MB_TYPE.MB_YESNO, 
               OnChangeServerCallback, true);
    }

	private void OnChangeServerCallback(ID_BUTTON buttonID) {
		if (buttonID == ID_BUTTON.ID_YES) {
			// Stores false as the server-selected flag, then relaunches the game.
			EW3DownloadManager.SaveServerSelected(false);
            AJavaTools.Util.RelaunchGame(2000);
		}
	}

    void OnClickBackToTown()
    {
        UIManager.Instance.CloseUI("UIGameSettings");
        UIGameSettings._UIIsActive = false;
    }

    void OnClickMoreGames()
    {
        // The offer placement has to be set before hasGetItemsOfferToShow is read. If no offer is
        // available, a warning box appears and the settings panel stays open.
        CVA.Manager.Instance.SetGetItemsOffer(CVA.PlacementType.More);
        if (CVA.Manager.Instance.hasGetItemsOfferToShow)
        {
            UIManager.Instance.CloseUI("UIGameSettings");
            UIManager.Instance.OpenUI("CVA", null);
            UIGameSettings._UIIsActive = false;
        }
        else
        {
            string title = Localization.instance.Get("IDS_MAIL_WARNING");
            string desc = Localization.instance.Get("IDS_ADCOLONY_NO_VIDEO");
            UIMessageBoxManager.Instance.ShowMessageBox(desc, title, MB_TYPE.MB_OK, null, true);
        }
    }

    void OnClickHelpShift()
    {
        // The player id and nickname are attached only when player info exists, while the email
        // account is always attached.
        if (zenmetor.Telbeto.Gluon.Instance != null)
        {
            string playerId = zenmetor.Telbeto.Gluon.Instance.playerInfo.playerId;
            string playerNickname = zenmetor.Telbeto.Gluon.Instance.playerInfo.nickName;

            Zenmetor.Plugins.ACustomerSupport.CustomerSupport.UserData["playerId"] = playerId;
            Zenmetor.Plugins.ACustomerSupport.CustomerSupport.UserData["NickName"] = playerNickname;
        }
        Zenmetor.Plugins.ACustomerSupport.CustomerSupport.UserData["Email"] = AJavaTools.DeviceInfo.GetEmailAccount();

        bool isFirstDayOfPlaying = false;
        string playerInstallTime = PlayerPrefs.GetString("HelpShiftInstallTime", String.Empty);
        // The first-day flag is set when less than one day has passed since the stored install
        // time; for example, 23 hours gives "1". Otherwise the key is left as it was.
        DateTime installTime;
        if (DateTime.TryParse(playerInstallTime, out installTime) && (DateTime.Now - installTime).TotalDays < 1)
        {
            Zenmetor.Plugins.ACustomerSupport.CustomerSupport.UserData["isFirstDayOfPlaying"] = "1";
        }

        Zenmetor.Plugins.ACustomerSupport.CustomerSupport.Launch();
    }

    void OnHelpShiftNotificationCount(int count)
    {
        string text = null;
        // Only a positive count produces text, so a count of zero or below hides the badge;
        // otherwise the number goes into the badge's child label "Number".
        if (count > 0)
        {
            text = count.ToString();
        }

        if (!string.IsNullOrEmpty(text))
        {
            helpShiftBadge.SetActive(true);
            UILabel badgeNumberLabel = helpShiftBadge.transform.FindChild("Number").GetComponent<UILabel>();
            badgeNumberLabel.text = text;
        }
        else
        {
            helpShiftBadge.SetActive(false);
        }
    }

    void OnCustomerSupportNotificationReceived(object sender, Zenmetor.Plugins.ACustomerSupport.NotificationReceivedEventArgs e)
    {
        // Caches the pushed count so the badge and later reads agree.
        notificationCount = e.NotificationCount;
        OnHelpShiftNotificationCount(notificationCount);
    }

    void OnClickLicense()
    {
        Application.OpenURL(PluginManager.Instance.licenseURL);
    }
}
