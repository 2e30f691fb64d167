/*
 * Runs the event screen for the current normal tournament. OnInitialize fills names, points, time
 * and the join label, starts a bundle check and a lookup of the player's rank, and opens the
 * description tab. Tab handlers show or hide the description, leaderboard, milestones, prizes and
 * rules panels, while Update polls banner downloads to hide loading labels and reveal the tribute
 * button. OnJoin routes by action type to stage select, inventory or gacha. Energy changes reach
 * the bar through a TowerManager event subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

using zenmetor.Telbeto;

public class UIEventScreen : MonoBehaviour
{
    public UIImageButton tributeBtn;
    public WebTexture eventBanner;
    public WebTexture eventBannerLeft;
    public UITilePosition _tabButtonRoot;

    public GameObject eventDescGroup;
    public GameObject stageSelectGroup;
    public UIEventLeaderBoard leaderBoard;
    public UIPrizesScreen prizesScreen;
    public UIMilestonesScreen milestonesScreen;
    public GameObject rulesGroup;

    public UILabel eventName;
    public UILabel timeLeft;
    public UILabel timeLeftDesc;
    public UILabel playerRank;
    public UILabel playerPoints;
    public UILabel loading;
    public UILabel loadingLeft;
	public UILabel joinBtnLabel;
    
    public GameObject energyBarEventScreens;
    public UICheckbox[] checkBoxes;

    /// <summary>
    /// Makes stage select Init run once per opening of the screen; CloseWindow clears it.
    /// </summary>
    private bool _hasSSSBeenInitialized = false;

    private void Awake()
    {
    }

    private void Start()
    {
        TowerManager.Instance._OnEnergyChanged += OnEnergyChanged;
    }

    private void OnInitialize()
    {
        TournamentData data = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);

        // If this event requires a bundle, see if we need to download it.
        if (data.DoesRequireBundles())
        {
            // The result is not used here; OnJoin repeats the check and stops when it returns
            // false.
            LevelManager.Singleton.CheckDownloadByTournament(data);
        }
        
        // Initializing stage select activates its group, and OnEventDescTab below hides it again,
        // so this order leaves only the description showing.
        EnsureStageSelectScreenInitialized();
        Transform topPanelTransform = transform.FindChild("Panel(TopPanel)");
        if (topPanelTransform != null)
        {
            UITopPanel topPanal = topPanelTransform.GetComponent<UITopPanel>();
            topPanal.UpdateScAndHc();
        }
        
        // Ticks the first tab checkbox by message and also calls the description handler directly.
        checkBoxes[0].SendMessage("Set", true);
        OnEventDescTab(true);

        eventName.text = Localization.instance.Get(data._name).ToUpper();
        timeLeftDesc.text = UIUtils.GetTimeDescString();
        // Shows a dash until OnGetEntryResponse finds the player's entry.
        playerRank.text = Localization.instance.Get("IDS_TOURNAMENT_RANK") + " -";
        playerPoints.text = Localization.instance.Get("IDS_TOURNAMENT_POINTS") + " " +
            Utils.GetSplitNumberString(PlayerInfoManager.Singleton.AccountProfile.GetTournamentVp(data._tournamentId));
        
        // Always the player board, whichever board the leaderboard tab shows.
        string boardName = string.Format("player_{0}_leaderboard", data._tournamentId);
        List<string> ownerIdList = new List<string>();
        ownerIdList.Add(GluonManager.Instance.AccountName);
        Gluon.Instance.GetLeaderboardEntries(boardName, ownerIdList, EntityType.PLAYER, OnGetEntryResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);

        LevelManager.Singleton.ResetEventStats();

        UpdateEnergyBar();
		TowerManager.Instance.UpdateEnergyPoint ();

        GameObject bundleDL = UIManager.Instance.GetUI("UIBundleDownload");
        UIBundleDownloadHandler dlHandler = bundleDL.GetComponent<UIBundleDownloadHandler>();
        if (dlHandler != null)
        {
            dlHandler.HideIcon();
        }

		
		// Action types without their own key get the battle label.
		switch (data._actionType) {
			case ActionTypes.EVOLUTION:
				joinBtnLabel.text = Localization.instance.Get("IDS_BUTTON_EVOLUTION");
				break;
			case ActionTypes.FUSION:
				joinBtnLabel.text = Localization.instance.Get("IDS_BUTTON_FUSION");
				break;
			case ActionTypes.GACHA:
				joinBtnLabel.text = Localization.instance.Get("IDS_GACHA");
				break;
			default:
				joinBtnLabel.text = Localization.instance.Get("IDS_TOOL_BATTLE");
				break;
		}

    }

    private void EnsureStageSelectScreenInitialized()
    {
        if (!_hasSSSBeenInitialized)
        {
            _hasSSSBeenInitialized = true;
            UIStageSelectScreen stageSelect = stageSelectGroup.GetComponent<UIStageSelectScreen>();
            stageSelect.Init();
            stageSelectGroup.SetActive(true);
        }
    }

    /// <summary>
    /// Leaves the board and rules and frees the banners. The town screen replaces this one only if
    /// it is open, but the bundle icon is offered again either way.
    /// </summary>
    private void OnBack()
    {
        leaderBoard.Leave();
        ReleaseWebTexture();
        OnRulesTab(false);
        if (UIManager.Instance.IsUIOpened("UIEventScreen"))
        {
            UIManager.Instance.CloseUI("UIEventScreen");
            UIManager.Instance.OpenUI("TownHome");
        }

        GameObject bundleDL = UIManager.Instance.GetUI("UIBundleDownload");
        UIBundleDownloadHandler dlHandler = bundleDL.GetComponent<UIBundleDownloadHandler>();
        if (dlHandler != null)
        {
            dlHandler.TryShowIcon();
        }
    }

    public void CloseWindow()
    {
        OnBack();
        GameObject bundleDL = UIManager.Instance.GetUI("UIBundleDownload");
        UIBundleDownloadHandler dlHandler = bundleDL.GetComponent<UIBundleDownloadHandler>();
        if (dlHandler != null)
        {
            dlHandler.TryShowIcon();
        }
        // Lets the next opening run stage select Init again.
        _hasSSSBeenInitialized = false;
    }

    private void Update()
    {
        // Refreshed every frame.
        timeLeft.text = TournamentData.GetTimeLeftAsString(TournamentTypes.Normal);

        if (eventBanner.curState == WebTexture.WebTextureState.WTS_COMPLETE && loading.gameObject.activeSelf)
        {
            loading.gameObject.SetActive(false);
        }

        // The tribute button appears only once the left banner has loaded and only for
        // survival-kill events; UpdateBannerTexture hides it on each reload.
        if (eventBannerLeft.curState == WebTexture.WebTextureState.WTS_COMPLETE && loadingLeft.gameObject.activeSelf)
        {
            loadingLeft.gameObject.SetActive(false);

            TournamentData data = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);

			if (data._actionType == ActionTypes.SURVIVAL_KILL) {
				tributeBtn.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Points both banners at "event/" plus the tournament's banner names and restarts loading by
	/// deactivating and then activating them.
	/// </summary>
	private void UpdateBannerTexture()
	{
		ReleaseWebTexture();

		TournamentData data = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);

		eventBanner.targetWebTextureName = "event/" + data._descrBannerURL;
		eventBanner.InactiveWebTexture();
		eventBanner.ActiveWebTexture();

		eventBannerLeft.targetWebTextureName = "event/" + data._medallionBannerURL;
		eventBannerLeft.InactiveWebTexture();
		eventBannerLeft.ActiveWebTexture();

		tributeBtn.gameObject.SetActive(false);
	}

    /// <summary>
    /// Nulling the textures is what makes OnEventDescTab load the banners again next time.
    /// </summary>
    private void ReleaseWebTexture()
    {
        Destroy(eventBanner.targetUITexture.mainTexture);
        eventBanner.targetUITexture.mainTexture = null;

        Destroy(eventBannerLeft.targetUITexture.mainTexture);
        eventBannerLeft.targetUITexture.mainTexture = null;

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Sets the rank label only when exactly one entry returns; otherwise the dash stays.
    /// </summary>
    private void OnGetEntryResponse(GetLeaderboardEntriesMessage getLeaderboardEntriesMessage)
    {
        if (getLeaderboardEntriesMessage.succeeded)
        {
            List<RankedLeaderboardEntry> entryList = getLeaderboardEntriesMessage.response.entries;
            if (entryList.Count == 1)
            {
                foreach (RankedLeaderboardEntry item in entryList)
                {
                    playerRank.text = Localization.instance.Get("IDS_TOURNAMENT_RANK") + " " + Utils.GetSplitNumberString(item.entryValueRank);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Always hides stage select first. Banners load only when the main banner has no texture, and
    /// both loading labels stay on until Update sees completion.
    /// </summary>
    private void OnEventDescTab(bool isOn)
    {
        stageSelectGroup.SetActive(false);
        if (isOn)
        {
            eventDescGroup.SetActive(true);

            if (eventBanner.targetUITexture.mainTexture == null)
            {
                loading.gameObject.SetActive(true);
                loadingLeft.gameObject.SetActive(true);
                UpdateBannerTexture();
            }
        }
        else
        {
            eventDescGroup.SetActive(false);
            stageSelectGroup.SetActive(false);
        }
    }

    private void OnLBTab(bool isOn)
    {
        if (isOn)
        {
            // Activated before Init, since Init's reset of position and clip runs only while
            // active; closing goes through LastFocus, which keeps the loaded rows.
            leaderBoard.gameObject.SetActive(isOn);
            leaderBoard.Init();
        }
        else
        {
            leaderBoard.LastFocus();
        }
    }

    void OnMilestonesTab(bool isOn)
    {
        if (isOn)
        {
            milestonesScreen.gameObject.SetActive(true);
            milestonesScreen.Init();
        }
        else
        {
            milestonesScreen.LastFocus();
        }
    }

    void OnPrizesTab(bool isOn)
    {
        if (isOn)
        {
            prizesScreen.gameObject.SetActive(true);
            prizesScreen.Init();
        }
        else
        {
            prizesScreen.LastFocus();
        }
    }

    void OnRulesTab(bool isOn)
    {
        if (isOn)
        {
            rulesGroup.SetActive(true);
            UIEventRules eventRules = rulesGroup.GetComponentInChildren<UIEventRules>();
            eventRules.OnInitialize();
        }
        else
        {
            // Closing tolerates a missing UIEventRules, whereas opening expects one.
            UIEventRules eventRules = rulesGroup.GetComponentInChildren<UIEventRules>();
            if (eventRules != null)
            {
                eventRules.OnClose();
            }
            rulesGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Survival-kill events open stage select in this screen, but only after any required bundle
    /// check passes. PvP, evolution and fusion go to inventory, gacha to gacha, and any other type
    /// does nothing.
    /// </summary>
    private void OnJoin()
    {
        TournamentData data = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        if (data._actionType == ActionTypes.SURVIVAL_KILL)
        {
            if (data.DoesRequireBundles())
            {
                if (!LevelManager.Singleton.CheckDownloadByTournament(data))
                {
                    return;
                }
            }

            EnsureStageSelectScreenInitialized();
            eventDescGroup.SetActive(false);
            stageSelectGroup.SetActive(true);
        }
		else if ((data._actionType == ActionTypes.PVP) || (data._actionType == ActionTypes.EVOLUTION) || (data._actionType == ActionTypes.FUSION)) {
			UIManager.Instance.CloseUI ("UIEventScreen");
			UIManager.Instance.OpenUI ("Inventory");
		}
		else if (data._actionType == ActionTypes.GACHA) {
			UIManager.Instance.CloseUI ("UIEventScreen");
			UIManager.Instance.OpenUI ("Gacha");
		}
		
    }

    /// <summary>
    /// Like OnBack, it leaves the board and frees the banners, then opens gacha. When the
    /// tournament names a linked gacha group, it selects the matching item found under the UI
    /// manager's camera.
    /// </summary>
    void OnTribute()
    {
        leaderBoard.Leave();
        ReleaseWebTexture();
		
		UIManager.Instance.CloseUI("UIEventScreen");
		UIManager.Instance.OpenUI("Gacha");

        string group = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal).linkedGachaGroup;
        if (!string.IsNullOrEmpty(group))
        {
            UIGacha uiGacha = UIManager.Instance.transform.FindChild("Camera/UIGacha").GetComponent<UIGacha>();
            GachaItem gi = uiGacha.GetGachaByType(TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal).linkedGachaGroup);
            if (gi != null)
            {
                uiGacha.OnSelectGachaItem(gi);
            }
        }
    }

    private void OnBackFromStageSelect()
    {
        OnEventDescTab(true);
    }

	public void UpdateEnergyBar()
	{
		if (energyBarEventScreens != null) {
			// Energy is truncated to int for the bar; nothing happens when no bar is assigned.
			energyBarEventScreens.GetComponent<UIEnergyBar>().SetupEnergyBar((int)TowerManager.Instance.EnergyPoint);
		}
	}

	public void OnEnergyChanged() {
		UpdateEnergyBar();
	}

	void OnDestroy()
	{
		// Unsubscribes only while TowerManager and its event still exist.
		if (TowerManager.Instance != null && TowerManager.Instance._OnEnergyChanged != null) {
			TowerManager.Instance._OnEnergyChanged -= OnEnergyChanged;
		}
	}
}
