/*
 * Runs the inventory screen: it lays out one NGUI grid cell per item in the current player's
 * inventory. It keeps the equipped cell of each filter slot in _equipedItems, dresses a 3D preview
 * model from _previewList, and switches between preview, fusion, rune insertion, evolution,
 * upgrade and combine panels according to _state. Awake wires each button's UIButtonMessage to a
 * handler method here and caches the sub-panels; OnInitialize then builds the grid in batches
 * through the InitItems coroutine, and coroutines that need the whole grid wait until _initAllFlag
 * is set. Selling only queues inventory positions; the queue is encoded and handed to
 * ConnectManager as one store message when the screen closes or before upgrade and combine, and
 * OnSellResponse clears it. Gear score, currency labels and tutorial arrows are refreshed from the
 * player profile as items are equipped or sold.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using zenmetor.Telbeto;

using Zenmetor.Utils;

/// <summary>
/// Scene singleton for the inventory screen; it implements IRestartable so that RestartManager can
/// drop the static instance on restart.
/// </summary>
public class UIInventory : MonoBehaviour, IRestartable
{
    /// <summary>
    /// Shown during every tutorial step together with its parent object; CloseTutorial hides both.
    /// </summary>
    public GameObject _tutorialColliderMask;
    /// <summary>
    /// Arrows that point at the back, equip, upgrade and fusion ready buttons; each one is shown
    /// with ChangeColliderZPos(..., true, ...) on its parent and hidden with false.
    /// </summary>
    public GameObject _backArrow;
    public GameObject _equipArrow;
    public GameObject _upgradeArrow;
    public GameObject _readyArrow;
    /// <summary>
    /// Three tip boxes, one per tutorial step: step 1 uses index 0, step 2 index 1, step 3 index 2.
    /// </summary>
    public GameObject[] _tutorialTips = new GameObject[3];
    /// <summary>
    /// 0 means no tutorial is running; the Begin* methods set 1, 2 or 3 and only advance from the
    /// step before, so a call out of order does nothing.
    /// </summary>
    public int _tutorialStep;

    public GameObject _itemPrefab;
    public GameObject _grid;
    public UILabel _titleLabel;
    public GameObject _backgroundPanel;

    public GameObject _topUpPanel;

    public GameObject _topDownPreviewPanel;
    public GameObject _topDownFusionPanel;
    public GameObject _filterPanel;
    public GameObject _detailPanel;
    public GameObject _detailPlayerInfoPanel;
    public GameObject _scrollPanel;

    public GameObject _upgradePanel;
    public GameObject _fusionResultPanel;
    public GameObject _fusionPanel;
    public GameObject _evolutionPanel;
    public GameObject _previewPanel;
    public GameObject _insertRunePanel;

    public GameObject _detailItemSetPanel;

    /// <summary>
    /// Bag usage read-out that UpdateInventorySize fills in as "current / total" plus a fill ratio.
    /// </summary>
    public UILabel _currentValue;
    public UILabel _totalValue;
    public UISlider _progressBar;

    public GameObject _backButton;
    public GameObject _shopButton;
    public GameObject _equipButton;
    public GameObject _sellButton;
    public GameObject _upgradeButton;
    public GameObject _combineButton;
    public GameObject _slotButton;
    public GameObject _freeButton;
    public GameObject _playerInfoButton;
    public GameObject _previewButton;

    public GameObject _scButton;
    public GameObject _hcButton;
    public GameObject _gsButton;

    public Transform _scIcon;
    public Transform _hcIcon;
    public UILabel _scValue;
    public UILabel _hcValue;
    public UILabel _gsValue;

    public Transform _vpIcon;
    public UILabel _vpValue;
    public GameObject _vpButton;

    public UILabel _sellValue;

    /// <summary>
    /// Indexed by FILTER_TYPE value, 0 to 8; Awake pairs entry i with filterMethods[i].
    /// </summary>
    public GameObject[] _filterButtons = new GameObject[9];
    /// <summary>
    /// Handler names that UIButtonMessage calls on this object; their order has to match
    /// FILTER_TYPE and _filterButtons, or a tap filters the wrong slot.
    /// </summary>
    private string[] filterMethods = { "OnFilterWeapon", "OnFilterHead", "OnFilterShoulder", "OnFilterBreast", "OnFilterArm", "OnFilterLeg", "OnFilterNecklace", "OnFilterRing", "OnFilterOther" };
    public GameObject _scrollList;

    private UIFusion _uiFusion;
    private UIInsertRune _uiInsertRune;

    public GameObject _fusionReadyButton;
    public GameObject _fusionCancelButton;
    public GameObject _fusionBuyMoreCoinsButton;
    public GameObject _fusionBuyMoreItemsButton;

    public UILabel _fusionInfo;
    public UILabel _fusionInfo2;
    public UILabel _fusionLevelUp;
    public UILabel _selectedInfo;

    public UILabel _combineButtonTips;
    public UIInventoryCombineRune _uiCombineRune;
    public UIInventoryCombineMedallion _uiCombineMedallion;

    public Camera camPreview;
    public Vector3 posCamCharacter;
    public Vector3 posCamPet;

    public PreviewGestureProcessor _previewGestureProcessor;

    private UIPlayerPreview _playerPreview;
    private Transform _equipmentRoot;
    /// <summary>
    /// In FUSION state this holds up to six material cells picked by OnSelectItem; in RUNE state it
    /// holds the single picked rune cell.
    /// </summary>
    private List<UIInventoryItem> _fusionOrInsertRuneList = new List<UIInventoryItem>();
    private UIInventoryDetail _uiInventoryDetail;
    private UIInventoryPlayerInfo _uIInventoryPlayerInfo;
    private UIInventoryItemSetDetail _uIInventoryItemSetDetail;
    /// <summary>
    /// PREVIEW, FUSION or RUNE; OnSelectItem, OnFilterButtonTap and the fusion buttons all branch
    /// on it.
    /// </summary>
    private STATE _state = STATE.PREVIEW;

    private UIInventoryItem _currentUIInventoryItem;
    private Transform _currentUIInventoryItemTransform;
    /// <summary>
    /// Cell waiting for the sell confirmation box; SellCallBack sells it only if it is still set
    /// when OK is pressed.
    /// </summary>
    private UIInventoryItem _sellUIInventoryItem;

    private UIDraggablePanel _draggablePanel;
    private UIPanel _panel;
    /// <summary>
    /// Alpha of the scroll panel captured in Awake; RefreshScrollList moves the panel alpha between
    /// this value and 0.02 below it.
    /// </summary>
    private float _panelAlpha;
    private Transform _panelTransform;
    /// <summary>
    /// Set by InitItems once a cell exists for every inventory entry; ShowPlayerInfoPanel and
    /// InitPreviewList wait for it, and OnFilterButtonTap ignores taps until it is true.
    /// </summary>
    private bool _initAllFlag;

    public GameObject _previewModelEffectPrefab;
    private GameObject _previewModelEffect;
    public GameObject _previewBgEffectPrefab;
    private GameObject _previewBgEffect;
    public GameObject _previewBgPosition;

    /// <summary>
    /// Layout objects that AutoFitScrollList widens or shifts on screens of aspect 1.77 or more.
    /// </summary>
    public BoxCollider _auto_scrollMask_size;
    public UIGrid _auto_grid_lineNumber;
    public Transform _auto_scroll_offset;
    public GameObject _preview_list_background_standard;
    public GameObject _preview_list_background_wide;
    public GameObject _fusion_list_background_standard;
    public GameObject _fusion_list_background_wide;
    public Transform _auto_preview_button_offset;
    public Transform _auto_preview_slotBg_offset;
    public Transform _auto_fusion_button_offset;
    public Transform _auto_fusion_slotBg_offset;

    /// <summary>
    /// True while the fusion or rune selection panels slide out; MoveOutOver clears it when the
    /// detail panel tween ends.
    /// </summary>
    public bool _isMovingOut;
    /// <summary>
    /// Guards the info panel swap: ShowItemInfoOrPlayerInfo holds it for the whole slide plus a 1.5
    /// second pause, and the info buttons do nothing while it is set.
    /// </summary>
    private bool _isInMoveAniamtion;

    /// <summary>
    /// Which of the three info panels is currently slid into view.
    /// </summary>
    private INFO_PANEL_TYPE _infoPanelType = INFO_PANEL_TYPE.ITEM_DETAILS;
    /// <summary>
    /// FILTER_TYPE.MAX means no filter, so every cell that is not marked used is shown.
    /// </summary>
    private FILTER_TYPE _currentFilterType = FILTER_TYPE.MAX;
    /// <summary>
    /// Filter saved before entering fusion, upgrade or combine, so that returning to preview can
    /// restore the same filter and slot detail.
    /// </summary>
    private FILTER_TYPE _currentFilterTypeBeforeFusion = FILTER_TYPE.MAX;
    /// <summary>
    /// One equipped cell per FILTER_TYPE slot (9 slots, MAX excluded), filled by UpdateEquipedItem
    /// and cleared at the start of InitItems.
    /// </summary>
    private UIInventoryItem[] _equipedItems = new UIInventoryItem[9];
    /// <summary>
    /// False only when six fusion materials are already picked; UpdateSelectState recomputes it.
    /// </summary>
    private bool _canSelectFusionItems = true;

    public enum STATE
    {
        PREVIEW,
        FUSION,
        RUNE,
    }

    /// <summary>
    /// Cells worn by the preview model; OnPreview and OnEquip keep at most one cell per part by
    /// removing the older cell of the same part first.
    /// </summary>
    private List<UIInventoryItem> _previewList = new List<UIInventoryItem>();

    public UIFusion MyUIFusion
    {
        get { return _uiFusion; }
    }

    public UIInventoryItem CurrentUIItem
    {
        get { return _currentUIInventoryItem; }
    }

    public UIInsertRune MyUIInsertRune
    {
        get { return _uiInsertRune; }
    }

    public UIPanel Panel
    {
        get { return _panel; }
    }

    /// <summary>
    /// Returns the equipped cell of a filter slot, or null when the slot is empty; MAX is checked
    /// first because it would index one past the nine slots.
    /// </summary>
    public UIInventoryItem GetCurrentFilterItem(FILTER_TYPE filterType)
    {
        if (filterType == FILTER_TYPE.MAX)
        {
            return null;
        }

        int index = (int)filterType;
        return _equipedItems[index];
    }

    #region Item Info
    /// <summary>
    /// Localization keys indexed by DisplayRareLevel, so that level must be 0 to 4.
    /// </summary>
    public static string[] _rare_type_name = new string[]{  "IDS_RARE_WHITE", 
                                                     "IDS_RARE_GREEN",
                                                     "IDS_RARE_BLUE",
                                                     "IDS_RARE_PURPLE",
                                                     "IDS_RARE_GOLDEN"};

    /// <summary>
    /// Looks up the localized rarity name for the item's displayed rare level.
    /// </summary>
    public string GetRareName(ItemInventory item)
    {
        return Localization.instance.Get(_rare_type_name[item.DisplayRareLevel]);
    }

    /// <summary>
    /// Localization keys in FILTER_TYPE order, indexed through GetPartPosition.
    /// </summary>
    public static string[] _item_type_name = new string[]{  "IDS_FILTER_WEAPON", 
                                                     "IDS_FILTER_HEAD",
                                                     "IDS_FILTER_SHOULDER",
                                                     "IDS_FILTER_BREAST",
                                                     "IDS_FILTER_ARM",
                                                     "IDS_FILTER_LEG",
                                                     "IDS_FILTER_NECKLACE",
                                                     "IDS_FILTER_RING",
                                                     "IDS_FILTER_OTHER"};

    /// <summary>
    /// Equipment gets its slot name from its part (a belt reads as the breast slot); gems read as
    /// materials; anything else reads as other.
    /// </summary>
    public string GetTypeName(ItemInventory item)
    {
        if(item.IsEquipment())
        {
            return Localization.instance.Get(_item_type_name[(int)GetPartPosition(item.ItemData._part)]);
        }

        if(item.ItemData._type == ItemType.Gem)
        {
            return Localization.instance.Get("IDS_MATERIALS");
        }

        return Localization.instance.Get("IDS_FILTER_OTHER");
    }

    #endregion

    #region Singleton

    /// <summary>
    /// Assigned in Awake and cleared by OnDestroy and Restart; callers read it through Instance and
    /// may get null before Awake or after a restart.
    /// </summary>
    public static UIInventory _instance;

    public static UIInventory Instance
    {
        get
        {
            return _instance;
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    #endregion

    #region Unity Basic
    /// <summary>
    /// Only clears the static reference; the component and its scene objects are left as they are.
    /// </summary>
    public void Restart()
    {
        _instance = null; 
    }

    /// <summary>
    /// Everything later in the class assumes the references cached here (_playerPreview,
    /// _draggablePanel, _panel, the detail panels and the fusion and rune panels) are set, so this
    /// has to run before the screen is opened.
    /// </summary>
    void Awake()
    {
        _instance = this;
        RestartManager.Instance.RegisterRestartable(this);

        // Set BackGround
        _backgroundPanel.SetActive(true);
        // The background child is optional; when it is missing the scaling below is skipped.
        Transform backGround = _backgroundPanel.transform.FindChild("background");

        float currentScreenWidth = Screen.width;
        float currentScreenHeight = Screen.height;
        float currentScreenRatio = currentScreenWidth / currentScreenHeight;
        if(backGround != null)
        {
            float originScaleX = backGround.localScale.x;
            float originScaleY = backGround.localScale.y;
            float originScaleZ = backGround.localScale.z;

            // Treats the background's own X/Y scale as its aspect ratio.
            float originScreenRatio = originScaleX / originScaleY;

            // Always 1 or more, the larger aspect divided by the smaller. Example: a 1024 x 768
            // background (1.333) on a 1920 x 1080 screen (1.778) gives 1.333, so the scale becomes
            // 1365 x 1024; both axes grow by the same factor, so the image keeps its shape and
            // only gets bigger.
            float ratioChange = currentScreenRatio > originScreenRatio ? currentScreenRatio / originScreenRatio : originScreenRatio / currentScreenRatio;

            backGround.localPosition = new Vector3(0 , 0, 0);
            backGround.localScale = new Vector3(originScaleX * ratioChange, originScaleY * ratioChange, originScaleZ);
        }

        // Labels stay empty until UpdateInventorySize writes the real counts.
        _currentValue.text = string.Empty;
        _totalValue.text = string.Empty;
        _progressBar.sliderValue = 0;

        // UIButtonMessage sends functionName to this object by name, so each string here must
        // match a method in this class; the private handlers such as OnGSButton are reached the
        // same way.
        _backButton.GetComponent<UIButtonMessage>().target = gameObject;
        _backButton.GetComponent<UIButtonMessage>().functionName = "OnBack";

        _freeButton.GetComponent<UIButtonMessage>().target = gameObject;
        _freeButton.GetComponent<UIButtonMessage>().functionName = "OnFreeButton";
        _scButton.GetComponent<UIButtonMessage>().target = gameObject;
        _scButton.GetComponent<UIButtonMessage>().functionName = "OnScButton";
        _hcButton.GetComponent<UIButtonMessage>().target = gameObject;
        _hcButton.GetComponent<UIButtonMessage>().functionName = "OnHcButton";
        _gsButton.GetComponent<UIButtonMessage>().target = gameObject;
        _gsButton.GetComponent<UIButtonMessage>().functionName = "OnGSButton";

        _sellButton.GetComponent<UIButtonMessage>().target = gameObject;
        _sellButton.GetComponent<UIButtonMessage>().functionName = "OnClickSellButton";
        _equipButton.GetComponent<UIButtonMessage>().target = gameObject;
        _equipButton.GetComponent<UIButtonMessage>().functionName = "OnClickEquipButton";
        _upgradeButton.GetComponent<UIButtonMessage>().target = gameObject;
        _upgradeButton.GetComponent<UIButtonMessage>().functionName = "OnClickUpgradeButton";
        _combineButton.GetComponent<UIButtonMessage>().target = gameObject;
        _combineButton.GetComponent<UIButtonMessage>().functionName = "OnClickCombineButton";
        _shopButton.GetComponent<UIButtonMessage>().target = gameObject;
        _shopButton.GetComponent<UIButtonMessage>().functionName = "OnClickShopButton";
        _slotButton.GetComponent<UIButtonMessage>().target = gameObject;
        _slotButton.GetComponent<UIButtonMessage>().functionName = "OnClickSlotButton";

        _fusionReadyButton.GetComponent<UIButtonMessage>().target = gameObject;
        _fusionReadyButton.GetComponent<UIButtonMessage>().functionName = "OnClickFusionReadyButton";
        _fusionCancelButton.GetComponent<UIButtonMessage>().target = gameObject;
        _fusionCancelButton.GetComponent<UIButtonMessage>().functionName = "OnClickFusionCancelButton";
        _fusionBuyMoreCoinsButton.GetComponent<UIButtonMessage>().target = gameObject;
        _fusionBuyMoreCoinsButton.GetComponent<UIButtonMessage>().functionName = "OnClickFusionBuyMoreCoinsButton";
        _fusionBuyMoreItemsButton.GetComponent<UIButtonMessage>().target = gameObject;
        _fusionBuyMoreItemsButton.GetComponent<UIButtonMessage>().functionName = "OnClickFusionBuyMoreItemsButton";

        _playerInfoButton.GetComponent<UIButtonMessage>().target = gameObject;
        _playerInfoButton.GetComponent<UIButtonMessage>().functionName = "OnClickPlayerInfoButton";
        _previewButton.GetComponent<UIButtonMessage>().target = gameObject;
        _previewButton.GetComponent<UIButtonMessage>().functionName = "OnClickPreviewButton";
        // The tournament VP button is optional in the scene and is only wired when assigned.
        if(_vpButton != null)
        {
            _vpButton.GetComponent<UIButtonMessage>().target = gameObject;
            _vpButton.GetComponent<UIButtonMessage>().functionName = "OnVpButton";
        }

        // Starts the player info button in its enabled, flashing state.
        ChangeButtonState(_playerInfoButton, true);

        // Wires the nine filter buttons in FILTER_TYPE order.
        for (int i = 0, c = (int)FILTER_TYPE.MAX; i < c; ++i)
        {
            _filterButtons[i].GetComponent<UIButtonMessage>().target = gameObject;
            _filterButtons[i].GetComponent<UIButtonMessage>().functionName = filterMethods[i];

            // On screens of aspect 1.77 or more (16:9 is 1.778) the buttons are placed 110 units
            // apart around index 4: index 0 sits at x -440 and index 8 at x 440, with y and z
            // kept.
            float ratioTemp =  (float)Screen.width * 1.0f / (float)Screen.height;
            if(ratioTemp >= 1.77f)
            {
                Vector3 posTemp = _filterButtons[i].transform.localPosition;
                posTemp = new Vector3((i - 4) * 110, posTemp.y, posTemp.z);
                _filterButtons[i].transform.localPosition = posTemp;
            }
        }

        // The detail sub-panels get a back reference to this screen so they can call into it.
        _playerPreview = GetComponent<UIPlayerPreview>();
        _uiInventoryDetail = _detailPanel.GetComponent<UIInventoryDetail>();
        _uiInventoryDetail.UIInventory = this;

        _uIInventoryItemSetDetail = _detailItemSetPanel.GetComponent<UIInventoryItemSetDetail>();
        _uIInventoryItemSetDetail.UIInventory = this;

        _uIInventoryPlayerInfo = _detailPlayerInfoPanel.GetComponent<UIInventoryPlayerInfo>();

        // The grid's parent carries both the draggable panel (scroll bar) and the UIPanel whose
        // alpha RefreshScrollList changes.
        _draggablePanel = _grid.transform.parent.gameObject.GetComponent<UIDraggablePanel>();
        _panel = _grid.transform.parent.gameObject.GetComponent<UIPanel>();
        _panelAlpha = _panel.alpha;
        _panelTransform = _panel.transform;

        _uiFusion = _fusionPanel.GetComponent<UIFusion>();
        _uiFusion.UIInventory = this;

        // Looked up by child name, replacing whatever the inspector field held, and initialized
        // with this screen.
        _evolutionPanel = transform.FindChild("Panel(Evolution)").gameObject;
        _evolutionPanel.GetComponent<UIEvolution>().Init(this);

        _uiInsertRune = _insertRunePanel.GetComponent<UIInsertRune>();
        _uiInsertRune.UIInventory = this;
    }

    /// <summary>
    /// Enables or disables the free, soft currency, hard currency and shop buttons together.
    /// </summary>
    public void ChangeTopButton(bool active)
    {
        _freeButton.GetComponent<UIImageButton>().isEnabled = active;
        _scButton.GetComponent<UIImageButton>().isEnabled = active;
        _hcButton.GetComponent<UIImageButton>().isEnabled = active;
        _shopButton.GetComponent<UIImageButton>().isEnabled = active;
    }

    /// <summary>
    /// Closes this screen first, which also flushes queued sells, and then opens the store.
    /// </summary>
    private void EnterStore()
    {
        OnClose();

        UIManager.Instance.OpenUI("Store", null);
    }

    /// <summary>
    /// Finishes the equip tutorial, closes, and goes back to the town home unless an active world
    /// map instance exists.
    /// </summary>
    public void OnBack()
    {
        TryFinishTutorial();

        OnClose();
        WorldMapInstance wmi = GameObject.FindObjectOfType<WorldMapInstance>();

        if (wmi == null || !wmi.gameObject.activeSelf)
        {
            UIManager.Instance.OpenUI("TownHome", null);
        }
    }

    /// <summary>
    /// Open sequence: start any tutorial, reset flags, fit the layout, start building the grid and
    /// the preview model, show the preview screen, then spawn the background effect.
    /// </summary>
    private void OnInitialize()
    {
        _isMovingOut = false;
        TryStartTutorial();

        // Cleared so that OnClose only sends a save message for changes made during this visit.
        PlayerInfoManager.Singleton.SaveFlag = false;

        _backgroundPanel.SetActive(true);
        _initAllFlag = false;
        _isInMoveAniamtion = false;
        _detailPanel.SetActive(false);

        AutoFitScrollList();

        InitializeInventory();

        EnterPreviewScreen(true);

        ChangeTopButton(true);

        GameObject bundleDownload = UIManager.Instance.GetUI("UIBundleDownload");
        UIBundleDownloadHandler dl = bundleDownload.GetComponent<UIBundleDownloadHandler>();
        if (dl != null)
        {
            dl.HideIcon();
        }

        // Spawns the preview background effect.
        StartCoroutine(CreatPreviewBg());
    }

    /// <summary>
    /// Waits until every inventory cell exists, forces the move guard off, then slides in the
    /// character details panel.
    /// </summary>
    IEnumerator ShowPlayerInfoPanel()
    {
        while (!_initAllFlag)
        {
            yield return null;
        }

        _isInMoveAniamtion = false;

        OnClickPlayerInfoButton();
    }

    /// <summary>
    /// Clears the new flag on all inventory entries and sends the pending store message when any
    /// entry was new or something set SaveFlag. Then it tears down fusion state, effects, grid
    /// cells and the preview model.
    /// </summary>
    public void OnClose()
    {
        List<ItemInventory> list = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory;

        foreach (ItemInventory item in list)
        {
            if(item._isNew)
            {
                PlayerInfoManager.Singleton.SaveFlag = true;
            }

            item._isNew = false;
        }

        if(PlayerInfoManager.Singleton.SaveFlag)
        {
            // PreSendSellRequest encodes the queued positions into a string right away, so
            // clearing the list afterwards does not change the message that will be sent.
            PreSendSellRequest();
        }

        _send_inventoryPos_list.Clear();

        // Unhides cells that fusion or rune selection had hidden before the grid is torn down.
        ClearFusionOrInsertRuneState();

        DestroyPreviewBg();

        // Destroy happens at the end of the frame, so these children are still present for the
        // rest of this call.
        foreach (Transform item in _grid.transform)
        {
            Destroy(item.gameObject);
        }

        _playerPreview.Clean();

        UIManager.Instance.CloseUI("Inventory");

        AnalyticManager.Instance.CalcItemFindPercentage();

        // Lets the town home refresh its new-item marker and count once the new flags are cleared.
        UITownHome temp = transform.parent.FindChild("TownHome").GetComponent<UITownHome>();
        if (temp != null)
        {
            temp.SetNewBgAndNewNumber();
        }

        GameObject bundleDownload = UIManager.Instance.GetUI("UIBundleDownload");
        UIBundleDownloadHandler dl = bundleDownload.GetComponent<UIBundleDownloadHandler>();
        if (dl != null)
        {
            dl.TryShowIcon();
        }
    }

    /// <summary>
    /// StartCoroutine runs this body up to the yield straight away, so _equipmentRoot is already
    /// set when InitializeInventory returns and EnterPreviewScreen can dress the model.
    /// </summary>
    private IEnumerator InitPreviewModel()
    {
        _playerPreview.InitializePreview(PlayerInfoManager.Singleton.AccountProfile._curRole);

        // Equipment instances for the preview model are parented under this child by
        // UpdatePreviewModel.
        _equipmentRoot = _playerPreview.PreviewModal.transform.Find("EquipmentRoot");

        // Touch gestures rotate this model.
        _previewGestureProcessor.TargetTransform = _playerPreview.PreviewModal.transform;

        ResetPreviewModelAngle();

        yield return null;
    }

    #endregion

    #region Inventory

    #region UI Instance

    /// <summary>
    /// Refreshes currency and gear score labels, builds the preview model, scrolls to the top, and
    /// starts filling the grid.
    /// </summary>
    private void InitializeInventory()
    {
        UpdateScAndHc();
        // Baseline for StartGSAnimation, which compares each new score against the last one shown.
        _oldGScore = PlayerInfoManager.Singleton.AccountProfile.GetCurrentGS();
        _gsValue.text = Utils.GetSplitNumberString(_oldGScore);
        StartCoroutine(InitPreviewModel());

        if (_draggablePanel.verticalScrollBar != null)
        {
            _draggablePanel.verticalScrollBar.scrollValue = 0f;
        }
        StartCoroutine(InitItems());
    }

    /// <summary>
    /// Places a cell row by row. Example: maxPerLine 4, cellWidth 100, cellHeight 110 and index 6
    /// give row 1, column 2, so the local position is (200, -110); z is kept.
    /// </summary>
    public static void InitItemPosition(UIGrid grid, GameObject obj, int index)
    {
        int row = index / grid.maxPerLine;
        int column = index % grid.maxPerLine;

        float originalZ = obj.transform.localPosition.z;
        obj.transform.localPosition = new Vector3(column * grid.cellWidth, -row * grid.cellHeight, originalZ);
    }

    /// <summary>
    /// Finds the first cell showing the given item id and removes it only if its stack has run out;
    /// other cells and amounts are left as they are.
    /// </summary>
    public void UseMaterials(string itemId)
    {
        foreach (Transform tran in _grid.transform)
        {
            UIInventoryItem item = tran.gameObject.GetComponent<UIInventoryItem>();
            if (item != null && item.ObservedItem.ItemData._id == itemId)
            {
                if (item.ObservedItem._amount <= 0)
                {
                    // Detaching before Destroy takes the cell out of the grid's children at once,
                    // because Destroy only takes effect at the end of the frame.
                    item.gameObject.transform.parent = null;
                    Destroy(item.gameObject);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Syncs the grid with the inventory: drops cells whose amount reached 0, refreshes the others,
    /// and adds cells for inventory positions that have none. With forFusion set, only equipment
    /// (FUSION) or runes that fit the current item (RUNE) are added, and in PREVIEW state nothing
    /// is added at all.
    /// </summary>
    public void UpdateScrollList(bool forFusion = false)
    {
        List<int> existList = new List<int>();
        List<Transform> itemList = new List<Transform>();
        foreach (Transform tran in _grid.transform)
        {
            UIInventoryItem item = tran.gameObject.GetComponent<UIInventoryItem>();

            if (item.ObservedItem._amount <= 0)
            {
                itemList.Add(tran);
            }
            else
            {
                existList.Add(item.ObservedItem._inventoryPos);
                item.RefreshIcon();
            }
        }

        // Removal waits until the foreach over the transform is done, since reparenting inside
        // that loop would change the children being walked.
        for (int i = itemList.Count - 1; i >= 0; i--)
        {
            itemList[i].parent = null;
            Destroy(itemList[i].gameObject);
        }

        List<ItemInventory> invtList = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory;
        foreach (ItemInventory item in invtList)
        {
            if (existList.Contains(item._inventoryPos))
            {
                continue;
            }

            // Reads _uiInsertRune.CurrentItem in RUNE state, so the rune panel must already hold
            // an item.
            if (forFusion && !((_state == STATE.FUSION && item.IsEquipment()) || (_state == STATE.RUNE && item.IsCanInsertRune(_uiInsertRune.CurrentItem.ObservedItem.ItemData))))
            {
                continue;
            }

            UIGrid grid = _grid.GetComponent<UIGrid>();
            GameObject clone = NGUITools.AddChild(_grid, _itemPrefab, true);
            clone.name = "Item" + item._inventoryPos;
            UIInventoryItem uiItem = clone.GetComponent<UIInventoryItem>();
            uiItem.UIInventory = this;
            uiItem.ObservedItem = item;
            // Uses the count of active cells minus one, which puts the new cell after the existing
            // ones; RefreshScrollList later repositions the whole grid anyway.
            InitItemPosition(grid, clone, _grid.transform.GetComponentsInChildren<UIInventoryItem>().Length - 1);
        }
    }

    /// <summary>
    /// Sorts the inventory, then creates one cell per entry, recording equipped cells in
    /// _equipedItems and _previewList. It yields every fifth cell to spread the work over frames;
    /// for 12 items it pauses after cells 5 and 10 and sets _initAllFlag at cell 12.
    /// </summary>
    private IEnumerator InitItems()
    {
        PlayerProfile playerProfile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;
        playerProfile._playerInventory.SortInventory();
        int count = 0;
        int maxCount = playerProfile._playerInventory._inventory.Count;
        UIGrid grid = _grid.GetComponent<UIGrid>();
        for (int i = 0; i < (int)FILTER_TYPE.MAX; ++i)
        {
            // Clears the equipped slots so that nothing from an earlier visit survives.
            _equipedItems[i] = null;
        }

        _previewList.Clear();

        foreach (ItemInventory item in playerProfile._playerInventory._inventory)
        {
            GameObject clone = NGUITools.AddChild(_grid, _itemPrefab, true);
            clone.name = "Item" + item._inventoryPos;
            UIInventoryItem uiItem = clone.GetComponent<UIInventoryItem>();
            uiItem.UIInventory = this;
            uiItem.ObservedItem = item;
            InitItemPosition(grid, clone, count);

            if (IsEquip(uiItem.ObservedItem))
            {
                _previewList.Add(uiItem);
                UpdateEquipedItem(uiItem);

                if (uiItem.ObservedItem.ItemData._type == ItemType.Weapon)
                {
                    // Opens the detail panel on the equipped weapon as soon as that cell exists.
                    ShowFirstWeaponInfo();
                }
            }

            ++count;
            if (count == maxCount)
            {
                _initAllFlag = true;
                RefreshScrollList();
            }
            if (count % 5 == 0)
            {
                RefreshScrollList();
                yield return null;
            }
        }
    }

    /// <summary>
    /// Shows the details of the equipped weapon slot (index 0) when one exists.
    /// </summary>
    private void ShowFirstWeaponInfo()
    {
        if (_equipedItems[0] != null)
        {
            _detailPanel.SetActive(true);
            OnShowDetail(_equipedItems[0]);
        }
    }

    /// <summary>
    /// After the grid is complete, rebuilds _previewList and the equipped slots from the cells, so
    /// the preview matches the profile again, and refreshes every icon.
    /// </summary>
    private IEnumerator InitPreviewList()
    {
        while (!_initAllFlag)
        {
            yield return null;
        }

        _previewList.Clear();
        foreach (Transform tran in _grid.transform)
        {
            UIInventoryItem uiItem = tran.gameObject.GetComponent<UIInventoryItem>();
            if (uiItem != null && IsEquip(uiItem.ObservedItem))
            {
                _previewList.Add(uiItem);
                UpdateEquipedItem(uiItem);
            }
        }

        UpdateAllItemState();

    }

    /// <summary>
    /// Starts the model effect coroutine.
    /// </summary>
    private void DoPlayModelEffect()
    {
        StartCoroutine(PlayModelEffect());
    }

    /// <summary>
    /// After 1 second it spawns the effect under the background anchor (unless one is already
    /// there) and removes it 1 second later.
    /// </summary>
    private IEnumerator PlayModelEffect()
    {
        yield return new WaitForSeconds(1.0f);
        if (_previewModelEffect == null)
        {
            _previewModelEffect = Instantiate(_previewModelEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            _previewModelEffect.transform.parent = _previewBgPosition.transform;
            _previewModelEffect.transform.localPosition = Vector3.zero;
            _previewModelEffect.transform.localRotation = Quaternion.identity;
            _previewModelEffect.transform.localScale = new Vector3(1, 1, 1);
        }

        yield return new WaitForSeconds(1.0f);

        if (_previewModelEffect != null)
        {
            _previewModelEffect.transform.parent = null;
            Destroy(_previewModelEffect);
            _previewModelEffect = null;
        }
    }

    /// <summary>
    /// Creates the background effect only once; DestroyPreviewBg has to run before another can be
    /// made.
    /// </summary>
    private IEnumerator CreatPreviewBg()
    {
        if (_previewBgEffect == null)
        {
            _previewBgEffect = Instantiate(_previewBgEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            _previewBgEffect.transform.parent = _previewBgPosition.transform;
            _previewBgEffect.transform.localPosition = Vector3.zero;
            _previewBgEffect.transform.localRotation = Quaternion.identity;
            _previewBgEffect.transform.localScale = new Vector3(1, 1, 1);
        }

        yield return null;
    }

    /// <summary>
    /// Detaches and destroys the background effect and clears the field so CreatPreviewBg can make
    /// a new one.
    /// </summary>
    private void DestroyPreviewBg()
    {
        if (_previewBgEffect != null)
        {
            _previewBgEffect.transform.parent = null;
            Destroy(_previewBgEffect);
            _previewBgEffect = null;
        }
    }

    /// <summary>
    /// On aspect 1.77 or more the list widens by 110: the scroll mask becomes 460 x 150, four cells
    /// per line, and the grid and offsets move left by 55 (integer 110 / 2). The background
    /// variants are chosen on the same threshold.
    /// </summary>
    private void AutoFitScrollList()
    {
        float ratioTemp =  (float)Screen.width * 1.0f / (float)Screen.height;
        if(ratioTemp >= 1.77f)
        {
            int widen = 110;
            _auto_scrollMask_size.size = new Vector3(350 + widen, 150, 1);
            _auto_grid_lineNumber.maxPerLine = 4;
            _auto_grid_lineNumber.transform.localPosition = new Vector3(-105 - widen / 2, 136, 0);

            _auto_scroll_offset.localPosition = new Vector3(-182 - widen/2, 0, 0);

            _auto_preview_button_offset.localPosition = new Vector3(-182 - widen/2, 0, 0);

            _auto_fusion_button_offset.localPosition = new Vector3(-182 - widen/2, 0, 0);
        }

        _fusion_list_background_standard.SetActive(ratioTemp < 1.77f);
        _fusion_list_background_wide.SetActive(ratioTemp >= 1.77f);
        _preview_list_background_standard.SetActive(ratioTemp < 1.77f);
        _preview_list_background_wide.SetActive(ratioTemp >= 1.77f);
    }

    /// <summary>
    /// Three aspect bands place the model at x -2.39 (1.77 and above), -2.11 (1.49 and above) or
    /// -1.97 (below; 4:3 is 1.333). Role 0 is scaled to 1.3 and every other role to 1.2.
    /// </summary>
    private void AutoFitPreviewModel()
    {
        float ratioTemp = (float)Screen.width * 1.0f / (float)Screen.height;

        float modalScale = 1.2f;
        if(PlayerInfoManager.Singleton.AccountProfile._curRole == 0)
        {
            modalScale = 1.3f;
        }

        if (ratioTemp >= 1.77f)
        {
            _playerPreview.PreviewModal.transform.localPosition = new Vector3(-2.39F, 0, 0);
            _playerPreview.PreviewModal.transform.localScale = new Vector3(modalScale, modalScale, modalScale);
        }
        else if(ratioTemp >= 1.49f)
        {
            _playerPreview.PreviewModal.transform.localPosition = new Vector3(-2.11F, 0, 0);
            _playerPreview.PreviewModal.transform.localScale = new Vector3(modalScale, modalScale, modalScale);
        }
        else
        {
            _playerPreview.PreviewModal.transform.localPosition = new Vector3(-1.97F, 0, 0);
            _playerPreview.PreviewModal.transform.localScale = new Vector3(modalScale, modalScale, modalScale);            
        }
    }

    #endregion

    /// <summary>
    /// Wired to the VP button in Awake; tapping it currently has no effect.
    /// </summary>
    public void OnVpButton()
    {
    }

    /// <summary>
    /// Refreshes the soft and hard currency labels and the tournament VP display through the shared
    /// top panel helpers.
    /// </summary>
    public void UpdateScAndHc()
    {
        UITopPanel.RefreshScAndHc(_scIcon, _hcIcon, _scValue, _hcValue);
        UITopPanel.RefreshTournamentVp(_vpButton, _vpIcon, _vpValue);
    }

    /// <summary>
    /// Places the icon just left of a left-anchored label. Example: label at x 50 with
    /// relativeSize.x 3 and scale 20 is 60 wide, so the icon goes to x -10 and keeps its own y and
    /// z.
    /// </summary>
    public static void IconLeftOfLabel(Transform icon, UILabel text)
    {
        Vector3 iconPosition = icon.localPosition;
        // width after scaling
        float textWidthAfterScale = text.relativeSize.x * text.cachedTransform.localScale.x;
        // (0, 0) is on the left
        Vector3 textPosition = text.cachedTransform.localPosition;
        textPosition = new Vector3(textPosition.x - textWidthAfterScale, iconPosition.y, iconPosition.z);
        icon.localPosition = textPosition;
    }

    /// <summary>
    /// Uses the detail panel's name colour table, indexed by rare level.
    /// </summary>
    public Color GetRareColor(int rareLevel)
    {
        return _uiInventoryDetail._nameColor[rareLevel];
    }

    /// <summary>
    /// Refits the model to the screen and turns it to face 150 degrees around Y.
    /// </summary>
    private void ResetPreviewModelAngle()
    {
        AutoFitPreviewModel();
        _playerPreview.PreviewModal.transform.localEulerAngles = new Vector3(0, 150, 0);
    }

    /// <summary>
    /// Shows items used against bag size and sets the fill ratio; the count turns red once the bag
    /// is full. Example: 45 of 50 gives a white 45 and a slider value of 0.9, and 50 of 50 gives a
    /// red 50.
    /// </summary>
    private void UpdateInventorySize()
    {
        PlayerProfile playerProfile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;
        int currentSize = playerProfile._playerInventory._inventory.Count;
        int totalSize = PlayerInfoManager.Singleton.AccountProfile.BagSize;
        _currentValue.text = currentSize.ToString();
        _totalValue.text = totalSize.ToString();

        if (currentSize >= totalSize)
        {
            _currentValue.color = Color.red;
        }
        else
        {
            _currentValue.color = Color.white;
        }

        _progressBar.sliderValue = (float)currentSize / (float)totalSize;
    }

    #endregion Preview

    #region Fusion

    /// <summary>
    /// use the item in fusion or insert rune panel
    /// clear in OnClose
    /// </summary>
    public void ClearFusionOrInsertRuneState()
    {
        // Unhides cells with the current _state, then clears the selection list.
        SetFusionOrInsertRuneItemState(false, _state);
        ResetFusionOrInsertRuneList();
    }

    /// <summary>
    /// Clears the selection highlight on every picked cell before emptying the list.
    /// </summary>
    public void ResetFusionOrInsertRuneList()
    {
        foreach (UIInventoryItem item in _fusionOrInsertRuneList)
        {
            item.FusionSelected = false;
        }

        _fusionOrInsertRuneList.Clear();
    }

    /// <summary>
    /// In FUSION state each picked material loses one unit from the inventory and its cell is
    /// destroyed; in RUNE state the picked rune is only deselected and the grid relaid.
    /// </summary>
    public void UseFusionOrInsertRuneItems()
    {
        if (_state == STATE.FUSION)
        {
            // Walks backwards over the list while destroying the cells, and the list is cleared
            // only after the loop.
            for (int i = _fusionOrInsertRuneList.Count - 1; i >= 0; i--)
            {
                UIInventoryItem item = _fusionOrInsertRuneList[i];
                item.FusionSelected = false;
                item.gameObject.SetActive(false);
                PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory.RemoveItem(item.ObservedItem, 1);
                item.gameObject.transform.parent = null;
                Destroy(item.gameObject);
            }

            _fusionOrInsertRuneList.Clear();
        }
        else if (_state == STATE.RUNE)
        {
            for (int i = _fusionOrInsertRuneList.Count - 1; i >= 0; --i)
            {
                UIInventoryItem item = _fusionOrInsertRuneList[i];
                item.FusionSelected = false;
            }

            _fusionOrInsertRuneList.Clear();
            RefreshScrollList();
        }

    }

    // the target is the origin position
    public void TweenEffect(GameObject go, float time, Vector3 pos)
    {
        // TweenPosition.Begin tweens from the object's current position to pos with ease-out.
        TweenPosition tween = TweenPosition.Begin(go, time, pos);
        tween.method = UITweener.Method.EaseOut;
    }

    /// <summary>
    /// Jumps the object to from and tweens it to to. When it is already at to, nothing happens, so
    /// a second call does not restart the slide.
    /// </summary>
    public void TweenMoveEffect(GameObject go, float time, Vector3 from, Vector3 to, UITweener.Method method)
    {
        if (go.transform.localPosition == to)
        {
            return;
        }

        go.transform.localPosition = from;
        TweenPosition tween = TweenPosition.Begin(go, time, to);
        tween.method = method;
    }

    /// <summary>
    /// Slides the two other info panels up to y 550, waits 0.5 seconds, then slides the chosen
    /// panel down to y -24.
    /// </summary>
    private IEnumerator DoMoveEffectPlayerInfoAndItemInfo(INFO_PANEL_TYPE panelType)
    {
        Vector3 inScreen = new Vector3(-74, -24, -11);
        Vector3 outScreen = new Vector3(-74, 550, -11);

        float time = 0.5f;

        if (panelType == INFO_PANEL_TYPE.ITEM_DETAILS)
        {
            TweenMoveEffect(_detailPlayerInfoPanel, time, inScreen, outScreen, UITweener.Method.EaseOut);
            TweenMoveEffect(_detailItemSetPanel, time, inScreen, outScreen, UITweener.Method.EaseOut);
            yield return new WaitForSeconds(time);
            TweenMoveEffect(_detailPanel, time, outScreen, inScreen, UITweener.Method.EaseOut);
        }
        else if (panelType == INFO_PANEL_TYPE.CHAR_DETAILS)
        {
            TweenMoveEffect(_detailPanel, time, inScreen, outScreen, UITweener.Method.EaseOut);
            TweenMoveEffect(_detailItemSetPanel, time, inScreen, outScreen, UITweener.Method.EaseOut);
            yield return new WaitForSeconds(time);
            TweenMoveEffect(_detailPlayerInfoPanel, time, outScreen, inScreen, UITweener.Method.EaseOut);
        }
        else
        {
            TweenMoveEffect(_detailPanel, time, inScreen, outScreen, UITweener.Method.EaseOut);
            TweenMoveEffect(_detailPlayerInfoPanel, time, inScreen, outScreen, UITweener.Method.EaseOut);
            yield return new WaitForSeconds(time);
            TweenMoveEffect(_detailItemSetPanel, time, outScreen, inScreen, UITweener.Method.EaseOut);
        }
    }

    /// <summary>
    /// Snaps back to item details without animation: detail panel in view, player info out of view;
    /// the item set panel is not moved.
    /// </summary>
    private void ResetPlayerInfoAndItemInfoPanel()
    {
        _infoPanelType = INFO_PANEL_TYPE.ITEM_DETAILS;

        Vector3 inScreen = new Vector3(-74, -24, -11);
        Vector3 outScreen = new Vector3(-74, 550, -11);

        _detailPanel.transform.localPosition = inScreen;
        _detailPlayerInfoPanel.transform.localPosition = outScreen;
    }

    /// <summary>
    /// Snaps the filter bar, item list and detail panel to their on-screen spots, with the list
    /// moved left by 55 on aspect 1.77 or more.
    /// </summary>
    public void ResetFiterAndScrollPanel()
    {
        float ratioTemp = (float)Screen.width * 1.0f / (float)Screen.height;
        int widen = 0;

        if(ratioTemp >= 1.77f)
        {
            widen = 110;
        }

        Vector3 filterPanelIn = new Vector3(0, -6.67f, -18);
        Vector3 filterListIn = new Vector3(-182 - widen/2, 0, 0);

        Vector3 detaiInfoIn = new Vector3(-74, -24, -11);

        _filterPanel.transform.localPosition = filterPanelIn;
        _auto_scroll_offset.localPosition = filterListIn;
        _detailPanel.transform.localPosition = detaiInfoIn;
    }

    /// <summary>
    /// With intoScreen the filter bar, list and detail panel slide in over 0.5 seconds; otherwise
    /// they slide out, _isMovingOut is set, and MoveOutOver runs when the detail panel's tween
    /// ends. All four objects are activated first so the tweens can run.
    /// </summary>
    private void DoMoveEffectForFusionOrInsertRune(bool intoScreen, STATE state)
    {
        float ratioTemp = (float)Screen.width * 1.0f / (float)Screen.height;
        int widen = 0;

        if(ratioTemp >= 1.77f)
        {
            widen = 110;
        }

        float time = 0.5f;

        Vector3 filterPanelIn = new Vector3(0, -6.67f, -18);
        Vector3 filterPanelOut = new Vector3(0, 588, -18);

        Vector3 filterListIn = new Vector3(-182 - widen/2, 0, 0);
        Vector3 filterListOut = new Vector3(360 - widen/2, 0, 0);

        Vector3 detaiInfoIn = new Vector3(-74, -24, -11);
        Vector3 detaiInfoOut = new Vector3(-74, 550, -11);

        _detailPanel.SetActive(true);
        _filterPanel.SetActive(true);
        _topDownFusionPanel.SetActive(true);
        _scrollPanel.SetActive(true);

        if (intoScreen)
        {
            if (state == STATE.FUSION)
            {
                // Sets the fusion or rune panel mask before the slide; MoveOutOver applies the
                // (false, true) form after a slide out.
                _uiFusion.SetMaskAll(true, false);
            }
            else if (state == STATE.RUNE)
            {
                _uiInsertRune.SetMaskAll(true, false);
            }
            TweenMoveEffect(_filterPanel, time, filterPanelOut, filterPanelIn, UITweener.Method.EaseInOut);
            TweenMoveEffect(_auto_scroll_offset.gameObject, time, filterListOut, filterListIn, UITweener.Method.EaseInOut);
            TweenMoveEffect(_detailPanel, time, detaiInfoOut, detaiInfoIn, UITweener.Method.EaseInOut);
        }
        else
        {
            if (state == STATE.FUSION)
            {
                _uiFusion.SetMaskAll(false, false);
            }
            else if (state == STATE.RUNE)
            {
                _uiInsertRune.SetMaskAll(false, false);
            }
            _isMovingOut = true;
            TweenMoveEffect(_filterPanel, time, filterPanelIn, filterPanelOut, UITweener.Method.EaseInOut);
            TweenMoveEffect(_auto_scroll_offset.gameObject, time, filterListIn, filterListOut, UITweener.Method.EaseInOut);
            TweenMoveEffect(_detailPanel, time, detaiInfoIn, detaiInfoOut, UITweener.Method.EaseInOut);
            // TweenPosition.Begin above put the tween component on the detail panel; hooking its
            // finish callback here makes the end of the slide call MoveOutOver.
            TweenPosition tween = _detailPanel.GetComponent<TweenPosition>();
            tween.eventReceiver = gameObject;
            tween.callWhenFinished = "MoveOutOver";
            // The fusion bottom bar is hidden at once rather than at the end of the slide.
            _topDownFusionPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Finish callback of the slide out: applies the final mask for the current _state and clears
    /// _isMovingOut.
    /// </summary>
    public void MoveOutOver()
    {
        if (_state == STATE.FUSION)
        {
            _uiFusion.SetMaskAll(false, true);
        }
        else if (_state == STATE.RUNE)
        {
            _uiInsertRune.SetMaskAll(false, true);
        }
        _isMovingOut = false;
    }

    /// <summary>
    /// Fades a single UIPanel with the coroutine below.
    /// </summary>
    public void DoFadeEffect(float from, float to, float time, GameObject obj)
    {
        List<UIPanel> fadeObjects = new List<UIPanel>();
        fadeObjects.Add(obj.GetComponent<UIPanel>());
        StartCoroutine(FadePanel(from, to, time, fadeObjects));
    }

    /// <summary>
    /// Changes alpha linearly each frame. Example: fading 1 to 0 over 0.5 seconds gives 0.6 at 0.2
    /// seconds; the loop stops in the first frame where the timer reaches time.
    /// </summary>
    private IEnumerator FadePanel(float from, float to, float time, List<UIPanel> panels)
    {
        float fadeTimer = 0;
        while (true)
        {
            fadeTimer += Time.deltaTime;
            foreach (UIPanel panel in panels)
            {
                panel.alpha = from + (fadeTimer / time) * (to - from);
            }

            if (fadeTimer >= time)
            {
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Shows the fusion or rune panel and hides the preview parts. With animation the list and
    /// detail panel slide out; without it they are hidden at once and the panel mask gets its final
    /// state directly.
    /// </summary>
    private void EnterFusionOrInsertRuneScreen(bool animation, STATE state)
    {
        _topUpPanel.SetActive(true);

        _topDownPreviewPanel.SetActive(false);
        _detailPlayerInfoPanel.SetActive(false);
        _detailItemSetPanel.SetActive(false);
        _upgradePanel.SetActive(false);
        _previewPanel.SetActive(false);

        if (state == STATE.FUSION)
        {
            _fusionResultPanel.SetActive(false);
            _fusionPanel.SetActive(true);
        }
        else if(state == STATE.RUNE)
        {
            _insertRunePanel.SetActive(true);
        }

        if (animation)
        {
            DoMoveEffectForFusionOrInsertRune(false, state);
        }
        else
        {
            if (state == STATE.FUSION)
            {
                _uiFusion.SetMaskAll(false, true);
            }
            else if (state == STATE.RUNE)
            {
                _uiInsertRune.SetMaskAll(false, true);
            }
            _detailPanel.SetActive(false);
            _filterPanel.SetActive(false);
            _topDownFusionPanel.SetActive(false);
            _scrollPanel.SetActive(false);
        }

        if (state == STATE.FUSION)
        {
            _titleLabel.text = Localization.instance.Get("IDS_BUTTON_FUSION");
        }
        else if (state == STATE.RUNE)
        {
            _titleLabel.text = Localization.instance.Get("IDS_BUTTON_RUNE");
        }
    }

    /// <summary>
    /// Hides every other panel so that only the top bar and the evolution panel are visible.
    /// </summary>
    private void EnterEvolutionScreen()
    {
        _topDownPreviewPanel.SetActive(false);
        _topDownFusionPanel.SetActive(false);
        _filterPanel.SetActive(false);
        _detailPanel.SetActive(false);
        _detailPlayerInfoPanel.SetActive(false);
        _scrollPanel.SetActive(false);
        _upgradePanel.SetActive(false);
        _fusionResultPanel.SetActive(false);
        _previewPanel.SetActive(false);
        _fusionPanel.SetActive(false);
        _insertRunePanel.SetActive(false);
        _detailItemSetPanel.SetActive(false);

        _topUpPanel.SetActive(true);
        _evolutionPanel.SetActive(true);

        _titleLabel.text = Localization.instance.Get("IDS_BUTTON_EVOLUTION");
    }

    /// <summary>
    /// Returns to the preview layout. initFlag is true on first open and leaves the detail panel
    /// and current item alone; later calls clear the current item and disable its buttons. _state
    /// is set to PREVIEW only near the end.
    /// </summary>
    private void EnterPreviewScreen(bool initFlag)
    {
        _topUpPanel.SetActive(true);
        _topDownPreviewPanel.SetActive(true);
        _topDownFusionPanel.SetActive(false);
        _filterPanel.SetActive(true);
        _detailItemSetPanel.SetActive(false);
        if (!initFlag)
        {
            _detailPanel.SetActive(true);
            _currentUIInventoryItem = null;
            UpdateButtonState(null);
        }

        _detailPlayerInfoPanel.SetActive(false);
        _previewButton.SetActive(false);
        _playerInfoButton.SetActive(true);

        // Puts the item details panel back in view and the player info panel out of view, without
        // a tween.
        ResetPlayerInfoAndItemInfoPanel();

        _scrollPanel.SetActive(true);
        _upgradePanel.SetActive(false);
        _fusionResultPanel.SetActive(false);
        _fusionPanel.SetActive(false);
        _evolutionPanel.SetActive(false);
        _previewPanel.SetActive(true);
        _insertRunePanel.SetActive(false);

        _titleLabel.text = Localization.instance.Get("IDS_INVENTORY");

        UpdateInventorySize();
        // Undoes any offsets left by the fusion slide.
        ResetFiterAndScrollPanel();

        ResetPreviewModelAngle();
        RefreshEquipment(true);
        // Waits for the grid, then rebuilds _previewList from the equipped cells.
        StartCoroutine(InitPreviewList());
        // A non-forced call with MAX always ends at MAX: if MAX was current it stays, otherwise it
        // is replaced.
        ChangeFilterButtonState(FILTER_TYPE.MAX, false);
        UpdateSelectState();
        StartCoroutine(InitAllItemState());
        _state = STATE.PREVIEW;

        RefreshScrollList();
    }

    /// <summary>
    /// The body before the yield runs during StartCoroutine, so the icons refresh straight away.
    /// </summary>
    private IEnumerator InitAllItemState()
    {
        UpdateAllItemState();
        yield return null;
    }

    /// <summary>
    /// Enters material or rune selection: saves the current filter and forces MAX, hides cells that
    /// cannot be picked, and only then sets _state so that UpdateSelectState uses the new state's
    /// rules. It ends with the panels sliding in.
    /// </summary>
    public void OnEnterFusionOrInsertRuneSelect(STATE state)
    {
        _topUpPanel.SetActive(true);
        _filterPanel.SetActive(true);

        _detailPanel.SetActive(true);
        _detailPlayerInfoPanel.SetActive(false);
        _scrollPanel.SetActive(true);
        _upgradePanel.SetActive(false);
        _fusionResultPanel.SetActive(false);
        _detailItemSetPanel.SetActive(false);
        _evolutionPanel.SetActive(false);

        if (state == STATE.FUSION)
        {
            _fusionPanel.SetActive(true);
        }
        else if(state == STATE.RUNE)
        {
            _insertRunePanel.SetActive(true);
        }
        _previewPanel.SetActive(false);

        _topDownPreviewPanel.SetActive(false);
        _topDownFusionPanel.SetActive(true);

        if (state == STATE.FUSION)
        {
            // The extra items button reads "more items" for fusion and "more runes" for rune
            // insertion.
            _fusionBuyMoreItemsButton.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("IDS_GET_MORE_ITEMS");
            _titleLabel.text = Localization.instance.Get("IDS_BUTTON_FUSION");
        }
        else if (state == STATE.RUNE)
        {
             _fusionBuyMoreItemsButton.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("IDS_GET_MORE_RUNES");
            _titleLabel.text = Localization.instance.Get("IDS_BUTTON_RUNE");
        }

        UpdateInventorySize();

        _currentUIInventoryItem = null;
        UpdateButtonState(null);

        StartCoroutine(InitPreviewList());

        _currentFilterTypeBeforeFusion = _currentFilterType;
        ChanceCurrentFilterType(FILTER_TYPE.MAX, true);

        UpdateFusionOrInsertRuneInformation(state);

        SetFusionOrInsertRuneItemState(true, state);

        _state = state;

        UpdateSelectState();

        UpdateAllItemState();

        RefreshScrollList();

        DoMoveEffectForFusionOrInsertRune(true, state);
    }

    /// <summary>
    /// With inFusionSelect true, equipped cells and the fusion target are marked used and hidden.
    /// In FUSION, non-equipment cells other than relics are hidden too; in RUNE, cells that cannot
    /// go into the current item. False reverses the same set.
    /// </summary>
    private void SetFusionOrInsertRuneItemState(bool inFusionSelect, STATE state)
    {
        foreach (UIInventoryItem item in _equipedItems)
        {
            if (item != null)
            {
                item.IsUsed = inFusionSelect;
                item.gameObject.SetActive(!inFusionSelect);
            }
        }

        // The fusion target cell is hidden in both states, not only in FUSION.
        if (_uiFusion.CurrentItem != null)
        {
            _uiFusion.CurrentItem.IsUsed = inFusionSelect;
            _uiFusion.CurrentItem.gameObject.SetActive(!inFusionSelect);
        }

        if (state == STATE.FUSION)
        {
            foreach (Transform tran in _grid.transform)
            {
                UIInventoryItem item = tran.gameObject.GetComponent<UIInventoryItem>();
                // FilterScrollListItem never reactivates a cell marked used, so these cells stay
                // hidden while filters change.
                if (!item.ObservedItem.IsEquipment() && item.ObservedItem.ItemData._type != ItemType.Relic)
                {
                    item.IsUsed = inFusionSelect;
                    item.gameObject.SetActive(!inFusionSelect);
                }
            }
        }
        else if (state == STATE.RUNE)
        {
            foreach (Transform tran in _grid.transform)
            {
                UIInventoryItem item = tran.gameObject.GetComponent<UIInventoryItem>();
                // Needs _uiInsertRune.CurrentItem to be set before RUNE is used.
                if (!item.ObservedItem.IsCanInsertRune(_uiInsertRune.CurrentItem.ObservedItem.ItemData))
                {
                    item.IsUsed = inFusionSelect;
                    item.gameObject.SetActive(!inFusionSelect);
                }
            }
        }
    }

    /// <summary>
    /// Hides the rune combine panel, returns to preview, and restores the saved filter and its
    /// slot's detail; a saved MAX has no slot, so OnShowDetail gets null and does nothing.
    /// </summary>
    public void CloseCombineRunePanel()
    {
        _uiCombineRune.gameObject.SetActive(false);
        EnterPreviewScreen(false);
        ShowFirstWeaponInfo();
        OnShowDetail(GetCurrentFilterItem(_currentFilterTypeBeforeFusion));
        ChanceCurrentFilterType(_currentFilterTypeBeforeFusion, true);
    }

    /// <summary>
    /// Same return path as the rune combine panel, for medallions.
    /// </summary>
    public void CloseCombineMedallionPanel()
    {
        _uiCombineMedallion.gameObject.SetActive(false);
        EnterPreviewScreen(false);
        ShowFirstWeaponInfo();
        OnShowDetail(GetCurrentFilterItem(_currentFilterTypeBeforeFusion));
        ChanceCurrentFilterType(_currentFilterTypeBeforeFusion, true);
    }

    #endregion

    #region Transparent

    /// <summary>
    /// Reference count per icon texture in use by the grid cells.
    /// </summary>
    private Dictionary<Texture2D, int> _usedTexture = new Dictionary<Texture2D, int>();

    /// <summary>
    /// Increments the count, starting at 1 for a texture seen for the first time.
    /// </summary>
    public void UseItemTexture(Texture2D name)
    {
        if (_usedTexture.ContainsKey(name))
        {
            _usedTexture[name]++;
        }
        else
        {
            _usedTexture[name] = 1;
        }
    }

    /// <summary>
    /// Decrements the count and drops the entry when it reaches 0; an unknown texture is ignored.
    /// </summary>
    public void RemoveItemTexture(Texture2D name)
    {
        if (_usedTexture.ContainsKey(name))
        {
            _usedTexture[name]--;
            if (_usedTexture[name] <= 0)
            {
                _usedTexture.Remove(name);
            }
        }
    }

    /// <summary>
    /// Unloads every texture still recorded, whatever its count, then forgets them all.
    /// </summary>
    public void UnloadItemTexture()
    {
        foreach (Texture2D tex in _usedTexture.Keys)
        {
            Resources.UnloadAsset(tex);
        }
        _usedTexture.Clear();
    }

    #endregion

    #region Button Event

    /// <summary>
    /// Parameterless overload for UIButtonMessage; it shows the shortcut purchase box with no
    /// callback.
    /// </summary>
    public void OnHcButton()
    {
        OnHcButton(null);
    }

    /// <summary>
    /// The second argument selects the hard currency variant of the shortcut purchase box.
    /// </summary>
    public void OnHcButton( UIStoreGold.OnIAPFinish callback = null)
    {
        UIMessageBoxManager.Instance.ShowShortcutIAP(callback, true);
    }

    /// <summary>
    /// Wired to the gear score button; shows the gear score description in an OK box.
    /// </summary>
    private void OnGSButton()
    {
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GEAR_SCORE_DESC"),
                Localization.instance.Get("IDS_GEAR_SCORE"),
                MB_TYPE.MB_OK);
    }

    public void OnScButton()
    {
        OnScButton(null);
    }

    /// <summary>
    /// The false argument selects the soft currency variant of the shortcut purchase box.
    /// </summary>
    public void OnScButton(UIStoreGold.OnIAPFinish callback)
    {
        UIMessageBoxManager.Instance.ShowShortcutIAP(callback, false);
    }

    public void OnFreeButton()
    {
        // Opens the offer wall.
        TapjoyManager.OpenOfferwall();
    }

    public void OnClickShopButton()
    {
        EnterStore();
    }

    /// <summary>
    /// Slides the selection UI out, closes the fusion ready tutorial step, and hands the picked
    /// cells to the fusion or rune panel.
    /// </summary>
    public void OnClickFusionReadyButton()
    {
        EnterFusionOrInsertRuneScreen(true, _state);
        BeginfusionReadyClose();
        if (_state == STATE.FUSION)
        {
            _uiFusion.FusionReady(_fusionOrInsertRuneList);
        }
        else if (_state == STATE.RUNE)
        {
            _uiInsertRune.Ready(_fusionOrInsertRuneList);
        }
    }

    /// <summary>
    /// Slides the selection UI out and tells the fusion or rune panel that selection was cancelled.
    /// </summary>
    public void OnClickFusionCancelButton()
    {
        EnterFusionOrInsertRuneScreen(true, _state);
        if (_state == STATE.FUSION)
        {
            _uiFusion.FusionCancel();
        }
        else if (_state == STATE.RUNE)
        {
            _uiInsertRune.Cancel();
        }
    }

    /// <summary>
    /// Opens the soft currency purchase box.
    /// </summary>
    private void OnClickFusionBuyMoreCoinsButton()
    {
        OnScButton(null);
    }

    private void OnClickFusionBuyMoreItemsButton()
    {
        // Hides this whole screen and opens the gacha UI, passing this object to it.
        gameObject.SetActive(false);
        UIManager.Instance.OpenUI("Gacha", gameObject);
    }


    /// <summary>
    /// Shows the fusion panel without sliding and starts fusion on the current item.
    /// </summary>
    public void OnClickUpgradeFusionButton()
    {
        EnterFusionOrInsertRuneScreen(false, STATE.FUSION);
        _uiFusion.EnterFusion(_currentUIInventoryItem);
    }

    /// <summary>
    /// Re-initializes the evolution panel on each entry before showing the current item.
    /// </summary>
    public void OnClickUpgradeEvolutionButton()
    {
        EnterEvolutionScreen();
        UIEvolution ui = _evolutionPanel.GetComponent<UIEvolution>();
        if (ui)
        {
            ui.Init(this);
            ui.ShowItem(_currentUIInventoryItem);
        }
    }

    /// <summary>
    /// Switches the info area to item details and swaps the preview and player info buttons.
    /// </summary>
    public void OnClickPreviewButton()
    {
        if (!_isInMoveAniamtion)
        {
            _infoPanelType = INFO_PANEL_TYPE.ITEM_DETAILS;
            // StartCoroutine runs ShowItemInfoOrPlayerInfo up to its first yield at once, and when
            // no slide is running that sets _isInMoveAniamtion before this call returns.
            DoShowItemInfoOrPlayerInfo(_infoPanelType);

            _previewButton.SetActive(false);
            _playerInfoButton.SetActive(true);
            if (!_isInMoveAniamtion)
            {
                _infoPanelType = INFO_PANEL_TYPE.CHAR_DETAILS;
                DoShowItemInfoOrPlayerInfo(_infoPanelType);

                _previewButton.SetActive(true);
                _playerInfoButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Switches to the character details panel unless a slide is already running.
    /// </summary>
    public void OnClickPlayerInfoButton()
    {
        if(!_isInMoveAniamtion)
        {
            _infoPanelType = INFO_PANEL_TYPE.CHAR_DETAILS;
            DoShowItemInfoOrPlayerInfo(_infoPanelType);

            _previewButton.SetActive(true);
            _playerInfoButton.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the set panel for the current item, so a cell must be selected.
    /// </summary>
    public void OnClickItemSetInfoButton()
    {
        if(!_isInMoveAniamtion)
        {
            _infoPanelType = INFO_PANEL_TYPE.ITEM_SET_DETAILS;
            DoShowItemInfoOrPlayerInfo(_infoPanelType);

            _uIInventoryItemSetDetail.Show(_currentUIInventoryItem.ObservedItem);
        }
    }

    /// <summary>
    /// Closes the upgrade panel and goes back to the preview with the player info button offered.
    /// </summary>
    public void OnClickUpgradeCloseButton()
    {
        _upgradePanel.SetActive(false);
        _previewPanel.SetActive(true);

        _previewButton.SetActive(false);
        _playerInfoButton.SetActive(true);
    }

    /// <summary>
    /// Shows the fusion result panel for the old and new item states.
    /// </summary>
    public void OpenFusionResultScreen(ItemInventory itemInventory, ItemInventory newItemInventory)
    {
        _fusionResultPanel.SetActive(true);
        _fusionResultPanel.GetComponent<UIFusionResult>().OpenScreen(this, itemInventory, newItemInventory);
    }

    public void OnClickFusionResultCloseButton()
    {
        _fusionResultPanel.SetActive(false);
    }

    /// <summary>
    /// Return path from fusion or rune insertion: reset positions, unhide cells, show the preview,
    /// then restore the saved filter and its slot's detail.
    /// </summary>
    public void OnEnterPreviewFromFusionOrInsertRune()
    {
        ResetFiterAndScrollPanel();
        ClearFusionOrInsertRuneState();

        EnterPreviewScreen(false);
        ShowFirstWeaponInfo();
        OnShowDetail(GetCurrentFilterItem(_currentFilterTypeBeforeFusion));
        ChanceCurrentFilterType(_currentFilterTypeBeforeFusion, true);
    }

    /// <summary>
    /// At the end of the evolution tutorial the mask and back arrow are shown again after returning
    /// to preview.
    /// </summary>
    public void OnEnterPreviewFromEvolution(bool isTutorialEnd)
    {
        OnEnterPreviewFromFusionOrInsertRune();

        if (isTutorialEnd)
        {
            _tutorialColliderMask.transform.parent.gameObject.SetActive(true);

            _tutorialColliderMask.SetActive(true);
            _backArrow.SetActive(true);
            Utils.ChangeColliderZPos(_backArrow.transform.parent.gameObject, true, -2, -50);
        }
    }

    /// <summary>
    /// Opens the store and then sets the store's target section to the bag grid.
    /// </summary>
    public void OnClickSlotButton()
    {
        EnterStore();
        UIStore._gotoType = StoreItemType.GRID;
    }

    #endregion

    #region GS Animation
    /// <summary>
    /// If the score went down or up, fills the matching animation's old and new labels and hides
    /// the plain label until OnEndGSAnimation; an equal score only updates the text. The new score
    /// becomes the baseline either way.
    /// </summary>
    private void StartGSAnimation(int gScore)
    {
        Transform animation = null;
        if (_oldGScore > gScore)
        {
            animation = _gsButton.transform.FindChild("AnimDown");
        }
        else if (_oldGScore < gScore)
        {
            animation = _gsButton.transform.FindChild("AnimUp");
        }

        if (animation != null)
        {
            animation.gameObject.SetActive(true);
            GameObject oldNumber = animation.FindChild("ValueOld").gameObject;
            oldNumber.GetComponent<UILabel>().text = Utils.GetSplitNumberString(_oldGScore);
            GameObject newNumber = animation.FindChild("ValueNew").gameObject;
            newNumber.GetComponent<UILabel>().text = Utils.GetSplitNumberString(gScore);

            _gsValue.enabled = false;
        }

        _oldGScore = gScore;
        _gsValue.text = Utils.GetSplitNumberString(gScore);
    }

    /// <summary>
    /// Sums GetScoreByVybor over the equipped items plus item set bonuses, truncates to int and
    /// animates the change.
    /// </summary>
    private void RecalculateGearScore()
    {
        PlayerProfile playerProfile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;
        PlayerInventory equipedItems = new PlayerInventory();
        playerProfile.GetEquiedItems(equipedItems);
        double gs = 0;

        foreach (ItemInventory item in equipedItems._inventory)
        {
            gs += item.GetScoreByVybor();
        }

        gs += GetItemSetsBonus(equipedItems);

        StartGSAnimation((int)gs);
    }

    /// <summary>
    /// For each set, counts how many of its item ids are among the equipped items (an id counts
    /// once), then adds bonus tiers in list order until one is not met. Example: 3 pieces with
    /// tiers 2 (+100), 3 (+200), 4 (+400) gives 300.
    /// </summary>
    private double GetItemSetsBonus(PlayerInventory inventory)
    {
        double bonus = 0;

        Dictionary<string, int> idCountDict = new Dictionary<string, int>();
        foreach (ItemSet itemSetData in DataManager.Instance.ItemSetsData._dataList)
        {
            // Every set starts at 0, so the second loop can index any set without a missing key.
            idCountDict[itemSetData.setId] = 0;

            foreach (string itemId in itemSetData._itemsIDs)
            {
                int itemIdx = inventory._inventory.FindIndex(item => item._itemDataId == itemId);
                if (itemIdx >= 0)
                {
                    idCountDict[itemSetData.setId]++;
                }
            }
        }

        foreach (ItemSet itemSetData in DataManager.Instance.ItemSetsData._dataList)
        {
            foreach (ItemSetBonus itemSetBonus in itemSetData._bonuses)
            {
                if (idCountDict[itemSetData.setId] >= itemSetBonus.bonusReq)
                {
                    bonus += itemSetBonus.bonusGS;
                }
                else
                {
                    // Stops at the first unmet tier, so tiers are assumed to be listed by rising
                    // requirement.
                    break;
                }
            }
        }

        return bonus;
    }

    /// <summary>
    /// Waits until the end of the frame, rewinds and re-enables both number tweens, then hides the
    /// animation so it can be played again.
    /// </summary>
    private IEnumerator DelayStopAnimation(Transform anim)
    {
        yield return new WaitForEndOfFrame();
        Transform oldValue = anim.FindChild("ValueOld");
        oldValue.GetComponent<TweenPosition>().Reset();
        oldValue.GetComponent<TweenAlpha>().Reset();
        oldValue.GetComponent<TweenPosition>().enabled = true;
        oldValue.GetComponent<TweenAlpha>().enabled = true;

        Transform newValue = anim.FindChild("ValueNew");
        newValue.GetComponent<TweenPosition>().Reset();
        newValue.GetComponent<TweenAlpha>().Reset();
        newValue.GetComponent<TweenPosition>().enabled = true;
        newValue.GetComponent<TweenAlpha>().enabled = true;

        anim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tween finish callback: the tweener's parent is the animation root that gets reset; the plain
    /// score label is shown again.
    /// </summary>
    private void OnEndGSAnimation(UITweener tweener)
    {
        Transform parent = tweener.transform.parent;
        if (parent != null)
        {
            StartCoroutine(DelayStopAnimation(parent));
        }

        _gsValue.enabled = true;
    }

    #endregion

    #region Equip Button
    /// <summary>
    /// Equips the selected cell and then recomputes the gear score from the equipped items.
    /// </summary>
    public void OnClickEquipButton()
    {
        if (_currentUIInventoryItem == null)
        {
            return;
        }

        OnEquip(_currentUIInventoryItem);
        RecalculateGearScore();
    }

    #endregion

    #region Sell Button

    /// <summary>
    /// Only items that are not equipped can be sold.
    /// </summary>
    public void OnClickSellButton()
    {
        if (_currentUIInventoryItem == null)
        {
            return;
        }

        if (!IsEquip(_currentUIInventoryItem.ObservedItem))
        {
            OnSell(_currentUIInventoryItem);
        }
    }

    #endregion

    #region Upgrade Button

    /// <summary>
    /// Saves the current filter and sends pending sells first, so the server has the current
    /// inventory before the upgrade panel takes over; any running tutorial is closed.
    /// </summary>
    public void OnClickUpgradeButton()
    {
        if (_currentUIInventoryItem == null)
        {
            return;
        }

        _currentFilterTypeBeforeFusion = _currentFilterType;

        if (PlayerInfoManager.Singleton.SaveFlag)
        {
            PreSendSellRequest();
            PlayerInfoManager.Singleton.SaveFlag = false;
        }

        TryFinishTutorial_Fusion();
        TryFinishTutorial_Evolution();

        _previewPanel.SetActive(false);
        _playerInfoButton.SetActive(false);
        _previewButton.SetActive(false);
        _upgradePanel.SetActive(true);
        _upgradePanel.GetComponent<UIUpgrade>().MyUIInventory = this;
        _upgradePanel.GetComponent<UIUpgrade>().MyItemInventory = _currentUIInventoryItem.ObservedItem;
    }

    /// <summary>
    /// Flushes pending sells, then opens the rune or medallion combine panel for the current cell;
    /// other item kinds only hide the preview panel.
    /// </summary>
    public void OnClickCombineButton()
    {
        if (PlayerInfoManager.Singleton.SaveFlag)
        {
            PreSendSellRequest();
            PlayerInfoManager.Singleton.SaveFlag = false;
        }

        _currentFilterTypeBeforeFusion = _currentFilterType;

        _previewPanel.SetActive(false);

        if (_currentUIInventoryItem.ObservedItem.IsRune())
        {
            _uiCombineRune.gameObject.SetActive(true);
            _uiCombineRune.UIInventory = this;
            _uiCombineRune.ShowCombineRune(_currentUIInventoryItem);
        }
        else if (_currentUIInventoryItem.ObservedItem.IsMedallion())
        {
            _uiCombineMedallion.gameObject.SetActive(true);
            _uiCombineMedallion.UIInventory = this;
            _uiCombineMedallion.ShowCombineMedallion(_currentUIInventoryItem);
        }
    }

    /// <summary>
    /// Enters rune insertion with a slide and gives the current item to the rune panel.
    /// </summary>
    public void OnClickUpgradeInsertRune()
    {
        EnterFusionOrInsertRuneScreen(true, STATE.RUNE);
        _uiInsertRune.Enter(_currentUIInventoryItem);
        _uiInsertRune.ShowItem(_currentUIInventoryItem);
    }

    #endregion

    #region Filter Button
    /// <summary>
    /// Filter handlers called by name from Awake's wiring; each passes its FILTER_TYPE.
    /// </summary>
    public void OnFilterWeapon()
    {
        OnFilterButtonTap(FILTER_TYPE.WEAPON);
    }

    public void OnFilterHead()
    {
        OnFilterButtonTap(FILTER_TYPE.HELM);

    }

    public void OnFilterShoulder()
    {
        OnFilterButtonTap(FILTER_TYPE.SHOULDER);
    }

    public void OnFilterBreast()
    {
        OnFilterButtonTap(FILTER_TYPE.BREAST);
    }

    public void OnFilterArm()
    {
        OnFilterButtonTap(FILTER_TYPE.ARM);
    }

    public void OnFilterLeg()
    {
        OnFilterButtonTap(FILTER_TYPE.LEG);
    }

    public void OnFilterNecklace()
    {
        OnFilterButtonTap(FILTER_TYPE.NECKLACE);
    }

    public void OnFilterRing()
    {
        OnFilterButtonTap(FILTER_TYPE.RING);
    }

    public void OnFilterOther()
    {
        OnFilterButtonTap(FILTER_TYPE.OTHER);
    }

    /// <summary>
    /// Icon sprite names in FILTER_TYPE order.
    /// </summary>
    public static string[] _filterIconNames = new []{
            "Weapon_icon", 
            "Head_icon",
            "shoulder_icon",
            "Torso_icon",
            "Glove_icon",
            "Feet_icon",
            "Necklace_icon",
            "Ring_icon",
            "Other_icon",
        };

    public static string GetFilterTypeIconName(ItemInventory item)
    {
        return GetFilterTypeIconName(item.ItemData);
    }

    /// <summary>
    /// Maps the part to its filter slot and returns that slot's icon name.
    /// </summary>
    public static string GetFilterTypeIconName(ItemData data)
    {
        FILTER_TYPE type = GetPartPosition(data._part);
        int index = (int)type;
        return _filterIconNames[index];
    }

    /// <summary>
    /// Forced calls set the type directly; unforced calls toggle, so tapping WEAPON twice gives
    /// WEAPON and then MAX. Only the button whose index equals the type shows its click icon, and
    /// MAX matches none.
    /// </summary>
    private void ChangeFilterButtonState(FILTER_TYPE type, bool force)
    {
        if (force)
        {
            _currentFilterType = type;
        }
        else
        {
            if (_currentFilterType == type)
            {
                _currentFilterType = FILTER_TYPE.MAX;
            }
            else
            {
                _currentFilterType = type;
            }
        }

        int c = (int)FILTER_TYPE.MAX;
        for (int i = 0; i < c; ++i)
        {
            GameObject iconClick = _filterButtons[i].transform.FindChild("iconClick").gameObject;
            GameObject select = _filterButtons[i].transform.FindChild("selected").gameObject;
            bool active = i == (int)_currentFilterType;

            iconClick.SetActive(active);

            TweenScale anim = select.GetComponent<TweenScale>();
            // Plays the selected scale tween forward for the active button and backward for the
            // others.
            if (anim != null)
                anim.Play(active);
        }
    }

    /// <summary>
    /// With no filter, every cell not marked used is shown; with a filter, cells of another slot
    /// are hidden and matching cells are shown unless used. It reads _currentFilterType rather than
    /// the argument.
    /// </summary>
    private void FilterScrollListItem(FILTER_TYPE type)
    {
        foreach (Transform item in _grid.transform)
        {
            UIInventoryItem invItem = item.gameObject.GetComponent<UIInventoryItem>();

            if (invItem != null)
            {

                if (_currentFilterType == FILTER_TYPE.MAX)
                {
                    if (!invItem.IsUsed)
                    {
                        item.gameObject.SetActive(true);
                    }
                }
                else
                {

                    FILTER_TYPE position = GetPartPosition(invItem.ObservedItem.ItemData._part);
                    if (_currentFilterType == position)
                    {
                        if (!invItem.IsUsed)
                        {
                            item.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the filter to buttons and cells, relays the grid and scrolls back to the top.
    /// </summary>
    public void ChanceCurrentFilterType(FILTER_TYPE type, bool force)
    {
        ChangeFilterButtonState(type, force);
        FilterScrollListItem(_currentFilterType);
        RefreshScrollList();

        if (_draggablePanel.verticalScrollBar != null)
        {
            _draggablePanel.verticalScrollBar.scrollValue = 0f;
        }
    }

    /// <summary>
    /// Ignored during rune insertion and until the grid is built; otherwise shows the slot's
    /// equipped item and toggles that filter.
    /// </summary>
    public void OnFilterButtonTap(FILTER_TYPE type)
    {
        if (_state == STATE.RUNE)
        {
            return;
        }

        if (!_initAllFlag)
        {
            return;
        }

        OnShowDetail(GetCurrentFilterItem(type));
        ChanceCurrentFilterType(type, false);
    }

    /// <summary>
    /// Maps an item part to its filter slot: belt goes to BREAST, and every part not listed
    /// (vanity, pet, medallions and others) goes to OTHER, so MAX is never returned.
    /// </summary>
    public static FILTER_TYPE GetPartPosition(PART part)
    {
        FILTER_TYPE type = FILTER_TYPE.MAX;

        if (part == PART.weapon)
        {
            type = FILTER_TYPE.WEAPON;
        }
        else if (part == PART.helm)
        {
            type = FILTER_TYPE.HELM;
        }
        else if (part == PART.shoulder)
        {
            type = FILTER_TYPE.SHOULDER;
        }
        else if (part == PART.belt)
        {
            type = FILTER_TYPE.BREAST;
        }
        else if (part == PART.armpiece)
        {
            type = FILTER_TYPE.ARM;
        }
        else if (part == PART.leggings)
        {
            type = FILTER_TYPE.LEG;
        }
        else if (part == PART.necklace)
        {
            type = FILTER_TYPE.NECKLACE;
        }
        else if (part == PART.ring)
        {
            type = FILTER_TYPE.RING;
        }
        else
        {
            type = FILTER_TYPE.OTHER;
        }
        
        return type;
    }
    #endregion

    #region Item Info

    /// <summary>
    /// Enables or disables the image button and starts or stops its flash; DontRequireReceiver
    /// keeps the broadcast quiet when no child handles it.
    /// </summary>
    public static void ChangeButtonState(GameObject buttonObj, bool enable)
    {
        buttonObj.GetComponent<UIImageButton>().isEnabled = enable;
        if (enable) {
            buttonObj.BroadcastMessage("OnBeginButtonFlash", SendMessageOptions.DontRequireReceiver);
        } else {
            buttonObj.BroadcastMessage("OnStopButtonFlash", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// With no item, equip and sell are disabled and the upgrade and combine buttons hidden.
    /// Otherwise buttons follow the item kind; the slot purchase button is enabled in both cases
    /// while bag size is under 200.
    /// </summary>
    public void UpdateButtonState(UIInventoryItem uiInventoryItem)
    {
        if (uiInventoryItem == null)
        {
            ChangeButtonState(_equipButton, false);
            ChangeButtonState(_sellButton, false);
            _upgradeButton.gameObject.SetActive(false);
            _combineButton.gameObject.SetActive(false);
            _combineButtonTips.gameObject.SetActive(false);
            ChangeButtonState(_slotButton, PlayerInfoManager.Singleton.AccountProfile._bagSize < 200);

            _sellValue.text = string.Empty;

        }
        else
        {
            // Vanity, pets and medallions toggle: the equip button stays enabled and reads unequip
            // when the item is already worn.
            if (uiInventoryItem.ObservedItem.ItemData._type == ItemType.Vanity ||
                    uiInventoryItem.ObservedItem.ItemData._type == ItemType.Pet ||
                    uiInventoryItem.ObservedItem.ItemData._type  == ItemType.MedallionChance ||
                    uiInventoryItem.ObservedItem.ItemData._type  == ItemType.MedallionDamage)
            {
                ChangeButtonState(_equipButton, true);
                if (uiInventoryItem.ObservedItem.IsEquiped())
                {
                    _equipButton.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("IDS_BUTTON_UNEQUIP");
                }
                else
                {
                    _equipButton.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("IDS_BUTTON_EQUIP");
                }
            }
            else
            {
                _equipButton.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("IDS_BUTTON_EQUIP");
                // Other items can be equipped only when not already equipped and when the item
                // allows it.
                if (!IsEquip(uiInventoryItem.ObservedItem) && uiInventoryItem.ObservedItem.IsCanEquip())
                {
                    ChangeButtonState(_equipButton, true);
                }
                else
                {
                    ChangeButtonState(_equipButton, false);
                }
            }

            // The sell price comes from _currentUIInventoryItem, so callers set that field to the
            // same cell before calling.
            _sellValue.text = Utils.GetSplitNumberString(_currentUIInventoryItem.ObservedItem.GetScValue());
            ChangeButtonState(_sellButton, !IsEquip(uiInventoryItem.ObservedItem));

            bool isRune = uiInventoryItem.ObservedItem.IsRune();
            bool isMedallion = uiInventoryItem.ObservedItem.IsMedallion();

            // Runes and medallions get the combine button with a count tip; everything else gets
            // the upgrade button.
            _upgradeButton.gameObject.SetActive(!isRune && !isMedallion);
            _combineButton.gameObject.SetActive(isRune || isMedallion);
            _combineButtonTips.gameObject.SetActive(isRune || isMedallion);
            // Example: a rune stack of 3 that needs 5 to upgrade shows "3/5".
            if (isRune)
            {
                ChangeButtonState(_combineButton, uiInventoryItem.ObservedItem.IsCanCombineRune());
                if (uiInventoryItem.ObservedItem.ItemRuneData._isCanUpgrade)
                {
                    // 设置数量
                    _combineButtonTips.text = uiInventoryItem.ObservedItem._amount + "/" + uiInventoryItem.ObservedItem.ItemRuneData._upgradeCount;
                }
                else
                {
                    _combineButtonTips.text = string.Empty;
                }
            }
            else if (isMedallion)
            {
                ChangeButtonState(_combineButton, uiInventoryItem.ObservedItem.IsCanCombineMedallion());
                if (uiInventoryItem.ObservedItem.ItemMedallionData._isCanUpgrade)
                {
                    // 设置数量
                    _combineButtonTips.text = uiInventoryItem.ObservedItem._amount + "/" + uiInventoryItem.ObservedItem.ItemMedallionData._upgradeCount;
                }
                else
                {
                    _combineButtonTips.text = string.Empty;
                }
            }
            else
            {
                ChangeButtonState(_upgradeButton, uiInventoryItem.ObservedItem.IsCanUpgrade());
            }

            ChangeButtonState(_slotButton, PlayerInfoManager.Singleton.AccountProfile._bagSize < 200);
        }
    }

    /// <summary>
    /// Starts the panel swap coroutine.
    /// </summary>
    private void DoShowItemInfoOrPlayerInfo(INFO_PANEL_TYPE panelType)
    {
        StartCoroutine(ShowItemInfoOrPlayerInfo(panelType));
    }

    /// <summary>
    /// Waits for any running swap, claims the guard, updates buttons and the model pose for the
    /// chosen panel, slides the panels, then holds the guard 1.5 seconds more; the guard stays set
    /// for about 2 seconds after the swap starts.
    /// </summary>
    private IEnumerator ShowItemInfoOrPlayerInfo(INFO_PANEL_TYPE panelType)
    {
        while(true)
        {
            if(!_isInMoveAniamtion)
            {
                break;
            }

            yield return null;
        }

        _isInMoveAniamtion = true;
        // All three panels are activated so the slide can move whichever ones are leaving or
        // arriving.
        _detailPanel.SetActive(true);
        _detailPlayerInfoPanel.SetActive(true);
        _detailItemSetPanel.SetActive(true);

        PreviewAnimation previewAnimation = _previewPanel.GetComponentInChildren<PreviewAnimation>();
        if (panelType == INFO_PANEL_TYPE.ITEM_DETAILS)
        {
            UpdateButtonState(_currentUIInventoryItem);

            if (previewAnimation != null)
            {
                previewAnimation.PlayPoseOverAnimation();
            }
        }
        else if (panelType == INFO_PANEL_TYPE.CHAR_DETAILS)
        {
            UpdateButtonState(null);

            if (previewAnimation != null)
            {
                previewAnimation.PlayPoseAnimation();
            }
            // The character panel reads its numbers from local profile data and plays the model
            // effect.
            _uIInventoryPlayerInfo.UpdatePlayerInfoLocal();

            DoPlayModelEffect();
        }
        else
        {
            UpdateButtonState(_currentUIInventoryItem);

            if (previewAnimation != null)
            {
                previewAnimation.PlayPoseAnimation();
            }
        }

        yield return StartCoroutine(DoMoveEffectPlayerInfoAndItemInfo(panelType));
        yield return new WaitForSeconds(1.5f);
        _isInMoveAniamtion = false;
    }

    /// <summary>
    /// Last gear score shown, used by StartGSAnimation to pick the up or down animation.
    /// </summary>
    private int _oldGScore = 0;

    // invertory item state

    public void OnSelectItem(UIInventoryItem uiInventoryItem)
    {
        // Always shows the detail first. In PREVIEW the camera moves to the pet or character
        // position and the item is tried on the model if it can be previewed. In FUSION, tapping
        // toggles the cell in the list (at most 6, used cells ignored); in RUNE, the tapped cell
        // replaces the previous choice.
        OnShowDetail(uiInventoryItem);
        if (_state == STATE.PREVIEW)
        {
            camPreview.transform.localPosition = uiInventoryItem.ObservedItem.IsPet() ? posCamPet : posCamCharacter;

            if (uiInventoryItem.ObservedItem.IsCanPreview())
            {
                OnPreview(uiInventoryItem, true, true);
            }
        }
        else if (_state == STATE.FUSION)
        {
            if (!uiInventoryItem.IsUsed)
            {
                if (!_fusionOrInsertRuneList.Contains(uiInventoryItem))
                {
                    if (_fusionOrInsertRuneList.Count < 6)
                    {
                        _fusionOrInsertRuneList.Add(uiInventoryItem);
                        uiInventoryItem.FusionSelected = true;
                    }
                }
                else
                {
                    _fusionOrInsertRuneList.Remove(uiInventoryItem);
                    uiInventoryItem.FusionSelected = false;
                }
                UpdateFusionOrInsertRuneInformation(STATE.FUSION);
                UpdateSelectState();
                UpdateAllItemState();
            }
        }
        else if (_state == STATE.RUNE)
        {
            ResetFusionOrInsertRuneList();

            _fusionOrInsertRuneList.Add(uiInventoryItem);
            uiInventoryItem.FusionSelected = true;
            UpdateFusionOrInsertRuneInformation(STATE.RUNE);
            UpdateSelectState();
            UpdateAllItemState();
        }
    }

    /// <summary>
    /// Rune insertion can always pick; fusion can pick while fewer than 6 materials are chosen. The
    /// ready button follows.
    /// </summary>
    private void UpdateSelectState()
    {
        if (_state == STATE.RUNE)
        {
            _canSelectFusionItems = true;
        }
        else if (_fusionOrInsertRuneList.Count < 6)
        {
            _canSelectFusionItems = true;
        }
        else
        {
            _canSelectFusionItems = false;
        }

        UpdateFusionOrInsertRuneReadyButton();
    }

    /// <summary>
    /// Ready is enabled once at least one cell is picked.
    /// </summary>
    private void UpdateFusionOrInsertRuneReadyButton()
    {
        ChangeButtonState(_fusionReadyButton, _fusionOrInsertRuneList.Count > 0);
    }

    public bool CanSelectFusionItems
    {
        get { return _canSelectFusionItems; }
        set { _canSelectFusionItems = value; }
    }

    /// <summary>
    /// For fusion, shows the xp icon, lets UIFusion fill the info labels and the count and sum of
    /// the picked materials, and shows a level-up text only when that count would raise the level.
    /// For runes the icon and level-up text are hidden and the rune panel fills the labels.
    /// </summary>
    private void UpdateFusionOrInsertRuneInformation(STATE state)
    {
        GameObject xpIcon = _fusionInfo.transform.parent.FindChild("xpIcon").gameObject;
        if (state == STATE.FUSION)
        {
            if (!xpIcon.activeSelf)
            {
                xpIcon.SetActive(true);
            }

            int count = 0;
            int sum = 0;
            _fusionLevelUp.text = string.Empty;
            UIFusion.UpdateFusionInfo(
                _uiFusion.CurrentItem.ObservedItem,
                ref count,
                ref sum,
                _fusionOrInsertRuneList, _fusionInfo, _fusionInfo2, _selectedInfo);

            // Uses _uiFusion.CurrentItem, so this path needs a fusion target set.
            int levelUp = _uiFusion.GetLevelUp(_uiFusion.CurrentItem.ObservedItem, count);
            if (levelUp > 0 )
            {
                _fusionLevelUp.text = ItemInventory.GetUpString(levelUp.ToString());
            }
        }
        else if (state == STATE.RUNE)
        {
            if (xpIcon.activeSelf)
            {
                xpIcon.SetActive(false);
            }
            _fusionLevelUp.text = string.Empty;
            _uiInsertRune.UpdateInfoWhenSelectItem(_fusionOrInsertRuneList,
                _fusionInfo,
                _fusionInfo2,
                _selectedInfo);
        }
    }

    /// <summary>
    /// Null is ignored. If another info panel is showing, it slides back to item details; the
    /// selected highlight moves from the old cell to this one before buttons and details refresh.
    /// </summary>
    public void OnShowDetail(UIInventoryItem uiInventoryItem)
    {
        if (uiInventoryItem == null)
        {
            return;
        }

        if (_infoPanelType != INFO_PANEL_TYPE.ITEM_DETAILS)
        {
            _infoPanelType = INFO_PANEL_TYPE.ITEM_DETAILS;
            DoShowItemInfoOrPlayerInfo(_infoPanelType);

            _previewButton.SetActive(false);
            _playerInfoButton.SetActive(true);
        }

        if (_currentUIInventoryItem != null)
        {
            _currentUIInventoryItem.Selected = false;
        }

        _currentUIInventoryItem = uiInventoryItem;
        _currentUIInventoryItem.Selected = true;
        _currentUIInventoryItemTransform = _currentUIInventoryItem.transform;

        UpdateButtonState(_currentUIInventoryItem);
        _uiInventoryDetail.Show(uiInventoryItem.ObservedItem);
    }

    #endregion

    #region Sell
    /// <summary>
    /// Equipment below rare level 2 (levels 0 and 1) is sold at once; anything else asks for
    /// confirmation and waits in _sellUIInventoryItem for SellCallBack.
    /// </summary>
    public void OnSell(UIInventoryItem uiInventoryItem)
    {
        _sellUIInventoryItem = uiInventoryItem;
        if(uiInventoryItem.ObservedItem.IsEquipment() && uiInventoryItem.ObservedItem.ItemData._rareLevel < 2)
        {
            if(_sellUIInventoryItem != null)
            {
                DoSell(_sellUIInventoryItem);
                _sellUIInventoryItem = null;
            }
        }
        else
        {
            string resaleTip = Localization.instance.Get("IDS_SELL_CONFIRM_TIP");
            UIMessageBoxManager.Instance.ShowMessageBox(resaleTip, "",
                    MB_TYPE.MB_OKCANCEL, SellCallBack);
        }
    }

    /// <summary>
    /// Sells only on OK and only if a cell is still waiting.
    /// </summary>
    private void SellCallBack(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK && _sellUIInventoryItem != null)
        {
            DoSell(_sellUIInventoryItem);
            _sellUIInventoryItem = null;
        }
    }

    /// <summary>
    /// Records analytics, queues the position for the server, credits the sell price, removes the
    /// item from the profile, updates the preview, moves selection to the next cell and destroys
    /// the sold cell. It ends by marking the profile for saving and checking its consistency.
    /// </summary>
    private void DoSell(UIInventoryItem uiInventoryItem)
    {
        int sellSC = uiInventoryItem.ObservedItem.GetScValue();
        AnalyticManager.Instance.TrackECO(
            "SC_SOURCE", 
            null, "SC_SOURCE", 
            sellSC, uiInventoryItem.ObservedItem.ItemData._kontagentId, "SC");

        System.Guid instanceid = System.Guid.NewGuid();

        ItemInventory itemInventory = uiInventoryItem.ObservedItem;
        ItemData dataTemp = DataManager.Instance.GetItemData(itemInventory._itemDataId);
        // Attributes are sent as one comma-separated string: analytics id, rare level, fusion
        // level, evolution level, score.
        string itemAttributes = string.Format("{0},{1},{2},{3},{4}",
                                              dataTemp._kontagentId,
                                              dataTemp._rareLevel,
                                              itemInventory._fusionLevel,
                                              itemInventory._evolutionLevel,
                                              itemInventory.GetScore());
        AnalyticManager.Instance.TrackECO(
            "ITEM_SINK",
            "SELL",
            uiInventoryItem.ObservedItem.ItemData._kontagentId,
            (int)uiInventoryItem.ObservedItem._amount,
            uiInventoryItem.ObservedItem.ItemData._type.ToString(),
            instanceid.ToString(),
            string.Empty,
            0,
            false,
            itemAttributes);

        // Only queued here; PreSendSellRequest later sends every queued position in one store
        // message.
        AddSellToLIst(uiInventoryItem.ObservedItem._inventoryPos);

        SoundManager.Instance.PlaySoundEffect("money_loot");
        PlayerInfoManager.Singleton.AccountProfile.AddSoftCurrency(uiInventoryItem.ObservedItem.GetScValue());
        PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.SellItem(uiInventoryItem.ObservedItem);
        UpdateScAndHc();

        if (uiInventoryItem.ObservedItem.ItemData._type == ItemType.Vanity ||
                uiInventoryItem.ObservedItem.ItemData._type == ItemType.Pet)
        {
            // Vanity and pets rebuild the model so a worn look disappears; other items only update
            // the preview list.
            OnPreview(uiInventoryItem, false, true);
        }
        else
        {
            OnPreview(uiInventoryItem, false, false);
        }

        // Chosen before the sold cell is detached, so the cell is still among the grid children
        // and the next one is found relative to it.
        _currentUIInventoryItem = GetNextActiveItem();
        if (_currentUIInventoryItem != null)
        {
            _currentUIInventoryItemTransform = _currentUIInventoryItem.transform;
        }

        // When no next cell exists, OnShowDetail ignores the null and UpdateButtonState(null)
        // disables the buttons.
        OnShowDetail(_currentUIInventoryItem);
        UpdateButtonState(_currentUIInventoryItem);

        // Detached first so the size count and grid layout below no longer include it.
        uiInventoryItem.gameObject.transform.parent = null;

        Destroy(uiInventoryItem.gameObject);
        UpdateInventorySize();
        RefreshScrollList();

        PlayerInfoManager.Singleton.SaveFlag = true;
        CheckPlayerInfo();
    }

    /// <summary>
    /// Returns the active cell after the current one, wrapping to the first. Example: cells A, B, C
    /// with C current gives A. If the current cell is the only one, or the grid has no active
    /// cells, it returns the equipped weapon slot; a current cell not in the grid gives null.
    /// </summary>
    private UIInventoryItem GetNextActiveItem()
    {
        UIInventoryItem[] items = _grid.GetComponentsInChildren<UIInventoryItem>();
        if (items.Length == 0)
        {
            return _equipedItems[0];
        }

        for (int i = 0; i < items.Length; i++)
        {
            UIInventoryItem item = items[i];
            if (item == _currentUIInventoryItem)
            {
                if (i + 1 < items.Length)
                {
                    return items[i + 1];
                }
                else
                {
                    if (items[0] == _currentUIInventoryItem)
                    {
                        return _equipedItems[0];
                    }
                    else
                    {
                        return items[0];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first preview cell with the same part as the given cell, or null.
    /// </summary>
    private UIInventoryItem GetReplaceUIInventoryItem(UIInventoryItem uiInventoryItem)
    {
        foreach (UIInventoryItem item in _previewList)
        {
            if (item.ObservedItem.ItemData._part == uiInventoryItem.ObservedItem.ItemData._part)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Attribute buffer filled from the preview list by UpdatePreviewAttribute.
    /// </summary>
    public float[] _previewAttributes = new float[EWPlayerInfo.ATT_SIZE];

    /// <summary>
    /// Builds a throwaway inventory from the preview cells (skipping null entries) and lets
    /// EWPlayerInfo compute equipment attributes into data.
    /// </summary>
    public void GetPreviewAttribute(float[] data)
    {
        PlayerInventory inventory = new PlayerInventory();
        foreach (UIInventoryItem item in _previewList)
        {
            if (item != null)
            {
                inventory._inventory.Add(item.ObservedItem);
            }
        }

        EWPlayerInfo.HandleEquipmentData(inventory, data);
    }

    public void UpdatePreviewAttribute()
    {
        GetPreviewAttribute(_previewAttributes);
    }

    /// <summary>
    /// With addToPreview the cell joins the preview and replaces any cell of the same part.
    /// Otherwise it leaves, and if no cell of that part remains the equipped cell of its slot is
    /// put back; the slot check stops before OTHER, the last of the nine. The model is rebuilt only
    /// when updateModel is set.
    /// </summary>
    private void OnPreview(UIInventoryItem uiInventoryItem, bool addToPreview, bool updateModel)
    {
        if (uiInventoryItem != null)
        {
            if (addToPreview)
            {
                if (_previewList.Contains(uiInventoryItem))
                {
                    return;
                }
                else
                {
                    UIInventoryItem item = GetReplaceUIInventoryItem(uiInventoryItem);
                    if (item != null)
                    {
                        _previewList.Remove(item);
                    }
                    _previewList.Add(uiInventoryItem);
                }
            }
            else
            {
                if (_previewList.Contains(uiInventoryItem))
                {
                    _previewList.Remove(uiInventoryItem);
                }

                UIInventoryItem item = GetReplaceUIInventoryItem(uiInventoryItem);
                if (item == null)
                {
                    FILTER_TYPE part = GetPartPosition(uiInventoryItem.ObservedItem.ItemData._part);
                    int position = (int)part;
                    if (position < _equipedItems.Length - 1)
                    {
                        if (_equipedItems[position] != null)
                        {
                            _previewList.Add(_equipedItems[position]);
                        }
                    }
                }
            }
        }

        if (updateModel)
        {
            List<EWPlayerInfo.EquipmentIdx> equipmentIdxes = new List<EWPlayerInfo.EquipmentIdx>();
            foreach (UIInventoryItem item in _previewList)
            {
                EWPlayerInfo.EquipmentIdx idx = new EWPlayerInfo.EquipmentIdx();
                idx._id = item.ObservedItem._itemDataId;
                idx._evolutionLevel = item.ObservedItem._evolutionLevel;
                equipmentIdxes.Add(idx);
            }
            UpdatePreviewModel(equipmentIdxes, false);
        }
    }

    /// <summary>
    /// Asks the player profile whether the item is equipped.
    /// </summary>
    private bool IsEquip(ItemInventory item)
    {
        return PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.IsEquip(item);
    }

    /// <summary>
    /// Does nothing for items that cannot be equipped or regular equipment that is already worn.
    /// Vanity, pets and medallions toggle between equip and unequip; other items are equipped,
    /// replacing the preview cell of the same part. Both paths mark the profile for saving, redress
    /// the preview and town models, and redraw.
    /// </summary>
    public void OnEquip(UIInventoryItem uiInventoryItem)
    {
        if (!uiInventoryItem.ObservedItem.IsCanEquip())
        {
            return;
        }

        if (uiInventoryItem.ObservedItem.IsEquipment() && uiInventoryItem.ObservedItem.ItemData._type != ItemType.Pet)
        {
            if (uiInventoryItem.ObservedItem.IsEquiped())
            {
                return;
            }
        }

        // Advances the equip tutorial from step 2 to step 3.
        BeginStep3();

        if (uiInventoryItem.ObservedItem.ItemData._type == ItemType.Vanity ||
                uiInventoryItem.ObservedItem.ItemData._type == ItemType.Pet ||
                uiInventoryItem.ObservedItem.ItemData._type == ItemType.MedallionChance ||
                uiInventoryItem.ObservedItem.ItemData._type == ItemType.MedallionDamage)
        {
            if (uiInventoryItem.ObservedItem.IsEquiped())
            {
                _previewList.Remove(uiInventoryItem);
                PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.UnEquipItem(uiInventoryItem.ObservedItem);
            }
            else
            {
                UIInventoryItem item = GetReplaceUIInventoryItem(uiInventoryItem);
                if (item != null)
                {
                    _previewList.Remove(item);
                }
                _previewList.Add(uiInventoryItem);
                PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.EquipItem(uiInventoryItem.ObservedItem);
            }
            PlayerInfoManager.Singleton.SaveFlag = true;
            RefreshEquipment(true);
            UpdateEquipedItem(uiInventoryItem);
            OnShowDetail(uiInventoryItem);
            UpdateAllItemState();
        }
        else
        {
            UIInventoryItem item = GetReplaceUIInventoryItem(uiInventoryItem);
            if (item != null)
            {
                _previewList.Remove(item);
            }
            _previewList.Add(uiInventoryItem);
            PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.EquipItem(uiInventoryItem.ObservedItem);
            PlayerInfoManager.Singleton.SaveFlag = true;
            RefreshEquipment(true);
            UpdateEquipedItem(uiInventoryItem);
            OnShowDetail(uiInventoryItem);
            UpdateAllItemState();
        }

        CheckPlayerInfo();
    }

    // 刷新装备，是否主要用于显示
    public void RefreshEquipment(bool refreshCharInTown = false)
    {
        // Dresses from the profile's equipped ids, not from _previewList, so any try-on preview is
        // dropped; refreshCharInTown also redresses the town avatar.
        List<EWPlayerInfo.EquipmentIdx> ids = new List<EWPlayerInfo.EquipmentIdx>();
        PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetSelfEquipmentIds(ids);
        UpdatePreviewModel(ids, refreshCharInTown);
    }

    /// <summary>
    /// Stores the cell in its slot; OTHER maps to index 8, the last of the nine slots.
    /// </summary>
    private void UpdateEquipedItem(UIInventoryItem uiInventoryItem)
    {
        FILTER_TYPE part = GetPartPosition(uiInventoryItem.ObservedItem.ItemData._part);
        int position = (int)part;
        _equipedItems[position] = uiInventoryItem;
    }

    /// <summary>
    /// Redraws every cell's icon, so used, selected and equipped marks follow the current lists.
    /// </summary>
    public void UpdateAllItemState()
    {
        foreach (Transform item in _grid.transform)
        {
            UIInventoryItem invItem = item.gameObject.GetComponent<UIInventoryItem>();

            if (invItem != null)
            {
                invItem.RefreshIcon();
            }
        }
    }
    #endregion


    #region Update
    /// <summary>
    /// Other code sets the static flags below; each request is handled once, in the next frame.
    /// </summary>
    public void Update()
    {
        if(_refreshHcAndSc)
        {
            _refreshHcAndSc = false;
            UpdateScAndHc();
        }

        if(refreshGS)
        {
            refreshGS = false;
            int gScore = PlayerInfoManager.Singleton.AccountProfile.GetCurrentGS();
            StartGSAnimation(gScore);
        }
    }

    /// <summary>
    /// Static, so any code can ask the open screen to refresh without holding a reference to it.
    /// </summary>
    public static bool _refreshHcAndSc = false;
    public static bool refreshGS = false;

    #endregion

    #region ScrollList
    /// <summary>
    /// Refreshes each cell's tutorial state.
    /// </summary>
    public void RefreshScrollListTutorial()
    {
        foreach (Transform item in _grid.transform)
        {
            UIInventoryItem invItem = item.gameObject.GetComponent<UIInventoryItem>();
   
            if (invItem != null)
            {
                invItem.RefreshTutorial();
            }
        }
    }

    /// <summary>
    /// ContextMenu lets the editor run this on the component.
    /// </summary>
    [ContextMenu("RefreshScrollList")]
    public void RefreshScrollList()
    {
		// A bug where if we have less than the max per line, there's still the
		// option to scroll
        if (_grid.transform.childCount < 10 )
        {
            // Fewer than 10 cells are scrolled back to the top.
            _draggablePanel.verticalScrollBar.scrollValue = 0f;
        }

        UIGrid gridObj = _grid.GetComponent<UIGrid>();
        // Asks the grid to reposition its cells.
        gridObj.repositionNow = true;
        // Each call alternates the panel alpha between the captured value and 0.02 below it, for
        // example 1.0, then 0.98, then 1.0.
        if (_panel.alpha < _panelAlpha)
        {
            _panel.alpha = _panelAlpha;
        }
        else
        {
            _panel.alpha = _panelAlpha - 0.02f;
        }

    }

    #endregion

    #region Preview Model

    /// <summary>
    /// Replaces the equipment under the preview root with instances for ids, refreshes the avatar,
    /// and adds weapon effects using attributes computed from _previewList. isEquip does the same
    /// on the town avatar, and all preview renderers outside TransparentFX are moved to the 3DUI
    /// layer.
    /// </summary>
    private void UpdatePreviewModel(List<EWPlayerInfo.EquipmentIdx> ids, bool isEquip)
    {
        ClearOldEquipment(_equipmentRoot);
        FillRootTransform(_equipmentRoot, ids);
        _playerPreview.PreviewModal.GetComponent<AvatarController>().RefreshEquipments(_equipmentRoot);

        float[] attackInfos = new float[EWPlayerInfo.ATT_SIZE];
        GetPreviewAttribute(attackInfos);
        UpdateWeaponEffect(_equipmentRoot.transform, attackInfos);

        if (isEquip)
        {
            Transform equipmentRoot = TownPlayerManager.Singleton.heroInfo._avatarController.transform.Find("agent_playerForTown(Clone)/EquipmentsAgent");
            ClearOldEquipment(equipmentRoot);
            FillRootTransform(equipmentRoot, ids);
            TownPlayerManager.Singleton.heroInfo._avatarController.RefreshEquipments(equipmentRoot);

            UpdateWeaponEffect(equipmentRoot, attackInfos);
        }

        Renderer[] rd = _playerPreview.PreviewModal.GetComponentsInChildren<Renderer>(); 
        foreach (Renderer temp in rd) {
            if (temp.gameObject.layer != LayerMask.NameToLayer("TransparentFX")) {
                temp.gameObject.layer = LayerMask.NameToLayer("3DUI");
            }
        }
    }


    /// <summary>
    /// Asks the equipment assembler to add effects to every direct child that is a weapon, based on
    /// the attribute values.
    /// </summary>
    public static void UpdateWeaponEffect(Transform equipmentRoot, float[] attackInfos)
    {
        foreach (Transform child in equipmentRoot)
        {
            EWWeapon weapon = child.GetComponent<EWWeapon>();
            if (weapon != null)
            {
                EquipmentAssembler.Singleton.TryAddEffectOnWeapon(weapon, attackInfos);
            }
        }
    }

    /// <summary>
    /// Creates equipment instances for the current class and parents them under tran.
    /// </summary>
    private void FillRootTransform(Transform tran, List<EWPlayerInfo.EquipmentIdx> ids)
    {
        List<GameObject> equipmentInstances = new List<GameObject>();
        int playerClass = PlayerInfoManager.Singleton.AccountProfile._curRole;
        PlayerProfile.GetOtherEquipmentInstanceWithIds(equipmentInstances, ids, playerClass);

        foreach (GameObject item in equipmentInstances)
        {
            item.transform.parent = tran;
        }
    }

    /// <summary>
    /// Children are gathered first and then detached and destroyed, because reparenting while
    /// walking the transform would change the walk.
    /// </summary>
    private void ClearOldEquipment(Transform tran)
    {
        List<GameObject> equipmentInstances = new List<GameObject>();
        foreach (Transform child in tran)
        {
            equipmentInstances.Add(child.gameObject);
        }
        foreach (GameObject item in equipmentInstances)
        {
            item.transform.parent = null;
            Destroy(item);
        }
        equipmentInstances.Clear();
    }

    #endregion

    #region Sell Request
    /// <summary>
    /// Each inventory position is queued once, however often it is sold.
    /// </summary>
    private void AddSellToLIst(int inventoryPos)
    {
        if (!_send_inventoryPos_list.Contains(inventoryPos))
        {
            _send_inventoryPos_list.Add(inventoryPos);
        }
    }
    /// <summary>
    /// Positions sold since the last successful send; OnClose, OnSellResponse and error handling
    /// clear it.
    /// </summary>
    private ArrayList _send_inventoryPos_list = new ArrayList();
    /// <summary>
    /// Snapshot of the queue encoded by PreSendSellRequest and read later by SendSellRequest.
    /// </summary>
    private string sell_position_list_jsonstring = string.Empty;

    /// <summary>
    /// Encodes the queue now and registers DoSendSellRequest with ConnectManager; OnSellResponse
    /// acknowledges the same delegate.
    /// </summary>
    private void PreSendSellRequest()
    {
        sell_position_list_jsonstring = EW3Json.jsonEncode(_send_inventoryPos_list);
        ConnectManager.Instance.RegisterHandler(DoSendSellRequest, true);
    }

    private void DoSendSellRequest()
    {
        SendSellRequest();    
    }

    /// <summary>
    /// Checks the profile in order: inventory positions unique; each equipped id unique, found in
    /// the inventory, on a part not used twice, with a part from 0 to 7 or vanity, pet or a
    /// medallion, and present among the positions. The first failure calls CheckFail and returns
    /// false.
    /// </summary>
    public static bool CheckPlayerInfo()
    {
        PlayerProfile playerProfile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;
        Dictionary<string, int> invtPosList = new Dictionary<string, int>();

        foreach (ItemInventory item in playerProfile._playerInventory._inventory)
        {
            string inventoryPosInti = item._inventoryPos.ToString();
            if (invtPosList.ContainsKey(inventoryPosInti))
            {
                CheckFail("Duplicate inventoryPos:[" + inventoryPosInti + "]");
                return false;
            }
            invtPosList.Add(inventoryPosInti, 1);
        }

        Dictionary<string, int> equipedIdList = new Dictionary<string, int>();
        Dictionary<string, int> partList = new Dictionary<string, int>();

        foreach (int id in playerProfile._equipmentInfos)
        {
            string idInti = id.ToString();
            if (equipedIdList.ContainsKey(idInti))
            {
                CheckFail("Duplicate equipedId:[" + idInti + "]");
                return false;
            }
            equipedIdList.Add(idInti, 1);

            ItemInventory itemInventory = playerProfile._playerInventory.GetItem(id);
            if (itemInventory == null)
            {
                CheckFail("Invertory pos wrong:[" + idInti + "]");
                return false;
            }
            string partInti = itemInventory.ItemData._part.ToString();
            if (partList.ContainsKey(partInti))
            {
                CheckFail("Duplicate part:[" + idInti + "]");
                return false;
            }
            partList.Add(partInti, 1);

            if ((int)itemInventory.ItemData._part >= 0 && (int)itemInventory.ItemData._part <= 7 ||
                itemInventory.ItemData._part == PART.vanity || itemInventory.ItemData._part == PART.pet ||
                itemInventory.ItemData._part == PART.medallion_damage || itemInventory.ItemData._part == PART.medallion_chance)
            {
            }
            else
            {
                CheckFail("Part wrong:[" + idInti + "]");
                return false;
            }

            // Equipped ids are compared with inventory positions, so they are positions rather
            // than item data ids.
            if (invtPosList.ContainsKey(idInti)) {
            }
            else
            {
                CheckFail("Invertory pos wrong:[" + idInti + "]");
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds a string such as "&lt;ERROR&gt; Duplicate part:[5]  Inventory:[ 1 2 5 ] EquipedIds:[
    /// 1 5 ]".
    /// </summary>
    public static void CheckFail(string errorCode)
    {
        string playerInfo = "<ERROR> " + errorCode + "  Inventory:[ ";
        PlayerProfile playerProfile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;

        foreach (ItemInventory item in playerProfile._playerInventory._inventory)
        {
            playerInfo = playerInfo + item._inventoryPos.ToString() + " ";
        }

        playerInfo = playerInfo + "] EquipedIds:[ ";

        foreach (int id in playerProfile._equipmentInfos)
        {
            playerInfo = playerInfo + id.ToString() + " ";
        }

        playerInfo = playerInfo + "]";
    }


    /// <summary>
    /// Sends one store message built by string concatenation: the sell snapshot, the currently
    /// equipped positions and an empty new item list. When CheckPlayerInfo fails, a "check":"true"
    /// field is added.
    /// </summary>
    private void SendSellRequest()
    {
        ArrayList arrEquipedItem = AccountProfile.GetArrayListFromList(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._equipmentInfos);

        // Send equiped item
        string equipment_position_list_jsonstring = EW3Json.jsonEncode(arrEquipedItem);

        ArrayList arrNew = new ArrayList();
        string new_item_list_jsonstring = EW3Json.jsonEncode(arrNew);

        string data = "{\"messageType\":\"store\", \"op_type\": \"sell\", " +
            "\"sell_position_list\": " + sell_position_list_jsonstring + ", " +
            "\"equipment_position_list\": " + equipment_position_list_jsonstring + ", " +
            "\"new_item_list\": " + new_item_list_jsonstring + 
                (CheckPlayerInfo() ? "}" : ", \"check\":\"true\"}");

        Utils.CustomGameServerMessage(data, GameManager.Instance.CGSID, OnSellResponse);
    }

    /// <summary>
    /// On success, applies any rewards, acknowledges, clears the queue and saves tutorial progress.
    /// A failure without an error code is acknowledged with false and "99999" and keeps the queue;
    /// one with a code is acknowledged, clears the queue, shows the error and reloads inventory
    /// attributes.
    /// </summary>
    private void OnSellResponse(CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            Hashtable cgsData = (Hashtable)EW3Json.jsonDecode(cgsmm.response.payload.ToString());
            GameManager.Instance.ParseCommonReward(cgsData);
            ConnectManager.Instance.SendACK(DoSendSellRequest, true);
            _send_inventoryPos_list.Clear();

            TutorialTownManager.Instance.SaveAfterCompleteTutorial();
        }
        else
        {
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (string.IsNullOrEmpty(errorCode))
            {
                ConnectManager.Instance.SendACK(DoSendSellRequest, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                ConnectManager.Instance.SendACK(DoSendSellRequest, true, errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                _send_inventoryPos_list.Clear();

                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode, null);

                // 反正肯定有错误，就重新下载数据。
                GluonManager.Instance.DownloadInventoryAttributes();
            }
        }
    }
    #endregion

    #region Restore
    /// <summary>
    /// Refreshes currency and adds cells with forFusion set, so new cells appear only for fusion or
    /// rune candidates and none in PREVIEW state.
    /// </summary>
    private void RestoreFromGacha()
    {
        UpdateScAndHc();
        UpdateScrollList(true);
        RefreshScrollList();
    }
    #endregion


    #region tutorial

    /// <summary>
    /// Resets any tutorial, then starts at most one, in priority order equip, fusion, evolution,
    /// whichever has state 1.
    /// </summary>
    public void TryStartTutorial()
    {
        CloseTutorial();
        if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_equip_10) == 1)
        {
            BeginStep1();
        }
        else if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_fusion_60) == 1)
        {
            BeginFusion1();
        }
        else if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_evolution_70) == 1)
        {
            BeginStep1_evolution();
        }
    }

    /// <summary>
    /// Step 1 of the evolution tutorial: mask on and the first tip asks for the equipped item.
    /// </summary>
    public void BeginStep1_evolution()
    {
        _tutorialStep = 1;
        _tutorialColliderMask.transform.parent.gameObject.SetActive(true);
        _tutorialColliderMask.SetActive(true);
        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_EVOLUTION_SELECT_EQUIPPED");
    }

    /// <summary>
    /// Moves the evolution tutorial to step 2 and points at the upgrade button, only from step 1.
    /// </summary>
    public void BeginStep2_evolution()
    {
        if (_tutorialStep == 1)
        {
            _tutorialStep = 2;
            _tutorialTips[0].SetActive(false);
            _tutorialTips[1].SetActive(true);
            _tutorialTips[1].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_EVOLUTION_SELECT_UPGRADE");
            _upgradeArrow.SetActive(true);
            Utils.ChangeColliderZPos(_upgradeArrow.transform.parent.gameObject, true, -2, -50);
        }
    }
    /// <summary>
    /// Step 1 of the fusion tutorial; it also adds three tutorial items to the profile so there are
    /// materials to fuse.
    /// </summary>
    public void BeginFusion1()
    {
        _tutorialStep = 1;
        _tutorialColliderMask.transform.parent.gameObject.SetActive(true);
        _tutorialColliderMask.SetActive(true);
        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_FUSION_SELECT_EQUIPPED");

        List<string> itemIdList = new List<string>();
        itemIdList.Add(TutorialTownManager._fusionItem_1);
        itemIdList.Add(TutorialTownManager._fusionItem_2);
        itemIdList.Add(TutorialTownManager._fusionItem_3);

        PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CheatAddItmes(itemIdList);
    }

    /// <summary>
    /// Shows the tip for the first fusion material with the mask on.
    /// </summary>
    public void BeginfusionItem1()
    {
        _tutorialColliderMask.transform.parent.gameObject.SetActive(true);
        _tutorialColliderMask.SetActive(true);
        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_FUSION_SELECT_ITEM1");
    }

    /// <summary>
    /// Tips for the second and third fusion materials.
    /// </summary>
    public void BeginfusionItem2()
    {
        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_FUSION_SELECT_ITEM2");
    }

    public void BeginfusionItem3()
    {
        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_FUSION_SELECT_ITEM3");
    }

    /// <summary>
    /// Points at the fusion ready button.
    /// </summary>
    public void BeginfusionReady()
    {
        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_FUSION_READY");
        _readyArrow.SetActive(true);
        Utils.ChangeColliderZPos(_readyArrow.transform.parent.gameObject, true, -2, -50);
    }

    /// <summary>
    /// Hides the mask, the tip and the ready arrow once ready is pressed; _tutorialStep is not
    /// changed.
    /// </summary>
    public void BeginfusionReadyClose()
    {
        _tutorialColliderMask.transform.parent.gameObject.SetActive(false);
        _tutorialColliderMask.SetActive(false);
        _tutorialTips[0].SetActive(false);

        _readyArrow.SetActive(false);
        Utils.ChangeColliderZPos(_readyArrow.transform.parent.gameObject, false, -2, -50);
    }

    /// <summary>
    /// Moves the fusion tutorial to step 2 and points at the upgrade button, only from step 1.
    /// </summary>
    public void Beginfusion2()
    {
        if (_tutorialStep == 1)
        {
            _tutorialStep = 2;
            _tutorialTips[0].SetActive(false);
            _tutorialTips[1].SetActive(true);
            _tutorialTips[1].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_FUSION_SELECT_UPGRADE");
            _upgradeArrow.SetActive(true);
            Utils.ChangeColliderZPos(_upgradeArrow.transform.parent.gameObject, true, -2, -50);
        }
    }

    /// <summary>
    /// Step 1 of the equip tutorial.
    /// </summary>
    public void BeginStep1()
    {
        _tutorialStep = 1;
        _tutorialColliderMask.transform.parent.gameObject.SetActive(true);
        _tutorialColliderMask.SetActive(true); 
        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_EQUIP_STEP_1");
    }

    /// <summary>
    /// Step 2 points at the equip button, only from step 1.
    /// </summary>
    public void BeginStep2()
    {
        if (_tutorialStep == 1)
        {
            _tutorialStep = 2;
            _tutorialTips[0].SetActive(false);
            _tutorialTips[1].SetActive(true);
            _tutorialTips[1].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_EQUIP_STEP_2");
            _equipArrow.SetActive(true);
            Utils.ChangeColliderZPos(_equipArrow.transform.parent.gameObject, true, -2, -50);
        }
    }

    /// <summary>
    /// Step 3, reached when equipping, swaps the equip arrow for the back arrow, only from step 2.
    /// </summary>
    public void BeginStep3()
    {
        if (_tutorialStep == 2)
        {
            _tutorialStep = 3;
            _tutorialTips[1].SetActive(false);
            _tutorialTips[2].SetActive(true);
            _tutorialTips[2].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_EQUIP_STEP_3");
            _equipArrow.SetActive(false);
            Utils.ChangeColliderZPos(_equipArrow.transform.parent.gameObject, false, -2, -50);
            _backArrow.SetActive(true);
            Utils.ChangeColliderZPos(_backArrow.transform.parent.gameObject, true, -2, -50);
        }
    }

    /// <summary>
    /// Closes any running tutorial when entering upgrade; the evolution variant below does the
    /// same.
    /// </summary>
    public void TryFinishTutorial_Fusion()
    {
        if(_tutorialStep != 0)
        {
            CloseTutorial();
        }
    }

    public void TryFinishTutorial_Evolution()
    {
        if(_tutorialStep != 0)
        {
            CloseTutorial();
        }
    }

    /// <summary>
    /// Always tells the tutorial manager to finish the equip tutorial, then closes any running
    /// tutorial.
    /// </summary>
    public void TryFinishTutorial()
    {
        TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_equip_10);

        if (_tutorialStep != 0)
        {
            CloseTutorial();
        }
    }



    /// <summary>
    /// Resets the step to 0, hides every tip, arrow and the mask, and calls ChangeColliderZPos with
    /// false on each arrow's parent.
    /// </summary>
    public void CloseTutorial()
    {
        _tutorialStep = 0;
        foreach (GameObject item in _tutorialTips)
        {
            item.SetActive(false);
        }
        _tutorialColliderMask.SetActive(false);
        _backArrow.SetActive(false);
        _equipArrow.SetActive(false);
        _upgradeArrow.SetActive(false);

        _readyArrow.SetActive(false);
        Utils.ChangeColliderZPos(_readyArrow.transform.parent.gameObject, false, -2, -50);
        Utils.ChangeColliderZPos(_backArrow.transform.parent.gameObject, false, -2, -50);
        Utils.ChangeColliderZPos(_equipArrow.transform.parent.gameObject, false, -2, -50);
        Utils.ChangeColliderZPos(_upgradeArrow.transform.parent.gameObject, false, -2, -50);
        _tutorialColliderMask.transform.parent.gameObject.SetActive(false);
    }

    #endregion
}
