/*
 * Hosts the guild window: a row of tabs, each mapped to one entry of _handlers, plus a header with
 * the guild name, the level widget and the total contributions. Tab callbacks go through
 * selectPage, which shows only the chosen handler, runs per-tab setup and invokes that handler's
 * show. OnInitialize resets to the overview tab and sets blockWindow when the player has no guild.
 * OnClickClose tears down child panels and returns to the town home, unless DisableUI has marked
 * gacha as working. The static _isShow records whether the window is open.
 */
using UnityEngine;

public class UIGuildManagementHandler : MonoBehaviour
{
    /// <summary>
    /// -1 means no tab is selected, so the next selectPage goes through for any index.
    /// </summary>
    public int _selectPage = -1;
	
	public UIImageButton	_backBtn;
	public MonoBehaviour[]	_handlers;
	public UICheckbox[]		_tabs;
	
	public UITopPanel		_topPanel;
	
	public UILabel			_name;
	
	public UITilePosition	_tabButtonRoot;
	
	public bool IsBlockTab
	{
		get { return _isBlockTab; }
		set { _isBlockTab = value; }
	}
	private bool			_isBlockTab;
	
	
	/* identifier */
	public GameObject		blockWindow;
	public GameObject		guildLevelGroup;
	public UIGuildLevel		uiGuildLevel;
	public UILabel			totalContributions;
	
	private bool			gachaIsWorking;
	/* init */
	void Start()
	{
	}
	
	/* update */
	void Update()
	{
	}

	/* public */
	public static bool _isShow = false;
	
	public void OnDonationResult()
	{
		_topPanel.UpdateScAndHc();
		SetupGuildLevelUI();
	}
	/* private */
	private void selectPage(int page)
	{
	    _topPanel.gameObject.SetActive(true);
		_topPanel.UpdateScAndHc();
	    // The top panel refreshes even when the tab is unchanged or tabs are blocked; only the
	    // page switch is skipped.
	    if(_selectPage == page || _isBlockTab)
	        return;
	        
        _selectPage = page;
	    
        for (int i = 0; i < _handlers.Length; ++i)
        {
            _handlers[i].gameObject.SetActive(false);
        }
        // _handlers needs an entry for every page index the tabs pass, from 0 through 4.
        _handlers[_selectPage].gameObject.SetActive(true);
        
        // Page 2 clears the guild chat's new-message flag, and page 3 passes this handler to the
        // donate panel's Setup.
        if(_selectPage == 2)
        {
        	IChatChannel channel = ChatManager.Instance.GetChatChannel(IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_GUILD);
        	if(channel != null)
        	{
				channel.SetNewMessageFlag(false);
			}
		}
		else if(_selectPage == 3)
        {
			UIGuildDonatePanel script = this.GetComponentInChildren<UIGuildDonatePanel>();
			script.Setup(this);
		}
        
        // Invoke by name with zero delay, so each handler needs a method called show.
        _handlers[_selectPage].Invoke("show",0);
        
	}
	/* support */
	void OnClickClose()
	{
		// Closing is refused while DisableUI is in effect.
		if(gachaIsWorking)
			return;
		
		UIGuildList uiGuildList = this.GetComponentInChildren<UIGuildList>();
		if(uiGuildList != null)
			uiGuildList.Leave();
		
		UIGuildMemberPanel uiGuildMemberPanel = this.GetComponentInChildren<UIGuildMemberPanel>();
		if(uiGuildMemberPanel != null)
			uiGuildMemberPanel.Leave();
		
		UIGuildDonatePanel uiGuildDonatePanel = this.GetComponentInChildren<UIGuildDonatePanel>();
		if(uiGuildDonatePanel != null)
			uiGuildDonatePanel.ResetEntryList();
		
		UIChatHandler._isGuildChat = false;
		UIManager.Instance.OpenUI("TownHome");
		UIManager.Instance.CloseUI("Guild");
		
		SoundManager.Instance.PlaySoundEffect("button_cancel");
		_isShow = false;
		
		GameObject bundleUI = UIManager.Instance.GetUI("UIBundleDownload");
		UIBundleDownloadHandler bundleDownloadIcon = bundleUI.GetComponent<UIBundleDownloadHandler>();
		if( bundleDownloadIcon != null )
		{
			bundleDownloadIcon.TryShowIcon();
		}
	}

	void OnInitialize()
	{
		_isShow = true;
		LevelManager.Singleton.StopActorMoving();
		
	    // Reset to -1 so OnClickOverview(true) is not skipped as an unchanged tab.
	    _selectPage = -1;
		OnClickOverview(true);
		if(GuildManager.Instance.HasGuild)
		{
			SetupGuildLevelUI();
		}
		else
		{
			_name.text = Localization.instance.Get("IDS_GUILD_CREATE_JOIN_TITLE");
		    guildLevelGroup.SetActive(false);
		}

		// blockWindow covers the content when the player has no guild.
		blockWindow.SetActive(!GuildManager.Instance.HasGuild);
		
		_tabs[0].SendMessage("Set", true);
		
		GameObject bundleUI = UIManager.Instance.GetUI("UIBundleDownload");
		UIBundleDownloadHandler bundleDownloadIcon = bundleUI.GetComponent<UIBundleDownloadHandler>();
		if( bundleDownloadIcon != null )
		{
			bundleDownloadIcon.HideIcon();
		}
	}
	
	private void SetupGuildLevelUI()
	{
		_name.text = GuildManager.Instance.Name;
		
		// Level and contributions default to 0 when the attribute is missing. A value that is
		// present must parse as an int.
		int guildLevel = 0;
		if(GuildManager.Instance.getAttribute("level") != null)
		{
			guildLevel = int.Parse(GuildManager.Instance.getAttribute("level").ToString());
		}
		
		int guildContributions = 0;
		if(GuildManager.Instance.getAttribute("contributions") != null)
		{
			guildContributions = int.Parse(GuildManager.Instance.getAttribute("contributions").ToString());
		}
		
		guildLevelGroup.SetActive(true);
		int xp = 0;
		int xpToNext = 0;
		// XP counts from the current level's requirement: with requirements 1000 and 2500 and 1600
		// contributions, xp is 600 of 1500. At the top level there is no next setting, so xp and
		// xpToNext stay 0 and the widget shows max.
		GuildLevelSetting nextLevelData = DataManager.Instance.GuildsData.GetNextLevelSetting(guildLevel);
		if(nextLevelData != null)
		{
			GuildLevelSetting curLevelData = DataManager.Instance.GuildsData.getSettingByLevel(guildLevel);
			xp = guildContributions - curLevelData.reqContribution;
			xpToNext = nextLevelData.reqContribution - curLevelData.reqContribution;
		}
		uiGuildLevel.Setup(xp, xpToNext, guildLevel, true);
		totalContributions.text = Utils.GetSplitNumberString(guildContributions);
	}
	
	/* delegate func */
	public void OnDeleteItem()
	{

	}
	void OnClickOverview(bool isOn)
	{
	    if(isOn)
	        selectPage(0);
	}
	
	public void OnClickMembers(bool isOn)
	{
	    if(isOn)
	        selectPage(1);
	}
	
	public void OnClickManage(bool isOn)
	{
	    if(isOn)
	        selectPage(2);
	}
	
	public void OnClickDonate(bool isOn)
	{
		if(isOn)
			selectPage(3);
	}
	
	public void OnClickTribute(bool isOn)
	{
	    if(isOn)
	    {
	        selectPage(4);
	        // Tribute also forces tab 4's checkbox on.
	        _tabs[4].SendMessage("Set", true);
	    }
	}
	
	public void DisableUI()
	{
		blockWindow.SetActive(true);
		gachaIsWorking = true;
	}
	
	public void EnableUI()
	{
		blockWindow.SetActive(false);
		gachaIsWorking = false;
	}
}
