/*
 * Runs the gacha screen: it builds a scrollable list of gacha entries filtered by player level,
 * tab and the current tournament, hands a picked entry to a choice panel, plays one reveal
 * animation per inventory item and then shows a result panel. OnInitializeWithCaller (reached
 * through OnInitialize, the tab toggles and BackFromChoice) and OnInitializeSpecificGacha start
 * coroutines that fill _dataList, rebuild the grid and check the tutorial. _isStarting acts as a
 * lock shared by OnBack, EnterChoice and the init paths, and _caller records which object to
 * restore on back. Several steps chain through NGUI tween callbacks named by string, so those
 * method names must not be renamed.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGacha : MonoBehaviour
{
    public GameObject			_uiGachaItem;
    public UIGrid				_uiGrid;
    public UIPanel				_panel;
    public SpringPanel			_springPanel;
    public GameObject			_backButton;
    public UISprite				_iconBg;
    public UISprite				_iconBorder;       
    public GameObject			_animationOffset;
    public UITexture			_animationIcon;
    public UISprite				_screenEffect;
    public GameObject			_uiGachaEnter;
    public GameObject			_uiGachaAniamtion;
    public UIGachaHandler		_uiGachaChoice;
    public UIGachaResult		_uiGachaResult;
    public TweenPosition        _resultTween;
    public TweenPosition        _enterTween;	
    public GameObject           _tutorialCollider;
    public GameObject			_gachaArrow;
    public GameObject			_backArrow;
    /// <summary>
    /// Set to the first grid entry in InitGachaItems; the tutorial arrow and collider changes are
    /// applied to this entry.
    /// </summary>
    private UIGachaItem         _tutorialGacha;
    /// <summary>
    /// Collider center of _tutorialGacha saved by tryStartTutorial before it is moved, written back
    /// by closeTutorial.
    /// </summary>
    private Vector3              _tutorialGachaColliderVector;
    public UITopPanel           _uiTopPanel;

    /// <summary>
    /// Index into the choice panel's GachaInventory._inventory of the item whose reveal animation
    /// is playing.
    /// </summary>
    private int				_animtionId = 0;
    public bool             _isInTutorial = false;
    public UICheckbox       gearSwitch;
    public UICheckbox       specialSwitch;

    public ItemDetailsPanel detailsPanel;
    public GameObject       gachaIconGroup;
    public GameObject AD1;
    public GameObject AD2;
    public WebTexture gachaBanner;

    private GachaItem       _myGachaItem;
    public GachaItem        MyGachaItem
    {
        get { return _myGachaItem; }
        set { _myGachaItem = value; }
    }
    private string          _gachaItemLinkedToBanner;
    private bool            _bannerLinkedToSpecificGacha;
    /// <summary>
    /// Lock flag: true while a choice is open or after OnClose; EnterChoice and OnBack return early
    /// while it is set, and the init paths and BackFromChoice clear it.
    /// </summary>
    private bool            _isStarting = false;
    /// <summary>
    /// True between EnterResult and BackFromResult; OnBoardFinish leaves the result panel open
    /// while it is set.
    /// </summary>
    private bool            _isShowResult = false;
    /// <summary>
    /// Object that opened this screen; OnBack reactivates it, and the tab toggles save and restore
    /// it around OnInitialize, which passes null.
    /// </summary>
    private GameObject      _caller;
    private List<GachaItem>		_dataList = new List<GachaItem>();
    /// <summary>
    /// Tab whose entries InitGacha puts into the list; "gear" matches gearSwitch starting checked
    /// in Awake.
    /// </summary>
    private string              _currTab = "gear";
    /// <summary>
    /// Number of grid entries built by the last InitGachaItems; InitGacha multiplies it by the cell
    /// width to size the clip range.
    /// </summary>
    private int                 _gachaItemCount = 0;
    private int                 _lastLevel = -1;

    private List<ItemData>     _myItemList = new List<ItemData>();
    public List<ItemData>      MyItemList { get { return _myItemList; } }

    private PlayerInventory     _myInventory = new PlayerInventory();
    public PlayerInventory      MyInventory
    {
        get { return _myInventory;}
        set { _myInventory = value;}
    }
    
    //---------------------------
    void Awake()
    {		
        // Routes the back button's click to OnBack on this object by method name.
        _backButton.GetComponent< UIButtonMessage >().target = gameObject;
        _backButton.GetComponent< UIButtonMessage >().functionName = "OnBack";
        InitTopPanel();
        if (gearSwitch != null)
        {
            // Starts the gear tab checked so the toggle agrees with the default _currTab.
            gearSwitch.startsChecked = true;
        }
    }

    //---------------------------
    void InitTopPanel()
    {
        if (_uiTopPanel != null)
        {
            // Each top-panel button is wired by method name, so renaming OnFreeButton, OnScButton
            // or OnHcButton breaks these buttons.
            _uiTopPanel._freeButton.GetComponent< UIButtonMessage >().target = gameObject;
            _uiTopPanel._freeButton.GetComponent< UIButtonMessage >().functionName = "OnFreeButton";
            _uiTopPanel._scButton.GetComponent< UIButtonMessage >().target = gameObject;
            _uiTopPanel._scButton.GetComponent< UIButtonMessage >().functionName = "OnScButton";
            _uiTopPanel._hcButton.GetComponent< UIButtonMessage >().target = gameObject;
            _uiTopPanel._hcButton.GetComponent< UIButtonMessage >().functionName = "OnHcButton";
            _uiTopPanel._title.text = Localization.instance.Get("IDS_GACHA");
        }
    }

    //---------------------------
    public void OnHcButton()
    {
        // OnHcButton and OnScButton open the same shortcut dialog and differ only in the boolean
        // they pass.
        UIMessageBoxManager.Instance.ShowShortcutIAP(null, true);
    }

    void EnterStore()
    {
        OnClose();
        UIManager.Instance.OpenUI("Store");
    }

    //---------------------------
    public void OnScButton()
    {
        UIMessageBoxManager.Instance.ShowShortcutIAP(null, false);
    }

    //---------------------------
    public void OnFreeButton()
    {
        TapjoyManager.OpenOfferwall();
    }

    //---------------------------
    public void OnBack()
    {	
        // While a choice is open or the screen is closing, back is ignored; BackFromChoice clears
        // the flag first.
        if(_isStarting)
        {
            return;
        }
        OnClose();

        SoundManager.Instance.PlaySoundEffect("button_cancel");

        if(_caller != null)
        {
            gameObject.SetActive(false);
            _caller.SetActive(true);
            // SendMessage by default expects a receiver, so the caller object needs a
            // RestoreFromGacha method.
            _caller.SendMessage("RestoreFromGacha");		
        }
        else
        {
            WorldMapInstance wmi = GameObject.FindObjectOfType<WorldMapInstance>();
            // With no caller, the town home is opened unless an active world map is already on
            // screen.
            if (wmi == null || !wmi.gameObject.activeSelf)
                UIManager.Instance.OpenUI("TownHome");
        }

            _caller = null;
    }

    void OnDestroy()//cleanup
    {
        _tutorialGacha = null;
        // Destroys every entry object built under the grid so none outlive this screen.
        foreach (Transform item in _uiGrid.gameObject.transform)
        {
            GameObject.Destroy(item.gameObject);
        }
    }

    //---------------------------
    public void OnClose()
    {	
        // Left true so no choice or back can start until a later initialization clears it.
        _isStarting = true;
        if(NGUITools.GetActive(_uiGachaChoice.gameObject))
        {
            _uiGachaChoice.OnClose();
        }
        if(NGUITools.GetActive(_uiGachaResult.gameObject))
        {
            _uiGachaResult.OnClose();		
        }
        _tutorialCollider.SetActive(false);
        _backArrow.SetActive(false);
        BoxCollider boxCollider = _backArrow.transform.parent.GetComponent<BoxCollider>();
        // Puts the back arrow's parent collider back to z -5; BackFromChoice moves it to -30
        // during the tutorial.
        boxCollider.center=new Vector3(0f,0f,-5f);

        UIManager.Instance.CloseUI("Gacha");
        GameObject tmpObj=UIManager.Instance.GetUI("UIBundleDownload");
        UIBundleDownloadHandler tmpScript=tmpObj.GetComponent<UIBundleDownloadHandler>();
        if(tmpScript!=null)
        {
            // Shows the bundle download icon again; OnInitializeWithCaller hides it while this
            // screen is open.
            tmpScript.TryShowIcon();
        }
        
        // Clearing the banner texture here lets UpdateBannerTexture load it again on the next
        // open, since it only loads when the texture is null.
        ReleaseWebTexture();
    }

    //---------------------------
    public void OnSelectGachaItem(GachaItem gachaItem)
    {
        // HideItemDetails still runs when EnterChoice returns early because _isStarting is set.
        EnterChoice(gachaItem);
        HideItemDetails();
    }

    public void EnterChoice(GachaItem gachaItem)
    {
        if(_isStarting)
        {
            return;
        }		
        // Stays set until BackFromChoice, so a second tap on another entry is ignored while the
        // choice panel is up.
        _isStarting = true;

        _myGachaItem = gachaItem;
        _uiGachaChoice.gameObject.SetActive(true);
        _uiGachaChoice.OnEnter(gachaItem);

        // Hides the entry list while the choice panel is shown; BackFromChoice shows it again.
        _uiGachaEnter.SetActive(false);

        SoundManager.Instance.PlaySoundEffect("gacha_god_press");
        detailsPanel.ResetItemInfoPanel();

    }


    public void BackFromChoice()
    {
        // Releases the lock taken by EnterChoice so the list accepts taps and back again.
        _isStarting = false;

        _uiGachaChoice.gameObject.SetActive(false);

        RefreshGachaItemPrice();
        RefreshScAndHc();

        // While any town tutorial is unfinished, the tutorial collider and back arrow are shown
        // and the arrow's parent collider moves to z -30; OnClose restores -5.
        if (!TutorialTownManager.Instance.IfAllTutorialHaveFinish())
        {
            _tutorialCollider.SetActive(true);
            _backArrow.SetActive(true);
            BoxCollider boxCollider = _backArrow.transform.parent.GetComponent<BoxCollider>();
            boxCollider.center=new Vector3(0f,0f,-30f);
        }

        _uiGachaEnter.SetActive(true);
        // Passes the stored caller back in, so reinitializing keeps the same return target while
        // rebuilding the list.
        OnInitializeWithCaller(_caller);
    }

    //---------------------------
    public void RefreshScAndHc()
    {
        if (_uiTopPanel != null)
        {
            _uiTopPanel.UpdateScAndHc();
        }
    }

    //---------------------------
    public void PlayScreenEffect(bool forword)
    {
        // A 0.8 second fade in, whose end calls TweenAlphaOver1 to start a 0.8 second fade out,
        // whose end calls TweenAlphaOver2 to hide the sprite: 1.6 seconds in total.
        _screenEffect.gameObject.SetActive(true);

        TweenAlpha tween = _screenEffect.gameObject.GetComponent< TweenAlpha >();
        if(forword)
        {
            tween.duration			= 0.8f;
            tween.from				= 0.0f;
            tween.to				= 1.0f;
            tween.eventReceiver		= gameObject;
            // Callback names are strings the tween invokes on eventReceiver, so they must match
            // the methods below.
            tween.callWhenFinished	= "TweenAlphaOver1";
        }
        else
        {
            tween.duration			= 0.8f;
            tween.from				= 1.0f;
            tween.to				= 0.0f;
            tween.eventReceiver		= gameObject;
            tween.callWhenFinished	= "TweenAlphaOver2";
        }
        // Reset rewinds the tween before Play so reusing the same component starts from the new
        // from value.
        tween.Reset();
        tween.Play(true);
    }

    public void TweenAlphaOver1()
    {
        PlayScreenEffect(false);
    }

    public void TweenAlphaOver2()
    {
        _screenEffect.gameObject.SetActive(false);
    }

    //---------------------------
    public void EnterLootAniamtion(int count, int buyType)
    {
    }
    //---------------------------

    public void ScrollList(float totalWidth)
    {		
        // Keeps x, y and height of the clip range and changes only its width.
        Vector4 clipRange	= _panel.clipRange;
        // A narrow list gets its width plus 22; a wide one is capped at the screen. With 200-wide
        // cells: 3 entries give 600 and a width of 622 on a 1024 screen, 6 entries give 1200 and a
        // width of 1024.
        float width			= (totalWidth < UIUtils.GetScreenWidth()) ? totalWidth + 22 : UIUtils.GetScreenWidth();
        _panel.clipRange	= new Vector4(clipRange.x, clipRange.y, width, clipRange.w);
        UIDraggablePanel UIDP = _panel.GetComponent<UIDraggablePanel>();
        if(UIDP != null)
        {
            // The list stops dragging when it fits inside the clip, and ResetPosition scrolls it
            // back to the start.
            UIDP.disableDragIfFits	= true;
            UIDP.ResetPosition();
        }
    }


    void ChangeToAniamtionScreen()
    {		
        if (_uiTopPanel != null)
        {
            // The top panel is hidden during the reveal and shown again in EnterResult.
            _uiTopPanel.gameObject.SetActive(false);
        }
        _uiGachaAniamtion.SetActive(true);
        _uiGachaResult.gameObject.SetActive(false);
        _uiGachaChoice.gameObject.SetActive(false);
    }
	
	public void OnSaveOK() {
		// Clears the save callback before moving on so a later save does not call back into this
		// screen.
		GluonManager.Instance.SetSaveAttributesDelegate (null);
		GotoResultScreen ();
	}

    public void GotoResultScreen()
    {
        ChangeToAniamtionScreen();
        _animtionId				= 0;

        // Starts the chain at the first won item; AniamtionOver steps through the rest.
        StartAniamtion(_uiGachaChoice.GachaInventory._inventory[_animtionId]);
    }

    public void StartAniamtion(ItemInventory itemInventory)
    {
        _animationIcon.gameObject.SetActive(true);

        // Unloads the previous item's texture before loading the next, since the same UITexture is
        // reused for each item.
        UIUtils.UnloadTexture(_animationIcon);
        UIUtils.LoadTexture(_animationIcon, itemInventory.ItemData);

        // The background sprite comes from a table indexed by the item's rare level.
        _iconBg.spriteName = UIGlobalSettings._colorSprites[itemInventory.ItemData._rareLevel];

        UIUtils.SetBorder(_iconBorder, itemInventory._evolutionLevel, itemInventory.ItemData._type, UIUtils.IsSetItem(itemInventory.ItemData));

        TweenScale tween=_animationOffset.GetComponent<TweenScale>();
        tween.eventReceiver		= gameObject;
        // When the scale tween ends it calls AniamtionOver by name, which starts the next item, so
        // the reveals play one after another.
        tween.callWhenFinished	= "AniamtionOver";
        tween.Reset();

        tween.Play(true);
        SoundManager.Instance.PlaySoundEffect("gacha_reward_pop");
    }

    public void AniamtionOver()
    {
        _animtionId++;

        // With 3 items the ids go 0, 1, 2; after the third reveal the id becomes 3, which exceeds
        // Count-1 = 2, so the result panel opens.
        if(_animtionId <= _uiGachaChoice.GachaInventory._inventory.Count-1)
        {
            StartAniamtion(_uiGachaChoice.GachaInventory._inventory[_animtionId]);				
        }
        else
        {			
            EnterResult();
        }
    }

    //---------------------------
    void OnBoardFinish()
    {
        _uiGachaAniamtion.gameObject.SetActive(false);
        // The result panel is closed only when no result is being shown.
        if(!_isShowResult)
        {
            _uiGachaResult.OnClose();
            _uiGachaResult.gameObject.SetActive(false);
        }
    }

    //--------------------------
    public void EnterResult()
    {
        // Set before the panel opens so OnBoardFinish will not close it.
        _isShowResult = true;
        if (_uiTopPanel != null)
        {
            _uiTopPanel.gameObject.SetActive(true);
        }

        // The result panel receives the items the draw won and the gacha, and a reference back to
        // this screen so it can return through BackFromResult.
        _uiGachaResult.MyInventory = _uiGachaChoice.GachaInventory;
        _uiGachaResult.MyUIGacha	= this;
        _uiGachaResult.MyGachaItem	= _myGachaItem;

        _uiGachaResult.gameObject.SetActive(true);
        _uiGachaResult.OnEnter();
        // BackFromResult plays the same tween in reverse.
        _resultTween.Play(true);
        SoundManager.Instance.PlaySoundEffect("gacha_result");
    }

    public void BackFromResult()
    {	
        _isShowResult = false;
        _resultTween.Play(false);
        _uiGachaChoice.gameObject.SetActive(true);
        RefreshScAndHc();
        // Re-enables the choice panel's buttons and refreshes it so another draw can be made from
        // the same gacha.
        _uiGachaChoice.enableButtons(true);
        _uiGachaChoice.refresh();	
    }

    //--------------------------		
    public void OnCVAReward()
    {
        // Only refreshes when the choice panel is actually showing.
        if(_uiGachaChoice.gameObject.activeInHierarchy)
        {
            _uiGachaChoice.enableButtons(true);
            _uiGachaChoice.refresh();	
        }
    }

    //---------------------------
    public static void GetGachaResultItems(GachaItem gachaItem, int count, PlayerInventory inventory)
    {		
    }

    //---------------------------
    public static GachaLoot GetRandomLoot(List<GachaLoot> list)
    {
        // A null or empty list gives no loot.
        if(list == null)
            return null;

        if(list.Count == 0)
            return null;

        // Weapons whose class is neither the player's current role nor NONE get weight 0, so they
        // can never be drawn; other items keep their listed weight.
        int playerClass = PlayerInfoManager.Singleton.AccountProfile._curRole;
        int totalWeight = 0;

        for (int i = 0; i < list.Count; i++)
        {
            ItemData item = DataManager.Instance.GetItemData(list[i]._itemId);
            float weight = list[i]._weight;
            if(item != null && item._type == ItemType.Weapon)
            {
                if(item._class != playerClass && item._class != (int)ItemTableConfig.ClassType.NONE)
                    weight = 0;
            }
            // Each weight is cast to int before summing, so 2.7 counts as 2. Both loops must apply
            // the same rule or the ranges would not line up with the total.
            totalWeight += (int)weight;
        }

        // Random.Range with ints excludes the upper bound, so theRand lies in 0..totalWeight-1. If
        // every weight is 0, it returns 0 and no entry matches, so the method returns null.
        int theRand = UnityEngine.Random.Range(0, totalWeight);
        int tempWeight = 0;

        for (int i = 0; i <list.Count ; i++)
        {
            ItemData item = DataManager.Instance.GetItemData(list[i]._itemId);
            float weight = list[i]._weight;
            if(item != null && item._type == ItemType.Weapon)
            {
                if(item._class != playerClass && item._class != (int)ItemTableConfig.ClassType.NONE)
                    weight = 0;
            }
            tempWeight += (int)weight;
            // Each entry owns the range from the running total before it to the running total
            // after it. With weights 1, 3, 0, 2 (total 6), a roll of 0 picks the first, 1 to 3 the
            // second, and 4 to 5 the fourth; the zero-weight entry is skipped.
            if(theRand < tempWeight)
                return list[i];
        }

        return null;
    }

	//---------------------------
	public static void GetGachaChoice(GachaItem gachaItem, List<ItemData> itemList)
    {		
	}

    private void OnInitializeWithCaller(GameObject caller)//just open the gacha
    {
        _caller = caller;
        _uiGachaAniamtion.SetActive(false);
        _uiGachaEnter.SetActive(true);
        _uiGachaChoice.gameObject.SetActive(false);
        _uiGachaResult.gameObject.SetActive(false);
        if (_uiTopPanel != null)
        {
            _uiTopPanel.gameObject.SetActive(true);
        }
        _screenEffect.gameObject.SetActive(false);

        RefreshScAndHc();

        // Clears the lock before the list is rebuilt so entries can be tapped.
        _isStarting = false;

        StartCoroutine(InitGacha());

        // Both AD1 and AD2 are hidden when Integrity.IsJailbroken is true or the China server is
        // selected. Otherwise AD2 is shown, and AD1 is hidden only for TStore or Amazon builds.
        if(Integrity.IsJailbroken() || EW3DownloadManager.ServerSelection == EW3DownloadManager.ServerSelectionType.SST_China)
        {
            AD1.SetActive(false);
            AD2.SetActive(false);
        }
        else
        {
            if(AJavaTools.Properties.IsBuildTStore() || AJavaTools.Properties.IsBuildAmazon()){
                AD1.SetActive(false);
            }
            else
            {
                AD1.SetActive(true);
            }
            AD2.SetActive(true);
        }

        GameObject tmpObj = UIManager.Instance.GetUI("UIBundleDownload");
        UIBundleDownloadHandler tmpScript = tmpObj.GetComponent<UIBundleDownloadHandler>();
        if(tmpScript!=null)
        {			
            // Hidden while the gacha screen is open; OnClose calls TryShowIcon to bring it back.
            tmpScript.HideIcon();
        }
    }

    private string[] GetGoldenNames()
    {
        string[] goldenNames = null;
        // The gacha types tied to the current Normal tournament come from its comma-separated
        // linkedGachaGroup; the method returns null when there is no tournament or the group is
        // empty.
        TournamentData goldenTournament = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        if (goldenTournament != null && !string.IsNullOrEmpty(goldenTournament.linkedGachaGroup))
        {
            string goldenNamesString = goldenTournament.linkedGachaGroup;
            if (!string.IsNullOrEmpty(goldenNamesString))
            {
                goldenNames = goldenNamesString.Split(',');
            }
        }

        return goldenNames;
    }

    private bool GetGachaVisibility(GachaItem gachaItem, string[] goldenNames)
    {
        // An exact match of a golden name forces the entry visible. A golden name with a dot whose
        // first part matches the entry's type hides it unless an exact match also exists. Example:
        // with names "g1" and "g2.x", type "g1" is shown even if _isVisible is false, and type
        // "g2" is hidden.
        bool isGoldGacha = false;
        bool isGoldChoice = false;
        if (goldenNames != null)
        {
            foreach (string goldenName in goldenNames)
            {
                if (goldenName == gachaItem._gachaType)
                {
                    isGoldGacha = true;
                }
                else
                {
                    string[] array = goldenName.Split('.');

                    if (array != null && array.Length > 0 && array[0] == gachaItem._gachaType)
                    {
                        isGoldChoice = true;
                    }
                }
            }
        }
        
        return (gachaItem._isVisible && !isGoldChoice) || isGoldGacha;
    }

    private void OnInitialize()
    {
        OnInitializeWithCaller(null);
    }

    public void OnInitializeSpecificGacha(string gachaType)
    {
        // Hides every sub-screen, including the entry list; the chosen coroutine then opens the
        // choice panel directly on the first match.
        _uiGachaAniamtion.SetActive(false);
        _uiGachaEnter.SetActive(false);
        _uiGachaChoice.gameObject.SetActive(false);
        _uiGachaResult.gameObject.SetActive(false);
        _screenEffect.gameObject.SetActive(false);

        RefreshScAndHc();

        _isStarting = false;
        // The guild gacha takes its own path, which also matches on guild level.
        if (gachaType == "guild")
        {
            StartCoroutine(InitGuildGacha(gachaType));
        }
        else
        {
            StartCoroutine(InitSpecificGacha(gachaType));
        }
    }

    //--------------------------

    private void tryStartTutorial()
    {
        // Resets drag, arrows and collider from any earlier run before deciding again.
        closeTutorial();
        _isInTutorial = false;

        int tutorialState = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_gacha_80);
        if(tutorialState == (int)TutorialStateType.TST_Doing)
        {
            int tokenCount = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.getGachaTokenAmount("token_wood");
            // A player still in the tutorial step but holding no wood tokens cannot draw, so the
            // step is completed and saved instead of being shown.
            if(tokenCount <= 0)
            {
                TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_gacha_80);
                TutorialTownManager.Instance.SaveAfterCompleteTutorial();
            }
            else
            {
                _isInTutorial = true;

                UIDraggablePanel UIDP = _panel.GetComponent<UIDraggablePanel>();
                if(UIDP != null)
                {
                    // Dragging is turned off so the highlighted first entry stays in place;
                    // closeTutorial turns it back on.
                    UIDP.enabled			= false;
                }

                _tutorialCollider.SetActive(true);
                _tutorialGacha._arrow.SetActive(true);

                BoxCollider boxCollider = _tutorialGacha.gameObject.GetComponent<BoxCollider>();
                _tutorialGachaColliderVector = boxCollider.center;
                // Only z changes; the original center is kept in _tutorialGachaColliderVector for
                // closeTutorial.
                boxCollider.center=new Vector3(boxCollider.center.x,boxCollider.center.y,-30f);
            }
        }
    }

    //---------------------------
    public void closeTutorial()
    {
        UIDraggablePanel UIDP = _panel.GetComponent<UIDraggablePanel>();
        if(UIDP != null)
        {
            // Always turns dragging back on; the collider and arrows are reset only when a
            // tutorial entry exists.
            UIDP.enabled			= true;
        }

        if(_tutorialGacha != null)
        {
            BoxCollider boxCollider = _tutorialGacha.gameObject.GetComponent<BoxCollider>();
            boxCollider.center = _tutorialGachaColliderVector;
            _tutorialGacha._arrow.SetActive(false);
            _tutorialCollider.SetActive(false);
        }
        _gachaArrow.SetActive(false);
    }

    private IEnumerator InitGacha()
    {
        int level = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel;
        _lastLevel = level;
        GachaItemList origialList = DataManager.Instance.MyGachaItemList;
        _dataList.Clear();
        string[] goldenNames = GetGoldenNames();
        string bannerPath = null;
        _bannerLinkedToSpecificGacha = false;
        _gachaItemLinkedToBanner = null;
        foreach (GachaItem gachaItem in origialList._dataList)
        {
            bool visible = GetGachaVisibility(gachaItem, goldenNames);

            // Both level limits are inclusive, and guild gachas are left out of the normal list.
            if(visible &&level>=gachaItem._limitMinLevel && level<=gachaItem._limitMaxLevel && gachaItem._gachaType != "guild")  
            {
                // The first eligible entry with _show_banner supplies the banner, and it is
                // checked before the tab filter, so an entry on the other tab can still own the
                // banner that OnBannerClicked opens.
                if (!_bannerLinkedToSpecificGacha && gachaItem._show_banner)
                {
                    bannerPath = gachaItem._banner_path;
                    _bannerLinkedToSpecificGacha = true;
                    _gachaItemLinkedToBanner = gachaItem._gachaType;
                }

                if (gachaItem._gachaTab == _currTab)
                {
                    _dataList.Add(gachaItem);
                }
            }
        }

        if (bannerPath == null)
        {
            // Fallback banner name used when no eligible entry asks for a banner.
            bannerPath = "banner_<language>.jpg";
        }

        // Waits for the grid to be built so the price refresh and width below see the new entries.
        yield return StartCoroutine(InitGachaItems());

        RefreshGachaItemPrice();
        // The clip width is based on the entry count from InitGachaItems; see ScrollList for the
        // width rule.
        ScrollList(_uiGrid.cellWidth*_gachaItemCount);
        OnEnterTweenOver();
        UpdateBannerTexture(bannerPath);
    }

    private IEnumerator InitSpecificGacha(string gachaType)
    {
        int level = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel;
        _lastLevel = level;
        GachaItemList origialList = DataManager.Instance.MyGachaItemList;
        _dataList.Clear();
        string[] goldenNames = GetGoldenNames();
        foreach (GachaItem gachaItem in origialList._dataList)
        {
            bool visible = GetGachaVisibility(gachaItem, goldenNames);

            // Uses the same visibility and level rules as InitGacha, but keeps only the requested
            // type and ignores the tab.
            if (visible && level >= gachaItem._limitMinLevel && level <= gachaItem._limitMaxLevel && gachaItem._gachaType == gachaType)
            {
                _dataList.Add(gachaItem);
            }
        }

        yield return StartCoroutine(InitGachaItems());

        RefreshGachaItemPrice();
        OnEnterTweenOver();
        EnterChoice(_dataList[0]);
    }

    private IEnumerator InitGuildGacha(string gachaType)
    {
        int level = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel;
        _lastLevel = level;
        GachaItemList origialList = DataManager.Instance.MyGachaItemList;
        _dataList.Clear();

        int guildLvl = 0;

        if (GuildManager.Instance.getAttribute("level") != null)
        {
            // The guild level attribute is read through ToString and parsed; with no attribute the
            // level stays 0.
            guildLvl = int.Parse((GuildManager.Instance.getAttribute("level")).ToString());
        }

        int guildGachaLvl = 0;

        if (DataManager.Instance.GuildsData.getSettingByLevel(guildLvl) != null)
        {
            // Maps the guild level to the guild gacha level through the guild settings table; with
            // no setting it stays 0.
            guildGachaLvl = DataManager.Instance.GuildsData.getSettingByLevel(guildLvl).gachaLevel;
        }

        // Guild gacha levels are sparse, if there is no level for the current
        // guild level reset it to 0

        bool gachaExists = false;
        // First pass checks whether any entry exists at the mapped level; the second pass then
        // collects entries at that level, or at level 0 when none exist.
        foreach (GachaItem gachaItem in origialList._dataList)
        {
            // Unlike the other paths, this checks _isVisible directly and ignores the tournament
            // golden names.
            if (gachaItem._isVisible && level >= gachaItem._limitMinLevel && level <= gachaItem._limitMaxLevel && gachaItem._gachaType == gachaType && gachaItem._guildLevel == guildGachaLvl)
            {
                gachaExists = true;
                break;
            }
        }

        if (!gachaExists)
        {
            guildGachaLvl = 0;
        }

        foreach (GachaItem gachaItem in origialList._dataList)
        {
            if (gachaItem._isVisible && level >= gachaItem._limitMinLevel && level <= gachaItem._limitMaxLevel && gachaItem._gachaType == gachaType && gachaItem._guildLevel == guildGachaLvl)
            {
                _dataList.Add(gachaItem);
            }
        }

        yield return StartCoroutine(InitGachaItems());

        RefreshGachaItemPrice();
        OnEnterTweenOver();
        EnterChoice(_dataList[0]);
    }

    //---------------------------
    private void ClearGridItems()
    {
        // Children are copied to a list first, because reparenting them while enumerating the
        // transform would change the collection being walked.
        List<Transform> transList = new List<Transform>();
        foreach (Transform item in _uiGrid.transform)
        {
            transList.Add(item);		
        }

        foreach (Transform item in transList)
        {
            // Detaching first takes each entry out of the grid's children at once, so a following
            // Reposition does not count objects that are still waiting to be destroyed.
            item.parent = null;
            NGUITools.Destroy(item.gameObject);
        }

        Vector3 temppVec = _uiGrid.transform.localPosition;
        // Moves the grid back to x 0 so the new list starts unscrolled.
        _uiGrid.transform.localPosition = new Vector3(0, temppVec.y, temppVec.z);
    }

    //---------------------------
    IEnumerator InitGachaItems()
    {
        ClearGridItems();
        int index = 0;
        foreach (GachaItem gachaItem in _dataList)
        {
            // One entry per element of _dataList, in list order, each pointing back to this screen
            // and its gacha.
            GameObject go		= NGUITools.AddChild(_uiGrid.gameObject, _uiGachaItem, true);
            go.name				= "GachaItem_" + gachaItem._id;
            UIGachaItem ugi		= go.GetComponent<UIGachaItem>();
            ugi.MyUIGacha		= this;
            ugi.MyCachaItem		= gachaItem;
            ugi.Refresh();
            if(index == 0)
            {
                // The first entry built is the one the tutorial highlights.
                _tutorialGacha = ugi;
            }
            index ++;
        }
        _gachaItemCount = index;
        RefreshStoreList();
        // Waits one frame before the caller continues with price refresh and sizing.
        yield return null;
    }

    private void OnEnterTweenOver()
    {
        // Turns off the enter tween component, then decides whether the tutorial should start.
        _enterTween.enabled = false;
        tryStartTutorial();
    }
    //---------------------------

    public void RefreshGachaItemPrice()
    {
        // Refreshes every entry currently under the grid, whichever init path built it.
        UIGachaItem[] uGachaItemList = _uiGrid.GetComponentsInChildren< UIGachaItem >();
        foreach (UIGachaItem item in uGachaItemList)
        {
            item.Refresh();
        }
    }


    //---------------------------
    private void RefreshStoreList()
    {
        _uiGrid.Reposition();
        UIDraggablePanel UIDP = _panel.GetComponent<UIDraggablePanel>();
        if(UIDP != null)
        {
            UIDP.disableDragIfFits	= true;
            UIDP.ResetPosition();
        }
    }

    public void EnterRuneChoice(string runeTypeName)
    {
        foreach (GachaItem item in _dataList)
        {
            // Only searches the current _dataList, so the match must be in the list last built;
            // the first gacha whose first cost item equals the name is opened.
            if (item._cost_1_itemId == runeTypeName)
            {
                EnterChoice(item);
                break;
            }
        }
    }

    public GachaItem GetGachaByType(string type)
    {
        foreach (GachaItem item in _dataList)
        {
            // Returns the first entry of the current list with that type, or null when none match.
            if (item._gachaType == type)
            {
                return item;
            }
        }
        return null;
    }

    //---------------------------
    public void OnShowGearGachas(bool isOn)
    {		
        // Only the toggle turning on rebuilds the list. The caller is saved and restored because
        // OnInitialize passes null as the caller.
        if(isOn)
        {
            _currTab = "gear";
            GameObject caller = _caller;
            OnInitialize();
            _caller = caller;
        }
    }

    //---------------------------
    public void OnShowSpecialGachas(bool isOn)
    {	
        if(isOn)
        {
            _currTab = "special";
            GameObject caller = _caller;
            OnInitialize();
            _caller = caller;
        }
    }

    //---------------------------
    void OnAD1Press()
    {
        // AD1 and AD2 are shown or hidden in OnInitializeWithCaller.
        PluginManager.Instance.ShowAdColony();
    }

    //---------------------------
    void OnAD2Press()
    {
        TapjoyManager.OpenOfferwall();
    }

    public void ShowItemDetails(RALNOFENGachaItem gachaItem)
    {
        // Exactly the clicked item among the regular items and the bottom item is marked selected,
        // and the rest are cleared.
        foreach (RALNOFENGachaItem closeGachaItems in _uiGachaChoice.regularItems)
        {
            if (gachaItem == closeGachaItems)
            {
                closeGachaItems.SetSelected(true);
            }
            else
            {
                closeGachaItems.SetSelected(false);
            }
        }

        if (gachaItem == _uiGachaChoice.bottomItem)
        {
            _uiGachaChoice.bottomItem.SetSelected(true);
        }
        else
        {
            _uiGachaChoice.bottomItem.SetSelected(false);
        }

        detailsPanel.ShowItemDetails(gachaItem._itemData._id);
        // The gacha icon group is hidden while details show; HideItemDetails restores it.
        gachaIconGroup.SetActive(false);
    }

    public void HideItemDetails()
    {
        foreach (RALNOFENGachaItem closeGachaItems in _uiGachaChoice.regularItems)
        {
            closeGachaItems.SetSelected(false);
        }
        _uiGachaChoice.bottomItem.SetSelected(false);
        detailsPanel.HideItemDetails();
        gachaIconGroup.SetActive(true);
    }

    private void UpdateBannerTexture(string bannerPath)
    {
        // Loads only when no texture is present; ReleaseWebTexture in OnClose clears it. The web
        // texture is deactivated and reactivated so it restarts with the new name.
        if(gachaBanner.targetUITexture.mainTexture == null)
        {
            gachaBanner.targetWebTextureName = bannerPath;
            gachaBanner.InactiveWebTexture();
            gachaBanner.ActiveWebTexture();            
        }
    }

    private void ReleaseWebTexture()
    {
        // Destroys the loaded texture and asks Unity to unload assets nothing references any more.
        Destroy(gachaBanner.targetUITexture.mainTexture);
        gachaBanner.targetUITexture.mainTexture = null;
        Resources.UnloadUnusedAssets();        
    }

    private void OnBannerClicked()
    {
        // Opens the gacha the banner was tied to in the last InitGacha; it does nothing when the
        // banner is the fallback.
        if (_gachaItemLinkedToBanner != null && _bannerLinkedToSpecificGacha)
        {
            OnInitializeSpecificGacha(_gachaItemLinkedToBanner);
        }
    }

    //---------------------------
}
