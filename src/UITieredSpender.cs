/*
 * Builds the spender event screen from the current Spender tournament. It shows a banner, one row
 * per milestone tier listed from the highest down, and a progress bar whose value, ticks and
 * effect follow the player's VP within the current round. A round is the last milestone's VP:
 * total VP beyond it counts as completed rounds and the bar starts again. AddItems runs on Start
 * and on each later OnEnable. Selecting a row swaps the banner for a detail panel with that tier's
 * rewards, and OnClose clears rows and ticks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

///	<summary>
/// 	In charge of the VP Spender event UI:
/// </summary>
public class UITieredSpender : MonoBehaviour {
	public UILabel totalGems;
	public WebTexture eventBanner;
	public UILabel loading;
	public UILabel timeLeft;
	public UILabel numOfRounds;
	public UIGrid entryGrid;
	public GameObject itemPrefab;
	public GameObject draggablePanel;
	public GameObject progBarSlicerPrefab;
	public Transform progBarStartTransform;
	public GameObject progressBarPanel;
	public UISlider progressBar;
	public GameObject progressBarEffectGroup;
	private Vector3 _originalEffectPosition;
	private bool _originalEffectPosSet = false;

	/// <summary>
	/// VP earned within the current round: total VP modulo the last milestone's VP.
	/// </summary>
	private int _curRoundVPValue;
	/// <summary>
	/// Number of milestones already reached this round; it sets the whole-step part of the progress
	/// bar.
	/// </summary>
	private int _numOfStagesCompleted;

	/// <summary>
	/// Rows are stored in the order added, highest milestone first, so row i maps to milestone
	/// Count - 1 - i.
	/// </summary>
	private List<UISpenderItem> _uiItems;

	private List<Transform> slicerItems;

	/// <summary>
	/// Lets OnEnable skip the first enable, which Unity calls before Start, so AddItems does not
	/// run twice at startup.
	/// </summary>
	private bool started = false;

	public GameObject bannerGroup;
	public GameObject tierInfoGroup;
	public GameObject gemsToSpendGroup;
	public UILabel tierInfoTitle;
	public UILabel tierInfoGemsLabel;

	/// <summary>
	/// Indexed by a reward's rareLevel; with the default size of five, valid levels are 0 to 4.
	/// </summary>
	public UnityEngine.Color[] nameColor = new UnityEngine.Color[5];

	public GameObject completedLabel;
	public GameObject completedMark;

	public UISpenderRewardInfo[] tierInfos = new UISpenderRewardInfo[3];

	void OnEnable()
	{
		if (started)
		{
			// Resets the layout the same way OnSpenderItemDeselected does: banner back at y 0 and
			// detail panel hidden.
			bannerGroup.SetActive(true);
			Vector3 bannerPosition = bannerGroup.transform.localPosition;
			bannerGroup.transform.localPosition = new Vector3(bannerPosition.x, 0f, bannerPosition.z);
			tierInfoGroup.SetActive(false);

			AddItems();
		}
	}

	void Start ()
	{
		started = true;
		bannerGroup.SetActive(true);
		Vector3 bannerPosition = bannerGroup.transform.localPosition;
		bannerGroup.transform.localPosition = new Vector3(bannerPosition.x, 0f, bannerPosition.z);
		tierInfoGroup.SetActive(false);

		AddItems();
	}

	void AddItems()
	{
		UpdateBannerTexture();

		timeLeft.gameObject.SetActive(false);
		numOfRounds.gameObject.SetActive(false);
		// The loading label stays up until Update sees the banner finished; the time and round
		// labels appear then.
		loading.gameObject.SetActive(true);
		_numOfStagesCompleted = 0;
		TournamentData _currentTournamentData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);

		int vpValue = PlayerInfoManager.Singleton.AccountProfile.GetTournamentVp(_currentTournamentData._tournamentId);

		// Example with milestones 100, 300 and 500 and a total of 1200 VP. The round size is 500,
		// so this value is 200 and the rounds label reads (x2).
		_curRoundVPValue = vpValue % _currentTournamentData.milestones[_currentTournamentData.milestones.Count-1].milestoneVp;

		numOfRounds.text = string.Format("(x{0})", vpValue/_currentTournamentData.milestones[_currentTournamentData.milestones.Count-1].milestoneVp);

		if (slicerItems == null)
			slicerItems = new List<Transform>();

		progressBar.sliderValue = 1f;

		_uiItems = new List<UISpenderItem>();

		Hashtable vp = PlayerInfoManager.Singleton.AccountProfile.TournamentVp;

		if (_currentTournamentData != null && vp != null)
		{
			int vpLeaft = 0;
			if (vp.ContainsKey(_currentTournamentData._tournamentId))
			{
				System.Type type = vp[_currentTournamentData._tournamentId].GetType();
				if (type == typeof(double))
				{
					vpLeaft = (int)((double)vp[_currentTournamentData._tournamentId]);
				}
				else
				{
					vpLeaft = (int)(vp[_currentTournamentData._tournamentId]);
				}
			}

			int numOfRound = vpLeaft/_currentTournamentData.milestones[_currentTournamentData.milestones.Count-1].milestoneVp; 

			// VP from completed rounds, 2 * 500 = 1000 in the example; ticks and the total label
			// add it back on.
			int gemsToIgnore = numOfRound * _currentTournamentData.milestones[_currentTournamentData.milestones.Count-1].milestoneVp;

			int numOfCompleteMilestone = -1; // use -1 to signal it is not done before

			// Walks the milestones from last to first so the highest tier is added first; count is
			// the row position. Assuming milestone VP rises with index, the first reached
			// milestone met here is the highest one reached. In the example that is index 0, with
			// one tier completed.
			for (int i = _currentTournamentData.milestones.Count - 1, count = 0; i >= 0; i--, count++)
			{
				RALNOFENEventMilestone m = _currentTournamentData.milestones[i];

				GameObject itemObj = NGUITools.AddChild(entryGrid.gameObject, itemPrefab, true);
				UISpenderItem item = itemObj.GetComponent<UISpenderItem>();

				_uiItems.Add(item);
				string milestone = m.milestoneVp.ToString();
	
				// The second argument is the VP still needed this round, and it goes negative once
				// the tier is reached.
				item.SetData(count, m.milestoneVp - _curRoundVPValue, m.rewards, _curRoundVPValue >= m.milestoneVp ? true:false, this);
				if (_curRoundVPValue >= m.milestoneVp)
				{
					_numOfStagesCompleted++;
					if (numOfCompleteMilestone == -1)
					{
						numOfCompleteMilestone = i;
					}
				}
			}

			entryGrid.Reposition();

			if (draggablePanel.activeInHierarchy)
			draggablePanel.GetComponent<UIDraggablePanel>().ResetPosition();

			// Set Progress Bar
			Vector3 foregroundScale = progressBar.foreground.transform.localScale;
			float progressBarMaxX = foregroundScale.x;

			int vp1 = PlayerInfoManager.Singleton.AccountProfile.GetTournamentVp(_currentTournamentData._tournamentId) % _currentTournamentData.milestones[_currentTournamentData.milestones.Count-1].milestoneVp;

			totalGems.text = Utils.GetSplitNumberString(vp1+gemsToIgnore);



			// Set Initial x offset
			float distancePerMilestone = progressBarMaxX/_currentTournamentData.milestones.Count;
			float xOffsetFullMilestones = distancePerMilestone * _numOfStagesCompleted;

			progressBar.sliderValue = xOffsetFullMilestones/progressBarMaxX;

			// Set the offset to few % towards the next bit
			// Find the total next milestone that we could  have gotten
			// !!assume no gaps
			int totalVPRange = 0;
			// The partial step is VP past the highest reached milestone divided by the VP gap to
			// the next one, scaled to one share. In the example, (200 - 100) / (300 - 100) of a
			// third adds 1/6, so the bar reads 0.5. When nothing is reached yet, the partial step
			// is 0.
			if (numOfCompleteMilestone >= 0)
			{
				totalVPRange = numOfCompleteMilestone >=  _currentTournamentData.milestones.Count? 0:_currentTournamentData.milestones[numOfCompleteMilestone+1].milestoneVp - _currentTournamentData.milestones[numOfCompleteMilestone].milestoneVp;
			}
			float xOffsetCurMilestones = numOfCompleteMilestone >= 0?(_curRoundVPValue - _currentTournamentData.milestones[numOfCompleteMilestone].milestoneVp)*distancePerMilestone/totalVPRange : 0;
			progressBar.sliderValue += (xOffsetCurMilestones)/progressBarMaxX;

			// Add the current progress slicer
			Vector3 startPos = progBarStartTransform.localPosition;
			GameObject slicerObj = NGUITools.AddChild(progressBarPanel, progBarSlicerPrefab, true);
			UIProgBarSlicer slicerComp = slicerObj.GetComponent<UIProgBarSlicer>();

			slicerComp.value.text = Utils.GetSplitNumberString(gemsToIgnore);
			slicerComp.gameObject.transform.localPosition = new Vector3(startPos.x, startPos.y, startPos.z);
			slicerItems.Add(slicerComp.gameObject.transform);

			// Add all Milestone slicer
			for (int i = 0; i < _currentTournamentData.milestones.Count; i++)
			{
				slicerObj = NGUITools.AddChild(progressBarPanel, progBarSlicerPrefab, true);
				slicerComp = slicerObj.GetComponent<UIProgBarSlicer>();
				
				slicerComp.value.text = Utils.GetSplitNumberString(gemsToIgnore+_currentTournamentData.milestones[i].milestoneVp);
				slicerComp.gameObject.transform.localPosition = new Vector3(startPos.x + (progressBarMaxX/_currentTournamentData.milestones.Count * (i+1)), startPos.y, startPos.z);
				slicerItems.Add(slicerComp.gameObject.transform);
			}

			// Add Effect Pos
			if (!_originalEffectPosSet)
			{
				_originalEffectPosition = progressBarEffectGroup.transform.localPosition;
				_originalEffectPosSet = true;
			}
			progressBarEffectGroup.transform.localPosition = new Vector3(_originalEffectPosition.x + xOffsetFullMilestones + xOffsetCurMilestones, _originalEffectPosition.y, _originalEffectPosition.z);

		}
	}

	/// <summary>
	/// Refreshes the countdown every frame. Once the banner texture reports complete, it swaps the
	/// loading label for the time and round labels.
	/// </summary>
	void Update()
	{
		timeLeft.text = TournamentData.GetTimeLeftAsString(TournamentTypes.Spender);

		if (eventBanner.curState == WebTexture.WebTextureState.WTS_COMPLETE && loading.gameObject.activeSelf)
		{
			loading.gameObject.SetActive(false);
			timeLeft.gameObject.SetActive(true);
			numOfRounds.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Frees the old texture, points the banner at the event folder plus the tournament's banner
	/// URL, and cycles the web texture off and on to load it.
	/// </summary>
	void UpdateBannerTexture()
	{
		ReleaseWebTexture();

		TournamentData _currentTournamentData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);

		eventBanner.targetWebTextureName = "event/" + _currentTournamentData._descrBannerURL;
		
		eventBanner.InactiveWebTexture();
		eventBanner.ActiveWebTexture();

		loading.gameObject.SetActive(false);
	}

	/// <summary>
	/// Destroys the banner's current texture and asks Unity to unload assets that are no longer
	/// referenced.
	/// </summary>
	void ReleaseWebTexture()
	{
		Destroy(eventBanner.targetUITexture.mainTexture);
		
		eventBanner.targetUITexture.mainTexture = null;
		
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Rows are gathered before being detached, so the grid's transform is not changed while it is
	/// enumerated. Ticks are removed the same way. slicerItems must exist, and AddItems creates it.
	/// </summary>
	public void ResetEntryList()
	{
		List<Transform> ListItems = new List<Transform>();
		foreach (Transform item in entryGrid.transform)
		{
			ListItems.Add(item);
		}
		
		foreach (Transform item in ListItems)
		{
			item.parent = null;
			NGUITools.Destroy(item.gameObject);
			
		}
		ListItems.Clear();

		foreach (Transform item in slicerItems)
		{
			item.parent = null;
			NGUITools.Destroy(item.gameObject);
		}
		slicerItems.Clear();
	}

	/// <summary>
	/// Frees the banner, rows and ticks before switching to the town screen.
	/// </summary>
	private void OnClose()
	{
		ReleaseWebTexture();
		ResetEntryList();

		UIManager.Instance.CloseUI("TieredSpender");
		UIManager.Instance.OpenUI("TownHome", null);
	}

	/// <summary>
	/// Highlights only the tapped row and fills the detail panel for its tier. Rows were added
	/// highest first, so row idx maps to milestone Count - idx - 1; with three tiers, row 0 is
	/// milestone 2. The banner moves to y 1000 while the panel shows, and OnSpenderItemDeselected
	/// moves it back.
	/// </summary>
	public void OnSpenderItemSelected(UISpenderItem selectedItem)
	{
		int idx = 0;
		for (int i = 0; i< _uiItems.Count; i++)
		{
			if (_uiItems[i] == selectedItem)
			{
				_uiItems[i].ChangeSelection(true);
				idx = i;
				continue;
			}
			_uiItems[i].ChangeSelection(false);
		}

		// Hack: index from reverse
		int uiIndex = _uiItems.Count - idx - 1;
		tierInfoGroup.SetActive(true);
		Vector3 bannerPosition = bannerGroup.transform.localPosition;
		bannerGroup.transform.localPosition = new Vector3(bannerPosition.x, 1000f, bannerPosition.z);

		TournamentData _currentTourData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);

		List<RewardInfo> rewardInfos = _currentTourData.milestones[uiIndex].rewards;

		// There are up to three reward slots; a slot is hidden when the tier has fewer rewards or
		// a null entry. Only the first slot gets true as the second Init argument.
		for (int i = 0; i < tierInfos.Length; i++)
		{
			if (rewardInfos.Count > i && rewardInfos[i] != null)
			{
				tierInfos[i].gameObject.SetActive(true);
				tierInfos[i].Init(rewardInfos[i], i == 0 ? true:false, nameColor[rewardInfos[i].rareLevel]);
			}
			else
			{
				tierInfos[i].gameObject.SetActive(false);
			}
		}

		// The last milestone, which also sets the round size, is titled as the grand prize.
		if (uiIndex == _currentTourData.milestones.Count -1)
		{
			tierInfoTitle.text = Localization.instance.Get("IDS_TS_GRAND_PRIZE");
		}
		else
		{
			tierInfoTitle.text = Localization.instance.Get("IDS_TS_PRIZE");
		}

		// Reached tiers show the completed mark. Other tiers show the VP still needed this round,
		// for example 300 - 200 = 100 in the AddItems example.
		if (_curRoundVPValue >= _currentTourData.milestones[uiIndex].milestoneVp)
		{
			gemsToSpendGroup.SetActive(false);

			completedLabel.SetActive(true);
			completedMark.SetActive(true);
		}
		else
		{
			gemsToSpendGroup.SetActive(true);
			tierInfoGemsLabel.text = string.Format(Localization.instance.Get("IDS_TS_INFO_GEMS"), Utils.GetSplitNumberString(_currentTourData.milestones[uiIndex].milestoneVp - _curRoundVPValue));

			completedLabel.SetActive(false);
			completedMark.SetActive(false);
		}
	}

	public void OnSpenderItemDeselected()
	{
		tierInfoGroup.SetActive(false);
		Vector3 bannerPosition = bannerGroup.transform.localPosition;
		bannerGroup.transform.localPosition = new Vector3(bannerPosition.x, 0f, bannerPosition.z);
	}
}
