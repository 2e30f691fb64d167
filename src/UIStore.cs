/*
 * Drives the shop screen: once store data is ready, it keeps the current language's items that are
 * visible, inside their time window and level range, and not currency, then sorts them by order.
 * It builds one item widget per entry, a few per frame, and records where each category starts.
 * Category buttons, or a category queued through the static _gotoType, turn that start index into
 * a scroll bar target that Update eases toward. Static flags let other code request IAP price or
 * balance refreshes, which Update consumes once per frame. Tutorial state locks horizontal
 * dragging, and closing destroys the built widgets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIStore : MonoBehaviour
{
	public GameObject _uiStoreItem;
    public UIGrid _uiGrid;
    public GameObject[] _filterButtons = new GameObject[7];
    public UIPanel _panel;
    public UIDraggablePanel _uiDraggablePanel;
    public UIScrollBar _scrollBar;
    public GameObject _backButton;
    public GameObject _gachaButton;

    private UITopPanel _uiTopPanel;
    public GameObject _leftArrow;
    public GameObject _rightArrow;
    /// <summary>
    /// For each store type, the index in the sorted list where that type first appears, indexed by
    /// the enum's integer value; RefreshFilterPosition fills it and OnFilter reads it.
    /// </summary>
    private int[] _filterPositions = new int[7];
    /// <summary>
    /// Filtered, sorted view of the language's store data; widget order in the grid follows this
    /// list.
    /// </summary>
    private List<StoreData> _storeDataList = new List<StoreData>();
    /// <summary>
    /// Set by other code; Update clears it and reloads prices on the IAP widgets at most once per
    /// frame.
    /// </summary>
    public static bool _refreshIAPPrice = false;
    /// <summary>
    /// Set by other code; Update clears it and refreshes the balances on the top panel.
    /// </summary>
    public static bool _refreshHcAndSc = false;

    private string[] filterMethods = { "OnFilter1", "OnFilter2", "OnFilter3", "OnFilter4", "OnFilter5", "OnFilter6" ,"OnFilter7"};

    /// <summary>
    /// Scroll animation state: the target scroll value, elapsed time used as the lerp factor, and
    /// whether an animation is running.
    /// </summary>
    private float _scrollTarget = 0f;
    private float _scrollTimer = 0f;

    private bool _scrollFlag = false;
    /// <summary>
    /// True from OnInitialize until InitStoreItems finishes, which holds back a queued _gotoType
    /// until the widgets exist.
    /// </summary>
    private bool _showing = false;
    private List<UIStoreItem> _iapStoreItems = new List<UIStoreItem>();
    private int _tutorialStep = 0;
    public GameObject _tutorialColliderMask;
    public GameObject[] _tutorialTips = new GameObject[2];
    public GameObject _backArrow;

    /// <summary>
    /// MAX means no category jump is pending; any other value is consumed once by Update.
    /// </summary>
    public static StoreItemType _gotoType = StoreItemType.MAX;

    public void OnFilter1()
    {
        OnFilter(StoreItemType.POTION);
    }

    public void OnFilter2()
    {
        OnFilter(StoreItemType.TOKEN);
    }

    public void OnFilter3()
    {
        OnFilter(StoreItemType.GRID);
    }

    public void OnFilter4()
    {
        OnFilter(StoreItemType.HC);
    }

    public void OnFilter5()
    {
        OnFilter(StoreItemType.VANITY);
    }


    public void OnFilter6()
    {
        OnFilter(StoreItemType.PET);
    }
    
    public void OnFilter7()
    {
        OnFilter(StoreItemType.GACHA);
    }

    /// <summary>
    /// Converts the category's first index into a normalized scroll value, where the scrollable
    /// span is the item count minus how many cells fit in the clipped width. For example, a 1120
    /// pixel screen leaves 960 pixels, which fits 6 cells at 160 pixels each; with 20 items the
    /// span is 14, so a category starting at index 7 targets 0.5. Targets past the end are clamped
    /// to 1.
    /// </summary>
    public void OnFilter(StoreItemType storeType)
    {
        int _type = (int)storeType;
        int filerPos = _filterPositions[_type];
        float scollWidth = UIUtils.GetScreenWidth() - 160;
        if (_panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            // Soft clipping fades both edges, so the softness is taken off each side.
            scollWidth -= _panel.clipSoftness.x * 2;
        }
        float svWidth = _storeDataList.Count - scollWidth / _uiGrid.cellWidth;
        _scrollTarget = svWidth > 0f ? filerPos / svWidth : 0f;
        if (_scrollTarget > 1f)
        {
            _scrollTarget = 1f;
        }
        _scrollTimer = 0;
        _scrollFlag = true;
    }

    /// <summary>
    /// Sizes the clip area to the screen width minus 160 pixels and places the grid so its first
    /// cell's left edge meets the clip's left edge. With a 960 pixel clip width and 160 pixel
    /// cells, the grid starts at -400.
    /// </summary>
    void AutoFitScreen()
    {
        int screenWidth = UIUtils.GetScreenWidth();
        int scollWidth = screenWidth - 160;
        _panel.clipRange = new Vector4(0, 0, scollWidth, 500);
        float startPos = -(scollWidth / 2 - _uiGrid.cellWidth / 2f);
        _uiGrid.transform.localPosition = new Vector3(startPos, -35, 0);
    }

    /// <summary>
    /// Eases the scroll bar toward _scrollTarget with a lerp factor that grows with elapsed time,
    /// so the move finishes within one second, and snaps to the target once within 0.01. If the bar
    /// already sits within 0.001 of the target, the animation stops and the target takes the bar's
    /// current value.
    /// </summary>
    void ScrollToTarget()
    {
        if (_scrollFlag)
        {
            if (Mathf.Abs(_scrollTarget - _scrollBar.scrollValue) > 0.001f)
            {
                _scrollTimer += Time.deltaTime;
                _scrollBar.scrollValue = Mathf.Lerp(_scrollBar.scrollValue, _scrollTarget, _scrollTimer / 1f);
                if (Mathf.Abs(_scrollTarget - _scrollBar.scrollValue) < 0.01f)
                {
                    _scrollBar.scrollValue = _scrollTarget;
                    _scrollFlag = false;
                }
            }
            else
            {
                _scrollTarget = _scrollBar.scrollValue;
                _scrollTimer = 0f;
                _scrollFlag = false;
            }
        }
    }

    /// <summary>
    /// Closes the shop, destroying its widgets, before opening the gacha screen.
    /// </summary>
    public void OnGachaButton()
    {
        OnClose();
        UIManager.Instance.OpenUI("Gacha", null);
    }

    public void OnHcButton()
    {
        UIMessageBoxManager.Instance.ShowShortcutIAP(null, true);
    }
    
    public void OnScButton()
    {
        UIMessageBoxManager.Instance.ShowShortcutIAP(null, false);
    }

    public void OnFreeButton()
    {
        TapjoyManager.OpenOfferwall();
    }

    /// <summary>
    /// The item is unparented before Destroy because Destroy takes effect only at the end of the
    /// frame; otherwise the grid reposition would still lay out the removed item.
    /// </summary>
    public void RemoveUIStoreItem(GameObject storeItem)
    {
        storeItem.transform.parent = null;
        UIStoreItem uiStoreItem = storeItem.GetComponent<UIStoreItem>();
        _iapStoreItems.Remove(uiStoreItem);
        _storeDataList.Remove(uiStoreItem.MyStoreData);
        RefreshFilterPosition();
        Destroy(storeItem);
        RefreshStoreList();
    }

    public void UpdateScAndHc()
    {
        _uiTopPanel.UpdateScAndHc();
    }

    /// <summary>
    /// Routes the top panel's free and currency buttons to this object's handlers by message name,
    /// so these strings must match the method names.
    /// </summary>
    void InitTopPanel()
    {
        _uiTopPanel = GetComponentInChildren<UITopPanel>();
        _uiTopPanel._freeButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _uiTopPanel._freeButton.GetComponent<UIButtonMessage>().functionName = "OnFreeButton";
        _uiTopPanel._scButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _uiTopPanel._scButton.GetComponent<UIButtonMessage>().functionName = "OnScButton";
        _uiTopPanel._hcButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _uiTopPanel._hcButton.GetComponent<UIButtonMessage>().functionName = "OnHcButton";
        _uiTopPanel._title.text = Localization.instance.Get("IDS_BUTTON_SHOP");
    }

    /// <summary>
    /// Button wiring and layout happen once here; setup for each opening of the screen is in
    /// OnInitialize.
    /// </summary>
    void Awake()
    {
        _backButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _backButton.GetComponent<UIButtonMessage>().functionName = "OnBack";
        _gachaButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _gachaButton.GetComponent<UIButtonMessage>().functionName = "OnGachaButton";

        InitTopPanel();

        AutoFitScreen();
    }


    /// <summary>
    /// Runs each time the screen opens: resets the tutorial, refreshes balances and starts the
    /// asynchronous build. _showing is set first so that queued category jumps wait for the
    /// widgets.
    /// </summary>
    void OnInitialize()
    {
        UIStoreItem._canBuyFlag = true;
        _showing = true;

        TryStartTutorial();
        PlayerInfoManager.Singleton.SaveFlag = false;
        UpdateScAndHc();
        StartCoroutine(InitStore());

        // post message to PlayHaven PLugin server
        PluginManager.Instance.ShowPlayHaven_LaunchStore();
    }

    /// <summary>
    /// Clears the static purchase callback before closing, then returns to the town screen.
    /// </summary>
    public void OnBack()
    {
        UIStoreItem._callBack = null;
        OnClose();
        TryFinishTutorial();
 
        UIManager.Instance.OpenUI("TownHome", null);

        // post message to PlayHaven PLugin server
        PluginManager.Instance.ShowPlayHaven_CloseStore();
    }

    /// <summary>
    /// Destroys all built widgets so the next opening rebuilds them from fresh data.
    /// </summary>
    void OnClose()
    {
        foreach (Transform child in _uiGrid.gameObject.transform)
        {
            Destroy(child.gameObject);
        }
        UIManager.Instance.CloseUI("Store");
    }

    public delegate bool IsCorrectPotionHp(string name);
    const string potionHpSC = "potion_hp";
    const string potionHpHC = "potion_hp_hc";

    public static bool IsPotionHpHC(string itemName) {
        return itemName.Contains(potionHpHC);
    }

    /// <summary>
    /// The plain prefix is also a substring of the HC name, so HC names are excluded explicitly.
    /// </summary>
    public static bool IsPotionHpSC(string itemName) {
        return itemName.Contains(potionHpSC) && !itemName.Contains(potionHpHC);
    }

     /// <summary>
     /// Applies the same visibility, time window and level checks as InitStore, but without the
     /// currency exclusion. It returns the first matching id of the configured potion kind in data
     /// order, not sorted order; if none matches, it returns the fixed default for that kind.
     /// </summary>
     public static string GetHpStoreId() {
        DateTime dtNow = TimeUtils.GetPSTDateTime();
        StoreDataList storeDataList = StoreDataManager.Instance.GetStoreDataListByCurrentLanguage();

        bool isHCPotionHp = IsHCPotionHp();
        IsCorrectPotionHp isCorrectPotionHp = IsPotionHpSC;
        string defaultPotionHp = "potion_hp_50";
        if (isHCPotionHp) {
            isCorrectPotionHp = IsPotionHpHC;
            defaultPotionHp = potionHpHC;
        }

        int curLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel;
        foreach (StoreData storeData in storeDataList._dataList) {
            bool isVisibleTimeLimit = false;
            bool inTimeLimit = false;
            // A time window applies only when both bounds differ from "0"; otherwise the item is
            // visible at any time.
            if (storeData._visibleStartTime != "0" && storeData._visibleEndTime != "0")
            {
                isVisibleTimeLimit = true;
                inTimeLimit = TimeUtils.IsBetweenTime(dtNow, storeData._visibleStartTime, storeData._visibleEndTime);
            }
            if (storeData._isVisibleOnStore)
            {
                if (inTimeLimit || !isVisibleTimeLimit)
                {
                    if (curLevel >= storeData._visibleLevelMin && curLevel <= storeData._visibleLevelMax)
                    {
                        if (isCorrectPotionHp(storeData._id)) {
                            return  storeData._id;
                        }


                    }
                }
            }
        }
         
         return defaultPotionHp;
     }
    
    /// <summary>
    /// Compares the config value with "hc" ignoring case; any other value selects the SC potion.
    /// </summary>
    public static bool IsHCPotionHp() {
        return "hc" == DataManager.Instance.CurGlobalConfig.getConfig("potion_of_enter_level_menu_is_hc_or_sc").ToString().ToLower();
    }

    /// <summary>
    /// Waits frame by frame until store data is ready, then keeps visible, non-currency items whose
    /// time window includes now and whose level range includes the current level. Both level bounds
    /// are inclusive, so a range of 5 to 10 shows the item at levels 5 and 10.
    /// </summary>
    IEnumerator InitStore()
    {
        while (!StoreDataManager.Instance.IsReady)
        {
            yield return null;
        }
        DateTime dtNow = TimeUtils.GetPSTDateTime();
        StoreDataList origialList = StoreDataManager.Instance.GetStoreDataListByCurrentLanguage();
        _storeDataList.Clear();
        int curLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel;
        foreach (StoreData storeData in origialList._dataList)
        {
            bool isVisibleTimeLimit = false;
            bool inTimeLimit = false;
            if (storeData._visibleStartTime != "0" && storeData._visibleEndTime != "0")
            {
                isVisibleTimeLimit = true;
                inTimeLimit = TimeUtils.IsBetweenTime(dtNow, storeData._visibleStartTime, storeData._visibleEndTime);
            }
            if (storeData._isVisibleOnStore && !storeData.IsCurrency)
            {
                if (inTimeLimit || !isVisibleTimeLimit)
                {
                    if (curLevel >= storeData._visibleLevelMin && curLevel <= storeData._visibleLevelMax)
                    {
                        _storeDataList.Add(storeData);
                    }
                }
            }
        }

        // Sorting must come before RefreshFilterPosition, because category starts are indices into
        // the sorted list.
        SortStoreDataList();
        RefreshFilterPosition();
        StartCoroutine(InitStoreItems());
    }

    /// <summary>
    /// Instantiates one widget per item under the grid, yielding after every fifth so a long list
    /// is spread over several frames. IAP widgets are also collected for later price refreshes.
    /// </summary>
    IEnumerator InitStoreItems()
    {
        int itemIndex = 0;
        _iapStoreItems.Clear();
        foreach (StoreData storeData in _storeDataList.ToArray())
        {
            GameObject itemGameObject = NGUITools.AddChild(_uiGrid.gameObject, _uiStoreItem, true);
            itemGameObject.name = "StoreItem" + storeData._id;

            //set reference
            UIStoreItem uiStoreItem = itemGameObject.GetComponent<UIStoreItem>();
            uiStoreItem.MyUIStore = this;
            uiStoreItem.MyStoreData = storeData;//set this the last
            if (storeData.IsIAP)
            {
                _iapStoreItems.Add(uiStoreItem);
            }

            //set the position
            UIInventory.InitItemPosition(_uiGrid, itemGameObject, itemIndex);

            itemIndex += 1;
            if (itemIndex % 5 == 0)
            {
                yield return null;
            }
        }
        // Repositions the grid, resets scrolling to the start and releases _showing so a queued
        // category jump can run.
        RefreshStoreList();
        _scrollBar.scrollValue = 0;
        _showing = false;
        
    }

    void RefreshStoreList()
    {
        _uiGrid.repositionNow = true;
    }
    
    /// <summary>
    /// Asks every widget currently under the grid to refresh its owned count.
    /// </summary>
    public void RefreshOwnedCount(){
        UIStoreItem[] uistoreitems = _uiGrid.GetComponentsInChildren<UIStoreItem>();
        foreach(UIStoreItem storeitem in uistoreitems){
            storeitem.SetOwnCountInfo();
        }
    }

    void SortStoreDataList()
    {
        _storeDataList.Sort(StoreDataCompare);
    }

    /// <summary>
    /// Orders items by ascending _order; List.Sort is not stable, so items with equal order may
    /// appear in any relative order.
    /// </summary>
    int StoreDataCompare(StoreData item1, StoreData item2)
    {
        int iItem1 = 0;
        int iItem2 = 0;
        iItem1 = item1._order;
        iItem2 = item2._order;
        if (iItem1 > iItem2)
        {
            return 1;
        }
        else if (iItem1 == iItem2)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Records the first sorted index of each of the seven types, then walks backward so a type
    /// with no items takes the start of the next type, and a missing last type takes the list
    /// count. For example, with 5 items of types 0,0,2,2,6, type 1 gets 2, types 3 to 5 get 4, and
    /// type 6 gets 4.
    /// </summary>
    void RefreshFilterPosition()
    {
        int filterCnt = 7;
        for (int i = 0; i < filterCnt; ++i)
        {
            _filterPositions[i] = -1;
        }
        int index = 0;
        foreach (StoreData storeData in _storeDataList)
        {
            int curFilter = (int)storeData._storeType;
            if (_filterPositions[curFilter] == -1)
            {
                _filterPositions[curFilter] = index;
            }
            index += 1;
        }
        for (int i = filterCnt - 1; i >= 0; --i)
        {
            if (_filterPositions[i] == -1)
            {
                if (i == filterCnt - 1)
                {
                    _filterPositions[i] = index;
                }
                else
                {
                    _filterPositions[i] = _filterPositions[i + 1];
                }
            }
        }
    }

    /// <summary>
    /// Each frame, advances the scroll animation, runs a queued category jump once the widgets are
    /// built, and consumes the refresh flags. It then shows each arrow only while there is more
    /// than 0.01 left to scroll that way, and applies the tutorial drag lock.
    /// </summary>
    void Update()
    {
        ScrollToTarget();
        if (_gotoType != StoreItemType.MAX && !_showing)
        {
            OnFilter(_gotoType);
            _gotoType = StoreItemType.MAX;
        }
        if (_refreshIAPPrice)
        {
            _refreshIAPPrice = false;
            RefreshIAPPrice();
        }
        if (_refreshHcAndSc)
        {
            _refreshHcAndSc = false;
            UpdateScAndHc();
        }

        if (_scrollBar.scrollValue > 0.99f)
        {
            _rightArrow.gameObject.SetActive(false);
        }
        else
        {
            _rightArrow.gameObject.SetActive(true);
        }
        if (_scrollBar.scrollValue < 0.01f)
        {
            _leftArrow.gameObject.SetActive(false);
        }
        else
        {
            _leftArrow.gameObject.SetActive(true);
        }

        UpdatePanel();
    }

    public void RefreshIAPPrice()
    {
        foreach (UIStoreItem uiStoreItem in _iapStoreItems)
        {
            uiStoreItem.SetIAPPrice();
        }
    }

    /// <summary>
    /// A horizontal drag scale of 0 stops the panel from being dragged sideways while any tutorial
    /// step is active.
    /// </summary>
    public void UpdatePanel(){
        if (_tutorialStep != 0)
        {
            _uiDraggablePanel.scale.x=0;
        }
        else
        {
            _uiDraggablePanel.scale.x=1;
        }
    }

    #region tutorial
    /// <summary>
    /// Opening the screen only resets the tutorial; steps begin through BeginStep1.
    /// </summary>
    public void TryStartTutorial()
    {
        CloseTutorial();
    }

    public void BeginStep1()
    {
        _tutorialStep = 1;
        _tutorialColliderMask.transform.parent.gameObject.SetActive(true);
        _tutorialColliderMask.SetActive(true);

        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_BUY_STEP_1");
    }

    /// <summary>
    /// Advances only from step 1, so calls at any other step are ignored. It swaps the tip and
    /// moves the back arrow's colliders forward.
    /// </summary>
    public void BeginStep2()
    {
        if (_tutorialStep == 1)
        {
            _tutorialStep = 2;
            _tutorialTips[0].SetActive(false);
            _tutorialTips[1].SetActive(true);
            _tutorialTips[1].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_BUY_STEP_2");

            _backArrow.SetActive(true);
            Utils.ChangeColliderZPos(_backArrow.transform.parent.gameObject, true, -2, -30);
        }
    }


    public void TryFinishTutorial()
    {
        if (_tutorialStep!=0)
        {
            CloseTutorial();
        }
    }

    /// <summary>
    /// Returns to step 0, hides the tips, mask and arrow, and calls ChangeColliderZPos with false
    /// and the same values BeginStep2 passes with true.
    /// </summary>
    public void CloseTutorial()
    {
        _tutorialStep = 0;
        foreach (var item in _tutorialTips)
        {
            item.SetActive(false);
        }
        _tutorialColliderMask.SetActive(false);
        _backArrow.SetActive(false);
        Utils.ChangeColliderZPos(_backArrow.transform.parent.gameObject, false, -2, -30);
        _tutorialColliderMask.transform.parent.gameObject.SetActive(false);
    }

    #endregion
}
