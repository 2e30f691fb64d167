/*
 * Runs the item evolution screen. ShowItem takes an inventory item and fills the base panel, the
 * result panel and the three material slots. Along the way it stores in fields whether the item
 * can evolve, has reached max fusion, has enough materials and has enough soft currency. The
 * evolve button checks those fields through RequirementsMet, then runs StartEvolveProcess, which
 * asks GameManager to evolve, polls CGSStatus until it is no longer busy, and plays a timed chain
 * of effects. Missing materials can be bought singly or all together for hard currency, and both
 * purchase coroutines redraw the slots afterwards. Init must run before ShowItem, because later
 * steps read the inventory root and name colors it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEvolution : MonoBehaviour
{
    /// <summary>
    /// Colors indexed by a material's rare level; used to tint the material slot backgrounds and
    /// the buy panel background.
    /// </summary>
    public UnityEngine.Color[] _rareColorList;

    public UITexture baseIcon;
    public UISprite baseIconBG;
    public UISprite baseIconBorder;
    public UILabel baseName;
	public UILabel baseFusionLevel;
    public GameObject baseItemMask;
    public GameObject baseItemDisappearEffect;
    public GameObject blinkingStar;
    public GameObject baseSocket;
    public UITexture baseRuneIcon;
    /// <summary>
    /// Four attribute lines for the item before evolution, filled by UIUtils.DrawText from
    /// GetAttributesForEvolution_1.
    /// </summary>
    public UILabel[] baseAttributes = new UILabel[4];

    public UITexture resultIcon;
    public UISprite resultIconBG;
    public UISprite resultIconBorder;
    public UILabel resultName;
    public UILabel resultFusionLevel;
    /// <summary>
    /// Four attribute lines for the item after evolution, filled from GetAttributesForEvolution_2.
    /// </summary>
    public UILabel[] resultAttributes = new UILabel[4];
    public GameObject resultItemMask;
    public GameObject resultSocket;
    public UITexture resultRuneIcon;    

    public TweenAlpha whiteBoardTweener;

    /// <summary>
    /// Set from IsCanEvolution in UpdateItemDisplay and checked last in RequirementsMet.
    /// </summary>
    private bool _canEvolve = false;

    /// <summary>
    /// Name colors shared with the inventory detail panel, indexed by the item's DisplayRareLevel.
    /// </summary>
    private UnityEngine.Color[] _nameColors;

    private UIInventory _inventoryRoot;
    private UIInventoryItem _currentInventoryItem;

    [SerializeField] public UITexture[] matIcons;
    [SerializeField] public UILabel[] matAmountLabels;
    [SerializeField] public UISprite[] matItemBGs;
    [SerializeField] public GameObject[] matAddButtons;
	
	[SerializeField] public UILabel coinsNeeded; 

    public GameObject skeletonActivatedEffect1;
    public GameObject skeletonActivatedEffect2;
    public GameObject[] readyEffects1;    
    public GameObject[] readyEffects2;
    public GameObject[] readyEffectLines;
    public GameObject[] matDisappearEffects;    
    public GameObject finishEffect;

    public UIImageButton buttonBack;
    public UIImageButton buttonBuyAll;
    public UIImageButton buttonEvolve;

    public GameObject buyMaterialPanel;
    public GameObject bgBlack;

    [SerializeField] public UITexture buyMaterialIcon;
    [SerializeField] public UILabel buyMaterialName;
    [SerializeField] public UILabel buyMaterialDescription;
    [SerializeField] public UILabel buyMaterialAmount;
    [SerializeField] public UILabel buyMaterialButton;
    [SerializeField] public UISprite buyMaterialBG;
    [SerializeField] public UILabel buyMaterialDescriptionSource;


    public GameObject tutorialColliderMask;
    public GameObject[] tutorialTips;
    public GameObject[] tutorialsArrows;
    private bool _isTutorialEnd = false;

    public GameObject animationStarList;

    /// <summary>
    /// True only when the item's fusion level equals the fusion level count from DataManager;
    /// RequirementsMet refuses to evolve otherwise.
    /// </summary>
    bool _reachMaxFusionLevel;

    bool _finalCanEvolve;

    /// <summary>
    /// Whether soft currency covers the displayed coin cost, which is zero during the tutorial.
    /// </summary>
    bool _sufficientSC;
    /// <summary>
    /// Number of the three material slots whose need is met; evolution requires all three.
    /// </summary>
    int _sufficientMatCount;

    /// <summary>
    /// Message text for the buy-all confirmation box: one colored line per short material, then the
    /// total gem cost.
    /// </summary>
    protected string _buyAllInfo = string.Empty;

    //current missing material required to buy
    ItemData _currentMissingMaterialData = null;
    /// <summary>
    /// How many of the selected material are still needed, computed when the buy panel opens and
    /// reset to 0 when it closes.
    /// </summary>
    int _currentMissingMaterialAmount = 0;

    /// <summary>
    /// 0 outside the tutorial and 1 while the evolution tutorial is running; any positive value
    /// bypasses the material and coin checks.
    /// </summary>
    int _tutorialStep;
    
    /// <summary>
    /// Buy-all starts disabled and is only enabled later by UpdateMaterialsDisplay when at least
    /// one material costs gems.
    /// </summary>
    public void Init(UIInventory uiInventory)
    {
        _inventoryRoot = uiInventory;
        _nameColors = uiInventory._detailPanel.GetComponent<UIInventoryDetail>()._nameColor;

        buyMaterialPanel.SetActive(false);
        bgBlack.SetActive(false);
        animationStarList.SetActive(false);
        buttonBack.gameObject.SetActive(true);
        buttonBuyAll.isEnabled = false;

        whiteBoardTweener.gameObject.SetActive(false);
        buttonEvolve.isEnabled = true;
    }

    /// <summary>
    /// The tutorial check runs first because UpdateMaterialsDisplay reads _tutorialStep. The item
    /// must be stored before the updates because they all read _currentInventoryItem.
    /// </summary>
    public void ShowItem(UIInventoryItem item)
    {
        TryStartTutorial();

        _currentInventoryItem = item;

        UpdateItemDisplay();
        UpdateItemPropertiesDisplay();
        UpdateMaterialsDisplay();
    }

    /// <summary>
    /// Copies the selected item's icon and border into both panels. The result border uses
    /// evolution level + 1, so a level 2 item shows a level 3 border on the result side.
    /// </summary>
    void UpdateItemDisplay()
    {
        UIInventoryItem selectedItem = _currentInventoryItem;

        SetBaseObjectStatus(true);

        baseIcon.mainTexture = UIUtils.LoadTexture(selectedItem.ObservedItem.ItemData);
        resultIcon.mainTexture = baseIcon.mainTexture;

        _canEvolve = selectedItem.ObservedItem.IsCanEvolution();

        UIUtils.SetBorder( baseIconBorder, selectedItem.ObservedItem._evolutionLevel, UIUtils.IsSetItem(selectedItem.ObservedItem.ItemData));
        UIUtils.SetBorder( resultIconBorder, selectedItem.ObservedItem._evolutionLevel + 1, UIUtils.IsSetItem(selectedItem.ObservedItem.ItemData));

        // Takes the sprite of the first active background among the item's five backgrounds. If
        // none is active, the previous sprites remain.
        for (int r = 0; r < 5; r++)
        {
            UISprite item = selectedItem._backgrounds[r];
            if (item.gameObject.activeSelf)
            {
                this.baseIconBG.spriteName = item.spriteName;
                this.resultIconBG.spriteName = item.spriteName;
                break;
            }
        }
    }

    void UpdateItemPropertiesDisplay()
    {
        ItemInventory item = _currentInventoryItem.ObservedItem;

        // The result name uses the same rarity color as the base name, so the evolved name does
        // not change color here.
        int rareLevel = _currentInventoryItem.ObservedItem.DisplayRareLevel;

        // base rarity
        this.baseName.text = Utils.GetRoleDependentString(item.ItemData._nameIds);
        this.baseName.color = _nameColors[rareLevel];

        // evolve rarity
        this.resultName.text = this.baseName.text;
        this.resultName.color = _nameColors[rareLevel];

        // For example, fusion level 5 with a count of 5 sets the flag; level 4 leaves it false,
        // and RequirementsMet will then ask for max fusion.
        this._reachMaxFusionLevel = item._fusionLevel == DataManager.Instance.GetFusionLevelCount(item);
        //base fusion level
		baseFusionLevel.text = string.Format("{0} {1}/{2}", Localization.instance.Get("IDS_FUSION_LEVEL"), item._fusionLevel.ToString(), DataManager.Instance.GetFusionLevelCount(item));
        //result fusion level
		resultFusionLevel.text = string.Format("{0} 0/{1}",Localization.instance.Get("IDS_FUSION_LEVEL"), DataManager.Instance.GetNextFusionLevelCount(item));
        // The result fusion label always starts at 0 and shows the next level's fusion count as
        // the maximum.
        List<string> attributeResults = _currentInventoryItem.ObservedItem.GetAttributesForEvolution_1();
        UIUtils.DrawText(this.baseAttributes, attributeResults);

        // The base rune is only refreshed while the base icon is visible; after evolution
        // SetBaseObjectStatus(false) hides it.
        if (this.baseIcon.gameObject.activeSelf)
        {
            UIUtils.RefreshRune(_currentInventoryItem.ObservedItem, this.baseSocket, this.baseRuneIcon);
        }

        //evolve properties
        attributeResults = _currentInventoryItem.ObservedItem.GetAttributesForEvolution_2();
        UIUtils.DrawText(this.resultAttributes, attributeResults);

        UIUtils.RefreshRune(_currentInventoryItem.ObservedItem, this.resultSocket, this.resultRuneIcon);
    }

    /// <summary>
    /// The inventory cap is 200 entries. At 200 or more, an OK box is shown and true is returned,
    /// which blocks both buy paths.
    /// </summary>
    public bool CheckIfInventoryFull()
    {
        int count = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory.Count;
        if (count >= 200)
        {
            string title = Localization.instance.Get("IDS_INVENTORY_FULL_TITLE");
            UIMessageBoxManager.Instance.ShowMessageBox(title, string.Empty, MB_TYPE.MB_OK, null);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows a yes/no box whose text is the shortfall list built by UpdateMaterialsDisplay; only a
    /// yes answer starts the purchase.
    /// </summary>
    public void BuyAllMat()
    {
        if (CheckIfInventoryFull())
        {
            return;
        }

        UIMessageBoxManager.Instance.ShowMessageBox(_buyAllInfo, Localization.instance.Get("IDS_BUTTON_BUY_ALL"), MB_TYPE.MB_YESNO, OnBuyAllMat);
    }

    public void OnBuyAllMat(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_YES)
        {
            this.StartCoroutine(BuyAllMaterial());
        }
    }

    /// <summary>
    /// Redraws the three material slots and recomputes the material, coin and buy-all state that
    /// RequirementsMet and BuyAllMat rely on. It runs when an item is shown, after any purchase,
    /// and after the gold store callback.
    /// </summary>
    void UpdateMaterialsDisplay()
    {
        ItemInventory itemInventory = _currentInventoryItem.ObservedItem;
        PlayerInventory playerInventory = PlayerInfoManager.Singleton._accountProfile.CurPlayerProfile._playerInventory;

        ItemData item = itemInventory.ItemData;

        // The evolution recipe is looked up by the item's level, rare level and current evolution
        // level; its first three needs fill the three slots.
        EvolutionData evolutionData = DataManager.Instance.CurEvolutionDataList.FindMatch(item._level, item._rareLevel, itemInventory._evolutionLevel);
        int curRole = PlayerInfoManager.Singleton.AccountProfile._curRole;

        _sufficientMatCount = 0;
        int lackHcCount = 0;

        // The buy-all text is rebuilt from scratch on each redraw, so shortfalls fixed by an
        // earlier purchase drop out.
        _buyAllInfo = "\n";

        buttonBuyAll.gameObject.SetActive(!itemInventory.IsPet());      //if is pet then don't let player press buy all button
        for (int i = 0; i < 3; i++)
        {
            EvolutionUpgradeNeed materialNeeded = evolutionData._needList[i];

            ItemData emblem = DataManager.Instance.GetItemData(materialNeeded._itemId);
            string emblemPath = emblem.GetIconPath(curRole);
            matIcons[i].mainTexture = Zenmetor.AssetBundles.AssetBundles.Load(emblemPath) as Texture2D;

            StoreData storeData = StoreDataManager.Instance.GetStoreData(materialNeeded._itemId);

            int itemCount = GetEvoItemCount(emblem, playerInventory, itemInventory);

            // Only materials with a store entry add to the buy-all list and gem total; materials
            // without one can still be short but are left out of both.
            if (null != storeData)  //check lack material and count the hardcurrency for buying
            {
                if (itemCount < materialNeeded._count)
                {
                    Color color = UIInventory.Instance.GetRareColor(emblem._rareLevel);
                    // Packs the rarity color into a 24-bit RGB value for a [RRGGBB] color tag. For
                    // example, color (1, 0.5, 0) gives 255<<16 + 127<<8 + 0 = 0xFF7F00, written as
                    // [FF7F00].
                    int colorInt = (((int)(color.r * 255)) << 16) + (((int)(color.g * 255)) << 8) + ((int)(color.b * 255));
                    string tempInfo = string.Format("[{0:X6}]{1} X{2}\n", colorInt, Localization.instance.Get(emblem._nameIds), materialNeeded._count - itemCount);
                    _buyAllInfo += tempInfo;

                    // For example, needing 5 while holding 2 at a store price of 10 gems adds 3 *
                    // 10 = 30 to the total.
                    lackHcCount += (materialNeeded._count - itemCount) * storeData._normalInfo._hardCurrency;
                }
            }

            matAmountLabels[i].gameObject.SetActive(true);
            matItemBGs[i].gameObject.SetActive(true);
            this.matItemBGs[i].color = this._rareColorList[emblem._rareLevel];
            // During the tutorial every slot counts as met and shows the required count on both
            // sides, such as 3/3, whatever the player holds.
            if (itemCount >= materialNeeded._count || this._tutorialStep > 0)
            {
                _sufficientMatCount++;

                this.readyEffects2[i].SetActive(false);
                matAddButtons[i].SetActive(false);
                matAmountLabels[i].text = string.Format("[00ff00]{0}/{1}", this._tutorialStep > 0 ? materialNeeded._count : itemCount, materialNeeded._count);
            }
            else
            {
                this.readyEffects2[i].SetActive(false);

                matAddButtons[i].SetActive(true);
                matAmountLabels[i].text = string.Format("[ff0000]{0}/{1}", itemCount, materialNeeded._count);
            }

            readyEffectLines[i].SetActive(false);
            readyEffects1[i].SetActive(false);
        }
        // The buy-all button is enabled only when at least one stored material is short, and the
        // gem total is then appended to the confirmation text.
        if (lackHcCount > 0 && _buyAllInfo != string.Empty)
        {
            this.buttonBuyAll.isEnabled = true;
			string confirmMSG = Localization.instance.Get("IDS_MSG_REQUIRE_GEMS");
			_buyAllInfo += "\n" + string.Format(confirmMSG, lackHcCount);
        }
        else
        {
            this.buttonBuyAll.isEnabled = false;
        }

        _finalCanEvolve = _canEvolve && _sufficientMatCount >= 3 &&
                         !(PlayerInfoManager.Singleton._accountProfile.SoftCurrency < evolutionData._costSc);
        buttonEvolve.gameObject.SetActive(true);

        // The tutorial shows a coin cost of 0, so _sufficientSC is always true there. When coins
        // are short, the count is prefixed with a red color tag.
        int costSc = this._tutorialStep > 0 ? 0 : evolutionData._costSc;
        this._sufficientSC = PlayerInfoManager.Singleton._accountProfile.SoftCurrency >= costSc;
        this.coinsNeeded.text = string.Format(Localization.instance.Get("IDS_COINS_NEEDED"), this._sufficientSC ? string.Empty : "[ff0000]", costSc);
    }

    /// <summary>
    /// true shows the pre-evolution state: base item visible, result icon darkened to 0.2 grey
    /// under its mask, effects off. false shows the post-evolution state: base hidden, result icon
    /// at full white and the finish effect on.
    /// </summary>
    void SetBaseObjectStatus(bool state)
    {
        baseName.gameObject.SetActive(state);
        baseIcon.gameObject.SetActive(state);
        baseIconBG.gameObject.SetActive(state);
        baseIconBorder.gameObject.SetActive(state);
        baseFusionLevel.gameObject.SetActive(state);

        baseItemMask.SetActive(!state);

        baseRuneIcon.gameObject.SetActive(state);
        baseSocket.SetActive(state);

        if (_currentInventoryItem.ObservedItem.IsCanEvolution())
        {
            // Places the star after the existing evolution stars, 12.1 units per level. At
            // evolution level 2 the x offset is -12.2 + 24.2 = 12.0 from the base border.
            blinkingStar.transform.localPosition = this.baseIconBorder.transform.localPosition + new Vector3(-12.2f, 51.5f, -5) + Vector3.right * 12.1f * _currentInventoryItem.ObservedItem._evolutionLevel;
            // Reset restarts the star's alpha tween each time the panel is redrawn.
            blinkingStar.GetComponent<TweenAlpha>().Reset();
            blinkingStar.SetActive(true);
        }
        else
        {
            blinkingStar.SetActive(false);
        }
        

        if (state)
        {
            baseItemDisappearEffect.SetActive(false);
        }

        resultItemMask.SetActive(state);
        finishEffect.SetActive(!state);

        if (!state)
        {
            resultIcon.color = Color.white;
        }
        else
        {
            resultIcon.color = new Color(0.2f, 0.2f, 0.2f);
        }

        skeletonActivatedEffect1.SetActive(false);
        skeletonActivatedEffect2.SetActive(false);

        foreach (UITexture icon in matIcons)
        {
            icon.gameObject.SetActive(state);
        }

        if (state)
        {
            foreach (GameObject go in matDisappearEffects)
            {
                go.SetActive(false);
            }
        }
    }


    //button events

    void OnButtonPlusClick1()
    {
        // The three plus buttons map to material slots 0, 1 and 2.
        ShowBuyMaterialWindow(0);
    }

    void OnButtonPlusClick2()
    {
        ShowBuyMaterialWindow(1);
    }

    void OnButtonPlusClick3()
    {
        ShowBuyMaterialWindow(2);
    }

    //button click event
    void OnButtonEvolutionClick()
    {
        // RequirementsMet shows its own message box on failure, so nothing else is needed on that
        // path.
        if (RequirementsMet)
        {
            this.StartCoroutine(StartEvolveProcess());
        }
    }

    /// <summary>
    /// Checks in a fixed order and stops at the first failure, showing its message: max fusion,
    /// then materials, then coins, then evolvability. The tutorial skips all of them.
    /// </summary>
    bool RequirementsMet
    {
        get
        {
            if (this._tutorialStep > 0)
            {
                return true;
            }
            if (!this._reachMaxFusionLevel)
            {
                string title = Localization.instance.Get("IDS_MAX_FUSION_LEVEL_NEEDED");
                UIMessageBoxManager.Instance.ShowMessageBox(title, string.Empty, MB_TYPE.MB_OK, null);
                return false;
            }
            if (this._sufficientMatCount < 3)
            {
                string title = Localization.instance.Get("IDS_INSUFFICIENT_MATERIALS");
                UIMessageBoxManager.Instance.ShowMessageBox(title, string.Empty, MB_TYPE.MB_OK, null);
                return false;
            }

            if (!this._sufficientSC)
            {
                string title = Localization.instance.Get("IDS_SC_NOT_ENOUGH");
                // This box is yes/no so that a yes answer can open the gold store through
                // OnSCNotEnough.
                UIMessageBoxManager.Instance.ShowMessageBox(title, string.Empty, MB_TYPE.MB_YESNO, OnSCNotEnough);
                return false;
            }

            if (!this._canEvolve)
            {
                string title = Localization.instance.Get("IDS_CANNOT_EVOLVE");
                UIMessageBoxManager.Instance.ShowMessageBox(title, string.Empty, MB_TYPE.MB_OK, null);
                return false;
            }

            return true;
        }
    }

    void OnSCNotEnough(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_YES)
        {
            // After the gold store purchase finishes, BuyCallback redraws the materials, which
            // recomputes _sufficientSC.
            this._inventoryRoot.OnScButton(new UIStoreGold.OnIAPFinish(BuyCallback));
        }
    }

    void BuyCallback()
    {
        this.UpdateMaterialsDisplay();
    }

    /// <summary>
    /// Hides every button so no second request or navigation can start while the evolve request is
    /// in flight. The error path restores them.
    /// </summary>
    IEnumerator StartEvolveProcess()
    {
        buttonEvolve.gameObject.SetActive(false);
        buttonEvolve.isEnabled = false;
        buttonBack.gameObject.SetActive(false);
        buttonBuyAll.gameObject.SetActive(false);

        SoundManager.Instance.PlaySoundEffect("Evolving");

        GameManager.Instance.EvolveItem(_currentInventoryItem.ObservedItem._inventoryPos, _tutorialStep > 0);
        // Remembered so that, after the animation, the tutorial's second arrow can be shown and
        // the back button can report the tutorial's end.
        this._isTutorialEnd = _tutorialStep > 0;

        // Polls once per frame until the server request leaves the busy state.
        while (GameManager.Instance.CGSStatus == EnumCGSStatus.busy)
        {
            yield return null;
        }

        // deal with UIMessageBox if CGSStatus is result_error
        if (GameManager.Instance.CGSStatus == EnumCGSStatus.result_error)
        {
            buttonEvolve.gameObject.SetActive(true);
            buttonEvolve.isEnabled = true;
            buttonBack.gameObject.SetActive(true);
            buttonBuyAll.gameObject.SetActive(!_currentInventoryItem.ObservedItem.IsPet());
            yield break;
        }

        // The analytics string reads the item's levels after the request has completed.
        TryFinishTutorial();

        ItemData item = _currentInventoryItem.ObservedItem.ItemData;
        string itemStats = String.Format("{0},{1},{2},{3},{4}",
                                           item._kontagentId,
                                           item._rareLevel,
                                           _currentInventoryItem.ObservedItem._fusionLevel,
                                           _currentInventoryItem.ObservedItem._evolutionLevel,
                                           _currentInventoryItem.ObservedItem.GetScore());
        AnalyticManager.Instance.TrackLevelUp(item._kontagentId, "ITEM_EVOLVE", _currentInventoryItem.ObservedItem._evolutionLevel, item._type.ToString(), itemStats);

        // The status is reset only on success; the error path returns before this line.
        GameManager.Instance.ResetCGSStatus();

        //evolve result
        Evolve_ShowBaseItemDisappearEffect();

        // The effect chain takes 0.5 + 0.5 + 1.0 + 0.6 + 0.5 + 0.4 + 0.3 = 3.8 seconds from the
        // first effect until the finish effect.
        yield return new WaitForSeconds(0.5f);

        Evolve_BaseItemDisappear();
        Evolve_ShowMaterialDisappearEffect();

        yield return new WaitForSeconds(0.5f);

        Evolve_MaterialsDisappear();
        Evolve_ShowMaterialLines();
        
        yield return new WaitForSeconds(1.0f);
        
        Evolve_ShowSkeletonActivatedEffect1();

        yield return new WaitForSeconds(0.6f);

        Evolve_ShowSkeletonActivatedEffect2();

        yield return new WaitForSeconds(0.5f);

        skeletonActivatedEffect1.SetActive(false);
        Evolve_ShowWhiteScreen();

        // This wait matches the 0.4 second fade-in set by Evolve_ShowWhiteScreen, so the screen is
        // fully white when the lines are switched off.
        yield return new WaitForSeconds(0.4f);

        skeletonActivatedEffect2.SetActive(false);

        foreach (GameObject go in readyEffectLines)
        {
            go.SetActive(false);
        }

        Evolve_WhiteScreenFadeOut();

        //show rate if eligible
        GameManager._showRateApp = true;

        // The 0.2 second fade-out finishes inside this 0.3 second wait, before the white board is
        // hidden.
        yield return new WaitForSeconds(0.3f);

        whiteBoardTweener.gameObject.SetActive(false);

        animationStarList.SetActive(true);
        // The star list is initialised with the item's evolution level after the request.
        animationStarList.GetComponent<UIEvolutionStarList>().Init(_currentInventoryItem.ObservedItem._evolutionLevel);

        //show the request rate after animation finished.
        if (GameManager._showRateApp)
        {
            GameManager.Instance.ShowRateApp(GameManager.RateAppPoint.AT_EVOLUTION);
        }

        Evolve_ShowFinishEffect();

        //evolve post-processes
        ClientEvolve();

        if (this._isTutorialEnd)
        {
            // After a tutorial evolution, the tutorial mask and the second arrow come back on top
            // of the finished screen.
            tutorialColliderMask.transform.parent.gameObject.SetActive(true);

            this.tutorialsArrows[1].SetActive(true);
            Utils.ChangeColliderZPos(this.tutorialsArrows[1].transform.parent.gameObject, true, 0, -80);
        }
    }

    void Evolve_ShowBaseItemDisappearEffect()
    {
        baseItemDisappearEffect.SetActive(true);
    }

    void Evolve_BaseItemDisappear()
    {
        baseIcon.gameObject.SetActive(false);
        baseRuneIcon.gameObject.SetActive(false);
        baseSocket.gameObject.SetActive(false);
    }

    void Evolve_ShowMaterialDisappearEffect()
    {
        foreach (GameObject go in matDisappearEffects)
        {
            go.SetActive(true);
        }
    }

    void Evolve_MaterialsDisappear()
    {
        foreach (UITexture icon in matIcons)
        {
            icon.gameObject.SetActive(false);
        }
    }

    void Evolve_ShowSkeletonActivatedEffect1()
    {
        skeletonActivatedEffect1.SetActive(true);
    }

    void Evolve_ShowSkeletonActivatedEffect2()
    {
        skeletonActivatedEffect2.SetActive(true);
    }

    void Evolve_ShowMaterialReadyEffects()
    {
        foreach (GameObject go in readyEffects1)
        {
            go.SetActive(false);
        }
    }

    void Evolve_ShowMaterialLines()
    {
        foreach (GameObject go in readyEffectLines)
        {
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Fades the white board from transparent to opaque over 0.4 seconds. Reset restarts the tween
    /// after its values are changed.
    /// </summary>
    void Evolve_ShowWhiteScreen()
    {
        whiteBoardTweener.gameObject.SetActive(true);
        whiteBoardTweener.from = 0;
        whiteBoardTweener.to = 1;
        whiteBoardTweener.duration = 0.4f;
        whiteBoardTweener.enabled = true;
        whiteBoardTweener.Reset();
    }

    /// <summary>
    /// Reuses the same tweener in reverse, from opaque to transparent over 0.2 seconds.
    /// </summary>
    void Evolve_WhiteScreenFadeOut()
    {
        whiteBoardTweener.from = 1;
        whiteBoardTweener.to = 0;
        whiteBoardTweener.duration = 0.2f;
        whiteBoardTweener.enabled = true;
        whiteBoardTweener.Reset();
    }

    /// <summary>
    /// Switches the screen to its post-evolution state and hides every per-slot control, so no
    /// material slot stays interactive after evolving.
    /// </summary>
    void Evolve_ShowFinishEffect()
    {
        SetBaseObjectStatus(false);

        foreach (GameObject go in readyEffects2)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in readyEffects1)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in readyEffectLines)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in matAddButtons)
        {
            go.SetActive(false);
        }
        foreach (UILabel go in matAmountLabels)
        {
            go.gameObject.SetActive(false);
        }
        foreach (UISprite go in matItemBGs)
        {
            go.gameObject.SetActive(false);
        }

        blinkingStar.SetActive(false);
    }


    //client calculation
    void ClientEvolve()
    {
        SoundManager.Instance.PlaySoundEffect("Evolve_finish");

        // quest -evolution
        QuestManager.instance.UpdateQuests( QuestTargetType.evolution_up,  _currentInventoryItem.ObservedItem._evolutionLevel.ToString(), 1);

        buttonBack.gameObject.SetActive(true);

        _inventoryRoot.UpdateScAndHc();

        _inventoryRoot.UpdateScrollList(false);
        _inventoryRoot.RefreshScrollList();

        UpdateItemPropertiesDisplay();
        
        buttonEvolve.isEnabled = true;
    }

    /// <summary>
    /// Fills the single-material buy panel for slot matIndex. The missing amount is need minus
    /// held: needing 5 while holding 2 shows x3.
    /// </summary>
    void ShowBuyMaterialWindow(int matIndex)
    {
        if (CheckIfInventoryFull())
        {
            return;
        }

        UIInventoryItem item = _currentInventoryItem;

        EvolutionData evolutionData = DataManager.Instance.CurEvolutionDataList.FindMatch(item.ObservedItem.ItemData._level, item.ObservedItem.ItemData._rareLevel, item.ObservedItem._evolutionLevel);
        PlayerInventory playerInventory = PlayerInfoManager.Singleton._accountProfile.CurPlayerProfile._playerInventory;

        int needCount = evolutionData._needList[matIndex]._count;

        _currentMissingMaterialData = DataManager.Instance.GetItemData(evolutionData._needList[matIndex]._itemId);

        this.buyMaterialName.text = Localization.instance.Get(_currentMissingMaterialData._nameIds);
        this.buyMaterialDescription.text = Localization.instance.Get(_currentMissingMaterialData._descriptionIds);

        int itemCount = GetEvoItemCount(_currentMissingMaterialData, playerInventory, item.ObservedItem);
        _currentMissingMaterialAmount = needCount - itemCount;

        this.buyMaterialIcon.mainTexture = matIcons[matIndex].mainTexture;
        this.buyMaterialAmount.text = "x" + _currentMissingMaterialAmount.ToString();
        buyMaterialBG.color = _rareColorList[_currentMissingMaterialData._rareLevel];

        // The default price is 100 gems per item; only Gem-type materials with a store entry use
        // the store price instead.
        int hardcurrencyPerItem = 100;

        ItemType itemType = _currentMissingMaterialData._type;
        switch (itemType)
        {
            case ItemType.Gem:
            {
                StoreData storeData = StoreDataManager.Instance.GetStoreData(_currentMissingMaterialData._id);
                if (storeData != null)
                {
                    hardcurrencyPerItem = storeData._normalInfo._hardCurrency;
                }
            		
                break;
            }
        }

        // For example, 3 missing Gem materials at a store price of 20 give a button total of 60.
        int hardcurrencyCount = hardcurrencyPerItem * _currentMissingMaterialAmount;
        string buttonLabel = string.Empty;
        string extraLabelBottom;

        // Pet and Rune materials cannot be bought here. Their panel shows a tribute button label
        // and an extra source text, while other types show a price button.
        switch (itemType)
        {
            case ItemType.Pet:
            {
                this.buyMaterialDescriptionSource.gameObject.SetActive(true);

                buttonLabel = Localization.instance.Get("IDS_STR_PET_EVOLVE_BUTTON_TRIBUTES");
                extraLabelBottom = Localization.instance.Get("IDS_STR_PET_EVOLVE_NO_PETS_TEXT");
            	
                break;
            }
            case ItemType.Rune:
            {
                 this.buyMaterialDescriptionSource.gameObject.SetActive(true);

                buttonLabel = Localization.instance.Get("IDS_STR_PET_EVOLVE_BUTTON_TRIBUTES");
                extraLabelBottom = Localization.instance.Get("IDS_STR_PET_EVOLVE_NO_RUNES_TEXT");

                break;
            }
            default:
            {
                this.buyMaterialDescriptionSource.gameObject.SetActive(false);
                
                buttonLabel = string.Format(Localization.instance.Get("IDS_BUTTON_BUY_MATERIAL"), _currentMissingMaterialAmount, hardcurrencyCount);
                extraLabelBottom = string.Empty;
                break;
            }
        }
        buyMaterialButton.text =buttonLabel; 
        buyMaterialDescriptionSource.text = extraLabelBottom;
        buyMaterialPanel.SetActive(true);
        bgBlack.SetActive(true);
        // The back and buy-all buttons stay hidden while the panel is open and come back in
        // OnButtonCancelBuyMissingMaterialClick.
        buttonBack.gameObject.SetActive(false);
        buttonBuyAll.gameObject.SetActive(false);
    }

    /// <summary>
    /// Also serves as the common close step after a successful purchase. It clears the selected
    /// material, so the buy handlers must not run after it without reopening the panel.
    /// </summary>
    void OnButtonCancelBuyMissingMaterialClick()
    {
        buyMaterialPanel.SetActive(false);
        bgBlack.SetActive(false);
        this.buttonBack.gameObject.SetActive(true);
        buttonBuyAll.gameObject.SetActive(!_currentInventoryItem.ObservedItem.IsPet());
        _currentMissingMaterialAmount = 0;
        _currentMissingMaterialData = null;
    }

    void OnButtonBuyMissingMaterialClick()
    {
        // Only Gem materials are bought directly. Any other type closes the inventory and opens
        // the Gacha UI instead.
        if (_currentMissingMaterialData._type == ItemType.Gem)
        {
            this.StartCoroutine(BuyMissingMaterial());
        }
        else
        {
            GameObject tmpObj = UIManager.Instance.GetUI("Inventory");
            tmpObj.GetComponent<UIInventory>().OnClose();

            UIManager.Instance.OpenUI("Gacha");
        }
    }

    /// <summary>
    /// Buys the missing amount of every material that has a store entry in one request, after
    /// checking with UIStoreItem.HaveEnoughScAndHc that the player can pay.
    /// </summary>
    IEnumerator BuyAllMaterial()
    {
        int hcOld = PlayerInfoManager.Singleton.AccountProfile.HardCurrency;
        List<StoreData> storeDatas = new List<StoreData>();
        Cost itemCost = new Cost();
        UIInventoryItem item = _currentInventoryItem;
        EvolutionData evoData = DataManager.Instance.CurEvolutionDataList.FindMatch(item.ObservedItem.ItemData._level, item.ObservedItem.ItemData._rareLevel, item.ObservedItem._evolutionLevel);
        PlayerInventory playerInventory = PlayerInfoManager.Singleton._accountProfile.CurPlayerProfile._playerInventory;

        // Buy all skips any of the three materials that has no store entry.
        for (int i = 0; i < 3; ++i)
        {
            EvolutionUpgradeNeed needItem = evoData._needList[i];
            StoreData data = StoreDataManager.Instance.GetStoreData(needItem._itemId);
            if (null != data)
            {
                storeDatas.Add(data);
            }
        }

        // Amounts are filled in the same order and with the same skip for materials without a
        // store entry as storeDatas, so each amount lines up with the store entry at its position.
        int[] amounts = new int[storeDatas.Count];
        int storeIndex = 0;
        for (int i = 0; i < evoData._needList.Count; ++i)
        {
            if (null == StoreDataManager.Instance.GetStoreData(evoData._needList[i]._itemId))
            {
                continue;
            }
            int needAmount = evoData._needList[i]._count;
            ItemData missData = DataManager.Instance.GetItemData(evoData._needList[i]._itemId);

            int actualAmount = GetEvoItemCount(missData, playerInventory, item.ObservedItem);
            needAmount -= actualAmount;
            // A material already held in surplus is clamped to 0: needing 5 while holding 7 gives
            // -2, which becomes 0.
            if (needAmount < 0)
            {
                needAmount = 0;
            }
            amounts[storeIndex++] = needAmount;
        }

        if (UIStoreItem.HaveEnoughScAndHc(storeDatas, itemCost, amounts))
        {
            GameManager.Instance.BuyItems(storeDatas, amounts, GameManager.EnumBuyItemType.evolution_material);
        }
        else
        {
            // When the player cannot pay, a not-enough popup is shown with the cost filled in by
            // the check, and nothing is bought.
            GameManager.Instance.ShowNotEnoughPopup(itemCost);
            yield break;
        }

        while (GameManager.Instance.CGSStatus == EnumCGSStatus.busy)
        {
            yield return null;
        }

        // deal with UIMessageBox if CGSStatus is result_error
        if (GameManager.Instance.CGSStatus == EnumCGSStatus.result_error)
        {
            yield break;
        }

        // The gem spend is measured as the balance before the purchase minus the balance after it,
        // so a 500 to 440 change logs 60.
        int hcDiff = hcOld - PlayerInfoManager.Singleton.AccountProfile.HardCurrency;

        // One transaction id links the currency sink event and every item source event of this
        // purchase.
        Guid transId = Guid.NewGuid();
        AnalyticManager.Instance.TrackECO("HC_SINK", null, "evo_material", hcDiff, "evo_material", transId.ToString(), "HC", 0, true);

        for (int i = 0; i < storeDatas.Count; ++i)
        {
            ItemData materialItemData = DataManager.Instance.GetItemData(storeDatas[i]._normalInfo._itemID);
            string evolveArray = String.Format("{0},{1},{2},{3},{4}",
                                                materialItemData._kontagentId,
                                                materialItemData._rareLevel,
                                                0, 0, 0);
            AnalyticManager.Instance.TrackECO("ITEM_SOURCE", null, materialItemData._kontagentId, storeDatas[i]._normalInfo._count, materialItemData._type.ToString(), transId.ToString(), string.Empty, 0, false, evolveArray);
        }

        amounts = null;

        storeDatas.Clear();
        storeDatas = null;


        // Closes the buy panel, then refreshes currency, the inventory list and the material slots
        // so the new counts are shown.
        OnButtonCancelBuyMissingMaterialClick();
        _inventoryRoot.UpdateScAndHc();
        _inventoryRoot.UpdateScrollList(false);
        _inventoryRoot.RefreshScrollList();

        UpdateMaterialsDisplay();
        buttonBack.isEnabled = true;
    }

    IEnumerator BuyMissingMaterial()
    {
        int hcOld = PlayerInfoManager.Singleton.AccountProfile.HardCurrency;

        // Returns without buying when the selected material has no store entry.
        StoreData storeData = StoreDataManager.Instance.GetStoreData(_currentMissingMaterialData._id);
        if (null == storeData)
        {
            yield break;
        }

        Cost itemCost = new Cost();
        // Buys exactly the missing amount computed when the panel opened.
        if (UIStoreItem.HaveEnoughScAndHc(storeData, itemCost, _currentMissingMaterialAmount))
        {
            GameManager.Instance.BuyItem(storeData, _currentMissingMaterialAmount, GameManager.EnumBuyItemType.evolution_material);
        }
        else
        {
            GameManager.Instance.ShowNotEnoughPopup(itemCost);
            yield break;
        }

        while (GameManager.Instance.CGSStatus == EnumCGSStatus.busy)
        {
            yield return null;
        }

        // deal with UIMessageBox if CGSStatus is result_error
        if (GameManager.Instance.CGSStatus == EnumCGSStatus.result_error)
        {
            yield break;
        }

        int hcDiff = hcOld - PlayerInfoManager.Singleton.AccountProfile.HardCurrency;

        Guid transId = Guid.NewGuid();
        AnalyticManager.Instance.TrackECO("HC_SINK", null, "evo_material", hcDiff, "evo_material", transId.ToString(), "HC", 0, true);
        
        ItemData materialItemData = DataManager.Instance.GetItemData(storeData._normalInfo._itemID);
        AnalyticManager.Instance.TrackECO("ITEM_SOURCE", null, materialItemData._kontagentId, storeData._normalInfo._count, materialItemData._type.ToString(), transId.ToString(), string.Empty, 0, false);

        OnButtonCancelBuyMissingMaterialClick();
        _inventoryRoot.UpdateScAndHc();
        _inventoryRoot.UpdateScrollList(false);
        _inventoryRoot.RefreshScrollList();

        UpdateMaterialsDisplay();
        buttonBack.isEnabled = true;
    }

    /// <summary>
    /// Passes the tutorial flag to the inventory before clearing it, so the flag only affects the
    /// first return after a tutorial evolution.
    /// </summary>
    void OnBackButtonClick()
    {
        _inventoryRoot.OnEnterPreviewFromEvolution(this._isTutorialEnd);
        _inventoryRoot.RefreshScrollList();
        TryFinishTutorial();
        if (this._isTutorialEnd)
        {
            this._isTutorialEnd = false;
        }
    }

    /// <summary>
    /// Pets are counted through GetUniqueItemCount, which also receives the item being evolved;
    /// every other type uses the plain item count.
    /// </summary>
    int GetEvoItemCount(ItemData itemData, PlayerInventory playerInventory, ItemInventory itemData1)
    {
        if (itemData._type == ItemType.Pet)
        {
            return playerInventory.GetUniqueItemCount(itemData, itemData1);
        }
        return playerInventory.GetItemCount(itemData);
    }

    /// <summary>
    /// Always closes any earlier tutorial state first, then starts step 1 only when the player's
    /// evolution tutorial state equals 1.
    /// </summary>
    private void TryStartTutorial()
    {
        this.CloseTutorial();

        int tutorialEvolution70 = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_evolution_70);
        if (tutorialEvolution70 == 1)
        {
            this.BeginStep1();
        }
    }


    /// <summary>
    /// Shows the tutorial mask together with the first tip and arrow, and sets the step that makes
    /// the material and cost checks pass.
    /// </summary>
    private void BeginStep1()
    {
        tutorialColliderMask.transform.parent.gameObject.SetActive(true);

        this._tutorialStep = 1;
        this.CloseTipsAndArrows();

        this.tutorialTips[0].SetActive(true);
        this.tutorialsArrows[0].SetActive(true);
        Utils.ChangeColliderZPos(this.tutorialsArrows[0].transform.parent.gameObject, true, 0, -80);
    }

    /// <summary>
    /// Only tears down the tutorial when a step is active, so calling it outside the tutorial has
    /// no effect.
    /// </summary>
    private void TryFinishTutorial()
    {
        if (this._tutorialStep != 0)
        {
            CloseTutorial();
        }
    }

    /// <summary>
    /// Hides every tip and arrow and moves each arrow's parent collider back with the arguments -15
    /// and -80, where BeginStep1 uses 0 and -80.
    /// </summary>
    void CloseTipsAndArrows()
    {
        foreach (GameObject go in this.tutorialsArrows)
        {
            go.SetActive(false);
            Utils.ChangeColliderZPos(go.transform.parent.gameObject, false, -15, -80);
        }
        foreach (GameObject go in this.tutorialTips)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Resetting the step to 0 makes later material redraws use the real counts and costs again.
    /// </summary>
    void CloseTutorial()
    {
        this._tutorialStep = 0;
        this.CloseTipsAndArrows();
        tutorialColliderMask.transform.parent.gameObject.SetActive(false);
    }
}
