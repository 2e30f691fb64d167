/*
 * Drives the event stage picker: it builds a grid of stage rows for the difficulty held in
 * RALNOFENEventManager, highlights one through RALNOFENEventManager.Instance.CurrentStage, and fills the
 * gear score labels and the enemy and reward icons for that stage. Init and Update share one setup
 * path: set the difficulty switch, build the list, then choose a stage. Init runs it at once when
 * difficulty data exists. Update runs it on the first frame after Init and on every frame while
 * difficulty data is empty, as long as the tower waves map has entries. The arrows swap
 * CurrentDiffDesc, rebuild the list and step the UISwitch, and starting a battle checks download,
 * energy and unlock in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIStageSelectScreen : MonoBehaviour,StageSelectScreen {

	#region Public Variables

	public UISwitch difficultySwitch;
	public GameObject _stagesList;
	public UIGrid _stagesGrid;
	public GameObject stageNamePrefab;
	public UIImageButton joinBtn;

	public UILabel curGS;
	public UILabel recGS;

	public GameObject lockScreen;

	#endregion 

	/// <summary>
	/// Init clears this so the next Update repeats the stage setup once. Update sets it true after
	/// that pass, even when the waves map was not ready.
	/// </summary>
	bool _dataInitialized = false;

	/// <summary>
	/// Colour the recommended gear score label had before StageSelected first changed it.
	/// </summary>
	Color? _recGsDefaultColor = null;

	/// <summary>
	/// StageSelected reads indices 0 to 2 of the stage's monsterInfo and rewardInfo. Those arrays
	/// need at least three entries, and a null entry hides its slot.
	/// </summary>
	public UIEventEnemyIcon[] enemyIcons = new UIEventEnemyIcon[3];
	public UIEventRewardIcon[] rewardIcons = new UIEventRewardIcon[3];

	/// <summary>
	/// Prepares the screen each time it is shown. It clears old rows, hides the lock overlay and
	/// re-enables the join button. If difficulties are loaded, it also builds the list and picks
	/// the starting stage.
	/// </summary>
	public void Init()
	{
		ResetList();
		lockScreen.SetActive(false);
		
		// Inactive rows still take a grid slot when Reposition lays out the list.
		_stagesGrid.hideInactive = false;
		TowerManager.Instance.EnterTowerMap();

		_dataInitialized = false;
		joinBtn.isEnabled = true;

		Hashtable tmpEventDiff = RALNOFENEventManager.Instance.EventDifficulties;
		if (tmpEventDiff != null && tmpEventDiff.Count > 0)
		{
			SetInitialDifficulty();
			AddItems();
			// Selecting 0 first moves the highlight off the row stored in CurrentStage. Stage 0
			// then stays selected if neither branch below picks another stage.
			StageSelected(0);

			TournamentData tData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
			// Resume from the last played stage only when two things match. The saved tournament
			// id must equal the current normal tournament id, with an empty string when there is
			// none. The saved tower id must equal this difficulty's settingsId.
			bool networkFetched = RALNOFENEventManager.GetLastTournamentId().Equals(tData != null ? tData._tournamentId : string.Empty, StringComparison.CurrentCulture);
			bool sameDifficulty = RALNOFENEventManager.GetLastTowerId().Equals(RALNOFENEventManager.Instance.CurrentDiffDesc.settingsId);
			if (networkFetched && sameDifficulty) 
			{
				// Example with 5 stages: a saved stage 2 that was not a replay moves on to 3. A
				// saved stage 4 stays at 4 because it is the last index. A replay keeps the saved
				// index.
				int completedStage = RALNOFENEventManager.GetLastStageCompleted();
				bool replayed = RALNOFENEventManager.GetLastStageReplayed();
				if (!replayed)
					completedStage = completedStage < (RALNOFENEventManager.Instance.CurrentDiffDesc.stages.Length - 1) ? completedStage + 1: completedStage;

				// The resumed stage is chosen only when it is unlocked; otherwise the selection
				// made above stands.
				if (RALNOFENEventManager.Instance.CurrentDiffDesc.stages[completedStage].isUnlocked)
					StageSelected(completedStage);
			}
			else
			{
				// With no matching save, pick the first stage that is unlocked and not completed.
				// If every stage is completed or locked, stage 0 stays selected.
				for (int i = 0; i < RALNOFENEventManager.Instance.CurrentDiffDesc.stages.Length; i++)
				{
					if (RALNOFENEventManager.Instance.CurrentDiffDesc.stages[i].isUnlocked && !RALNOFENEventManager.Instance.CurrentDiffDesc.stages[i].isCompleted)
					{
						StageSelected(i);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the UITexture on iconObj's child named Texture to the image at path. An object without
	/// that child or component is left unchanged.
	/// </summary>
	public static void LoadTextureIcon(GameObject iconObj, string path)
	{
		Transform tr = iconObj.transform.FindChild("Texture");
		if (tr != null)
		{
			UITexture icon = tr.gameObject.GetComponent<UITexture>();
			if (icon != null)
			{
                icon.mainTexture = null;
				UIUtils.LoadTexture(icon, path);
			}
		}
	}

	void Update()
	{
		// Runs the same setup as Init, but it is gated on the tower waves map instead of the
		// difficulty table, so it can run once that data arrives.
		Hashtable tmpEventDiff = RALNOFENEventManager.Instance.EventDifficulties;
		if (tmpEventDiff == null || tmpEventDiff.Count == 0 || !_dataInitialized)
		{
			Hashtable tmpMapWavesCfg = TowerManager.Instance.GetWavesMap();
			if (tmpMapWavesCfg != null && tmpMapWavesCfg.Count > 0)
			{
				SetInitialDifficulty();
				AddItems();
				StageSelected(0);

				TournamentData tData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
				bool networkFetched = RALNOFENEventManager.GetLastTournamentId().Equals(tData != null ? tData._tournamentId : string.Empty, StringComparison.CurrentCulture);
				bool sameDifficulty = RALNOFENEventManager.GetLastTowerId().Equals(RALNOFENEventManager.Instance.CurrentDiffDesc.settingsId);
				if (networkFetched && sameDifficulty) 
				{
					int completedStage = RALNOFENEventManager.GetLastStageCompleted();
					bool replayed = RALNOFENEventManager.GetLastStageReplayed();
					if (!replayed)
						completedStage = completedStage < (RALNOFENEventManager.Instance.CurrentDiffDesc.stages.Length - 1) ? completedStage + 1: completedStage;
					
					if (RALNOFENEventManager.Instance.CurrentDiffDesc.stages[completedStage].isUnlocked)
						StageSelected(completedStage);
				}
				else
				{
					for (int i = 0; i < RALNOFENEventManager.Instance.CurrentDiffDesc.stages.Length; i++)
					{
						if (RALNOFENEventManager.Instance.CurrentDiffDesc.stages[i].isUnlocked && !RALNOFENEventManager.Instance.CurrentDiffDesc.stages[i].isCompleted)
						{
							StageSelected(i);
							break;
						}
					}	
				}
			}
			// This is set even when the waves map was empty. While the difficulty table stays
			// empty, the outer check still enters on every frame.
			_dataInitialized = true;
		}
	}

	/// <summary>
	/// Builds one row per stage of CurrentDiffDesc, in stage order, and stores each row on its
	/// EventStage as uiItem so StageSelected can restyle it later. CurrentStage must be a valid
	/// index for this difficulty, because its row is highlighted at the end.
	/// </summary>
	void AddItems()
	{
		ResetList();
		for (int i = 0; i < RALNOFENEventManager.Instance.CurrentDiffDesc.stages.Length; ++i)
		{
			EventStage stg = RALNOFENEventManager.Instance.CurrentDiffDesc.stages[i];
			GameObject itemObj = NGUITools.AddChild(_stagesGrid.gameObject, stageNamePrefab, true);
			UIEventScrollListItem item = itemObj.GetComponent<UIEventScrollListItem>();
			item.SetData(this,i, stg.stageName);

			item.SetUnselected(stg.isUnlocked, stg.isCompleted);
			stg.uiItem = item;
		}
		// Set the current stage as selected
		RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].uiItem.SetSelected(RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].isUnlocked, RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].isCompleted);

		_stagesGrid.Reposition();

		UIScrollBar scrollBar = _stagesList.GetComponentInChildren<UIScrollBar>();
		UIDraggablePanel draggable = _stagesList.GetComponent<UIDraggablePanel>();
		
		_stagesGrid.Reposition();
	}

	/// <summary>
	/// Moves the highlight from CurrentStage to index and stores index as the new CurrentStage. It
	/// then refreshes the gear score labels, the lock overlay and the three enemy and reward slots
	/// from that stage. Both stages must already have a uiItem from AddItems.
	/// </summary>
	public void StageSelected(int index) {

		// Reset the old one
		RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].uiItem.SetUnselected(
				RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].isUnlocked,
				RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].isCompleted);

		// Set the new one
		RALNOFENEventManager.Instance.CurrentStage = index;
		RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].uiItem.SetSelected(
				RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].isUnlocked,
				RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].isCompleted);

		// Set the GS
		int curGs = PlayerInfoManager.Singleton.AccountProfile.GetCurrentGS();
		string curGsString = Utils.GetSplitNumberString(curGs);
		curGS.text = curGsString;
		curGS.color = Color.white;

		// Set the recommended GS
		int reqGs = RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].recommendedGS;
		string recGsString = Utils.GetSplitNumberString(reqGs);

		recGS.text = recGsString;
		if (_recGsDefaultColor == null)
			_recGsDefaultColor = recGS.color;

		// The recommended label is set to white only when current gear score meets or exceeds it.
		// For example, 12000 against 15000 shows the label's original color.
		if (curGs >= reqGs)
			recGS.color = Color.white;
		else
			recGS.color = _recGsDefaultColor.Value;

		// Set the Lock Screen
		if (RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].isUnlocked)
			lockScreen.SetActive(false);
		else
			lockScreen.SetActive(true);

		// Set the icons
		for (int i = 0; i < 3; i++)
		{
			MonsterInfo monster = RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].monsterInfo[i];
			if (monster == null)
			{
				enemyIcons[i].gameObject.SetActive(false);
				continue;
			}
			enemyIcons[i].gameObject.SetActive(true);
			enemyIcons[i].setMonsterIcon(monster.monsterIconPath, monster.isRare);
		}

		// Set the Reward
		for (int i = 0; i < 3; i++)
		{
			RewardInfo reward = RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].rewardInfo[i];
			if (reward == null)
			{
				rewardIcons[i].gameObject.SetActive(false);
				continue;
			}

			rewardIcons[i].gameObject.SetActive(true);
			rewardIcons[i].setRewardIcon(reward.rewardIconPath, reward.rewardAmount, reward.rareLevel, reward.isSetItem);
		}
	}

	/// <summary>
	/// The labels are given in EASY, NORMAL, HARD order, so switch index 0 is EASY and 2 is HARD.
	/// This matches the one-step moves made by OnLeftSwitch and OnRightSwitch.
	/// </summary>
	void SetInitialDifficulty()
	{
        difficultySwitch.SetData(new string[] { TournamentData.GetRALNOFENEventStringIdByDifficulty(RALNOFENEventDifficulty.EASY), TournamentData.GetRALNOFENEventStringIdByDifficulty(RALNOFENEventDifficulty.NORMAL), TournamentData.GetRALNOFENEventStringIdByDifficulty(RALNOFENEventDifficulty.HARD) }, RALNOFENEventManager.Instance.SetInitialDifficultyIndex());
	}
	
	/// <summary>
	/// Steps one difficulty down, HARD to NORMAL or NORMAL to EASY, and does nothing at EASY. The
	/// manager's description is swapped before AddItems rebuilds the list. The switch is stepped
	/// last, so its label follows CurrentDiffDesc. AddItems highlights the CurrentStage index
	/// carried over from the old difficulty.
	/// </summary>
	public void OnLeftSwitch()
	{
		RALNOFENEventDifficulty dif = RALNOFENEventManager.Instance.CurrentDiffDesc.difficulty;
		switch (dif)
		{
		case RALNOFENEventDifficulty.EASY:
			return;
		case RALNOFENEventDifficulty.NORMAL:
			dif = RALNOFENEventDifficulty.EASY;
			break;
		case RALNOFENEventDifficulty.HARD:
			dif = RALNOFENEventDifficulty.NORMAL;
			break;
		}
		ResetList();
		RALNOFENEventManager.Instance.CurrentDiffDesc = RALNOFENEventManager.Instance.EventDifficulties[dif] as EventDifficultyDescription;
		
		AddItems();
		// Set First Uncleared as the selected one
		for (int i = 0; i < RALNOFENEventManager.Instance.CurrentDiffDesc.stages.Length; i++)
		{
			if (RALNOFENEventManager.Instance.CurrentDiffDesc.stages[i].isUnlocked && !RALNOFENEventManager.Instance.CurrentDiffDesc.stages[i].isCompleted)
			{
				StageSelected(i);
				break;
			}
		}
		difficultySwitch.OnLeftClicked();
	}

	/// <summary>
	/// Mirror of OnLeftSwitch: EASY goes to NORMAL, NORMAL goes to HARD, and nothing changes at
	/// HARD.
	/// </summary>
	public void OnRightSwitch()
	{
		RALNOFENEventDifficulty dif = RALNOFENEventManager.Instance.CurrentDiffDesc.difficulty;
		switch (dif)
		{
		case RALNOFENEventDifficulty.HARD:
			return;
		case RALNOFENEventDifficulty.EASY:
			dif = RALNOFENEventDifficulty.NORMAL;
			break;
		case RALNOFENEventDifficulty.NORMAL:
			dif = RALNOFENEventDifficulty.HARD;
			break;
		}
		ResetList();
		RALNOFENEventManager.Instance.CurrentDiffDesc = RALNOFENEventManager.Instance.EventDifficulties[dif] as EventDifficultyDescription;
		AddItems();
		// Set First Uncleared as the selected one
		for (int i = 0; i < RALNOFENEventManager.Instance.CurrentDiffDesc.stages.Length; i++)
		{
			if (RALNOFENEventManager.Instance.CurrentDiffDesc.stages[i].isUnlocked && !RALNOFENEventManager.Instance.CurrentDiffDesc.stages[i].isCompleted)
			{
				StageSelected(i);
				break;
			}
		}
		difficultySwitch.OnRightClicked();
	}

	/// <summary>
	/// Children are gathered first, so the grid's transform is not changed while it is being
	/// enumerated. Each child is detached before being destroyed, because Unity finishes
	/// destruction only at the end of the frame. Detaching keeps a Reposition in the same frame
	/// from laying out dead rows.
	/// </summary>
	public void ResetList()
	{
		List<Transform> ListItems = new List<Transform>();
		
		foreach (Transform item in _stagesGrid.transform)
		{
			ListItems.Add(item);
		}
		
		foreach (Transform item in ListItems)
		{
			item.parent = null;
			NGUITools.Destroy(item.gameObject);
		}
		
		ListItems.Clear();
		// The scroll position is reset only while the list is active. The clip range x and the
		// panel x go back to 0, and the draggable panel returns to its start.
		if (_stagesList.activeInHierarchy)
		{
			UIPanel panelRef = _stagesList.GetComponent<UIPanel>();
			Vector4 clipRange = panelRef.clipRange;
			clipRange.x = 0;
			panelRef.clipRange = clipRange;
			Vector3 panelLocalPos = panelRef.transform.localPosition;
			panelLocalPos.x = 0;
			panelRef.transform.localPosition = panelLocalPos;
			
			_stagesList.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}

	/// <summary>
	/// Gates run in order. The level content must be downloaded, or the download progress view
	/// opens. Energy must cover this difficulty's tower cost, or the buy-energy prompt shows. A
	/// locked stage does nothing.
	/// </summary>
	void OnStartStageBattle()
	{
		if (!LevelManager.Singleton.CheckDownloadByLevel(RALNOFENEventManager.Instance.CurrentDiffDesc.settingsId))
		{
			EW3DownloadManagerView.Instance.ShowDownloadProgress(true);
			return;
		}

		if (TowerManager.Instance.EnergyPoint < TowerManager.Instance.GetTowerCost(RALNOFENEventManager.Instance.CurrentDiffDesc.settingsId))
		{
			UIMessageBoxManager.Instance.ShowTowerBuyEnergy();
			return;
		}
		
		if (RALNOFENEventManager.Instance.CurrentDiffDesc.stages[RALNOFENEventManager.Instance.CurrentStage].isUnlocked)
		{
            // Disabling the button blocks a second entry from repeated taps; Init turns it back
            // on.
            joinBtn.isEnabled = false;

			ResetList();

			UIEventScreen _eventScreen = GameObject.FindObjectOfType<UIEventScreen>();
			_eventScreen.CloseWindow();
			// The continue flag is cleared and the event flag is set before EnterLevel receives
			// this difficulty's ids and the selected stage.
			EndlessLevel._isContinue = false;
			LevelManager.Singleton.IsBGCBSEvent = true;
			UISurvivalMode.EnterLevel(RALNOFENEventManager.Instance.CurrentDiffDesc.settingsId, RALNOFENEventManager.Instance.CurrentDiffDesc.levelId, 
					RALNOFENEventManager.Instance.CurrentStage, true);
		}
    }
}
