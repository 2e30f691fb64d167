/*
 * Shows a paged, scrollable ranking list for the current normal tournament. It reads either the
 * player board or the guild board, and the board name comes from a format template filled with the
 * tournament id. ShowRange requests pages by rank range, and OnGetRankListResponse turns each
 * returned entry into a row under the grid. After that it either offers a show-more row, keeps the
 * view steady once earlier rows are added above, or springs to a target rank. A screen-covering
 * collider made by BlockUI marks a request in flight: new requests are refused while it exists,
 * and responses that arrive after it is gone are dropped.
 */
using UnityEngine;
using System.Collections.Generic;

using zenmetor.Telbeto;

public class UIEventLeaderBoard : MonoBehaviour
{
    public UIGrid entryGrid;
    public GameObject itemPrefab;
    public GameObject showMoreBtn;
    public GameObject buttonPanel;
    public UIAnchor anchorMyRank;
    public UIAnchor anchorTop;
    public UIStretch titleBackground;
    public UISwitch leaderboardSwitch;

    /// <summary>
    /// Format template whose {0} takes the tournament id. It also acts as the player/guild mode,
    /// because OnShowMyRank and OnGetEntryResponse compare it against the player template text.
    /// </summary>
    public string leaderBoardName = "player_{0}_leaderboard";

    private string GetLeaderBoardName()
    {
        TournamentData data = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        // With no current normal tournament, the raw template, braces included, is used as the
        // board name.
        string leadboardName = data != null ? string.Format(leaderBoardName, data._tournamentId) : leaderBoardName;
        return leadboardName;
    }

    /// <summary>
    /// Rows fetched per page. It is also the ShowUp step, and half of it centers the "my rank"
    /// page.
    /// </summary>
    public int displayLineCount = 20;

    /// <summary>
    /// Added to each returned entryValueRank to get the displayed rank. ShowRange sets it to the
    /// first requested rank minus one, so requesting 21..40 gives a shift of 20.
    /// </summary>
    private long _rankShift = 0;
    /// <summary>
    /// _startIndex and _endIndex hold the first and last rank in the list, 1-based and inclusive.
    /// </summary>
    private long _startIndex = 1;
    private long _endIndex = 20;
    /// <summary>
    /// Rank the view should settle on once the pending page arrives; 0 means none.
    /// </summary>
    private long _targetIndex = 0;
    /// <summary>
    /// Otherwise it holds the total from the last successful page, which caps OnShowMore. Init
    /// loads only while it is -1.
    /// </summary>
    private long _totalEntries = -1;  // -1 means clear

    /// <summary>
    /// Captured in Awake so PrepareShowTop can undo scrolling before a fresh load.
    /// </summary>
    private Vector3 _startPosition;
    /// <summary>
    /// Input blocker made by BlockUI; its existence also means a leaderboard request is
    /// outstanding.
    /// </summary>
    private GameObject _blockObject = null;
    
    private void Awake()
    {
        showMoreBtn.SetActive(false);
        _startPosition = transform.localPosition;

        // The friend list is requested early so Update can restyle rows when it changes.
        GluonManager.Instance.Friends.SendGetFriendListRequest();

        UICamera parentCamera = transform.parent.parent.parent.GetComponent<UICamera>();
        anchorMyRank.uiCamera = parentCamera.camera;
        anchorTop.uiCamera = parentCamera.camera;
        titleBackground.uiCamera = parentCamera.camera;
    }

    private void Start()
    {
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        Vector4 clipRange = panel.clipRange;
        // Keeps the clip height but widens the clip to the screen width. PrepareShowTop calls
        // Start again to reapply this before each reload.
        panel.clipRange = new Vector4(0, 0, UIUtils.GetScreenWidth(), clipRange.w);

        //update text for switch
        leaderboardSwitch.SetData(
            new string[] { Localization.instance.Get("IDS_TOURNAMENT_PRIZES_PLAYERS"), Localization.instance.Get("IDS_TOURNAMENT_PRIZES_GUILDS") },
            0,
            true);
    }

    private void Update()
    {
        // Only rows already in the grid are restyled here; rows built later read the friend list
        // in SetData.
        if (GluonManager.Instance.Friends.Changed)
        {
            foreach (Transform child in entryGrid.transform)
            {
                UIEventLeaderBoardItem item = child.GetComponent<UIEventLeaderBoardItem>();
                if (item != null)
                {
                    item.OnFriendChange();
                }
            }
        }
    }

    /// <summary>
    /// Hides the board and restores player mode, but keeps the rows and _totalEntries, so a later
    /// Init reuses the loaded page.
    /// </summary>
    public void LastFocus()
    {
        buttonPanel.SetActive(false);
        gameObject.SetActive(false);
        leaderBoardName = "player_{0}_leaderboard";
    }

    /// <summary>
    /// Returns the panel to its start position and clip and removes all rows before a load from a
    /// new first rank.
    /// </summary>
    private void PrepareShowTop()
    {
        transform.localPosition = _startPosition;
        Start();
        ResetEntryList();
    }

    /// <summary>
    /// Loads the previous page when a drag ends, the list does not start at rank 1, and the panel's
    /// local y is below a quarter of the content height. For example, with content 800 high,
    /// stopping below 200 calls ShowUp.
    /// </summary>
    void OnDragFinished()
    {
        UIDraggablePanel dragPanel = transform.GetComponent<UIDraggablePanel>();
        float height = dragPanel.bounds.size.y;
        if (_startIndex > 1)
        {
            if (transform.localPosition.y < height / 4)
            {
                ShowUp();
            }
        }
    }

    public void Init()
    {
        buttonPanel.SetActive(true);

        UIDraggablePanel dragPanel = transform.GetComponent<UIDraggablePanel>();
        // Each Init needs a matching Leave; otherwise OnDragFinished is subscribed more than once.
        dragPanel.onDragFinished += OnDragFinished;

        if (_totalEntries == -1)
        {
            PrepareShowTop();
            _startIndex = 1;
            _endIndex = displayLineCount;
            ShowRange(_startIndex, _endIndex);
        }
    }

    /// <summary>
    /// Drops any pending request by removing the blocker and marks the list clear, so the next Init
    /// reloads from rank 1.
    /// </summary>
    public void Leave()
    {
        UIDraggablePanel dragPanel = transform.GetComponent<UIDraggablePanel>();
        dragPanel.onDragFinished -= OnDragFinished;

        buttonPanel.SetActive(false);

        UnblockUI();
        _totalEntries = -1;
        ResetEntryList();
    }

    /// <summary>
    /// Disables drag and spring so OnGetRankListResponse can tell this case by the disabled drag
    /// panel. With 20 lines and _startIndex 41, the target becomes 41, the range 21..40 and the new
    /// start 21. With _startIndex 5, the start clamps to 1 and the range is 1..4.
    /// </summary>
    void ShowUp()
    {
        if (_blockObject != null)
        {
            return;
        }

        if (_startIndex > 1)
        {
            transform.GetComponent<UIDraggablePanel>().enabled = false;
            transform.GetComponent<SpringPanel>().enabled = false;

            _targetIndex = _startIndex;
            long newEnd = _startIndex - 1;
            _startIndex = _startIndex - displayLineCount;
            _startIndex = _startIndex < 1 ? 1 : _startIndex;
            ShowRange(_startIndex, newEnd);
        }
    }

    /// <summary>
    /// Refused while a request is pending. Otherwise it blocks input, records the rank shift and
    /// requests ranks startIndex..endIndex; callers set _startIndex and _endIndex themselves.
    /// </summary>
    void ShowRange(long startIndex, long endIndex)
    {
        if (_blockObject != null)
        {
            return;
        }
        BlockUI();
        _rankShift = startIndex - 1;

        zenmetor.Telbeto.Gluon.Instance.GetLeaderboardEntriesByRankRange(GetLeaderBoardName(), startIndex, endIndex,
            EntityType.PLAYER, OnGetRankListResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    void OnGetRankListResponse(GetLeaderboardEntriesByRankRangeMessage getLeaderboardEntriesByRankRangeMessage)
    {
        // A missing blocker means the wait was ended, for example by Leave, so this response is
        // ignored.
        if (_blockObject == null)
        {
            return;
        }

        // On failure no rows are added, but the blocker is still removed and the view adjustments
        // below still run.
        if (getLeaderboardEntriesByRankRangeMessage.succeeded)
        {
            // The show-more row is detached first so it can be re-added after the new rows.
            ResetShowMoreButton();
            List<RankedLeaderboardEntry> entryList = getLeaderboardEntriesByRankRangeMessage.response.entries;
            _totalEntries = getLeaderboardEntriesByRankRangeMessage.response.totalEntries;
            foreach (RankedLeaderboardEntry item in entryList)
            {
                GameObject entry = NGUITools.AddChild(entryGrid.gameObject, itemPrefab, true);
                // The name is the displayed rank in hexadecimal, right-aligned in 16 characters:
                // rank 26 becomes fourteen spaces followed by "1A", so names compare in rank
                // order.
                entry.name = string.Format("{0,16:X}", item.entryValueRank + _rankShift);
                entry.SetActive(true);
                UIEventLeaderBoardItem itemInfo = entry.GetComponent<UIEventLeaderBoardItem>();
                itemInfo.SetData(item, _rankShift);
            }

            if (_endIndex < _totalEntries)
            {
                AddShowMoreButton();
            }
        }

        UnblockUI();

        entryGrid.Reposition();
        UIDraggablePanel dragPanel = transform.GetComponent<UIDraggablePanel>();
        // A disabled drag panel marks a ShowUp load. Rows were inserted above, so the panel moves
        // by that many cell heights to keep the old first row in view; going from start 21 to
        // target 41 moves it 20 cells.
        if (!dragPanel.enabled)
        {
            float dy = entryGrid.cellHeight * (_targetIndex - _startIndex);
            dragPanel.MoveRelative(new Vector3(0, dy, 0));
            dragPanel.enabled = true;
            _targetIndex = 0;
        }
        else if (_targetIndex != 0)
        {
            UIDraggablePanel panel = transform.GetComponent<UIDraggablePanel>();
            float height = panel.bounds.size.y;

            // This springs a target from OnGetEntryResponse toward the middle of the view. With
            // start 47, target 57, 40-pixel cells and content 800 high, the offset is 40 × 11 −
            // 400 = 40.
            float position = entryGrid.cellHeight * (_targetIndex - _startIndex + 1) - height / 2;
            SpringPanel.Begin(gameObject, transform.localPosition + Vector3.up * position, 13f);
            _targetIndex = 0;
        }
        
    }

    /// <summary>
    /// Unity treats a destroyed object as equal to null, so after DestroyImmediate the request
    /// guards see no blocker even though the field is not cleared.
    /// </summary>
    void UnblockUI()
    {
        if (_blockObject != null)
        {
            _blockObject.transform.parent = null;
            DestroyImmediate(_blockObject);
        }
    }

    void BlockUI()
    {
        if (_blockObject == null)
        {
            _blockObject = new GameObject("block_object");
            
            BoxCollider collider = _blockObject.AddComponent<BoxCollider>();
            // A unit collider that the UIStretch below scales to the whole screen, so taps land on
            // it instead of on the rows.
            collider.size = new Vector3(1.0f, 1.0f, 0.0f);           

            UIStretch stretch = _blockObject.AddComponent<UIStretch>();
            stretch.style = UIStretch.Style.Both;

            UICamera parentCamera = transform.parent.parent.parent.GetComponent<UICamera>();
            stretch.uiCamera = parentCamera.camera;

            // Parented two levels up, pushed to z −10 and placed on this layer, so it sits in
            // front of the list for the same camera.
            _blockObject.transform.parent = transform.parent.parent;
            //z index
            _blockObject.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
            _blockObject.layer = gameObject.layer;
        }
    }

    void AddShowMoreButton()
    {
        // As a grid child, the button is laid out by Reposition with the rows. ResetShowMoreButton
        // moves it back so ResetEntryList does not destroy it.
        showMoreBtn.transform.parent = entryGrid.transform;
        showMoreBtn.SetActive(true);
    }

    void OnShowMore()
    {
        long newStartIndex = _endIndex + 1;
        // With 20 lines and 45 entries, the first press requests 21..40 and the second 41..45.
        _endIndex = _endIndex + displayLineCount > _totalEntries ? _totalEntries : _endIndex + displayLineCount;
        ShowRange(newStartIndex, _endIndex);
    }

    public void ResetShowMoreButton()
    {
        if (showMoreBtn.activeSelf)
        {
            showMoreBtn.transform.parent = transform;
            showMoreBtn.SetActive(false);
        }
    }

    void OnShowTopRank()
    {
        PrepareShowTop();
        _startIndex = 1;
        _endIndex = displayLineCount;
        ShowRange(_startIndex, _endIndex);
    }

    /// <summary>
    /// Looks up the account name on the player board and the local guild name otherwise, keeping
    /// input blocked until OnGetEntryResponse.
    /// </summary>
    void OnShowMyRank()
    {
        if (_blockObject == null)
        {
            BlockUI();
            List<string> ownerIdList = new List<string>();
            if (leaderBoardName == "player_{0}_leaderboard")
            {
                ownerIdList.Add(GluonManager.Instance.AccountName);
            }
            else
            {
                ownerIdList.Add(PlayerInfoManager.Singleton.LocalPlayerInfo._guildName);
            }

            Gluon.Instance.GetLeaderboardEntries(GetLeaderBoardName(), ownerIdList, EntityType.PLAYER, OnGetEntryResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
        }
    }

    private void OnGetEntryResponse(GetLeaderboardEntriesMessage getLeaderboardEntriesMessage)
    {
        if (_blockObject == null)
        {
            return;
        }
        // Unblocks before ShowRange, which refuses to run while the blocker exists.
        UnblockUI();
        if (getLeaderboardEntriesMessage.succeeded)
        {
            List<RankedLeaderboardEntry> entryList = getLeaderboardEntriesMessage.response.entries;
            // A failed request, or any count other than one, falls through to the not-found
            // message.
            if (entryList.Count == 1)
            {
                PrepareShowTop();
                RankedLeaderboardEntry item = entryList[0];

                _targetIndex = item.entryValueRank;
                // Centers the page on the found rank: rank 57 with 20 lines gives 47..66, while
                // rank 3 clamps to 1..20.
                _startIndex = item.entryValueRank - displayLineCount / 2;
                _startIndex = _startIndex < 1 ? 1 : _startIndex;
                _endIndex = _startIndex + displayLineCount - 1;
                ShowRange(_startIndex, _endIndex);
                return;
            }
        }

        if (leaderBoardName == "player_{0}_leaderboard")
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_CANNOT_FIND_MY_RANK"), string.Empty, MB_TYPE.MB_OK, null, true);
        }
        else
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_CGS_ERROR_515"), string.Empty, MB_TYPE.MB_OK, null, true);
        }
    }

    public void ResetEntryList()
    {
        ResetShowMoreButton();

        // Children are copied first because reparenting them while enumerating the grid's
        // transform would change the collection being walked.
        List<Transform> entryList = new List<Transform>();

        foreach (Transform child in entryGrid.transform)
        {
            entryList.Add(child);
        }
        foreach (Transform child in entryList)
        {
            // Detached so they stop being grid children even before destruction completes.
            child.parent = null;
            NGUITools.Destroy(child.gameObject);
        }
        entryList.Clear();

        // When inactive, only the rows are removed.
        if (gameObject.activeInHierarchy)
        {
            //UIPanel
            UIPanel panel = GetComponent<UIPanel>();
            Vector4 cr = panel.clipRange;
            cr.x = 0;
            panel.clipRange = cr;

            Vector3 pos = panel.transform.localPosition;
            pos.x = 0;
            panel.transform.localPosition = pos;

            //UIDraggablePanel
            UIDraggablePanel dragPanel = GetComponent<UIDraggablePanel>();
            dragPanel.ResetPosition();
        }
    }

    //left/right switch
    void OnRightSwitch()
    {
        // Leave marks the list clear, so the Init that follows reloads the guild board from rank
        // 1.
        leaderBoardName = "guild_{0}_leaderboard";
        Leave();
        Init();
        leaderboardSwitch.OnRightClicked();
    }


    void OnLeftSwitch()
    {
        // Same reload, for the player board.
        leaderBoardName = "player_{0}_leaderboard";
        Leave();
        Init();
        leaderboardSwitch.OnLeftClicked();
    }
}
