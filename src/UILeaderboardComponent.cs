/*
 * Shows a paged, scrollable ranking list for one leaderboard type at a time, loading rows from the
 * Gluon service in batches of that type's display line count. ShowList, ShowMore, ShowMyRank and a
 * drag past the top all lead to ShowRange. ShowRange widens the loaded rank window [_startIndex,
 * _endIndex] and sends one request. IsShowing stays true until the reply is handled, so any
 * request made in the meantime is dropped. AddItems then builds the rows, shows or hides the
 * show-more button and scrolls according to _scrollRollType. Player gear-score boards need a
 * second attribute request before their rows are added.
 */
using UnityEngine;
using zenmetor.Telbeto;
using System.Collections.Generic;

public class UILeaderboardComponent : MonoBehaviour
{
    public GameObject _rankList;
    public UIGrid _entryGrid;
    public GameObject _titleAnchor;
    public GameObject _showMoreBtn;
    public LeaderboardTypes _defaultType;
    /// <summary>
    /// Searched by _type with a linear scan; every type passed to ShowList, _defaultType included,
    /// needs an entry here or the lookups return null.
    /// </summary>
    public LeaderboardListData[] _listData;
	public OnShowingChange _onShowingChange;

    [System.Serializable]
    public class LeaderboardListData
    {
        public string _typeName;
        public LeaderboardTypes _type;
        public GameObject _titlesPrefab;
        public GameObject _itemPrefab;
        /// <summary>
        /// For tournament types this is a format string, and GetCurLeaderboardName puts the current
        /// tournament id in place of its {0}.
        /// </summary>
        public string _scoreBoardNames;
        /// <summary>
        /// The number of ranks requested per page, and twice the offset used to center the player's
        /// own rank.
        /// </summary>
        public int _displayLineCount;
    }

    /// <summary>
    /// Set before a request and read once by AddItems to decide how to scroll after the rows
    /// arrive; AddItems then sets it back to None.
    /// </summary>
    public enum ScrollRollType
    {
        None = 0,
        Default,
        Stop, 			// 터치먹어서 곧 정지
        GoToTarget, 	// 타겟 인덱스로 이동
        GoToMyRankTarget,	// 나의순위로 이동(응답에서 받은 Entry를 가지고 들어가야함)
    }

	public delegate void OnShowingChange(bool isEnable);

	public delegate void OnUpdateShowMyRankButtonState(bool isShowingFirst);
	public OnUpdateShowMyRankButtonState _onUpdateShowMyRankButtonState;
	
	private ScrollRollType _scrollRollType = ScrollRollType.Default;
    private bool _isShowing = false;
    /// <summary>
    /// Busy flag for the single outstanding request; the change callback fires only when the value
    /// actually changes.
    /// </summary>
    public bool IsShowing { 
		get { return _isShowing; }
		set { if(_isShowing != value) { _isShowing = value; if(_onShowingChange != null) { _onShowingChange(value); }} }
	}
    private LeaderboardTypes _leaderboardType;
    private GameObject _titleObject;

    /// <summary>
    /// -1 means the total is not known yet, so ShowRange skips its upper-bound checks until the
    /// first reply sets it.
    /// </summary>
    private long _totalEntries = -1;
    /// <summary>
    /// First rank of the batch being requested; AddItems passes it to every row of that batch.
    /// </summary>
    private long _currentStartIndex = 1;
    /// <summary>
    /// _startIndex and _endIndex are the inclusive 1-based rank bounds of all rows loaded so far;
    /// right after ShowList resets them, _startIndex is one past _endIndex, meaning nothing is
    /// loaded.
    /// </summary>
    private long _startIndex = 1;
    private long _endIndex = 1;
    /// <summary>
    /// Rank the view should settle on: the player's own rank for GoToMyRankTarget, or the old first
    /// rank when rows are prepended with Stop.
    /// </summary>
    private long _targetIndex = 0;

    /// <summary>
    /// Both hold data only between the rank-range reply and the gear-score reply of a PlayerGS
    /// board, and are cleared after that reply.
    /// </summary>
    private Dictionary<string, string> _playerExtraInfo = new Dictionary<string, string>();
    private List<RankedLeaderboardEntry> _playerExtraEntries = new List<RankedLeaderboardEntry> ();

    private LeaderboardListData GetLeaderboardListData()
    {
        return GetLeaderboardListData(_leaderboardType);
    }

    private LeaderboardListData GetLeaderboardListData(LeaderboardTypes lt)
    {
        foreach (LeaderboardListData ld in _listData)
        {
            if (ld._type == lt)
            {
                return ld;
            }
        }

        return null;
    }

    public LeaderboardTypes LeaderboardType
    {
        get
        {
            return _leaderboardType;
        }
        set
        {
            _leaderboardType = value;
        }
    }

    void Awake()
    {
        _showMoreBtn.name = "~Show more button at end";
    }

    void OnEnable()
    {
        // Each enable starts over on the default type with no header; _titleObject becomes null,
        // so the next ShowList creates a fresh header.
        _leaderboardType = _defaultType;
        ResetTitleObject();
        _rankList.GetComponent<UIDraggablePanel>().onDragFinished += OnDragFinished;
    }

    void OnDisable()
    {
        // Clearing the busy flag makes any reply that arrives after disabling return without
        // adding rows.
        IsShowing = false;
        _rankList.GetComponent<UIDraggablePanel>().onDragFinished -= OnDragFinished;
    }

    public void ShowMyRank()
    {
        if (IsShowing)
        {
            return;
        }

        // When the loaded window begins at rank 1, the player's or guild's own entry is looked up
        // and the list jumps there; otherwise the list is reloaded from the top, so one button
        // switches between the two views.
        if (_startIndex == 1)
        {
			// A guild list sends nothing when the local player has no guild name.
			if(IsShowingPlayerList()) { 
				IsShowing = true;
				List<string> owners = new List<string>();
				owners.Add(GluonManager.Instance.AccountName);
	
				Gluon.Instance.GetLeaderboardEntries( GetCurLeaderboardName(), owners,
				                                     EntityType.PLAYER, OnGetEntryResponse,
				                                     EW_CONST.GLUON_REQUEST_TIMEOUT );
			} else if(IsShowingGuildList() &&
			          string.IsNullOrEmpty(PlayerInfoManager.Singleton.LocalPlayerInfo._guildName) == false) {
				IsShowing = true;
				List<string> owners = new List<string>();
				owners.Add(PlayerInfoManager.Singleton.LocalPlayerInfo._guildName);
				
				Gluon.Instance.GetLeaderboardEntries( GetCurLeaderboardName(), owners,
				                                     EntityType.PLAYER, OnGetEntryResponse,
				                                     EW_CONST.GLUON_REQUEST_TIMEOUT );
			}
        }
        else
        {
            ShowList(_leaderboardType, 0, ScrollRollType.Default);
        }
    }

    public void ShowMore()
    {
        if (IsShowing)
        {
            return;
        }

        ShowDown(ScrollRollType.Default);
    }

    public void ShowList(LeaderboardTypes listType)
    {
        ShowList(listType, 0, ScrollRollType.Default);
    }

    public void ShowList(LeaderboardTypes listType, long startIndex, ScrollRollType srt)
    {
        if (IsShowing)
        {
            return;
        }
        // Each call clears the rows; a new header is built only when the type changes or none
        // exists.
        ResetEntryList();

        if (_leaderboardType != listType ||
            _titleObject == null)
        {
            _leaderboardType = listType;
            ResetTitleObject();
            _titleObject = NGUITools.AddChild(_titleAnchor, GetLeaderboardListData(listType)._titlesPrefab);
        }

        _totalEntries = -1;

        // Example: startIndex 47 with 20 lines sets _startIndex to 48 and _endIndex to 47, and
        // ShowDown then asks for ranks 48 to 67.
        if (startIndex <= 0)
        {
            startIndex = 0;
        }
        _startIndex = startIndex + 1;
        _endIndex = startIndex;

        ShowDown(srt);
    }
	
    private void ShowUp(ScrollRollType srt)
    {
        _scrollRollType = srt;
        // Requests the page just above the loaded window, e.g. ranks 28 to 47 when _startIndex is
        // 48 with 20 lines; ShowRange raises a start below 1 to 1.
        ShowRange(_startIndex - GetLeaderboardListData()._displayLineCount, _startIndex - 1);
    }

    private void ShowDown(ScrollRollType srt)
    {
        _scrollRollType = srt;
        // Requests the page right after the loaded window.
        ShowRange(_endIndex + 1, _endIndex + GetLeaderboardListData()._displayLineCount);
    }

    private void ShowRange(long startIndex, long endIndex)
    {
        if (IsShowing)
        {
            return;
        }
        // Nothing is sent when the batch would start past the known last rank.
        if (_totalEntries >= 0 && startIndex > _totalEntries)
        {
            return;
        }

        if (startIndex <= 0)
        {
            startIndex = 1;
        }

        // The window only grows: _startIndex can move down and _endIndex up, never the reverse,
        // until ShowList resets them.
        if (_startIndex > startIndex)
        {
            _startIndex = startIndex;
        }

        if (endIndex < startIndex)
        {
            endIndex = startIndex;
        }

        // Example: with 55 entries, a request for 41 to 60 is cut to 41 to 55, and _endIndex
        // becomes 55 so AddItems hides the show-more button.
        if (_totalEntries >= 0 && endIndex > _totalEntries)
        {
            endIndex = _totalEntries;
        }

        if (_endIndex < endIndex)
        {
            _endIndex = endIndex;
        }
        _currentStartIndex = startIndex;

        IsShowing = true;
		Gluon.Instance.GetLeaderboardEntriesByRankRange( GetCurLeaderboardName(), startIndex, endIndex,
								                         EntityType.PLAYER, OnGetRankListResponse,
		                                                 EW_CONST.GLUON_REQUEST_TIMEOUT );
    }

    private void OnGetRankListResponse(GetLeaderboardEntriesByRankRangeMessage getLeaderboardEntriesByRankRangeMessage)
    {
        // A reply that arrives after IsShowing was cleared, as on disable, is dropped.
        if (IsShowing == false)
        {
            return;
        }
        if (getLeaderboardEntriesByRankRangeMessage.succeeded)
        {
            _totalEntries = getLeaderboardEntriesByRankRangeMessage.response.totalEntries;
            List<RankedLeaderboardEntry> entries = getLeaderboardEntriesByRankRangeMessage.response.entries;

			// 플레이어 GS 리더보드는 ExtraInfo를 따로 요청해서 받아야됨.
			if(_leaderboardType == LeaderboardTypes.PlayerGS) {
                // The entries are held back and IsShowing stays true across the second request, so
                // no other page can load until OnPlayerGSResponse adds these rows.
                _playerExtraEntries.Clear ();
                _playerExtraEntries.AddRange(entries);
	
				List<string> playerIDs = new List<string>();
	            foreach (RankedLeaderboardEntry entry in entries)
	            {
	                playerIDs.Add(entry.ownerId);
	            }

				List<string> attNames = new List<string>();
				attNames.Add("gearscore");

				Gluon.Instance.GetAttributesForPlayers( playerIDs, attNames, OnPlayerGSResponse,
				                                       EW_CONST.GLUON_REQUEST_TIMEOUT );
			} else {
                // Other board types need no extra data, so their rows are added at once and the
                // busy flag is released.
                AddItems(entries, null);
				IsShowing = false;
			}
        }
        else
        {
            IsShowing = false;
        }
    }

	public void OnPlayerGSResponse(GetAttributesForPlayersMessage getAttributesForPlayersMessage) {
		_playerExtraInfo.Clear ();
		// Maps each player id to the first returned attribute's value as text, or to an empty
		// string when none came back; if the request failed, no rows are added for this page.
		if (getAttributesForPlayersMessage.succeeded) {
			List<PlayerAndAttributes> playerAttribList = getAttributesForPlayersMessage.response.playerAndAttributesList;
			
			foreach(PlayerAndAttributes playerAndAttrib in playerAttribList) {
                if (playerAndAttrib.attributes.Count > 0)
                {
                    _playerExtraInfo[playerAndAttrib.playerInfo.playerId] = playerAndAttrib.attributes[0].value.ToString();
                }
                else
                {
                    _playerExtraInfo[playerAndAttrib.playerInfo.playerId] = "";
                }
			}
			AddItems(_playerExtraEntries, _playerExtraInfo);
		} else {
		}
        // Cleared on both paths before the busy flag is released.
        _playerExtraEntries.Clear();
		_playerExtraInfo.Clear ();
		IsShowing = false;
	}

    private void AddItems(List<RankedLeaderboardEntry> entries, Dictionary<string, string> playerExtraInfo)
    {
        foreach (RankedLeaderboardEntry entry in entries)
        {
            // Each row gets the entry, the first rank of this batch (_currentStartIndex), the
            // board type and its extra text.
            GameObject item = NGUITools.AddChild(_entryGrid.gameObject, GetLeaderboardListData()._itemPrefab);
            UILeaderBoardItem info = item.GetComponent<UILeaderBoardItem>();
            string extraInfo = "";
            if (playerExtraInfo != null)
            {
                // An owner that did not come back in the attribute response gets an empty string.
                if (playerExtraInfo.TryGetValue(entry.ownerId, out extraInfo) == false)
                {
                    extraInfo = "";
                }
            }
            info.SetData(entry, _currentStartIndex, _leaderboardType, extraInfo);
        }

        // The button is put into the grid only while ranks beyond _endIndex remain, so the
        // Reposition below places it with the rows.
        if (_endIndex < _totalEntries)
        {
            AddShowMoreButton();
        }
        else
        {
            ResetShowMoreButton();
        }

        UIScrollBar scrollBar = _rankList.GetComponentInChildren<UIScrollBar>();
        UIDraggablePanel draggablePanel = _rankList.GetComponent<UIDraggablePanel>();
        
        // Rows and button are laid out before measuring, so the bounds cover the new content.
        _entryGrid.Reposition();
        
        // Approximates the visible height in pixels as the content height times the scroll bar's
        // size fraction.
        float beforeScrollBarPixel = draggablePanel.bounds.size.y * scrollBar.barSize;

        if (_scrollRollType == ScrollRollType.GoToTarget ||
            _scrollRollType == ScrollRollType.GoToMyRankTarget)
        { //타겟을 정리해놓고 스크롤시키는 경우
        	// Example: target 57, _startIndex 48, cellHeight 40 and a 400-pixel view give 40 * 10
        	// - 200 = 200, so the panel springs up 200 pixels.
        	float dist = _entryGrid.cellHeight * (_targetIndex - _startIndex + 1) - beforeScrollBarPixel / 2f; // 현재 스크롤바 높이값의 반만큼 위로 올림(상위 10%에 위치)
            SpringPanel.Begin(draggablePanel.gameObject, draggablePanel.transform.localPosition + Vector3.up * dist, 13f);
        }
        else if (_scrollRollType == ScrollRollType.Stop)
        { //터치로 인하여 강제 정지하는 경우
        	// After a page is prepended, _targetIndex holds the old first rank, and moving by the
        	// rows added above keeps the same row in view, e.g. old start 48 and new start 28 move
        	// by 20 cell heights; this also re-enables the dragging that OnDragFinished switched
        	// off.
        	float localDist = _entryGrid.cellHeight * (_targetIndex - _startIndex);
            draggablePanel.MoveRelative(new Vector3(0, localDist, 0f));
            // 터치시 로컬 고정
            draggablePanel.enabled = true;

        }
        else if (_scrollRollType == ScrollRollType.Default &&
                    scrollBar.scrollValue <= 0.00001f && _totalEntries > 6)
        { //기본 위치일 경우 강제로 아래로 밀어넣기
            // When the list sits at its very top with more than six entries, it is pushed down by
            // half the visible height and then kept within bounds.
            float dist = beforeScrollBarPixel / 2f;
            draggablePanel.MoveRelative(new Vector3(0, -dist, 0f));
            draggablePanel.RestrictWithinBounds(false);
        }

		// 나의순위보기 버튼 갱신
		if(_onUpdateShowMyRankButtonState != null) {
			// Reports false right after a jump to the player's rank, otherwise whether the loaded
			// window starts at rank 1.
			_onUpdateShowMyRankButtonState(_scrollRollType == ScrollRollType.GoToMyRankTarget? false : _startIndex <= 1);
		}

        // Reset here so a scroll mode applies to one batch only.
        _scrollRollType = ScrollRollType.None;
    }

    private void OnGetEntryResponse(GetLeaderboardEntriesMessage getLeaderboardEntriesMessage)
    {
        // The busy flag is cleared first so the ShowList call below is not blocked.
        if (IsShowing)
        {
            IsShowing = false;
        }
        else
        {
            return;
        }

        if (getLeaderboardEntriesMessage.succeeded)
        {
            List<RankedLeaderboardEntry> entries = getLeaderboardEntriesMessage.response.entries;
            // Only an exact single match counts; any other count, or a failed request, shows the
            // not-found message.
            if (entries.Count == 1)
            {
                foreach (RankedLeaderboardEntry entry in entries)
                {
                    _targetIndex = entry.entryValueRank;
					// Starts the page half a page above the rank so the rank lands mid-batch, e.g.
					// rank 57 with 20 lines loads ranks 48 to 67, while rank 5 clamps to the top
					// and loads 1 to 20.
					ShowList(_leaderboardType, _targetIndex - GetLeaderboardListData()._displayLineCount/2, ScrollRollType.GoToMyRankTarget);
					return;
                }
            }
        }

		UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_CANNOT_FIND_MY_RANK"),
		                                            string.Empty, MB_TYPE.MB_OK, null, true);
    }

    public void ResetEntryList()
    {
        // The show-more button is moved back under this component first, so the loop below does
        // not destroy it.
        ResetShowMoreButton();

        // Children are copied out before destroying because reparenting while iterating a
        // transform changes the set being enumerated; detaching also takes them out of the grid at
        // once, ahead of the deferred destroy.
        List<Transform> entryItems = new List<Transform>();
        foreach (Transform child in _entryGrid.transform)
        {
            entryItems.Add(child);
        }
        foreach (Transform child in entryItems)
        {
            child.parent = null;
            NGUITools.Destroy(child.gameObject);
        }
        entryItems.Clear();

        // Scroll state is reset only while the list is active in the hierarchy.
        if (_rankList.activeInHierarchy)
        {
            _rankList.GetComponentInChildren<UIScrollBar>().scrollValue = 0;

            UIPanel panel = _rankList.GetComponent<UIPanel>();
            Vector4 clipRange = panel.clipRange;
            clipRange.x = 0;
            panel.clipRange = clipRange;

            Vector3 transformLocalPos = panel.transform.localPosition;
            transformLocalPos.x = 0;
            panel.transform.localPosition = transformLocalPos;

            _rankList.GetComponent<UIDraggablePanel>().ResetPosition();
        }
    }

    private void OnDragFinished()
    {
        UIScrollBar scrollBar = _rankList.GetComponentInChildren<UIScrollBar>();
        UIDraggablePanel draggablePanel = _rankList.GetComponent<UIDraggablePanel>();
        float scrollBarPixel = draggablePanel.bounds.size.y * scrollBar.barSize;
        
        // Runs only when more ranks exist above the loaded window and the bar is at its top.
        if (_startIndex > 1 && scrollBar.scrollValue < 0.00001f)
        {
            // Dragging and the spring are switched off before loading, so the panel stays put
            // until the Stop branch in AddItems shifts it and turns dragging back on.
            if (_rankList.transform.localPosition.y < scrollBarPixel / 4f)
            {
                //왼쪽으로 새로운 리스트 보여줌
                draggablePanel.enabled = false;
                _rankList.GetComponent<SpringPanel>().enabled = false;
                if (IsShowing == false)
                {
                    // The current first rank becomes the anchor row that the Stop scroll keeps in
                    // view.
                    _targetIndex = _startIndex;
                    ShowUp(ScrollRollType.Stop);
                }
            }
        }
    }

    public void ResetShowMoreButton()
    {
        // Does nothing when the button is already hidden.
        if (_showMoreBtn.activeSelf)
        {
            _showMoreBtn.transform.parent = transform;
            _showMoreBtn.SetActive(false);
        }
    }

    private void AddShowMoreButton()
    {
        _showMoreBtn.transform.parent = _entryGrid.transform;
        _showMoreBtn.SetActive(true);
    }

    public void ResetTitleObject()
    {
        if (_titleObject != null)
        {
            Destroy(_titleObject);
            _titleObject = null;
        }
    }

	/// <summary>
	/// The five tournament types, whose board names are format strings filled with a tournament id.
	/// </summary>
	public bool IsShowingTournamentList() {
        return _leaderboardType == LeaderboardTypes.GuildTournament ||
        	   _leaderboardType == LeaderboardTypes.PlayerTournament ||
			   _leaderboardType == LeaderboardTypes.PvpPlayerTournamentMmr ||
			   _leaderboardType == LeaderboardTypes.PvpPlayerTournamentAp ||
			   _leaderboardType == LeaderboardTypes.PvpGuildTournamentAp;
	}

	/// <summary>
	/// This check and IsShowingGuildList decide whose name ShowMyRank looks up.
	/// </summary>
	public bool IsShowingPlayerList() {
		return _leaderboardType == LeaderboardTypes.PlayerGS || _leaderboardType == LeaderboardTypes.PlayerVP ||
			   _leaderboardType == LeaderboardTypes.PlayerTournament || 
			   _leaderboardType == LeaderboardTypes.PvpPlayerTournamentAp || _leaderboardType == LeaderboardTypes.PvpPlayerTournamentMmr ||
               _leaderboardType == LeaderboardTypes.PvpPlayerAp || 
			   _leaderboardType == LeaderboardTypes.PlayerRankInSurvivalMode;
	}

	public bool IsShowingGuildList() {
		return _leaderboardType == LeaderboardTypes.GuildGS || _leaderboardType == LeaderboardTypes.GuildVP ||
			   _leaderboardType == LeaderboardTypes.GuildTournament ||
			   _leaderboardType == LeaderboardTypes.PvpGuildAp || 
		       _leaderboardType == LeaderboardTypes.PvpGuildTournamentAp;
	}

    public string GetCurLeaderboardName()
    {
		string curBoardName = GetLeaderboardListData()._scoreBoardNames;
		if(IsShowingTournamentList()) {
			TournamentData curTournament = null;
			// PvP tournament boards take the current PvP tournament's id, the others the current
			// normal tournament's id.
			if( _leaderboardType == LeaderboardTypes.PvpPlayerTournamentAp || 
			    _leaderboardType == LeaderboardTypes.PvpPlayerTournamentMmr ||
				_leaderboardType == LeaderboardTypes.PvpGuildTournamentAp ) {
				curTournament = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.PvP);
			} else {
				curTournament = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
			}
			curBoardName = string.Format(curBoardName, curTournament._tournamentId);
		}
		return curBoardName;
	}
}
