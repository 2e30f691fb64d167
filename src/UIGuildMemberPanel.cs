/*
 * Lists guild members as rows built from itemPrefab under entryGrid, numbered from 1 in the order
 * that GuildManager.Instance.Members holds them, and owns the popup for the selected row. Each
 * rebuild destroys the existing rows and resets the panel's horizontal clip and position before
 * creating new ones. Start widens the clip range to the screen width and builds the list, and show
 * rebuilds it when the management window selects this tab. The navigator fields track a window of
 * entries and a row offset, _rankShift, that goes into row names. Dragging back near the top moves
 * that window up by displayLineCount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//------------------------------------------------------------------------------
/* class */
public class UIGuildMemberPanel : MonoBehaviour
{
	//______________________________________________________________________
	/* define */
    public int displayLineCount = 20;
    
	//______________________________________________________________________
	/* identifier */
	public UIGuildMemberPopup _popup;
	private List<UIGuildMemberItem> _memberUIs;
    
    long _rankShift;
    
    public UIGrid entryGrid;
    public GameObject itemPrefab;
    public GameObject tapTip;
    
    public UILabel guildTitle;
    
    // for navigator
    private long _startIndex = 1;
    private long _endIndex = 20;
    /// <summary>
    /// -1 marks a list not built since the last Leave, and Init uses it to reset the window to the
    /// first displayLineCount entries.
    /// </summary>
    private long _totalEntries = -1;
    
    private long _targetIndex;
    
    private Vector3 _startPosition;
    
	//------------------------------------------------------------------------------
	/* init */
    private void Awake()
    {
		// Kept so PrepareShowTop can move the panel back to where it started.
		_startPosition = transform.localPosition;
    }
	//------------------------------------------------------------------------------
	/* base_function */
	
	public void show()
	{
		OnShowList(); 
	}
    /* update */
    void Start()
    {
		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		Vector4 v4 = panel.clipRange;
		panel.clipRange = new Vector4(0, 0, UIUtils.GetScreenWidth(), v4.w);
		
		OnShowList();
		tapTip.SetActive(true);
    }

	//------------------------------------------------------------------------------
	/* custom_function */
	
	public void Init()
	{
		// Removing the handler before adding it leaves exactly one OnDragFinished handler after
		// repeated Init calls.
		transform.GetComponent<UIDraggablePanel>().onDragFinished -= OnDragFinished;
		transform.GetComponent<UIDraggablePanel>().onDragFinished += OnDragFinished;
		
		if(_totalEntries == -1) 	// the first time
        {
            PrepareShowTop();
            
            _startIndex = 1;
            _endIndex = displayLineCount;
            	
            ShowRange(_startIndex, _endIndex);
        }
        
        tapTip.SetActive(true);
	}
	
	public void Leave()
	{
		UnblockUI();
		
		_totalEntries = -1;
		ResetEntryList();
	}

	#region navigator functions

    private void ShowUp()
    {
        if(_blockObject != null) return;
        if (_startIndex > 1)
        {
            GetComponent<UIDraggablePanel>().enabled = false;
            GetComponent<SpringPanel>().enabled = false;
	            
	            _targetIndex = _startIndex;
            
            long newEndIndex = _startIndex - 1;
            // Steps back one page, clamped at 1: with _startIndex 15 and 20 lines, the range
            // becomes 1 to 14.
            _startIndex = _startIndex - displayLineCount;
            
            _startIndex = _startIndex < 1 ? 1 : _startIndex;
            
            ShowRange(_startIndex, newEndIndex);
        }
    }
	
    private GameObject _blockObject;
	private void ShowRange(long startIndex, long endIndex)
	{
		if(_blockObject != null) return;
		
		BlockUI();
		  
		// The number of entries before startIndex.
		_rankShift = startIndex - 1;
	}
	

	private void UnblockUI()
	{
		if(_blockObject != null)
		{
			// The object is detached before it is destroyed.
			_blockObject.transform.parent = null;
			DestroyImmediate(_blockObject);
		}
	}
	
	private void OnShowList()
	{
		ResetEntryList();
		
		guildTitle.text = GuildManager.Instance.Name;
		_memberUIs = new List<UIGuildMemberItem>();
		
		if(GuildManager.Instance.Members != null && GuildManager.Instance.Members.Count > 0)
		{
			_totalEntries = GuildManager.Instance.Members.Count;
			
			int Index = 1;
			foreach(GuildMember member in GuildManager.Instance.Members)
			{
				GameObject go = NGUITools.AddChild(entryGrid.gameObject, itemPrefab);
				
				// Named by its position in hex, right-aligned in 16 characters: position 26
				// becomes 1A padded with spaces.
				go.name = string.Format("{0,16:X}", Index + _rankShift);
	            go.SetActive( true );
				
				UIGuildMemberItem item = go.GetComponent<UIGuildMemberItem>();
				// Odd positions get the lightened background, so the rows alternate.
				item.setup(this, member, Index, (Index) % 2 > 0? true : false );
				
				_memberUIs.Add(item);
				Index++;
			}
		}
		
		UnblockUI();
		
        entryGrid.Reposition();
	}
	
	void BlockUI()
	{
	}
	public void ResetEntryList( ) {
		List<Transform> removeQueue = new List<Transform>();
		// Children are collected first because reparenting inside this foreach would change the
		// transform being enumerated.
		foreach(Transform t in entryGrid.transform) {
			removeQueue.Add(t);
		}
		
		foreach(Transform t in removeQueue) {
			t.parent = null;
			NGUITools.Destroy(t.gameObject);
		}
		removeQueue.Clear();
		
		// Clip and position are reset only while the panel is active in the hierarchy.
		if(gameObject.activeInHierarchy) {
			UIPanel panel = GetComponent<UIPanel>();
			Vector4 v4 = panel.clipRange;
			v4.x = 0f;
			panel.clipRange = v4;
			
			Vector3 v3 = panel.transform.localPosition;
			v3.x = 0f;
			panel.transform.localPosition = v3;
		}
	}
	#endregion
	
	//------------------------------------------------------------------------------
	/* callback */

    public void onFillData(int index)
    {
    }
	
	public void showPopup(UIGuildMemberItem gmi)
	{
		_popup.gameObject.SetActive(true);
		_popup.setup(gmi);
		// Deselecting the other rows keeps only one row selected at a time.
		foreach( var item in _memberUIs)
		{
			if(item != gmi)
			{
				item.onSelect(false);
			}
		}
		
		tapTip.SetActive(false);
	}
	
	public void hidePopup()
	{
		_popup.OnClickHide();
		this._popup.gameObject.SetActive(false);
		tapTip.SetActive(true);
	}
	
	//------------------------------------------------------------------------------
	/* etc */
	
	public void removeMember(GuildMember member)
	{
		// The member leaves the shared Members list, then Leave and OnShowList rebuild the rows
		// from scratch.
		GuildManager.Instance.Members.Remove(member);
		Leave();
		OnShowList();
	}
	public void on_get_join_guild_request(CGSMessage msg)
	{
		
	}
	
	public void on_get_join_guild_request_error(CGSMessage msg)
	{
		
	}
	
	
	public void LastFocus()
	{
		this.gameObject.SetActive(false);
	}
	
	
	// -------------------------------------------------------------------------
	/* support */
	void PrepareShowTop()
	{
		transform.localPosition = _startPosition;
		
		// Calling Start directly reapplies the clip width and rebuilds the list.
		Start();
	}
	
	void OnDragFinished() 
    {
    	UIDraggablePanel dp = transform.GetComponent<UIDraggablePanel>() as UIDraggablePanel;
    	
		float posY = dp.bounds.size.y;
		
		
        if (_startIndex > 1 )
        {
            // The page moves up only when earlier entries exist and the panel sits below a quarter
            // of the content height.
            if (transform.localPosition.y < posY / 4)
            {
                ShowUp();
            }
        }
        
    }
	
} /* end of class */
