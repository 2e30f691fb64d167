/*
 * Drives the leaderboard screen: tab checkboxes (gear score, tournament, arena, fame) and the
 * player/guild sub-tabs each choose a LeaderboardTypes value, and the active list component then
 * shows it. Two UILeaderboardComponent instances exist, one for ordinary lists and one for
 * tournament lists, and CurLeaderboardComponent points at whichever is in use. That component's
 * LeaderboardType is the shared state: the IsShowing*Tap helpers read it to tell which tab is up,
 * so each tab handler writes the type before calling anything that branches on it. Awake unchecks
 * the GS tab and collects the checkboxes, OnInitialize subscribes to both components and checks
 * the GS tab, and OnDisable removes the subscriptions. Tournament lists and their paging are gated
 * by NeedShowTournament.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILeaderBoard : MonoBehaviour
{
    #region Member Variables
    //-----------------------------------------------------------------------------------------------
    //
    // UI Visual Component
    //
    //-----------------------------------------------------------------------------------------------

    public UIImageButton _myRankBtn;                  // 顯示我的排行的按鈕
    public GameObject _allTimeButton;                 // 回到一般排行榜按鈕
    public GameObject _tournamentButton;              // 顯示錦標賽按鈕
    public GameObject _topPlayerButton;               // Button: Tab 玩家個人排行榜
    public GameObject _topGuildButton;                // Button: Tab 玩家公會排行榜
    public GameObject _tournamentFameButton;          // Button: 準備移除...
    public GameObject _arenaFameButton;               // Button: 準備移除...
    public WebTexture _tournamentBanner;              // 錦標賽介紹背景圖
    public UILabel _tournamentBannerLabel;            // 錦標賽時間說明
    public GameObject _tournamentBannerButton;        // 錦標賽介紹資訊按鈕
    public GameObject _famePlayerLabel;               // 名人榜玩家
    public GameObject _fameGuildLabel;                // 名人榜公會
    public GameObject _pvpFamePlayerLabel;            // PvP名人榜玩家
    public GameObject _pvpFameGuildLabel;             // PvP名人榜公會
    public UITilePosition _tabButtonRoot;             // 排行榜Tab按鈕王國

    // Rank List Variables
    public UILeaderboardComponent _defaultLeaderboard;      // 非錦標賽排行榜
    public UILeaderboardComponent _tournamentLeaderboard;   // 錦標賽排行榜

    #endregion
    //-----------------------------------------------------------------------------------------------
    //
    // UI Data Variables
    //
    //-----------------------------------------------------------------------------------------------

    private UICheckbox[] _checkBoxes;
    #region Properties
    //-----------------------------------------------------------------------------------------------
    //
    // Properties
    //
    //-----------------------------------------------------------------------------------------------
    private UILeaderboardComponent CurLeaderboardComponent
    {
        // Set to _defaultLeaderboard by ResetCurRankList and to _tournamentLeaderboard only by
        // SetTournamentEnable(true); every handler dereferences it, so ResetCurRankList must run
        // before any tab handler.
        get;
        set;
    }
    #endregion

    void Awake()
    {
        // Unchecking here means the later isChecked = true in OnInitialize is a real state change
        // for the GS checkbox.
        UICheckbox channelButton = transform.FindChild("TabGroup/GSTabButton").GetComponent<UICheckbox>();
        channelButton.isChecked = false;

        // The banner button is optional; when present its click message is routed to
        // OpenTournament on this object.
        if (_tournamentBannerButton != null)
        {
            _tournamentBannerButton.GetComponent<UIButtonMessage>().target = gameObject;
            _tournamentBannerButton.GetComponent<UIButtonMessage>().functionName = "OpenTournament";
        }

        // Collected once, and only from children active at Awake; SetUICheckBoxesEnable toggles
        // exactly this set.
        _checkBoxes = transform.GetComponentsInChildren<UICheckbox>();
    }

    /// <summary>
    /// Opens the PvP tournament when the current type belongs to the arena family, otherwise the
    /// normal tournament.
    /// </summary>
    public void OpenTournament()
    {
        if (IsShowingArenaTap())
        {
            UITopPanel.OpenTournament(TournamentTypes.PvP);
        }
        else
        {
            UITopPanel.OpenTournament(TournamentTypes.Normal);
        }
    }

    void OnInitialize()
    {
        // These four subscriptions are removed in OnDisable, so each enable cycle has to pass
        // through OnInitialize again to get the callbacks back.
        _defaultLeaderboard._onUpdateShowMyRankButtonState += UpdateShowMyRankButtonState;
        _tournamentLeaderboard._onUpdateShowMyRankButtonState += UpdateShowMyRankButtonState;

        _defaultLeaderboard._onShowingChange += OnShowingChange;
        _tournamentLeaderboard._onShowingChange += OnShowingChange;

        // Must come before the GS tab handling, because OnGSTab writes
        // CurLeaderboardComponent.LeaderboardType.
        ResetCurRankList();
        //預設點擊GS tab
        UICheckbox channelButton = transform.FindChild("TabGroup/GSTabButton").GetComponent<UICheckbox>();
        // When the GS tab is already checked, OnGSTab is called directly. Otherwise the tab is
        // checked and left to the checkbox's own callback.
        if (channelButton.isChecked)
        {
            OnGSTab(true);
        }
        else
        {
            channelButton.isChecked = true;
        }

        // Reset Button Label State
        if (_myRankBtn.gameObject.activeSelf)
        {
            // Starts the my-rank button in its "my rank" state; UpdateShowMyRankButtonState
            // switches these three labels afterwards.
            _myRankBtn.transform.FindChild("label(backToTop)").gameObject.SetActive(false);
            _myRankBtn.transform.FindChild("label(myRank)").gameObject.SetActive(true);
            _myRankBtn.transform.FindChild("label(myGuild)").gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        _defaultLeaderboard._onUpdateShowMyRankButtonState -= UpdateShowMyRankButtonState;
        _tournamentLeaderboard._onUpdateShowMyRankButtonState -= UpdateShowMyRankButtonState;

        _defaultLeaderboard._onShowingChange -= OnShowingChange;
        _tournamentLeaderboard._onShowingChange -= OnShowingChange;

        // Resources.UnloadUnusedAssets frees loaded assets that nothing references any more, such
        // as a replaced banner texture.
        ReleaseWebTexture();
    }

    void Update()
    {
        // Runs every frame, but only while a tournament list is shown. It picks the current
        // tournament of the active tab family and passes its end time to the label updater.
        if (CurLeaderboardComponent.IsShowingTournamentList())
        {
            TournamentData tournamentData = null;

            if (IsShowingTournamentTap() && NeedShowTournament(TournamentTypes.Normal))
            {
                tournamentData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
            }
            else if (IsShowingArenaTap() && NeedShowTournament(TournamentTypes.PvP))
            {
                tournamentData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.PvP);
            }

            if (tournamentData != null)
            {
                UpdateTournamentTimeLabel(tournamentData._endTime);
            }
        }
    }

    #region UI Callback Functions
    //-----------------------------------------------------------------------------------------------
    //
    // UI Component Callback Functions
    //
    //-----------------------------------------------------------------------------------------------

    void OnBack()
    {
        //所有頁面都reset
        _defaultLeaderboard.ResetShowMoreButton();
        _tournamentLeaderboard.ResetShowMoreButton();
        ResetAllEntryList();

        UIManager.Instance.CloseUI("ScoreBoard");
        UIManager.Instance.OpenUI("TownHome", null);
    }

    /// <summary>
    /// The button toggles. If the backToTop label is visible, the list is reloaded from the top
    /// with the same type; otherwise the list jumps to the local player's or guild's rank.
    /// </summary>
    void OnShowMyRank()
    {
        if (CurLeaderboardComponent.IsShowingTournamentList())
        {
            // check Tournament time.
            if ((IsShowingTournamentTap() && !NeedShowTournament(TournamentTypes.Normal)) ||
                (IsShowingArenaTap() && !NeedShowTournament(TournamentTypes.PvP)))
            {
                TournamentUnable(); // Tournament終了
                return;
            }
        }

        if (_myRankBtn.transform.FindChild("label(backToTop)").gameObject.activeSelf) // 顯示在排行榜上
        {
            CurLeaderboardComponent.ShowList(CurLeaderboardComponent.LeaderboardType);
        }
        else
        {
            CurLeaderboardComponent.ShowMyRank();

        }
    }

    /// <summary>
    /// Loads the next page of the current list, after the same tournament-still-open check as
    /// OnShowMyRank.
    /// </summary>
    void OnShowMore()
    {
        if (CurLeaderboardComponent.IsShowingTournamentList())
        {
            // check Tournament time.
            if ((IsShowingTournamentTap() && !NeedShowTournament(TournamentTypes.Normal)) ||
                (IsShowingArenaTap() && !NeedShowTournament(TournamentTypes.PvP)))
            {
                TournamentUnable(); // Tournament終了
                return;
            }
        }

        CurLeaderboardComponent.ShowMore();
    }

    void OnGSTab(bool state)
    {
        // A false state comes from the checkbox being unchecked and is ignored, and so is every
        // other tab handler's.
        if (state)
        {
            // Written on the current component, which may still be the tournament one.
            // SetTournamentEnable(false) copies it through nextLDType; because PlayerGS matches
            // neither tournament nor arena, it stays PlayerGS on _defaultLeaderboard.
            CurLeaderboardComponent.LeaderboardType = LeaderboardTypes.PlayerGS;

            _defaultLeaderboard.ResetTitleObject();
            _tournamentLeaderboard.ResetTitleObject();
            SetTournamentEnable(false);
            EnableTopPlayerLeaderboard();
            _tournamentButton.SetActive(false);
            _famePlayerLabel.SetActive(false);
            _fameGuildLabel.SetActive(false);
            _pvpFamePlayerLabel.SetActive(false);
            _pvpFameGuildLabel.SetActive(false);
            _myRankBtn.gameObject.SetActive(true);
            _myRankBtn.isEnabled = true;
            SetFameEnable(false);

            //tab起始位置
            _tabButtonRoot.StartNewPositionsWithUICheck();
        }
    }

    void OnTournamentTab(bool state)
    {
        if (state)
        {
            // Read before the type change below, because it depends only on the tournament manager
            // and not on the current type.
            bool tournamentEnable = NeedShowTournament(TournamentTypes.Normal);

            // PlayerVP makes IsShowingTournamentTap true, which OnTournament and
            // SetTournamentEnable rely on to pick PlayerTournament.
            CurLeaderboardComponent.LeaderboardType = LeaderboardTypes.PlayerVP;

            _defaultLeaderboard.ResetTitleObject();
            _tournamentLeaderboard.ResetTitleObject();
            if (tournamentEnable)
            {
                // If a tournament is open, the tournament list opens directly. OnTournament
                // returns without switching when the current component reports IsShowing.
                OnTournament();
            }
            else
            {
                SetTournamentEnable(false);
                EnableTopPlayerLeaderboard();
            }

            _famePlayerLabel.SetActive(false);
            _fameGuildLabel.SetActive(false);
            _pvpFamePlayerLabel.SetActive(false);
            _pvpFameGuildLabel.SetActive(false);
            _myRankBtn.gameObject.SetActive(true);
            _myRankBtn.isEnabled = true;
            SetFameEnable(false);

            //tab起始位置
            _tabButtonRoot.StartNewPositionsWithUICheck();
        }
    }

    void OnArenaTab(bool state)
    {
        if (state)
        {
            // Same flow as the tournament tab with the PvP tournament. PvpPlayerAp selects the
            // arena family, and an open tournament leads to PvpPlayerTournamentMmr on the
            // tournament component.
            bool tournamentEnable = NeedShowTournament(TournamentTypes.PvP);

            CurLeaderboardComponent.LeaderboardType = LeaderboardTypes.PvpPlayerAp;

            _defaultLeaderboard.ResetTitleObject();
            _tournamentLeaderboard.ResetTitleObject();
            if (tournamentEnable)
            {
                OnTournament();
            }
            else
            {
                SetTournamentEnable(false);
                EnableTopPlayerLeaderboard();
            }

            _famePlayerLabel.SetActive(false);
            _fameGuildLabel.SetActive(false);
            _pvpFamePlayerLabel.SetActive(false);
            _pvpFameGuildLabel.SetActive(false);
            _myRankBtn.gameObject.SetActive(true);
            _myRankBtn.isEnabled = true;
            SetFameEnable(false);

            //tab起始位置
            _tabButtonRoot.StartNewPositionsWithUICheck();
        }
    }

    void OnFameTab(bool state)
    {
        if (state)
        {
            _defaultLeaderboard.ResetTitleObject();
            _tournamentLeaderboard.ResetTitleObject();
            // Fame lists have no my-rank button.
            _myRankBtn.gameObject.SetActive(false);
            // Switches back to the default component and clears both lists before OnTournamentFame
            // sets HallOfFamePlayer.
            DisableTournament();
            OnTournamentFame();

            //tab起始位置
            _tabButtonRoot.StartNewPositionsWithUICheck();
        }
    }

    void OnAllTime()
    {
        // Ignored while the current component reports IsShowing; OnShowingChange also disables the
        // tabs during that time.
        if (CurLeaderboardComponent.IsShowing)
        {
            return;
        }

        SetTournamentEnable(false);
        EnableTopPlayerLeaderboard();
    }

    void OnTournament()
    {
        if (CurLeaderboardComponent.IsShowing)
        {
            return;
        }

        // The same open check as OnShowMyRank, positive this time; only the active tab's
        // tournament type counts.
        if ((IsShowingTournamentTap() && NeedShowTournament(TournamentTypes.Normal)) ||
            (IsShowingArenaTap() && NeedShowTournament(TournamentTypes.PvP)))
        {
            SetTournamentEnable(true);
            EnableTopPlayerLeaderboard();
        }
        else
        {
            TournamentUnable(); // Tournament終了
        }
    }

    void OnTopPlayersTap(bool state)
    {
        if (state)
        {
            // Maps the current tab family to its player-side type. For example, GuildTournament on
            // the tournament component gives IsShowingTournamentTap and IsShowingTournamentList
            // both true, so PlayerTournament is chosen and the banner refreshed. If no family
            // matches, the current type is kept.
            LeaderboardTypes type = CurLeaderboardComponent.LeaderboardType;

            if (IsShowingGearScoreTap())
            {
                type = LeaderboardTypes.PlayerGS;
            }
            else if (IsShowingTournamentTap())
            {
                if (CurLeaderboardComponent.IsShowingTournamentList())
                {
                    type = LeaderboardTypes.PlayerTournament;
                    UpdateBannerTexture(type);
                }
                else
                {
                    type = LeaderboardTypes.PlayerVP;
                }
            }
            else if (IsShowingArenaTap())
            {
                if (CurLeaderboardComponent.IsShowingTournamentList())
                {
                    type = LeaderboardTypes.PvpPlayerTournamentMmr;
                    UpdateBannerTexture(type);
                }
                else
                {
                    type = LeaderboardTypes.PvpPlayerAp;
                }
            }
            else if (IsShowingFameTap())
            {
                // Exactly one of the four fame labels stays visible, matching PvP or normal hall
                // of fame.
                if (IsShowingPvpFame())
                {
                    type = LeaderboardTypes.PvpHallOfFamePlayer;
                    _famePlayerLabel.SetActive(false);
                    _pvpFamePlayerLabel.SetActive(true);
                    _fameGuildLabel.SetActive(false);
                    _pvpFameGuildLabel.SetActive(false);
                }
                else
                {
                    type = LeaderboardTypes.HallOfFamePlayer;
                    _famePlayerLabel.SetActive(true);
                    _pvpFamePlayerLabel.SetActive(false);
                    _fameGuildLabel.SetActive(false);
                    _pvpFameGuildLabel.SetActive(false);
                }
            }
            else
            {
                // none.
            }

            CurLeaderboardComponent.ShowList(type);
            // IsShowingFameTap is evaluated after ShowList, so it reflects the type just
            // requested.
            _myRankBtn.gameObject.SetActive(!IsShowingFameTap());
        }
    }

    void OnTopGuildsTap(bool state)
    {
        if (state)
        {
            // Mirror of OnTopPlayersTap for the guild-side types.
            LeaderboardTypes type = CurLeaderboardComponent.LeaderboardType;

            if (IsShowingGearScoreTap())
            {
                type = LeaderboardTypes.GuildGS;
            }
            else if (IsShowingTournamentTap())
            {
                if (CurLeaderboardComponent.IsShowingTournamentList())
                {
                    type = LeaderboardTypes.GuildTournament;
                    UpdateBannerTexture(type);
                }
                else
                {
                    type = LeaderboardTypes.GuildVP;
                }
            }
            else if (IsShowingArenaTap())
            {
                if (CurLeaderboardComponent.IsShowingTournamentList())
                {
                    type = LeaderboardTypes.PvpGuildTournamentAp;
                    UpdateBannerTexture(type);
                }
                else
                {
                    type = LeaderboardTypes.PvpGuildAp;
                }
            }
            else if (IsShowingFameTap())
            {
                if (IsShowingPvpFame())
                {
                    type = LeaderboardTypes.PvpHallOfFameGuild;
                    _famePlayerLabel.SetActive(false);
                    _pvpFamePlayerLabel.SetActive(false);
                    _fameGuildLabel.SetActive(false);
                    _pvpFameGuildLabel.SetActive(true);
                }
                else
                {
                    type = LeaderboardTypes.HallOfFameGuild;
                    _famePlayerLabel.SetActive(false);
                    _pvpFamePlayerLabel.SetActive(false);
                    _fameGuildLabel.SetActive(true);
                    _pvpFameGuildLabel.SetActive(false);
                }
            }
            else
            {
                // none.
            }
            CurLeaderboardComponent.ShowList(type);

            // Hidden when the local player has no guild name (null or empty) and on fame lists; it
            // is only re-enabled when shown.
            bool isShowMyRankBtn = !string.IsNullOrEmpty(PlayerInfoManager.Singleton.LocalPlayerInfo._guildName) && !IsShowingFameTap();
            _myRankBtn.gameObject.SetActive(isShowMyRankBtn);

            if (isShowMyRankBtn)
            {
                _myRankBtn.isEnabled = true;
            }
        }
    }

    void OnTournamentFame()
    {
        if (CurLeaderboardComponent.IsShowing)
        {
            return;
        }

        // Sets the normal hall-of-fame type; EnableTopPlayerLeaderboard then goes through
        // OnTopPlayersTap, whose fame branch sets the label visibility.
        _tournamentFameButton.SetActive(false);
        _famePlayerLabel.SetActive(false);
        _fameGuildLabel.SetActive(false);
        CurLeaderboardComponent.LeaderboardType = LeaderboardTypes.HallOfFamePlayer;
        CurLeaderboardComponent.ResetTitleObject();

        EnableTopPlayerLeaderboard();
    }

    void OnArenaFame()
    {
        if (CurLeaderboardComponent.IsShowing)
        {
            return;
        }

        // Same as OnTournamentFame with PvpHallOfFamePlayer.
        _tournamentFameButton.SetActive(true);
        _famePlayerLabel.SetActive(false);
        _fameGuildLabel.SetActive(true);
        CurLeaderboardComponent.LeaderboardType = LeaderboardTypes.PvpHallOfFamePlayer;
        CurLeaderboardComponent.ResetTitleObject();

        EnableTopPlayerLeaderboard();
    }
    #endregion

    #region Local Functions
    //-----------------------------------------------------------------------------------------------
    //
    // Local Functions
    //
    //-----------------------------------------------------------------------------------------------

    void EnableTopPlayerLeaderboard()
    {
        // Calls OnTopPlayersTap directly when the player tab is already checked. Otherwise it
        // checks the tab and leaves the rest to that checkbox's callback.
        UICheckbox topPlayerCheckbox = _topPlayerButton.GetComponent<UICheckbox>();
        if (topPlayerCheckbox.isChecked)
        {
            OnTopPlayersTap(true);
        }
        else
        {
            topPlayerCheckbox.isChecked = true;
        }
    }

    /// <summary>
    /// Subscribed to both components. isShowingFirst true shows "my rank" or "my guild" by list
    /// kind; false shows "back to top", which OnShowMyRank reads to decide its action.
    /// </summary>
    void UpdateShowMyRankButtonState(bool isShowingFirst)
    {
        if (_myRankBtn.gameObject.activeSelf)
        {
            _myRankBtn.transform.FindChild("label(backToTop)").gameObject.SetActive(!isShowingFirst);
            _myRankBtn.transform.FindChild("label(myRank)").gameObject.SetActive(isShowingFirst && CurLeaderboardComponent.IsShowingPlayerList());
            _myRankBtn.transform.FindChild("label(myGuild)").gameObject.SetActive(isShowingFirst && CurLeaderboardComponent.IsShowingGuildList());
        }
    }

    void SetTournamentEnable(bool isEnable)
    {
        LeaderboardTypes nextLDType = CurLeaderboardComponent.LeaderboardType;

        _defaultLeaderboard.ResetShowMoreButton();
        _tournamentLeaderboard.ResetShowMoreButton();

        _allTimeButton.SetActive(isEnable);
        bool tournamentEnable = (IsShowingTournamentTap() && NeedShowTournament(TournamentTypes.Normal)) ||
            (IsShowingArenaTap() && NeedShowTournament(TournamentTypes.PvP)) ;
        // The tournament toggle is visible only on the all-time list while the active tab's
        // tournament is open.
        _tournamentButton.SetActive((!isEnable && tournamentEnable) ? true : false);

        _defaultLeaderboard.gameObject.SetActive(!isEnable);
        _tournamentLeaderboard.gameObject.SetActive(isEnable);
        // For example, on the arena tab with isEnable true, the tournament component becomes
        // current with PvpPlayerTournamentMmr and the sLabel child is shown.
        if (isEnable)
        {
            if (IsShowingTournamentTap())
            {
                nextLDType = LeaderboardTypes.PlayerTournament;
                _tournamentButton.transform.FindChild("sLabel").gameObject.SetActive(false);
                _tournamentButton.transform.FindChild("tLabel").gameObject.SetActive(true);
            }
            else
            {
                nextLDType = LeaderboardTypes.PvpPlayerTournamentMmr;
                _tournamentButton.transform.FindChild("sLabel").gameObject.SetActive(true);
                _tournamentButton.transform.FindChild("tLabel").gameObject.SetActive(false);
            }

            // 目前是PVP或錦標賽或是錦標賽轉PVP或PVP轉錦標賽
            CurLeaderboardComponent = _tournamentLeaderboard;
        }
        else
        {
            // On the GS tab neither branch matches, so the incoming type is kept.
            if (IsShowingTournamentTap())
            {
                nextLDType = LeaderboardTypes.PlayerVP;
            }
            else if (IsShowingArenaTap())
            {
                nextLDType = LeaderboardTypes.PvpPlayerAp;
            }

            ResetCurRankList();
        }

        // Both lists are emptied on every switch, so neither keeps rows from another type.
        ResetAllEntryList();

        CurLeaderboardComponent.LeaderboardType = nextLDType;
    }

    void ResetCurRankList()
    {
        CurLeaderboardComponent = _defaultLeaderboard;
    }

    void ReleaseWebTexture()
    {
        Resources.UnloadUnusedAssets();
    }

    void ResetAllEntryList()
    {
        _defaultLeaderboard.ResetEntryList();
        _tournamentLeaderboard.ResetEntryList();
    }

    /// <summary>
    /// Used by the fame tab: it returns to the default component with both tournament toggles
    /// hidden and my-rank disabled.
    /// </summary>
    void DisableTournament()
    {
        _defaultLeaderboard.ResetShowMoreButton();
        _tournamentLeaderboard.ResetShowMoreButton();
        _myRankBtn.isEnabled = false;
        _allTimeButton.SetActive(false);
        _tournamentButton.SetActive(false);
        _defaultLeaderboard.gameObject.SetActive(true);
        _tournamentLeaderboard.gameObject.SetActive(false);
        ResetCurRankList();
        ResetAllEntryList();
    }

    void SetFameEnable(bool isEnable)
    {
        _tournamentFameButton.SetActive(isEnable);
    }

    /// <summary>
    /// Requires both the open flag and a current tournament record for that type.
    /// </summary>
    bool NeedShowTournament(TournamentTypes t)
    {
        return
            TournamentManager.IsTournamentOpen(t) &&
            TournamentManager.Instance.GetCurrentTournament(t) != null;
    }

    void TournamentUnable()
    {
        // Shows the localized end-of-tournament text in an OK message box, then hides the
        // tournament toggle and disables paging and my-rank.
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_TOURNAMENT_END"), string.Empty, MB_TYPE.MB_OK, null, true);

        _tournamentButton.SetActive(false);
        _defaultLeaderboard.ResetShowMoreButton();
        _tournamentLeaderboard.ResetShowMoreButton();
        _myRankBtn.isEnabled = false;
    }

    void UpdateTournamentTimeLabel(System.DateTime endTime)
    {
    }
    #endregion

    /// <summary>
    /// While a component is showing, every collected tab checkbox is disabled, so the type cannot
    /// change under it.
    /// </summary>
    void OnShowingChange(bool showing)
    {
        SetUICheckBoxesEnable(!showing);
    }

    void SetUICheckBoxesEnable(bool isEnable)
    {
        if (_checkBoxes != null)
        {
            foreach (var c in _checkBoxes)
            {
                c.enabled = isEnable;
            }
        }
    }

    /// <summary>
    /// These four helpers are the only way the screen knows the active tab; each tests the current
    /// type against its family.
    /// </summary>
    private bool IsShowingGearScoreTap()
    {
        return ((CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PlayerGS) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.GuildGS));
    }

    private bool IsShowingTournamentTap()
    {
        return ((CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PlayerVP) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.GuildVP) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PlayerTournament) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.GuildTournament));
    }

    private bool IsShowingArenaTap()
    {
        return ((CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PvpPlayerAp) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PvpGuildAp) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PvpPlayerTournamentMmr) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PvpGuildTournamentAp));
    }

    private bool IsShowingFameTap()
    {
        return ((CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.HallOfFamePlayer) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.HallOfFameGuild) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PvpHallOfFamePlayer) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PvpHallOfFameGuild));
    }

    private bool IsShowingPvpFame()
    {
        return ((CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PvpHallOfFamePlayer) ||
            (CurLeaderboardComponent.LeaderboardType == LeaderboardTypes.PvpHallOfFameGuild));
    }
    #region Banner
    /// <summary>
    /// Picks the current tournament for the arena or normal family, unloads unused assets, and
    /// passes the end time to the label updater when a tournament exists.
    /// </summary>
    private void UpdateBannerTexture(LeaderboardTypes lbType)
    {
        TournamentData td = null;

        // 找到對應TournamentData
        if (IsShowingArenaTap())
        {
            td = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.PvP);
        }
        else
        {
            td = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        }

        ReleaseWebTexture();

        if (td != null)
        {
            UpdateTournamentTimeLabel(td._endTime);
        }
    }
    #endregion
}
