/*
 * Builds a two-pane tournament prize screen: a list of rank ranges on one side and a grid of the
 * rewards for the selected range on the other. Init clears the range list and refills it from the
 * current Normal tournament's player or guild prizes, chosen by _selectedCategory, and then
 * selects the first row. Each selection change rebuilds the reward grid from the prize at the same
 * index, so the row order must match the order of the prize list. The switch handlers change the
 * category and rerun Init.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI Prizes screen handling.
/// </summary>
public class UIPrizesScreen : MonoBehaviour, StageSelectScreen
{
    public UIGrid           stagesGrid;
    public GameObject       stagesList;
    public UIGrid           prizesGrid;
    public GameObject       prizesList;
    public GameObject       stageNamePrefab;
    public GameObject       prizePrefab;
    public UISwitch		prizeSwitch;

    // List item.
    private List<UIEventScrollListItem> _uiItems = null;

    /// <summary>
    /// 0 shows player prizes and any other value shows guild prizes; the switch handlers set only 0
    /// or 1.
    /// </summary>
    private int _selectedCategory = 0;
    /// <summary>
    /// Row index of the highlighted rank range, or -1 when none is highlighted; it also indexes the
    /// prize list.
    /// </summary>
    private int _selectedIndex    = -1;

    private void Awake()
    {
        // Takes the camera from the UICamera two levels up and hands it to the anchors and title
        // stretches so they lay out against that camera.
        Camera uiCamera = transform.parent.parent.GetComponent<UICamera>().camera;
        UIAnchor uiAnchor = transform.FindChild("Anchor(TopLeft)").GetComponent<UIAnchor>();
        uiAnchor.uiCamera = uiCamera;

        uiAnchor = transform.FindChild("Anchor(TopRight)").GetComponent<UIAnchor>();
        uiAnchor.uiCamera = uiCamera;

        transform.FindChild("Anchor(TopLeft)/title/background").GetComponent<UIStretch>().uiCamera = uiCamera;
        transform.FindChild("Anchor(TopLeft)/title/border_bottom").GetComponent<UIStretch>().uiCamera = uiCamera;
        transform.FindChild("Anchor(TopLeft)/title/border_top").GetComponent<UIStretch>().uiCamera = uiCamera;

        Vector3 localPos = prizesList.transform.parent.localPosition;
        // Moves the prize list's parent to the midpoint between its x and the screen width; with x
        // 200 and a width of 1000 it lands at 600.
        var distribute = (UIUtils.GetScreenWidth() - localPos.x) / 2 + localPos.x;
        prizesList.transform.parent.localPosition = new Vector3(distribute, localPos.y, localPos.z);
        var panel = prizesList.GetComponent<UIPanel>();
        var clipRange = panel.clipRange;
        // Clip width is the space to the right of the original x, which is 800 in the same
        // example.
        clipRange.z = UIUtils.GetScreenWidth() - localPos.x;
        panel.clipRange = clipRange;
		prizeSwitch.SetData(new string[] {Localization.instance.Get("IDS_TOURNAMENT_PRIZES_PLAYERS"), Localization.instance.Get("IDS_TOURNAMENT_PRIZES_GUILDS")}, _selectedCategory, true);
    }


	/// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
		// Cleared before the rows are rebuilt so StageSelected(0) is not skipped as a repeat and
		// does not unselect a row that ResetList destroyed.
		_selectedIndex = -1;
		ResetList();
        AddItems();
    }

	/// <summary>
    /// Handle stage item selected.
    /// </summary>
    public void StageSelected(int index)
    {
        // Does nothing when the list is empty or the index is past its end, and picking the row
        // already selected does not rebuild the prizes.
        if (_uiItems != null &&
            _uiItems.Count > index)
        {
            //If the index is different from previous selection, it is time to switch to new one.
            if(_selectedIndex != index)
            {
                //Special handle for _selectedIndex == -1
                if(_selectedIndex != -1)
                    _uiItems[_selectedIndex].SetUnselected(true, false);

                _uiItems[index].SetSelected(true, false);
                _selectedIndex = index;
				
				RebuildPrizes();
            }
        }
    }

	private void ResetPrizes()
    {
        List<Transform> itemList = new List<Transform>();
        // Children are copied out first because detaching them while walking the transform would
        // change the collection being enumerated.
        foreach (Transform item in prizesGrid.transform)
        {
            itemList.Add(item);
        }

        foreach (Transform item in itemList)
        {
            // Detached so they leave the grid's children at once, even if the object itself is not
            // destroyed immediately.
            item.parent = null;
            NGUITools.Destroy(item.gameObject);
        }
        itemList.Clear();
        
        // The panel is reset only while the list is active in the hierarchy; otherwise only the
        // items are removed.
        if(prizesList.activeInHierarchy == true)
        {
            //Reset panel clip horizontally.
            UIPanel panel = prizesList.GetComponent<UIPanel>();
            Vector4 clipRange = panel.clipRange;
            clipRange.x = 0;
            panel.clipRange = clipRange;

            Vector3 originLocalPos = panel.transform.localPosition;
            originLocalPos.x = 0;
            panel.transform.localPosition = originLocalPos;

            //reset position.
            prizesList.GetComponent<UIDraggablePanel>().ResetPosition();
        }
    }
	
	private void RebuildPrizes()
	{
		ResetPrizes();
		TournamentData tournament = TournamentManager.Instance.GetCurrentTournament( TournamentTypes.Normal );
		if (tournament != null)
		{
			RALNOFENEventPrize prize = null;
			if( _selectedCategory == 0)
			{
				// _selectedIndex is the row index set by StageSelected, and it matches the prize's
				// position because AddItems builds the rows in list order.
				prize = tournament.prizes[this._selectedIndex];
			}
			else
			{
				prize = tournament.guildPrizes[this._selectedIndex];
			}
			 
            foreach (RewardInfo reward in prize.rewards)
            {
                GameObject go = NGUITools.AddChild(prizesGrid.gameObject, prizePrefab, true);
                go.GetComponent<UIBGCPrize>().Init(reward.rewardIconPath, reward.rewardAmount, reward.rewardNameIds, reward.rareLevel, reward.maxGS, reward.isSetItem);
                go.SetActive(true);
            }
			// The grid is repositioned only after all children are added, and then the scroll
			// panel goes back to its start.
			prizesGrid.Reposition();
            prizesList.GetComponent<UIDraggablePanel>().ResetPosition();
        }

	}

	private void AddItems()
    {
		TournamentData tournament = TournamentManager.Instance.GetCurrentTournament( TournamentTypes.Normal );
        // A fresh empty list is made even when there is no tournament, so StageSelected then
        // ignores every index.
        _uiItems = new List<UIEventScrollListItem>();
        if (tournament != null)
        {
		
            int index = 0;
			List<RALNOFENEventPrize> prizes = null;
			if( _selectedCategory == 0)
			{
				prizes = tournament.prizes;
			}
			else
			{
				prizes = tournament.guildPrizes;
			}
            foreach (RALNOFENEventPrize prize in prizes)
            {
                GameObject item = NGUITools.AddChild(stagesGrid.gameObject, stageNamePrefab, true);
                UIEventScrollListItem scrollItem = item.GetComponent<UIEventScrollListItem>();
                _uiItems.Add(scrollItem);
                // A single rank shows one number and a range shows both: beginRank 4 and endRank
                // 10 give "4 - 10", while 1 and 1 give "1".
                string stage = prize.beginRank.ToString();
                if(prize.endRank != prize.beginRank)
                    stage = stage + " - " + prize.endRank.ToString();
                // The row gets this screen and its position in the list, which is the same index
                // that StageSelected and RebuildPrizes use.
                scrollItem.SetData(this, index, stage);
                index++;
                scrollItem.SetUnselected(true, false);
            }

            //Reposition the grids and reset the scrollview's panel.
            stagesGrid.Reposition();
            stagesList.GetComponent<UIDraggablePanel>().ResetPosition();
			
			// Selects the first row, which also fills the prize grid; with no prizes the count
			// check in StageSelected makes this do nothing.
			StageSelected(0);
        }
    }

    public void ResetList()
    {
        List<Transform> itemList = new List<Transform>();
        foreach (Transform item in stagesGrid.transform)
        {
            itemList.Add(item);
        }

        foreach (Transform item in itemList)
        {
            item.parent = null;
            NGUITools.Destroy(item.gameObject);
        }
        itemList.Clear();

        if(stagesList.activeInHierarchy == true)
        {
            //Reset panel clip horizontally.
            UIPanel panel = stagesList.GetComponent<UIPanel>();
            Vector4 clipRange = panel.clipRange;
            clipRange.x = 0;
            panel.clipRange = clipRange;

            Vector3 originLocalPos = panel.transform.localPosition;
            originLocalPos.x = 0;
            panel.transform.localPosition = originLocalPos;

            //reset position.
            stagesList.GetComponent<UIDraggablePanel>().ResetPosition();
        }
    }
	
	private void OnRightSwitch()
	{
		// Guild category; Init rebuilds the range list and prize grid for it before the switch
		// visual is updated.
		_selectedCategory = 1;
        Init();
        prizeSwitch.OnRightClicked();
	}

	private void OnLeftSwitch()
	{
		_selectedCategory = 0;
        Init();
        prizeSwitch.OnLeftClicked();
	}

    public void LastFocus()
    {
        gameObject.SetActive(false);
    }
}
