#define ENABLE_GuildListPagination

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIGuildList : MonoBehaviour
{
    public UIGrid entryGrid;
    public GameObject itemPrefab;
    public int displayLineCount = 20;
    public GameObject showMoreBtn;
    public GameObject buttonPanel;
    public UIAnchor anchorMyRank;
    public UIAnchor anchorTop;
    public UIStretch titleBackground;
    public UILabel searchFilterName;

    public UILabel curGS;
    public UILabel reqGS;
    public UIInput searchInput;    
    
    private long _startIndex = 1;
    private long _endIndex = 20;
    private long _totalEntries = -1;
    private long _rankShift;
    private long _targetIndex;
    private Vector3 _startPosition;

    private GameObject _blockObject;

    private bool _blockSearchSwitch;
    // Use this for initialization
    void Awake()
    {
        showMoreBtn.SetActive(false);
        _startPosition = transform.localPosition;
        GluonManager.Instance.Friends.SendGetFriendListRequest();

        // Initialize the cameras for anchor
        UICamera allCam = this.transform.parent.parent.parent.parent.GetComponent<UICamera>();
        anchorMyRank.uiCamera = allCam.camera;
        anchorTop.uiCamera = allCam.camera;
        titleBackground.uiCamera = allCam.camera;
    }	
	
    void Start()
    {
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        Vector4 range = panel.clipRange;
        panel.clipRange = new Vector4(range.x, 0f, range.z, range.w);

        GuildSearchManager.OnGuildListReady = OnShowList;

        searchFilterName.text = Localization.instance.Get("IDS_GUILD_RECRUITING");
        this.curGS.text = PlayerInfoManager.Singleton.AccountProfile.getMaxGS().ToString();
        this.curGS.color = Color.white;

        int gsReqValue = int.Parse(DataManager.Instance.CurGlobalConfig.getConfig("guild_limit_gs").ToString());        
        this.reqGS.text = gsReqValue.ToString();
        if(gsReqValue <= PlayerInfoManager.Singleton.AccountProfile.getMaxGS())
        {
            this.reqGS.color = Color.white;
        }

        this.searchInput.text = Localization.instance.Get("IDS_GUILD_SEACH_TIP");
        this._blockSearchSwitch = false;
    }
    void Update()
    {
    }

    public void LastFocus()
    {

        buttonPanel.SetActive(false);
        gameObject.SetActive(false);
    }

    private void PrepareShowTop() 
    {        
        transform.localPosition = _startPosition;
        Start();
        ResetEntryList();
    }

    private void OnDragFinished()
    {
        UIDraggablePanel script = transform.GetComponent<UIDraggablePanel>();
        float height = script.bounds.size.y;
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

        // Hook up drag & drop callback
        transform.GetComponent<UIDraggablePanel>().onDragFinished += OnDragFinished;

        if (_totalEntries == -1)
        {
            // Request data from the server
            PrepareShowTop();
            _startIndex = 1;
            _endIndex = displayLineCount;

            // Fetch entries from the server
            ShowRange(_startIndex, _endIndex);
        }

        GuildSearchManager.OnGuildListReady = OnShowList;
    }

    public void Leave()
    {
        transform.GetComponent<UIDraggablePanel>().onDragFinished -= OnDragFinished;

        buttonPanel.SetActive(false);
        UnblockUI();

        // reset state, because when re-import, we want the panel to start from top. (Bug: CS-831)
        _totalEntries = -1;
        ResetEntryList();
    }

    private void ShowUp()
    {
        if (_blockObject != null)
        {
            return;
        }        

        if (_startIndex > 1)
        {
            ((UIDraggablePanel)transform.GetComponent<UIDraggablePanel>()).enabled = false;
            ((SpringPanel)transform.GetComponent<SpringPanel>()).enabled = false;            
            
            _targetIndex = _startIndex;
            long newEndIndex = _startIndex - 1;
            _startIndex = _startIndex - displayLineCount;
            _startIndex = _startIndex < 1 ? 1 : _startIndex;
            
            ShowRange(_startIndex, newEndIndex);
            
        }
    }

    private void ShowRange(long startIndex, long endIndex)
    {
        if (_blockObject != null)
        {
            return;
        }

        BlockUI();
        _rankShift = startIndex - 1;
    }

    private void UnblockUI()
    {
        if (_blockObject != null)
        {
            _blockObject.transform.parent = null;
            GameObject.DestroyImmediate(_blockObject);
        }
    }

    private void OnShowList()
    {
              
        _blockSearchSwitch = false;
        
        ResetEntryList();
        ResetShowMoreButton();

        // Iterate the list of inventory list and populate the container.        
        ArrayList guildList = GuildSearchManager.Instance.GetGuildsFound();
        _totalEntries = guildList.Count * 10;

        int index = 0;
        foreach (Guild guildItem in guildList)
        {
           
            GameObject obj = NGUITools.AddChild(entryGrid.gameObject, itemPrefab);

            // HACK: Hex string makes the UIGrid sort correctly
            obj.name = string.Format("{0,16:X}", index);
            obj.SetActive(true);

            // NOTE: it's very important to send the index to the component, otherwise it will impact the background color and position.
            obj.GetComponent<UIGuildsListItem>().SetData(guildItem, index);
            index++;

        }

        if (GuildSearchManager.Instance.CanGetMoreGuilds())
        {
            AddShowMoreButton();
        }
        else
        {
            ResetShowMoreButton();
        }

        UnblockUI();
        entryGrid.Reposition();
        UIDraggablePanel sv = transform.GetComponent<UIDraggablePanel>();
        sv.SetDragAmount(0f, 0f, false);
    }

    public void OnSearchFilterSwitch()
    {
        if (this._blockSearchSwitch == true)
        {
            return;
        }

        if (searchFilterName.text == Localization.instance.Get("IDS_GUILD_RECRUITING"))
        {
            GuildSearchManager.Instance.StartGuildSearch(GuildSearchType.ALL_GUILDS);
            searchFilterName.text = Localization.instance.Get("IDS_GUILD_SHOW_ALL");
            this._blockSearchSwitch = true;
        }
        else
        {
            GuildSearchManager.Instance.StartGuildSearch(GuildSearchType.RECRUTING_GUILDS);
            searchFilterName.text = Localization.instance.Get("IDS_GUILD_RECRUITING");
            this._blockSearchSwitch = true;
        }
        ResetEntryList();
    }

	void OnShowMore()
    {
        GuildSearchManager.Instance.GetMoreSameGuilds();
        ResetEntryList();
    }

    private void BlockUI()
    {
    }

    private void AddShowMoreButton()
    {        
        showMoreBtn.transform.parent = entryGrid.transform;  
        showMoreBtn.SetActive(true);
    }
    
    public void ResetShowMoreButton()
    {
        if (showMoreBtn.activeSelf)
        {
            showMoreBtn.transform.parent = transform;
            showMoreBtn.SetActive(false);
        }
    }
    
    void OnCreateGuild()
    {
        UIManager.Instance.OpenUI("CreateGuild", null);
    }

    public void ResetEntryList()
    {
        #if ENABLE_GuildListPagination
        ResetShowMoreButton();
        #endif
        // HACK: What's the elegant way to destroy all children items in UIGrid?
        List<Transform> toDestroy = new List<Transform>();
        foreach (Transform child in entryGrid.transform)
        {
            toDestroy.Add(child);
        }

        foreach (Transform child in toDestroy)
        {
            child.parent = null;
            NGUITools.Destroy(child.gameObject);
        }
        toDestroy.Clear();

        // NOTE: this prevents the issue that pops out mask to hide buttons in the background scroll view
        // on ButtonPanel moved in frame 0 caused by SetActive isn't done in frame 0.        
        if (gameObject.activeInHierarchy)
        {
            UIPanel panel = GetComponent<UIPanel>();
            Vector4 clipper = panel.clipRange;
            
            clipper.x = 0;
            panel.clipRange = clipper;
            
            Vector3 startpos = panel.transform.localPosition;
            startpos.x = 0;
            panel.transform.localPosition = startpos;
            
            GetComponent<UIDraggablePanel>().ResetPosition();
        }
    }

    void OnSubmit()
    {
        if (this.searchInput.text.Length < int.Parse(DataManager.Instance.CurGlobalConfig.getConfig("guild_minimal_query_len").ToString()))
        {
            this.searchInput.activeColor = Color.white;
            this.searchInput.text = Localization.instance.Get("IDS_GUILD_SEACH_TIP");            
        }
        else
        {
            string guildName = NGUITools.StripSymbols(this.searchInput.text);

            GuildSearchManager.Instance.StartGuildSearch(GuildSearchType.SPECIFIC_GUILD, guildName);
            ResetEntryList();
        }
    }

    void OnSelectedInputbox()
    {
        if(UICamera.inputHasFocus)
        {
            this.searchInput.text = Localization.instance.Get("IDS_GUILD_SEACH_TIP");
        }
        else
        {
            this.searchInput.text = String.Empty;
        }
    }

    void OnInputboxChanged()
    {
    }

}
