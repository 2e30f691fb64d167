/*
 * Drives one store tile from a StoreData record. Assigning MyStoreData rebuilds the tile's name,
 * icon, price, sale, count and bonus widgets, and starts per-second countdowns for a visibility
 * window and a discount window. When the visibility window ends, the tile asks its UIStore to
 * remove it. When the discount window ends, the sale widgets are drawn again. OnBuy sends IAP
 * records to IAPManager and all other records through a static request chain: PreSendBuyRequest,
 * then ConnectManager, then DoSendBuyRequest, SendBuyRequest and OnBuyResponse. That chain keeps
 * the store id and callback in static fields and blocks a second request through _canBuyFlag until
 * the response arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using zenmetor.Telbeto;
using Zenmetor.Utils;


public class UIStoreItem : MonoBehaviour
{
	/// <summary>
	/// Selects the tile layout. STORE tiles show the name, the new badge, the own count, the free
	/// price, the old price and the small currency icons. IAP tiles skip all of those and instead
	/// toggle _sellHCIcon and _sellSCIcon beside the amount labels.
	/// </summary>
	public enum STORE_ITEM_TYPE
	{
		STORE,
		IAP
	}
	
	/// <summary>
	/// Unity serializes this public field, so each prefab sets its own layout; every branch below
	/// reads it.
	/// </summary>
	public STORE_ITEM_TYPE _itemType = STORE_ITEM_TYPE.STORE;
	
	public UILabel _nameText;
	public UILabel _descriptionText;

	public GameObject _buyButton;
	public UISprite _itemIcon;
	public UITexture _iconTexture;
	/// <summary>
	/// _oldPrice and _freePrice are written only on STORE tiles, by SetSellDetails or by the IAP
	/// branch of SetSaleInfo.
	/// </summary>
	public UILabel _oldPrice;
	public UILabel _sellPrice;
	public UILabel _freePrice;
	
	/// <summary>
	/// The large icons are placed left of _sellPrice through labelIcon. The small icons are only
	/// switched on or off together with _oldPrice, and only on STORE tiles.
	/// </summary>
	public UISprite _hcIcon;
	public UISprite _scIcon;
	public UISprite _smallHcIcon;
	public UISprite _smallScIcon;
	
	public UILabel _sellCount;
	public UILabel _ownCount;
	
	/// <summary>
	/// _IAPSell, _IAPBonus and _IAPBonusBg are filled for IAP records and cleared or hidden for all
	/// other records.
	/// </summary>
	public UILabel _IAPSell;
	public UILabel _IAPBonus;
	
	public UISprite _IAPBonusBg;
	
	public UISprite _newIcon;
	public UISprite _hotIcon;
	public UILabel _hotText;
	public UILabel _timeLimitSaleText;
	
	public UISprite _discountIcon;
	public UILabel _discountText;
	
	/// <summary>
	/// These two icons are switched only on IAP tiles: the SC icon sits beside _sellCount when the
	/// count is above one, and the HC icon sits beside _IAPSell for IAP records.
	/// </summary>
	public UISprite _sellHCIcon;
	public UISprite _sellSCIcon;

	/// <summary>
	/// BeginStep1 shows this arrow and CloseTutorial hides it, on STORE tiles only. Both also shift
	/// the colliders under the arrow's grandparent, so the arrow must sit two levels deep.
	/// </summary>
	public GameObject _tutorialArrow;
	
	/// <summary>
	/// Nothing checks this for null. UpdateInformation, OnBuy, BuyResult and OnClickBuyButton all
	/// dereference it, so it must be assigned through MyStoreData before any of them runs.
	/// </summary>
	private StoreData _myStoreData;
    
    /// <summary>
    /// Used by STORE purchase callbacks, by the tutorial steps, by RefreshOwnedCount in BuyResult,
    /// and by the end of the visibility countdown on either tile type.
    /// </summary>
    private UIStore _myUIStore = null;
    /// <summary>
    /// Starts true. UpdateInformation clears it through ResetTutorial, and both TryFinish methods
    /// act only while it is true.
    /// </summary>
    private bool _tutorialFlag = true;

    /// <summary>
    /// Read only by GotoHc and GotoSc on IAP tiles, so those tiles need it set before the
    /// not-enough popups can route the player.
    /// </summary>
    private UIStoreGold _myUIStoreGold = null;

    /// <summary>
    /// SetCommon sets this pair when the record has a visibility window; CountDownTimeLimitSale
    /// counts down to _visibleEndTime.
    /// </summary>
    private bool _isVisibleTimeLimit = false;
    private DateTime _visibleEndTime;

    /// <summary>
    /// True while the discount window is open. SetCommon sets it from IsOnSale, and
    /// CountDownTimeLimitDiscount re-checks it every second. SetTimelimitInfo and both branches of
    /// SetSaleInfo read it.
    /// </summary>
    private bool _inDiscountTimeLimit = false;
    private DateTime _discountEndTime;
    
    /// <summary>
    /// Stops both countdowns, so no label update and no tile removal runs while the tile is
    /// disabled; the next UpdateInformation starts them again.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }
    
    /// <summary>
    /// Each assignment rebuilds the whole tile, even when the same record is assigned again. If the
    /// record's visibility window has already ended, the rebuild removes the tile at once through
    /// MyUIStore, so set MyUIStore first.
    /// </summary>
    public StoreData MyStoreData
    {
        get 
        { 
            return _myStoreData; 
        }
        
        set
        {
            _myStoreData = value;
            UpdateInformation();   
        }
    }

    public UIStore MyUIStore
    {
        get { return _myUIStore; }
        set { _myUIStore = value; }
    }

    public UIStoreGold MyUIStoreGold
    {
        get { return _myUIStoreGold; }
        set { _myUIStoreGold = value; }
    }

    /// <summary>
    /// Shows the localized price string that IAPManager holds for this record's IAP id. It requires
    /// _myStoreData._iapInfo and is called from SetSaleInfo for IAP records only.
    /// </summary>
    public void SetIAPPrice()
    {
        _sellPrice.text = IAPManager.Instance.GetProductPriceString(_myStoreData._iapInfo._iapId);
    }
	
	/// <summary>
	/// ResetTutorial runs first and clears _tutorialFlag, so after any data refresh a later
	/// purchase does not advance the tutorial. StopAllCoroutines must run before SetCommon, because
	/// SetCommon restarts the countdowns and this keeps duplicates from stacking. SetCommon must
	/// also come before SetTimelimitInfo and SetSaleInfo, because it sets the time-limit flags they
	/// read.
	/// </summary>
	public void UpdateInformation()
	{
        ResetTutorial();
        StopAllCoroutines();
		SetCommon();
        SetTimelimitInfo();
        SetOwnCountInfo();
		SetSellCountInfo();
		SetSaleInfo();
	}
	
	
	/// <summary>
	/// Loads the icon into the texture, the sprite or both, and points the buy button at OnBuy. It
	/// then fills the name and badges by tile type, applies the once-deal and month-card name
	/// overrides, and starts whichever countdown coroutines the record's windows need.
	/// </summary>
	private void SetCommon()
	{
		if (_iconTexture != null)
		{
			// The icon path is built from _storeIconName. MakePixelPerfect then resizes the widget
			// to the image's native size.
			UIUtils.LoadTexture(_iconTexture, "Assets/UI/bundle/Shop/" + _myStoreData._storeIconName + ".png");
			_iconTexture.MakePixelPerfect();
		}
		
		if (_itemIcon != null)
		{
			_itemIcon.spriteName = _myStoreData._storeIconName;
			_itemIcon.MakePixelPerfect();
		}
		
		// UIButtonMessage calls its target by method name, which is how the private OnBuy is
		// reached. _buyButton must carry this component, or the call fails with a null reference.
		_buyButton.gameObject.GetComponent<UIButtonMessage>().target = this.gameObject;
		_buyButton.gameObject.GetComponent<UIButtonMessage>().functionName = "OnBuy";
		
		// STORE tiles get the localized name and the new badge. IAP tiles blank the name and use
		// _hotText only as an empty marker that is shown for recommended records.
		if (_itemType == STORE_ITEM_TYPE.STORE)
		{
			_nameText.text = Localization.instance.Get(_myStoreData._displayNameIds);
			_newIcon.gameObject.SetActive(_myStoreData._isNew);
		}
		else
		{
			_hotText.gameObject.SetActive(_myStoreData._isRecommend);
			_hotText.text = string.Empty;
            if ( _nameText != null)
            {
                _nameText.text = string.Empty;
            }
		}

        // These overrides come after the type branch, so they replace the name set above. The
        // month-card block runs last, so a record that is both the lower IAP id and a month card
        // ends up showing the month-card name.
        if (_myStoreData.IsIAP && _myStoreData._iapInfo._iapId == UIStoreGold._lowerIapId)
        {
            if (_nameText != null)
            {
                _nameText.text = Localization.instance.Get("IDS_ONCE_DEAL");
            }
        }

        if (_descriptionText != null)
        {
            _descriptionText.text = string.Empty;
        }

        if (_myStoreData.IsMonthCard)
        {
            if (_nameText != null)
            {
                _nameText.text = Localization.instance.Get("IDS_MONTH_CARD_DESCRIPTION_BUTTON");
            }
            if (_descriptionText != null)
            {
                // The localized template receives the month card's count from StoreDataManager as
                // its first argument.
                _descriptionText.text = string.Format(Localization.instance.Get("IDS_MONTH_CARD_DESCRIPTION"), StoreDataManager.Instance._monthCardIAP.count);
            }
        }

		_hotIcon.gameObject.SetActive(_myStoreData._isRecommend); 

        //set time limit
        if (_myStoreData._visibleStartTime != "0")
        {
            // Any start time other than "0" turns on the window. Only the end time is parsed,
            // using "," as the separator, and the start time is not compared with the clock here.
            this._isVisibleTimeLimit = true;
            this._visibleEndTime = TimeUtils.ConvertFromStringWithSplit(_myStoreData._visibleEndTime, ",");
            // StartCoroutine runs the coroutine up to its first yield inside this call. An end
            // time already in the past therefore removes the tile before SetCommon returns.
            StartCoroutine(CountDownTimeLimitSale());
        }
        else
        {
            this._isVisibleTimeLimit = false;
        }

        // A discount counts only when it is above 0.001 and both time strings are longer than six
        // characters. Even then the countdown starts only if IsOnSale reports the window open
        // right now.
        if (_myStoreData._discount > 0.001f
            && _myStoreData._discountStartTime.Length > 6
            && _myStoreData._discountEndTime.Length > 6)
        {
            _inDiscountTimeLimit = _myStoreData.IsOnSale();
            if (_inDiscountTimeLimit)
            {
                _discountEndTime = TimeUtils.ConvertFromStringWithSplit(_myStoreData._discountEndTime, ",");
                StartCoroutine(CountDownTimeLimitDiscount());
            }
        }
    }

    /// <summary>
    /// When either window is open, STORE tiles show the discount icon. The timer label is emptied
    /// in both branches and is filled by the countdown coroutines.
    /// </summary>
    public void SetTimelimitInfo()
    {
        if ( _isVisibleTimeLimit || _inDiscountTimeLimit)
        {
            if (this._itemType == STORE_ITEM_TYPE.STORE)
            {
                _discountIcon.gameObject.SetActive(true);
            }
            _timeLimitSaleText.text = string.Empty;
        }
        else
        {
            _timeLimitSaleText.text = string.Empty;
        }
    }

    /// <summary>
    /// IAP records never show a count. Other records show the count only when it is above one. For
    /// a count of 5, STORE tiles read "x5", while IAP tiles read "5" with the SC icon placed to its
    /// left.
    /// </summary>
    public void SetSellCountInfo()
    {
        //set sell count
        if (_myStoreData.IsIAP)
        {
            _sellCount.text = string.Empty;
        }
        else
        {
            int count = _myStoreData._normalInfo._count;
            if (count > 1)
            {
                if (this._itemType == STORE_ITEM_TYPE.STORE)
                {
                    _sellCount.text = "x" + count.ToString();
                }
                else
                {
                    _sellCount.text = count.ToString();
                    if (this._itemType == STORE_ITEM_TYPE.IAP)
                    {
                        _sellSCIcon.gameObject.SetActive(true);
                        _sellHCIcon.gameObject.SetActive(false);
                        UIInventory.IconLeftOfLabel(_sellSCIcon.transform, _sellCount);
                    }
                }

            }
            else
            {
                _sellCount.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Runs on STORE tiles only. GRID shows the bag size followed by "/200", TOKEN shows soft
    /// currency, and GACHA shows the gacha token amount for the item id. Every other type shows the
    /// inventory count of that id, each after the localized IDS_OWN prefix.
    /// </summary>
    public void SetOwnCountInfo()
    {
        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            if (_myStoreData.IsIAP)
            {
                _ownCount.text = string.Empty;
            }

            if (_myStoreData._storeType == StoreItemType.GRID)
            {
                _ownCount.text = Localization.instance.Get("IDS_OWN") + PlayerInfoManager.Singleton.AccountProfile._bagSize.ToString() + "/200";
            }
            else if (_myStoreData._storeType == StoreItemType.TOKEN)
            {
                _ownCount.text = Localization.instance.Get("IDS_OWN") + PlayerInfoManager.Singleton.AccountProfile.SoftCurrency.ToString();
            }
            else if (_myStoreData._storeType == StoreItemType.GACHA)
            {
                //change gachamachine id
                string id = _myStoreData._normalInfo._itemID;
                int count = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.getGachaTokenAmount(id);
                _ownCount.text = Localization.instance.Get("IDS_OWN") + count.ToString();
            }
            else
            {
                string id = _myStoreData._normalInfo._itemID;
                int count = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory.GetItemCount(id);
                _ownCount.text = Localization.instance.Get("IDS_OWN") + count.ToString();
            }
        }
    }
	
	/// <summary>
	/// Has two paths. IAP records show the amount, bonus, month-card line, discount text and store
	/// price. All other records work out free, sell and old price texts plus icon flags, then hand
	/// them to SetSellDetails together.
	/// </summary>
	void SetSaleInfo()
	{
		if (_myStoreData.IsIAP)
		{
            int IAPSell = 0;
            int IAPBonus = 0;
            int IAPBonusHc = 0;
            // GetIAPSellInfo fills all three outputs. The main figure is the sell amount when it
            // is positive, otherwise the bonus amount, and 0 when both are zero. With sell 0 and
            // bonus 5000, _IAPSell shows 5000 formatted by GetSplitNumberString.
            _myStoreData.GetIAPSellInfo(out IAPSell, out IAPBonus, out IAPBonusHc);
			
            string iconName = string.Empty;
            int nIAPSell = 0;
			if (IAPSell > 0)
			{
                iconName = Localization.instance.Get("IDS_IAP_GEMS");
                nIAPSell = IAPSell;
			}
			else if (IAPBonus > 0)
			{
                iconName = Localization.instance.Get("IDS_IAP_COINS");
                nIAPSell = IAPBonus;
			}
			
			string numberText = Utils.GetSplitNumberString(nIAPSell);
			_IAPSell.text = numberText;
            if (this._itemType == STORE_ITEM_TYPE.IAP)
            {
                _sellSCIcon.gameObject.SetActive(false);
                _sellHCIcon.gameObject.SetActive(true);
                UIInventory.IconLeftOfLabel(_sellHCIcon.transform, _IAPSell);
            }
			
            // The bonus line and its background appear only when IAPBonusHc is positive.
            if (IAPBonusHc > 0)
			{				
				string bonusNumberText = Utils.GetSplitNumberString(IAPBonusHc);
				string iapBonus = Localization.instance.Get("IDS_IAP_BONUS");
				_IAPBonus.text = string.Format(iapBonus, bonusNumberText);
			}
			else
			{
				_IAPBonus.text = string.Empty;
			}
			
            _IAPBonusBg.gameObject.SetActive(IAPBonusHc > 0);

            // A month card always shows the background. Its text gives the remaining count from
            // UIMonthCard while that is above zero, and the daily bonus count otherwise.
            if(_myStoreData.IsMonthCard)
            {
                _IAPBonusBg.gameObject.SetActive(true);

                if (UIMonthCard._remaining > 0)
                {
                    _IAPBonus.text = string.Format(Localization.instance.Get("IDS_MONTH_CARD_LEFT_TIME_IAP"), UIMonthCard._remaining);
                }
                else
                {
                    _IAPBonus.text = string.Format(Localization.instance.Get("IDS_MONTH_CARD_DAILY_BONUS"), StoreDataManager.Instance._monthCardIAP.count);
                }
            }
	
            // On STORE tiles the percent is truncated to an int, so a discount of 0.25 reads "25%
            // " followed by IDS_BONUS. The soft-currency, old-price and free-price widgets are
            // then cleared, since IAP records are priced by the store string.
            if (this._itemType == STORE_ITEM_TYPE.STORE)
            {
                if (_inDiscountTimeLimit)
                {
                    _discountIcon.gameObject.SetActive(true);
                    _discountText.text = ((int)(_myStoreData._discount * 100f)).ToString() + "% " + Localization.instance.Get("IDS_BONUS");
                }
                else
                {
                    _discountIcon.gameObject.SetActive(false);
                    _discountText.text = string.Empty;
                }
                
                _freePrice.text = string.Empty;
                _scIcon.gameObject.SetActive(false);
                    
                _smallScIcon.gameObject.SetActive(false);
                    
                _oldPrice.text = string.Empty;
                    
                _smallHcIcon.gameObject.SetActive(false);
            }
            else
            {
                if (_inDiscountTimeLimit)
                {
                    _discountIcon.gameObject.SetActive(true);
                    if (this._itemType == STORE_ITEM_TYPE.STORE)
                    {
                        _discountText.text = ((int)(_myStoreData._discount * 100f)).ToString() + "% " + Localization.instance.Get("IDS_SALE_OFF");
                    }
                    else
                    {
                        // On IAP tiles the float percent, such as 25 for 0.25, is passed into the
                        // localized IDS_IAP_NEW_DISCOUNT template.
                        _discountText.text = string.Format(Localization.instance.Get("IDS_IAP_NEW_DISCOUNT"), (_myStoreData._discount * 100f));
                    }
                }
                else
                {
                    _discountIcon.gameObject.SetActive(false);
                    _discountText.text = string.Empty;
                }
            }
				
            _hcIcon.gameObject.SetActive(false);
				
            // SetIAPPrice writes the store price string into _sellPrice.
            SetIAPPrice();
            // The lower IAP id always shows the discount icon, overriding the choice made above.
            if (_myStoreData._iapInfo._iapId == UIStoreGold._lowerIapId)
            {
                _discountIcon.gameObject.SetActive(true);
            }
		}
		else
		{
            // Non-IAP records hide the IAP widgets. The discount icon is shown whenever either the
            // discount window or the visibility window is open.
            _IAPSell.text = string.Empty;
            _IAPBonus.text = string.Empty;
            _IAPBonusBg.gameObject.SetActive(false);

            _discountIcon.gameObject.SetActive(_inDiscountTimeLimit || _isVisibleTimeLimit);
                
            string disCount = string.Empty;
				
			string freePrice = string.Empty;
			string sellPrice = string.Empty;
			string oldPrice = string.Empty;

			bool scIcon = false;
			bool hcIcon = false;
			
			bool smallScIcon = false;
			bool smallHcIcon = false;
			
			Transform labelIcon = null;
				
            // While on sale, STORE tiles get the truncated percent followed by IDS_SALE_OFF, and
            // IAP tiles get the float percent in IDS_IAP_NEW_DISCOUNT.
            if (_inDiscountTimeLimit)
            {
				if (this._itemType == STORE_ITEM_TYPE.STORE)
                {
                    disCount = ((int)(_myStoreData._discount * 100f)).ToString() + "% " + Localization.instance.Get("IDS_SALE_OFF");
                }
                else
                {
                    disCount = string.Format(Localization.instance.Get("IDS_IAP_NEW_DISCOUNT"), (_myStoreData._discount * 100f));
                }
            }

            //set sell
            if ((_inDiscountTimeLimit && _myStoreData._normalInfo._dissountHardCurrency == 0 && _myStoreData._normalInfo._discountSoftCurrency == 0)
                || (!_inDiscountTimeLimit && _myStoreData._normalInfo._hardCurrency == 0 && _myStoreData._normalInfo._softCurrency == 0))
            {
                // A record is free when both prices that apply right now are zero: the discount
                // prices while on sale, the normal prices otherwise.
                freePrice = Localization.instance.Get("IDS_FREE");
            }
            else if (_myStoreData._normalInfo._hardCurrency > 0)
            {
                if (_inDiscountTimeLimit)
                {
                    oldPrice = Utils.GetSplitNumberString(_myStoreData._normalInfo._dissountHardCurrency);
                    smallHcIcon = true;
                }

                sellPrice = Utils.GetSplitNumberString(_myStoreData._normalInfo._hardCurrency);
                hcIcon = true;

                // labelIcon tells SetSellDetails which large icon to move left of _sellPrice. It
                // stays null for free items, so no icon is moved.
                labelIcon = _hcIcon.gameObject.transform;
            }
            else if (_myStoreData._normalInfo._softCurrency > 0)
            {
                if (_inDiscountTimeLimit)
                {
                    oldPrice = Utils.GetSplitNumberString(_myStoreData._normalInfo._discountSoftCurrency);
                    smallScIcon = true;
                }

                sellPrice = Utils.GetSplitNumberString(_myStoreData._normalInfo._softCurrency);
                scIcon = true;

                labelIcon = _scIcon.gameObject.transform;
            }

            // Every text and icon flag is passed on each refresh, so values left over from an
            // earlier record are overwritten.
            SetSellDetails(disCount, freePrice, sellPrice, oldPrice, scIcon, hcIcon, smallScIcon, smallHcIcon, labelIcon);
		}
	}
		
	/// <summary>
	/// Writes the discount text, the sell price and the HC icon on every tile. The free price, the
	/// SC icons, the old price and the small HC icon are written on STORE tiles only. Finally,
	/// labelIcon, if any, is moved left of _sellPrice.
	/// </summary>
	private void SetSellDetails(string disCount, 
		string freePrice, 
		string sellPrice, 
		string oldPrice, 
		bool scIcon, 
		bool hcIcon, 
		bool smallScIcon, 
		bool smallHcIcon, 
		Transform labelIcon)
	{
        _discountText.text = disCount;
        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            _freePrice.text = freePrice;
        }
        _sellPrice.text = sellPrice;

        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            _scIcon.gameObject.SetActive(scIcon);
        }
        _hcIcon.gameObject.SetActive(hcIcon);
        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            _smallScIcon.gameObject.SetActive(smallScIcon);
        }
        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            _oldPrice.text = oldPrice;
        }
        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            _smallHcIcon.gameObject.SetActive(smallHcIcon);
        }

        if (labelIcon != null)
        {
            UIInventory.IconLeftOfLabel(labelIcon, _sellPrice);
        }
    }



    /// <summary>
    /// Once a second it takes the time from TimeUtils.GetPSTDateTime and writes the remaining span
    /// to the timer label. With an end of 10:00:00 and a current time of 09:58:30, the span is 1
    /// minute 30 seconds. At or past the end it leaves the loop and removes the tile.
    /// </summary>
    IEnumerator CountDownTimeLimitSale()
    {
        while (true)
        {
            DateTime now = TimeUtils.GetPSTDateTime();
            if (now.CompareTo(_visibleEndTime) >= 0)
            {
                break;
            }

            TimeSpan span = _visibleEndTime.Subtract(now);
            this._timeLimitSaleText.text = TimeUtils.GetTimeString(span);
            yield return new WaitForSeconds(1f);
        }

        // Needs MyUIStore on both tile types. A tile with a visibility window and no UIStore fails
        // here.
        _myUIStore.RemoveUIStoreItem(this.gameObject);
    }

    /// <summary>
    /// Re-checks the discount window every second against the raw start and end strings, not the
    /// parsed end time. When the window closes, the flag is already false, so the SetSaleInfo call
    /// afterwards redraws the prices without the discount.
    /// </summary>
    IEnumerator CountDownTimeLimitDiscount()
    {
        while (true)
        {
            DateTime now = TimeUtils.GetPSTDateTime();
            _inDiscountTimeLimit = TimeUtils.IsBetweenTime(now, _myStoreData._discountStartTime, _myStoreData._discountEndTime);
            if ( !_inDiscountTimeLimit)
            {
                break;
            }

            TimeSpan span = _discountEndTime.Subtract(now);
            _timeLimitSaleText.text = TimeUtils.GetTimeString(span);
            yield return new WaitForSeconds(1f);
        }
        SetSaleInfo();
    }

    /// <summary>
    /// STORE tiles refresh the currency display through UIStore at once. IAP tiles only set
    /// GameManager.Instance.RefreshHcAndSc.
    /// </summary>
    public void IAPFinishCallBack(IAPManager.IAP_RESULT result)
    {
        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            _myUIStore.UpdateScAndHc();
        }
        else
        {
            GameManager.Instance.RefreshHcAndSc = true;
        }
    }

	/// <summary>
	/// IAP records go to IAPManager only when it is turned on. Other records first pass a capacity
	/// check: GRID is blocked once BagSize reaches MaxBagSize, and VANITY and PET are blocked once
	/// the inventory holds BagSize entries. Then the price is compared with the player's currency.
	/// </summary>
	void OnBuy()
	{
        if (_myStoreData.IsIAP)
        {
            if (IAPManager.Instance.IsTurnedOn() )
            {
                IAPManager.Instance.BuyProduct(_myStoreData._iapInfo._iapId, new IAPManager.IAPFinishCallBack(IAPFinishCallBack));
            }
            else
            {
                ShowIAPNotTrunOn();
            }
        }
        else
        {
            if (_myStoreData._storeType == StoreItemType.GRID)
            {
                if (PlayerInfoManager.Singleton.AccountProfile.BagSize >= GameSettings.Instance.MaxBagSize)
                {
                    ShowMaxGrid();
                    return;
                }
            }
            else if (_myStoreData._storeType == StoreItemType.VANITY
                || _myStoreData._storeType == StoreItemType.PET)
            {
                if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory.Count >= PlayerInfoManager.Singleton.AccountProfile.BagSize)
                {
                    ShowInventoryFull();

                    return;
                }
            }	

            // HaveEnoughScAndHc fills this Cost even when it returns false, which lets
            // ShowNotEnoughPopup pick the message. For example, an HC price of 50 against a
            // balance of 30 returns false with cost._hardCurrency at 50, so the HC popup appears.
            Cost cost = new Cost();
            // Purchases with a hard-currency cost are confirmed first; the others are sent at once.
            if (HaveEnoughScAndHc(_myStoreData, cost, 1))
            {
                if (cost._hardCurrency > 0)
                {
                    UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_CHECK_WHEN_BUY_IAP"),
                                                                string.Empty,
                                                                MB_TYPE.MB_OKCANCEL,
                                                                new UIMessageBox.OnClickCallback(OnClickBuyButton));
                    
                }
                else
                {
                    // If an earlier request is still pending, PreSendBuyRequest returns false and
                    // this click does nothing.
                    PreSendBuyRequest(_myStoreData._id, new OnBuyResult(BuyResult));
                }
            }
            else
            {
                ShowNotEnoughPopup(cost);
            }
        }
	}
	
	/// <summary>
	/// Runs as _callBack from OnBuyResponse after the reward is parsed. It refreshes currency and
	/// owned counts, plays the buy effect, advances the tutorial, sets the save flag, updates
	/// purchase quests, and logs analytics for the item.
	/// </summary>
	void BuyResult()
	{
        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            _myUIStore.UpdateScAndHc();
        }
        else
        {
            GameManager.Instance.RefreshHcAndSc = true;
        }
		
		// Only these five store types ask UIStore to redraw owned counts; this uses _myUIStore on
		// either tile type.
		if (_myStoreData._storeType == StoreItemType.POTION ||
			_myStoreData._storeType == StoreItemType.VANITY ||
			_myStoreData._storeType == StoreItemType.GRID ||
			_myStoreData._storeType == StoreItemType.PET ||
			_myStoreData._storeType == StoreItemType.GACHA)
		{
			_myUIStore.RefreshOwnedCount();
		}

        // The effect is optional: a tile without a BuyEffect child skips the animation. A count of
        // 3 shows "x 3".
        BuyEffect buyEff = GetComponentInChildren<BuyEffect>();
        if (buyEff != null)
        {
            string amountText = "x " + _myStoreData._normalInfo._count.ToString();
            buyEff.DoAniamtion(amountText);
        }

        TryFinishTutorial();
		
		PlayerInfoManager.Singleton.SaveFlag = true;
		
		QuestManager.instance.UpdateQuests(QuestTargetType.purchase_item, _myStoreData._normalInfo._itemID, _myStoreData._normalInfo._count);
		
        // Track analytic (sink)
        Guid deviceTransactionId = Guid.NewGuid();

        // These defaults stay when no ItemData exists for the item id. With data, source becomes
        // the item's group id and rare level followed by ",0,0,0".
        string itemType = "undefine";
        string kongIdGroup = "undefine";
        string source = "0,0,0,0,0";
        ItemData idata = DataManager.Instance.GetItemData(_myStoreData._normalInfo._itemID);
        if (idata != null)
        {
            itemType = idata._type.ToString();
            kongIdGroup = idata._kontagentId;
            source = string.Format("{0},{1},0,0,0", idata._kontagentId, idata._rareLevel);
        }
        
        // HC purchases log an HC sink and an ITEM_SOURCE event. Every other purchase logs only an
        // SC sink with the soft price, which is 0 for a free item.
        if (_myStoreData._normalInfo._hardCurrency > 0)
        {
            AnalyticManager.Instance.TrackECO("HC_SINK", null, kongIdGroup, _myStoreData._normalInfo._hardCurrency, itemType, deviceTransactionId.ToString(), "HC", 0, true);

            AnalyticManager.Instance.TrackECO("ITEM_SOURCE", null, kongIdGroup, _myStoreData._normalInfo._count, itemType, deviceTransactionId.ToString(), string.Empty, 0, false, source);
        }
        else
        {
            AnalyticManager.Instance.TrackECO("SC_SINK", null, kongIdGroup, _myStoreData._normalInfo._softCurrency, itemType, deviceTransactionId.ToString(), "SC", 0, true); 
        }

        // TOKEN purchases also log an SC_SOURCE event carrying the purchased count.
        if (_myStoreData._storeType == StoreItemType.TOKEN)
        {
            AnalyticManager.Instance.TrackECO("SC_SOURCE", null, "SC_SOURCE", _myStoreData._normalInfo._count, kongIdGroup, "SC");
        }
	}
	
	void OnClick()
	{
	}

    /// <summary>
    /// STORE tiles open the shortcut IAP box (true selects HC, false SC in GotoSc). IAP tiles pass
    /// control to UIStoreGold, which must be set.
    /// </summary>
    public void GotoHc()
    {
        if (_itemType != STORE_ITEM_TYPE.IAP)
        {
            UIMessageBoxManager.Instance.ShowShortcutIAP(null, true);
        }
        else
        {
            _myUIStoreGold.OnHCPress();
        }
    }

    public void GotoSc()
    {
        if (_itemType != STORE_ITEM_TYPE.IAP)
        {
            UIMessageBoxManager.Instance.ShowShortcutIAP(null, false);
        }
        else
        {
            _myUIStoreGold.OnSCPress();
        }
    }

    /// <summary>
    /// These are callbacks for the not-enough boxes. Only OK moves on to the currency shortcut; any
    /// other button just closes the box.
    /// </summary>
    public void HcHotEnoughCallBack(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
            GotoHc();
        }
    }

    public void ScHotEnoughCallBack(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
            GotoSc();
        }
    }

    /// <summary>
    /// Each Show method opens a localized message box. Only the HC and SC not-enough boxes pass a
    /// callback; the others use a single OK button with none.
    /// </summary>
    public void ShowMaxGrid()
    {
        string message = Localization.instance.Get("IDS_CGS_ERROR_124");

        UIMessageBoxManager.Instance.ShowMessageBox(message,
                                                    string.Empty,
                                                    MB_TYPE.MB_OK,
                                                    null);
    }

    public void ShowInventoryFull()
    {
        string message = Localization.instance.Get("IDS_CGS_ERROR_148");

        UIMessageBoxManager.Instance.ShowMessageBox(message,
                                                    string.Empty,
                                                    MB_TYPE.MB_OK,
                                                    null);
    }

    public void ShowIAPNotTrunOn()
    {
        string message = Localization.instance.Get("IDS_IAP_NOT_TRUN_ON");

        UIMessageBoxManager.Instance.ShowMessageBox(message,
                                                    string.Empty,
                                                    MB_TYPE.MB_OK,
                                                    null);
    }

    public void ShowHcHotEnough()
    {
        string message = Localization.instance.Get("IDS_HC_NOT_ENOUGH");

        UIMessageBoxManager.Instance.ShowMessageBox(message,
                                                    string.Empty,
                                                    MB_TYPE.MB_OKCANCEL,
                                                    new UIMessageBox.OnClickCallback(HcHotEnoughCallBack));

        // An HC shortfall also triggers a plugin placement through PluginManager, right after the
        // box is opened.
        PluginManager.Instance.ShowPlayHaven_InsufficientFundsHc();
    }

    public void ShowScNotEnough()
    {
        string message = Localization.instance.Get("IDS_SC_NOT_ENOUGH");

        UIMessageBoxManager.Instance.ShowMessageBox(message, 
                                                    string.Empty, 
                                                    MB_TYPE.MB_OKCANCEL,
                                                    new UIMessageBox.OnClickCallback(ScHotEnoughCallBack));
    }

    /// <summary>
    /// The choice rests only on the computed hard price: any HC price above zero gives the HC
    /// message, and all other cases give the SC message.
    /// </summary>
    public void ShowNotEnoughPopup(Cost cost)
    {
        if (cost._hardCurrency > 0)
        {
            ShowHcHotEnough();
        }
        else
        {
            ShowScNotEnough();
        }
    }

    /// <summary>
    /// Multiplies the discount prices while on sale, or the normal prices otherwise, by amount and
    /// writes them into cost. Each positive price is then checked on its own against the profile's
    /// balance. For example, a discount HC price of 20 with amount 3 gives 60, and against a
    /// balance of 50 it returns false.
    /// </summary>
    public static bool HaveEnoughScAndHc(StoreData storeData, Cost cost, int amount = 1)
    {
        if (storeData.IsOnSale())
        {
            cost._hardCurrency = storeData._normalInfo._dissountHardCurrency * amount;
            cost._softCurrency = storeData._normalInfo._discountSoftCurrency * amount;
        }
        else
        {
            cost._hardCurrency = storeData._normalInfo._hardCurrency * amount;
            cost._softCurrency = storeData._normalInfo._softCurrency * amount;
        }

        if (cost._hardCurrency > 0)
        {
            if (cost._hardCurrency > PlayerInfoManager.Singleton.AccountProfile.HardCurrency)
            {
                return false;
            }
        }

        if (cost._softCurrency > 0)
        {
            if (cost._softCurrency > PlayerInfoManager.Singleton.AccountProfile.SoftCurrency)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Resets cost, then sums each record's price times the matching entry of amounts. amounts
    /// needs at least sts.Count entries, or indexing throws. For example, 10 HC × 2 plus 5 SC × 4
    /// gives 20 HC and 20 SC, checked as in the single version.
    /// </summary>
    public static bool HaveEnoughScAndHc(List<StoreData> sts, Cost cost, int[] amounts)
    {
        cost._hardCurrency = 0;
        cost._softCurrency = 0;
        for (int i = 0; i < sts.Count; i++)
        {
            if (sts[i].IsOnSale())
            {
                cost._hardCurrency += sts[i]._normalInfo._dissountHardCurrency * amounts[i];
                cost._softCurrency += sts[i]._normalInfo._discountSoftCurrency * amounts[i];
            }
            else
            {
                cost._hardCurrency += sts[i]._normalInfo._hardCurrency * amounts[i];
                cost._softCurrency += sts[i]._normalInfo._softCurrency * amounts[i];
            }
        }

        if (cost._hardCurrency > 0)
        {
            if (cost._hardCurrency > PlayerInfoManager.Singleton.AccountProfile.HardCurrency)
            {
                return false;
            }
        }

        if (cost._softCurrency > 0)
        {
            if (cost._softCurrency > PlayerInfoManager.Singleton.AccountProfile.SoftCurrency)
            {
                return false;
            }
        }

        return true;
    }



    /********** Send Purchase Item Request **********/
    public delegate void OnBuyResult();

    /// <summary>
    /// Shared by both request chains. Each Pre call replaces it, and the matching response handler
    /// invokes it on success.
    /// </summary>
    public static OnBuyResult _callBack = null;

    /// <summary>
    /// Read by DoSendBuyRequest when ConnectManager runs it. OnBuyResponse reads it again to detect
    /// gift purchases.
    /// </summary>
    private static string _send_storeId = string.Empty;

    //pre
    public static void PreSendBuyRequest_tutorial(string storeId, OnBuyResult callBack)
    {
        // Unlike PreSendBuyRequest, this neither checks nor sets _canBuyFlag, so a tutorial
        // request can replace the stored id and callback at any time.
        _callBack = callBack;

        _send_storeId = storeId;

        // The same method is later passed to SendACK in OnBuyResponse_tutorial, so ConnectManager
        // receives back the handler it registered.
        ConnectManager.Instance.RegisterHandler(DoSendBuyRequest_toturial);
    }

    //real
    public static void DoSendBuyRequest_toturial()
    {
        SendBuyRequest_toturial(_send_storeId);
    }

    //send
    public static void SendBuyRequest_toturial(string storeId)
    {
        // The tutorial payload is JSON with messageType "store" and op_type "do_tutorial", sent to
        // the game server id held by GameManager.
        Hashtable ht = new Hashtable();
        ht.Add("messageType", "store");
        ht.Add("op_type", "do_tutorial");

        string payload = Zenmetor.Utils.EW3Json.jsonEncode(ht);
        Utils.CustomGameServerMessage(payload, GameManager.Instance.CGSID, OnBuyResponse_tutorial);
    }

    //response
    private static void OnBuyResponse_tutorial(CustomGameServerMessageMessage cgsmm)
    {
        // On success, rewards are parsed, the callback runs, the acknowledgement is sent and data
        // is saved. On failure, a missing error code is acknowledged with false and "99999". A
        // present code is acknowledged with true and that code, and its error box is shown.
        if (cgsmm.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS)
        {
            Hashtable payload = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString());

            GameManager.Instance.ParseCommonReward(payload);

            //processing buy result
            if (_callBack != null)
            {
                _callBack();
            }

            ConnectManager.Instance.SendACK(DoSendBuyRequest_toturial);

            // Save data to Cloud
            TutorialTownManager.Instance.SaveAfterCompleteTutorial();            
        }
        else
        {
            string cgsErrCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (string.IsNullOrEmpty(cgsErrCode))
            {
                ConnectManager.Instance.SendACK(DoSendBuyRequest_toturial, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                ConnectManager.Instance.SendACK(DoSendBuyRequest_toturial, true, cgsErrCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(cgsErrCode);
            }
        }
    }



    //canBuyFlag avoid buying timeout from server
    //if app try to buy a item before getting response of last buying, return false directly
    //meanwhile, don't send request to CGS
    public static bool _canBuyFlag = true;
    
    //ex
    public static bool PreSendBuyRequest(string storeId, OnBuyResult callBack)
    {
        // The flag is cleared here and comes back only in OnBuyResponse, after success or failure
        // alike. A call made before then returns false and leaves the stored id and callback as
        // those of the pending request.
        if (_canBuyFlag)
        {
            _canBuyFlag = false;
            _send_storeId = storeId;
            _callBack = callBack;
            ConnectManager.Instance.RegisterHandler(DoSendBuyRequest);
            return true;
        }
        return false;
    }

    //re
    public static void DoSendBuyRequest()
    {
        SendBuyRequest(_send_storeId);
    }

    //send
    public static void SendBuyRequest(string storeId)
    {
        Hashtable ht = new Hashtable();
        ht.Add("messageType", "store");
        //if want to buy gift1 or gift2, use buy_gift as op_type
        if (storeId == "gift1" || storeId == "gift2")
        {
            // Only the exact ids "gift1" and "gift2" use buy_gift; every other id is sent as buy.
            // The id itself goes in "id" either way.
            ht.Add("op_type", "buy_gift");
        }
        else
        {
            ht.Add("op_type", "buy");
        }
        ht.Add("id", storeId);

        string payload = Zenmetor.Utils.EW3Json.jsonEncode(ht);
        Utils.CustomGameServerMessage(payload, GameManager.Instance.CGSID, OnBuyResponse);
    }

    //response
    private static void OnBuyResponse(CustomGameServerMessageMessage cgsmm)
    {
        // The flag is reset before the status check, so a failed response also allows the next
        // purchase.
        _canBuyFlag = true;
        if (cgsmm.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS)
        {
            Hashtable payload = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString());

            GameManager.Instance.ParseCommonReward(payload);

            //processing buy result
            if (_callBack != null)
            {
                _callBack();
            }

            ConnectManager.Instance.SendACK(DoSendBuyRequest);

            // Save data to Cloud
            TutorialTownManager.Instance.SaveAfterCompleteTutorial();

            // A gift purchase logs one HC sink at the gift's HC price, then one ITEM_SOURCE event
            // per entry in GameManager.Instance.rewardItemList, all sharing one transaction id.
            if (_send_storeId == "gift1" || _send_storeId == "gift2")
            {
                // Track analytic (sink)
                Guid deviceTransactionId = Guid.NewGuid();

                GiftData gd = DataManager.Instance.GetGiftData(_send_storeId);
                // "gift1" maps to "starterpack1". The only other id that reaches this line is
                // "gift2", which maps to "starterpack2".
                string eid = _send_storeId == "gift1" ? "starterpack1" : "starterpack2";
                AnalyticManager.Instance.TrackECO("HC_SINK", null, eid, gd._priceHc, "starterpack", deviceTransactionId.ToString(), "HC", 0, true);

                //check returns of item reward
                foreach (ItemInventory ii in GameManager.Instance.rewardItemList)
                {
                    ItemData data = DataManager.Instance.GetItemData(ii._itemDataId);
                    // Without ItemData, type and group fall back to "indefined" and source to the
                    // group followed by ",0,0,0,0". With data, source carries the rare, fusion and
                    // evolution levels and the item score.
                    string itemType = data != null ? data._type.ToString() : "indefined";
                    string kongId = data != null ? data._kontagentId : "indefined";
                    string source = kongId + ",0,0,0,0";
                    if (data != null)
                    {
                        source = string.Format("{0},{1},{2},{3},{4}",
                            kongId, data._rareLevel, ii._fusionLevel, ii._evolutionLevel, ii.GetScore());
                    }
                    AnalyticManager.Instance.TrackECO("ITEM_SOURCE", "STARTERPACK", kongId, (int)ii._amount, itemType, deviceTransactionId.ToString(), "HC", 0, true, source);
                }
            }
        }
        else
        {
            string cgsErrCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (string.IsNullOrEmpty(cgsErrCode))
            {
                ConnectManager.Instance.SendACK(DoSendBuyRequest, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                ConnectManager.Instance.SendACK(DoSendBuyRequest, true, cgsErrCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(cgsErrCode);
            }
        }
    }



    /// <summary>
    /// Turns the tutorial off for this tile: it hides the arrow and clears _tutorialFlag, so the
    /// TryFinish methods do nothing until the flag is set again.
    /// </summary>
    public void ResetTutorial()
    {
        CloseTutorial();
        _tutorialFlag = false;
    }

    /// <summary>
    /// The two TryFinish methods differ only in what they ask of UIStore: this one calls
    /// TryFinishTutorial, while the next one calls BeginStep2. Both need _tutorialFlag and a set
    /// MyUIStore.
    /// </summary>
    public void TryFinishTutorial_NotEnough()
    {
        if (_tutorialFlag == true)
        {
            CloseTutorial();
            MyUIStore.TryFinishTutorial();
        }
    }

    public void TryFinishTutorial()
    {
        if (_tutorialFlag == true)
        {
            CloseTutorial();
            MyUIStore.BeginStep2();
        }
    }

    /// <summary>
    /// On STORE tiles it shows the arrow and calls ChangeColliderZPos with true on the arrow's
    /// grandparent. CloseTutorial makes the same call with false and the same numbers.
    /// </summary>
    public void BeginStep1()
    {
        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            _tutorialArrow.SetActive(true);
            Utils.ChangeColliderZPos(_tutorialArrow.transform.parent.parent.gameObject, true, -2, -30); 
        }
    }

    public void CloseTutorial()
    {
        if (this._itemType == STORE_ITEM_TYPE.STORE)
        {
            _tutorialArrow.SetActive(false);
            Utils.ChangeColliderZPos(_tutorialArrow.transform.parent.parent.gameObject, false, -2, -30); 
        }
    }

    /// <summary>
    /// This is the confirmation callback for HC purchases, and only OK sends the request. It reads
    /// _myStoreData when clicked, so a record assigned while the box was open is the one bought.
    /// </summary>
    public void OnClickBuyButton(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
            PreSendBuyRequest(_myStoreData._id, new OnBuyResult(BuyResult));
        }
    }
}
