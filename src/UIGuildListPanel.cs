/*
 * Drives the guild list tab. It asks the guild manager for random guilds or keyword searches,
 * pages through search results, and offers leave instead of create when the player already has a
 * guild. All three server calls share one callback pair here, which dispatches on msg.OP and then
 * clears _isRequesting and re-enables the buttons. _isRequesting blocks a new random or search
 * request while one is pending. _hasSearch decides whether Next page fetches another random batch
 * or the next search page.
 */
using UnityEngine;

public class UIGuildListPanel : MonoBehaviour, CGSCallback
{
	public const int REQUEST_TIME = 10;
	
	public UILabel		_searchText;
	
	public UIButton		_searchBtn;
	public UILabel		_btnText;
	
	public UIGuildManagementHandler _managePanel;
	
	/* public */
	public UIGuildItemHandler[] _guilds;
	public UIImageButton[] _buttons;
	
	/// <summary>
	/// Zero-based page index that wraps back to 0 after the last of _totalPage pages.
	/// </summary>
	private int _searchPage;
	private bool _hasSearch;
	private int _totalPage;
	
	private bool _isRequesting;

	/* init */
	void Start()
	{
	}
	
	/* update */
	void Update()
	{
	}
	
	/* public */
	public void show()
	{
        // Each show fetches a fresh random list, and the button text follows whether the player
        // already has a guild.
        randomGuilds();
		
		if(GuildManager.Instance.HasGuild)
		{
			_btnText.text = Localization.instance.Get("leave");
		}
		else
		{
			_btnText.text = Localization.instance.Get("create");
		}
	}
	
	public void OnCGSSuccess(CGSMessage msg)
	{
	    if( msg.OP == GluonCGSManager.CGSMessageOP.guild_random.ToString() )
	    {
	    	onRandomGuild(msg);
	    }
	    else if( msg.OP == GluonCGSManager.CGSMessageOP.search_guild.ToString() )
	    {
	    	onSearchGuild(msg);
	    }
	    else if( msg.OP == GluonCGSManager.CGSMessageOP.leave_guild.ToString() )
	    {
	    	onLeaveGuild(msg);
	    }
	    
		// Cleared on every reply whatever its op, so any response unlocks the buttons.
		_isRequesting = false;
		
		enableButton(true);
	}
	public void OnCGSError(CGSMessage msg)
	{
	    if( msg.OP == GluonCGSManager.CGSMessageOP.guild_random.ToString() )
	    {
	    	onRandomGuildError();
	    }
	    else if( msg.OP == GluonCGSManager.CGSMessageOP.search_guild.ToString() )
	    {
	    	onSearchGuildError();
	    }
	    else if( msg.OP == GluonCGSManager.CGSMessageOP.leave_guild.ToString() )
	    {
	    	onLeaveGuildError();
	    }
	    
		_isRequesting = false;
		
		enableButton(true);
	}
	
	public void OnCGSLogicError(string opType, int errorCode)
	{
	}
	
	public void randomGuilds()
	{
		// A call made while a request is pending is ignored. The rows are hidden first so stale
		// entries don't show during the fetch.
		if(_isRequesting)
			return;
		
		clearList();
		
		GuildManager.Instance.getRandomGuild(this);
		enableButton(false);
		_isRequesting = true;
	}
	
	/* custom_function */
	private void onRandomGuild(CGSMessage msg)
	{
		
		_hasSearch = false;
		setGuilds(msg);
	}
	
	private void onRandomGuildError()
	{
		UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("can't get guild list"),
													Localization.instance.Get("error"),
													MB_TYPE.MB_OK
													);
	}
	
	public void enableButton(bool isEnable)
	{	
		foreach( var btn in _buttons )
	    {
	    	btn.isEnabled = isEnable;
	    }
	    _searchBtn.isEnabled = isEnable;
	}
	
	/* support */
	private bool canManagent()
	{
		return GuildManager.Instance.OwnerMember._id == PlayerInfoManager.Singleton.LocalPlayerInfo._id;
	}
    
	// nav func
	void OnClickNextPage()
	{
		if( _hasSearch )
		{
			// A single page has nothing to advance to. With 3 pages, a click on page 2 wraps to
			// page 0.
			if(_totalPage == 1)
			    return;
			
			_searchPage++;
			if(_searchPage >= _totalPage)
			    _searchPage = 0;			
			    
		    SearchGuilds();
		}else{
			// Without an active search, Next requests a new random batch.
			randomGuilds();
		}
	}
	
	private void SearchGuilds()
	{
		if(_isRequesting)
			return;
		
		clearList();
	    string keyword = _searchText.text;
        GuildManager.Instance.searchGuild(keyword, _searchPage, this);
        
		enableButton(false);
		_isRequesting = true;
	}
	
	private void onSearchGuildError()
	{
		GluonCGSManager.Instance.popupConnectError();
	}
	
	private void clearList()
	{
	    foreach (UIGuildItemHandler _guild in _guilds)
        {
            _guild.gameObject.SetActive(false);
        }
	}
	
	private void setGuilds(CGSMessage msg)
	{
	}
	
	private void onSearchGuild(CGSMessage msg)
	{
	    
		// From here on, Next page steps through search pages instead of random batches.
		_hasSearch = true;
		// The server sends total as a double. Pages hold SEARCH_PAGE_SIZE (4) guilds and a partial
		// last page counts: a total of 10 gives 3 pages. A total of 0 becomes 1 page.
		_totalPage = (int)(double)msg.getValue("total");
		_totalPage = (_totalPage + GuildManager.SEARCH_PAGE_SIZE - 1) / GuildManager.SEARCH_PAGE_SIZE;
		if(_totalPage <= 0)
		    _totalPage = 1;
	    setGuilds(msg);
	}
	
	private void OnClickCreate()
	{
	    if(GuildManager.Instance.HasGuild)
		{
		    // Comparing owner with self picks the leader-specific warning text.
		    string message = GuildManager.Instance.OwnerMember == GuildManager.Instance.SelfMember ? 
			"sure to leave, leader?" : "sure to leave?";
		    UIMessageBoxManager.Instance.ShowMessageBox( Localization.instance.Get(message),
												    Localization.instance.Get("are you sure"),
													MB_TYPE.MB_YESNO,
													onConfirmLeave
												    );
		}
		else
		{
		    UIManager.Instance.OpenUI("CreateGuild");
		}
	}
	
	public void onConfirmLeave(ID_BUTTON btn)
	{
	    // Only Yes sends the leave request. The buttons stay disabled until its reply reaches
	    // OnCGSSuccess or OnCGSError.
	    if( btn == ID_BUTTON.ID_YES)
	    {
	        GuildManager.Instance.leaveGuild(this);
		    enableButton(false);
	    }
	}
	
	public void onLeaveGuild(CGSMessage msg)
	{
	    // The local guild data is cleared before the guild UI closes and the town home opens.
	    GuildManager.Instance.clearGuild();
	    UIManager.Instance.CloseUI("Guild");
	    UIManager.Instance.OpenUI("TownHome");
	    UIMessageBoxManager.Instance.ShowMessageBox( Localization.instance.Get("leaved"),
													Localization.instance.Get("success"),
													MB_TYPE.MB_OK
												);
	}
	
	public void onLeaveGuildError()
	{
		GluonCGSManager.Instance.popupConnectError();
	}
	
	
}
