/*
 * Main guild overview panel. With no guild, show switches to the guild finder; otherwise it fills
 * member, leader, rank, online, VP and tournament labels, then by _managePanel's page shows either
 * the management view or the left panel with the event banner. The management view lets members
 * leave, invite, toggle applications and edit application type and required GS through two
 * switches. Confirm is enabled only while a switch differs from the stored guild attribute. Server
 * results return through CGSCallback and are dispatched on the message OP. The static label lets
 * setOnlineCount refresh the online count from elsewhere while the panel exists.
 */
using UnityEngine;
using System.Collections.Generic;
using zenmetor.Telbeto;

public class UIGuildTotalPanel : MonoBehaviour,CGSCallback {
    public UILabel _member;
    public UILabel _leader;
    public UILabel _rank;
    public UILabel _online;

    public UIImageButton _application;
    public UIImageButton _leaveButton;
    public UIImageButton _inviteButton;
    public UIImageButton _confirmButton;

    public UIEditableSwitch _gsReqSwitch;
    public UISwitch _appTypeSwitch;
    public GameObject _findGuildGroup;
    public GameObject _leftPanel;
    public GameObject _chat;
    public GameObject _manager;
    public GameObject _notificationIcon;
    public UILabel _notificationLabel;

    public UICheckbox _allowApplication;
    public BoxCollider _checkboxCollider;

    public UIGuildManagementHandler _managePanel;
    public UILabel _vpRank;     // curent guild rank
    public UILabel _vpText;     // label for weekly VP
    public UILabel _vpAllTimeRank;  // all time rank
    public GameObject _tournament;

    public UILabel _alltimeGs;
    public UILabel _alltimeVp;

    /// <summary>
    /// Assigned in show and cleared in OnDestroy; setOnlineCount does nothing while it is null.
    /// </summary>
    private static UILabel _onlineStatic;
    private string _invitePlayerName;
    /// <summary>
    /// The app-type switch index selects from these strings; the chosen string is stored as the
    /// appType attribute and appended to localization keys, so order and spelling matter.
    /// </summary>
    private string[] GuildSettingsTypeOptions = { "Open", "App", "Closed" };

    /// <summary>
    /// tournament timer
    /// </summary>
    public UILabel timeLeft;
    public UILabel timeLeftDesc;

    /// <summary>
    /// web banner texture
    /// </summary>
    public WebTexture eventBanner;
    public WebTexture eventBannerNoEvent;
    public UILabel loading;

    /// <summary>
    /// Unlike show, this does not clamp the count to guildSize.
    /// </summary>
    public static void setOnlineCount() {
        if (_onlineStatic != null) {
            _onlineStatic.text = string.Format(Localization.instance.Get("IDS_GUILD_MEMBER_ONLINE"), GuildManager.Instance.OnlineMemberCount);
        }
    }

    void OnDestroy() {
        _onlineStatic = null;
    }

    /// <summary>
    /// Dispatches by comparing OP to enum names; other ops are ignored.
    /// </summary>
    public void OnCGSSuccess(CGSMessage msg) {
        if (msg.OP == GluonCGSManager.CGSMessageOP.leave_guild.ToString()) {
            onLeave();
        }
        else if (msg.OP == GluonCGSManager.CGSMessageOP.guild_invite.ToString()) {
            onInvite();
        } else if (msg.OP == GluonCGSManager.CGSMessageOP.setup_guild.ToString()) {
            onGuildSettingsChanged();
        }
    }

    public void OnCGSError(CGSMessage msg) {
        GluonCGSManager.Instance.popupConnectError();
    }

    public void OnCGSLogicError(string opType, int errorCode) {
        UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode.ToString(), null);
    }

    /// <summary>
    /// Copies the accepted switch values into the local attributes, so SetConfirmButtonState now
    /// sees no difference and disables confirm.
    /// </summary>
    void onGuildSettingsChanged() {
        GuildManager.Instance.setAttribute("appType", GuildSettingsTypeOptions[_appTypeSwitch.GetCurrentSwitchIndex()]);
        GuildManager.Instance.setAttribute("requiredGS", _gsReqSwitch.GetCurrentSwichValue());
        SetConfirmButtonState();
    }

    /// <summary>
    /// Clears guild data and frees banner textures before closing the guild UI and returning to
    /// TownHome.
    /// </summary>
    void onLeave() {
        GuildManager.Instance.clearGuild();
        ReleaseWebTexture();
        UIManager.Instance.CloseUI("Guild");

        UIManager.Instance.OpenUI("TownHome");
        AnalyticManager.Instance.TrackGuild("leave", "GUILD_LEAVE");
        GuildManager.Instance.OnNewLeavedGuild();
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GUILD_LEAVE_SUCCESS"), Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"), MB_TYPE.MB_OK, null);
        
    }

    void onInvite() {
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GUILD_INVITE_SEND"), Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"), MB_TYPE.MB_OK, null);
        AnalyticManager.Instance.TrackGuild("invite", "GUILD_INVITE");
    }

    public void show() {
        // Without a guild only the finder is shown and the rest of show is skipped.
        if (!GuildManager.Instance.HasGuild) {
            _chat.SetActive(false);
            _manager.SetActive(false);
            _leftPanel.SetActive(false);
            _findGuildGroup.SetActive(true);
            _findGuildGroup.GetComponentInChildren<UIGuildList>().Init();
            return;
        }

        string attr = Localization.instance.Get("IDS_GUILD_MEMBER_COUNT");
        // When over capacity the localized format is recolored by replacing one hex color code
        // inside it.
        if (GuildManager.Instance.guildSize > (int)GuildManager.Instance.getAttribute("max_size")) {
            attr = attr.Replace("00AA00", "AA0000");
        }
        // Shows, for example, 12/50 for 12 members and max_size 50.
        _member.text = string.Format(attr, GuildManager.Instance.guildSize + "/" + (int)GuildManager.Instance.getAttribute("max_size"));
        attr = Localization.instance.Get("IDS_GUILD_LEADER");
        _leader.text = string.Format(attr, GuildManager.Instance.OwnerMember._name);
        _rank.text = string.Format("#{0} ", GuildManager.Instance.LeaderboardRank);
        _onlineStatic = _online;
        // Clamped so the online count never exceeds the member count: 13 online with 12 members
        // shows 12.
        int onlineCount = Mathf.Min(GuildManager.Instance.OnlineMemberCount, GuildManager.Instance.guildSize);
        _onlineStatic.text = string.Format(Localization.instance.Get("IDS_GUILD_MEMBER_ONLINE"), onlineCount);

        // update vp and vp ranks
        _vpText.text = Utils.GetSplitNumberString(GuildManager.Instance.CurrentVp);
        _vpRank.text = string.Format("#{0} ", GuildManager.Instance.CurrentVpRank);
        _vpAllTimeRank.text = string.Format("# {0}", GuildManager.Instance.AllTimeVpRank);
        _alltimeGs.text = Utils.GetSplitNumberString(GuildManager.Instance.TotalGs);
        _alltimeVp.text = Utils.GetSplitNumberString(GuildManager.Instance.TotalVp);

        timeLeftDesc.text = UIUtils.GetTimeDescString();

        if (TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal)!=null)
        {
            _tournament.SetActive(true);
        }
        else {
            _tournament.SetActive(false);
        }

        // Page 2 is the management view; other pages show the left panel, and only page 0 loads
        // the banner.
        if (_managePanel._selectPage == 2) {
            _chat.SetActive(false);
            _manager.SetActive(true);
            _findGuildGroup.SetActive(false);
            setupManager();

            // for webtexture release
            ReleaseWebTexture();
            // Hidden after its textures are released.
            _leftPanel.SetActive(false);
        }
        else {
            _findGuildGroup.SetActive(false);
            _manager.SetActive(false);
            _leftPanel.SetActive(true);
            if ( _managePanel._selectPage == 0 ) {
                UpdateBannerTexture();
            }
        }
    }

    void OnCreateGuild() {
        GuildManager.Instance.OpenCreateGuildUI();
    }

    private void setupManager() {
        // Stored flag 1 means applications allowed; any other value unchecks the box.
        _allowApplication.isChecked = (int)GuildManager.Instance.getAttribute("allow_application") == 1;
        // With _clientCheck set, the owner cannot leave while other members remain; without it
        // leave is always enabled.
        if (CheatManager._clientCheck && GuildManager.Instance.OwnerMember == GuildManager.Instance.SelfMember && GuildManager.Instance.guildSize > 1) {
            _leaveButton.isEnabled = false;
        }
        else {
            _leaveButton.isEnabled = true;
        }
        // Invite is disabled under _clientCheck for roles below RANKS[1].
        if (CheatManager._clientCheck && GuildManager.Instance.SelfMember != null && (int)GuildManager.Instance.SelfMember._attrs["role"] < GuildManager.RANKS[1]) {
            _inviteButton.isEnabled = false;
        }
        else {
            _inviteButton.isEnabled = true;
        }
        // Confirm starts disabled until a switch differs from the stored settings.
        _confirmButton.isEnabled = false;
        // Owner-only flag passed to both switches.
        bool clientCheck = CheatManager._clientCheck && GuildManager.Instance.OwnerMember == GuildManager.Instance.SelfMember;

        // set up gs_req switch data
        _gsReqSwitch.SetData(new string[] { "1", "10", "100" }, 0, clientCheck);

        // set up guild type switches
        int valueToCompare = 0;
        // Finds the stored appType's position; an unmatched value leaves index 0.
        string appTypeSetting = GuildManager.Instance.getAttribute("appType").ToString();
        for (int i = 0; i < GuildSettingsTypeOptions.Length; i++) {
            if (GuildSettingsTypeOptions[i].ToString() == appTypeSetting) {
                valueToCompare = i;
                break;
            }
        }

        string[] guildSettingOptions = null;
        // Labels are built in the same order as GuildSettingsTypeOptions, so indexes line up.
        guildSettingOptions = new string[] { Localization.instance.Get("IDS_GUILD_MANAGE_TYPE_" + GuildSettingsTypeOptions[0]), Localization.instance.Get("IDS_GUILD_MANAGE_TYPE_" + GuildSettingsTypeOptions[1]), Localization.instance.Get("IDS_GUILD_MANAGE_TYPE_" + GuildSettingsTypeOptions[2]) };
        _appTypeSwitch.SetData(guildSettingOptions, valueToCompare, clientCheck);

        // end guild type switches

        // set up the gs_req switch
        int normalIncremental = int.Parse(DataManager.Instance.CurGlobalConfig.getConfig("guild_requiredGS_setting_step").ToString());
        int maxLimit = int.Parse(DataManager.Instance.CurGlobalConfig.getConfig("guild_requiredGS_setting_max").ToString());
        // Options are 0, then every step up to the max, plus the current value inserted before the
        // first step above it. Step 100, max 250, requiredGS 150: iteration one adds 100;
        // iteration two inserts 150 at index 2, then 200; 250 is appended; the list is
        // 0,100,150,200,250 with index 2.
        List<string> requiredGSSetting = new List<string>();
        requiredGSSetting.Add("0");
        var currentValue = 0;
        var settingSet = false;
        var settingIndex = 0;

        int currentValueInInt = int.Parse(GuildManager.Instance.getAttribute("requiredGS").ToString());
        for (int i = 0; i < (maxLimit / normalIncremental); i++) {
            currentValue += normalIncremental;
            if (!settingSet) {
                if (currentValueInInt > 0 &&
                    currentValueInInt < currentValue) {
                    requiredGSSetting.Add(currentValueInInt.ToString());
                    settingSet = true;
                    settingIndex = requiredGSSetting.Count - 1;
                }
                else if (currentValueInInt == currentValue) {
                    settingSet = true;
                    settingIndex = requiredGSSetting.Count;
                }
            }
            requiredGSSetting.Add(currentValue.ToString());
        }
        // A max that is not a multiple of the step becomes the last option.
        if ((maxLimit % normalIncremental) > 0) {
            requiredGSSetting.Add(maxLimit.ToString());
        }
        
        // Replaces the placeholder data set earlier; a required GS of 0, or one the loop never
        // reaches, selects index 0, the 0 option.
        _gsReqSwitch.SetData(requiredGSSetting.ToArray(), settingIndex, clientCheck); 
    }

    void Start () {
        // Placeholder count until show writes the real one.
        _online.text = string.Format(Localization.instance.Get("IDS_GUILD_MEMBER_ONLINE"), 1);
	}

    /// <summary>
    /// Refreshes the tournament timer each frame and hides the loading label once either banner has
    /// finished loading.
    /// </summary>
    void Update() {
        timeLeft.text = TournamentData.GetTimeLeftAsString(TournamentTypes.Normal);

        // update states for webtexture loading panel
        if (eventBanner.curState == WebTexture.WebTextureState.WTS_COMPLETE &&
            loading.gameObject.activeSelf) {
            loading.gameObject.SetActive(false);
        }
        else if (eventBannerNoEvent.curState == WebTexture.WebTextureState.WTS_COMPLETE &&
            loading.gameObject.activeSelf) {
            loading.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Defers the request through ConnectManager; sendChangeAllow runs when it is invoked.
    /// </summary>
    void OnChangeCheckbox() {
        ConnectManager.Instance.RegisterHandler(new ConnectManager.sourceAPIDelegate(sendChangeAllow));
    }

    void sendChangeAllow() {
        List<GroupAttribute> attributes = new List<GroupAttribute>();
        // The checkbox is sent as 1 or 0 for the guild's name under group type clan.
        attributes.Add(new GroupAttribute("allow_application", _allowApplication.isChecked ? 1 : 0));
        Gluon.Instance.SetGroupAttributes(GuildManager.Instance.Name, "clan", attributes, OnSendChangeAllow, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    /// <summary>
    /// On success it acknowledges and stores the new flag; on failure it sends a negative
    /// acknowledgement, shows the error and resets the checkbox to the stored value.
    /// </summary>
    void OnSendChangeAllow(zenmetor.Telbeto.SetGroupAttributesMessage msg) {
        if (msg.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS) {
            ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(sendChangeAllow));
            GuildManager.Instance.setAttribute("allow_application", _allowApplication.isChecked ? 1 : 0);
        }
        else {
            ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(sendChangeAllow), false,
                "99999", "OnSendChangeAllow");
            GluonCGSManager.Instance.popupConnectError();
            _allowApplication.isChecked = (int)GuildManager.Instance.getAttribute("allow_application") == 1;
        }
    }

    void OnClickApplication() {
    }

    void OnClickInvite() {
        SoundManager.Instance.PlaySoundEffect("button_normal");
        UIMessageBoxManager.Instance.ShowInputBox(string.Empty, Localization.instance.Get("IDS_GUILD_BUTTON_INVITE"), MB_TYPE.MB_INPUT, new UIMessageBox.OnInputCallback(OnConfirmInvite));
    }

    /// <summary>
    /// Only OK sends; the invite reports back here, and success shows the confirmation in onInvite.
    /// </summary>
    void OnConfirmInvite(ID_BUTTON btn, string text) {
        if (btn == ID_BUTTON.ID_OK) {
            _invitePlayerName = text;
            GuildManager.Instance.invite(text, this);
        }
    }

    void OnClickLeave() {
        SoundManager.Instance.PlaySoundEffect("button_normal");
        // The guild owner gets a different leave warning from other members.
        string msg = GuildManager.Instance.OwnerMember == GuildManager.Instance.SelfMember? "IDS_GUILD_LEAVE_LEADER" : "IDS_GUILD_LEAVE";
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get(msg), Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"), MB_TYPE.MB_YESNO, new UIMessageBox.OnClickCallback(onConfirmLeave));
    }

    void onConfirmLeave(ID_BUTTON btn) {
        if (btn == ID_BUTTON.ID_YES) {
            // Passing this routes success to onLeave through the leave_guild OP.
            GuildManager.Instance.leaveGuild(this);
        }
    }

    void OnClickConfirmGuildSettingsChange() {
        SoundManager.Instance.PlaySoundEffect("button_normal");
        // Sends both switch values; success returns as setup_guild and calls
        // onGuildSettingsChanged.
        GuildManager.Instance.ChangeGuildSettings(_gsReqSwitch.GetCurrentSwichValue(), GuildSettingsTypeOptions[_appTypeSwitch.GetCurrentSwitchIndex()], this);
    }

    void OnClickBattle() {
        UIManager.Instance.CloseUI("Guild");
        UIManager.Instance.OpenUI("UIEventScreen");
    }

    /// <summary>
    /// Uses the tournament's banner path when a tournament runs, else the default banner name;
    /// existing textures are released before the banner is inactivated and activated again.
    /// </summary>
    void UpdateBannerTexture() {
        TournamentData curTournament = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        if (curTournament != null)
        {
            eventBanner.targetWebTextureName = "event/" + curTournament._guildBannerURL;
            ReleaseWebTexture();
            eventBanner.InactiveWebTexture();
            eventBanner.ActiveWebTexture();
        }
        else
        {
            eventBannerNoEvent.targetWebTextureName = "default_guild_banner_<language>.jpg";
            ReleaseWebTexture();
            eventBannerNoEvent.InactiveWebTexture();
            eventBannerNoEvent.ActiveWebTexture();
        }
    }

    /// <summary>
    /// Destroys both banner textures, clears their references, then unloads unused assets.
    /// </summary>
    void ReleaseWebTexture() {
        Destroy(eventBanner.targetUITexture.mainTexture);
        eventBanner.targetUITexture.mainTexture = null;

        Destroy(eventBannerNoEvent.targetUITexture.mainTexture);
        eventBannerNoEvent.targetUITexture.mainTexture = null;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Each switch handler moves or edits its switch, then recomputes whether confirm should be
    /// enabled.
    /// </summary>
    void OnGSReqRightSwitch() {
        _gsReqSwitch.OnRightClicked();
        SetConfirmButtonState();
    }

    void OnGSReqLeftSwitch() {
        _gsReqSwitch.OnLeftClicked();
        SetConfirmButtonState();
    }

    void OnAppTypeRightSwitch() {
        _appTypeSwitch.OnRightClicked();
        SetConfirmButtonState();
    }

    void OnAppTypeLeftSwitch() {
        _appTypeSwitch.OnLeftClicked();
        SetConfirmButtonState();
    }

    void OnSelectedInputboxGS() {
        _gsReqSwitch.OnSelectedInputbox();
        SetConfirmButtonState();
    }

    void OnSubmitGS() {
        _gsReqSwitch.OnSubmit();
        SetConfirmButtonState();
    }

    /// <summary>
    /// Compares as strings: stored requiredGS 100 against switch value 150 enables confirm, and so
    /// does a differing app type.
    /// </summary>
    private void SetConfirmButtonState() {
        _confirmButton.isEnabled = false;
        if (GuildSettingsTypeOptions[_appTypeSwitch.GetCurrentSwitchIndex()] != GuildManager.Instance.getAttribute("appType").ToString()) {
            _confirmButton.isEnabled = true;
        }

        if (_gsReqSwitch.GetCurrentSwichValue() != GuildManager.Instance.getAttribute("requiredGS").ToString()) {
            _confirmButton.isEnabled = true;
        }
    }
}
