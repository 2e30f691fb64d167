/*
 * A MonoBehaviour that runs an in-game gold and token store panel. Awake wires the button messages
 * once, and OnInitializeWithFlag runs on every reopen. It picks the tab and starts the InitStore
 * coroutine. InitStore waits for store data, filters it into an HC list and a token list, adds
 * subscription clones on Google builds, sorts both lists and starts InitStoreItems. InitStoreItems
 * builds the grid a few items per frame. Other code sets the static refresh flags, and Update
 * polls them; OnBack and OnClose tear the panel down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIStoreGold : MonoBehaviour
{
	//-----------------------------------------------------------
	// public declare
	// The point here is we need only one storeGold panel when open IAP GUI at different time.
	// But the life of storeGold scene is not same as what it used to be.
	// So have to split the initialization logic of original awake function.
	//-----------------------------------------------------------
	public delegate void OnIAPFinish();
	/// <summary>
	/// Store entries in HC-tab order, rebuilt by InitStore and read by OnHCPress; the subscription
	/// clones sit beside their source entry.
	/// </summary>
	List<StoreData> _storeDataHCList;
	List<StoreData> _storeDataTokenList;
	public GameObject _firstIapBonus;
	public GameObject _uiStoreItem;
	public GameObject _uiStoreGold;
	public UIGrid     _uiGrid;
	public UIPanel    _panel;
	public UIDraggablePanel _uiDraggablePanel;
	public TabButton[] _tabs;
	public GameObject _AD1;
	public GameObject _AD2;
	public GameObject _hcButton;
	public GameObject _tokenButton;
	public Vector3 _defaultOffset = Vector3.zero;
	//this is the first iap product, it gets no bonus
	public static string _lowerIapId = "com.zenmetor.ralnofen.gold_pack_1";

	
	//-----------------------------------------------------------
	// protected declare
	//-----------------------------------------------------------
	protected int _selectPage = -1;
	
	
	//-----------------------------------------------------------
	// private declare
	//-----------------------------------------------------------
	public GameObject _backButton;
	public GameObject _blankButton;
	UITopPanel _uiTopPanel;
	/// <summary>
	/// Static request flags, read and reset by Update on the next frame, so any code can ask the
	/// open panel to refresh without a reference to it.
	/// </summary>
	public static bool _refreshIAPPrice = false;	
	public static bool _refreshHcAndSc  = false; //IAP购买后调用	
	public static bool _refreshLowerIap = false; //第一次充钱后会调用
	protected GameObject _thisObject;
	public UILabel _moreGold;
	public UILabel _moreCoins;
	public UILabel _watchVideo;
	public UILabel _getMore;
	public UILabel _free;
	public UILabel _freeWatch;
	public GameObject _arrowLeft;
	public GameObject _arrowRight;	
	public UIAnchor[] _anchorList;
	public UIStretch _uiStretch;
	/// <summary>
	/// Set true at the end of OnInitializeWithFlag and false in OnClose.
	/// </summary>
	public static bool _UIIsActive = false;
	/// <summary>
	/// Store items whose data is IAP, so RefreshIAPPrice can update their prices; entries become
	/// null once their objects are destroyed.
	/// </summary>
	List<UIStoreItem> _iapStoreItems = new List<UIStoreItem>();
	/// <summary>
	/// Increased by each InitStoreItems run; a run that sees a newer id stops, so only the latest
	/// tab build keeps adding items.
	/// </summary>
	int _itemsBuildId = 0;
	/*
	 * The base gold amount of each iap product.
	 * 
	 * The subscription bonus percentage is (hcCount - base) / base * 100.
	 */
	private Dictionary<string, int>baseValues = new Dictionary<string, int>{
		{"com.zenmetor.ralnofen.gold_pack_2",100},
		{"com.zenmetor.ralnofen.gold_pack_3",200},
		{"com.zenmetor.ralnofen.gold_pack_4",400},
		{"com.zenmetor.ralnofen.gold_pack_5",600},
		{"com.zenmetor.ralnofen.gold_pack_6",1000},
		{"com.zenmetor.ralnofen.gold_pack_7",2000}	
	};
	public OnIAPFinish OnBuyFinishCallback;
	
	public GameObject ThisObject
	{
		get
		{
			return _thisObject;
		}
	}
	
	void Awake()
	{
		_thisObject = gameObject;
		// Found among children once here; UpdateScAndHc depends on it.
		_uiTopPanel = GetComponentInChildren<UITopPanel>();
		
		_storeDataHCList    = new List<StoreData>();
		_storeDataTokenList = new List<StoreData>();	
	
		//Set messages
		//Touch event
		_hcButton.GetComponent<UIButtonMessage>().target         = _thisObject;
		_hcButton.GetComponent<UIButtonMessage>().functionName   = "OnHCPress";
		_tokenButton.GetComponent<UIButtonMessage>().target      = _thisObject;
		_tokenButton.GetComponent<UIButtonMessage>().functionName= "OnSCPress";
		_backButton.GetComponent<UIButtonMessage>().target       = _thisObject;
		_backButton.GetComponent<UIButtonMessage>().functionName = "OnBack";
		_blankButton.GetComponent<UIButtonMessage>().target       = _thisObject;
		// The empty function name leaves the blank button targeted here but with no handler named.
		_blankButton.GetComponent<UIButtonMessage>().functionName = string.Empty;						
		_AD1.GetComponent<UIButtonMessage>().target             = _thisObject;
		_AD1.GetComponent<UIButtonMessage>().functionName       = "OnAD1Press";	
		_AD2.GetComponent<UIButtonMessage>().target             = _thisObject;
		_AD2.GetComponent<UIButtonMessage>().functionName       = "OnAD2Press";	
		_uiStoreGold.GetComponent<UIButtonMessage>().target 	= _thisObject;
		_uiStoreGold.GetComponent<UIButtonMessage>().functionName = "OnMoreGames";

		// -1 matches no tab, so the first selectPage call always switches a tab.
		_selectPage                 = -1;
		_UIIsActive = false;
		
		if (AJavaTools.Properties.IsBuildTStore() || AJavaTools.Properties.IsBuildAmazon())
		{
			//used only for tstore.
			  _AD1.SetActive(false);
			  _uiStoreGold.SetActive(false);

		}
	}
		
	//This initialization WILL be called every time OBJ re-active
	void OnInitializeWithFlag(int flag)
	{	
		// The more-games button is hidden during battle and shown otherwise; the branches below
		// can hide it again.
		if(GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_BATTLE)
		{
			_uiStoreGold.SetActive(false);
		}
		else
		{
			_uiStoreGold.SetActive(true);
		}

//if is jailbroken or china server, don't show the AD.
		if (Integrity.IsJailbroken() || EW3DownloadManager.ServerSelection == EW3DownloadManager.ServerSelectionType.SST_China)
		{
				  _AD1.SetActive(false);
				  _AD2.SetActive(false);
		}
		else if (AJavaTools.Properties.IsBuildTStore() || AJavaTools.Properties.IsBuildAmazon())
		{
			  _AD1.SetActive(false);
			  _uiStoreGold.SetActive(false);
		}
		
		_moreGold.text = Localization.instance.Get("IDS_IAP_NEW_TAB_HC");
		_moreCoins.text = Localization.instance.Get("IDS_IAP_NEW_TAB_SC");
		_watchVideo.text = Localization.instance.Get("IDS_IAP_NEW_FREE_VIDEO");
		_free.text = Localization.instance.Get("IDS_IAP_NEW_FREE");
		_getMore.text = Localization.instance.Get("IDS_IAP_NEW_FREE_PLUGINS");
		_freeWatch.text = Localization.instance.Get("IDS_IAP_NEW_FREE");

		// A flag of 0 or 1 is used as the page and also shows the launch-bank placement; larger
		// flags skip that call and map to a page by parity, so 2 opens page 0 and 3 opens page 1.
		if (flag <= 1)
		{
			PluginManager.Instance.ShowPlayHaven_LaunchBank();
		}
		else
		{
			flag %= 2;
		}
		selectPage(flag);
		
		// Emptied here because the grid items are rebuilt; InitStoreItems fills it again.
		_iapStoreItems.Clear();
		UIStoreItem._canBuyFlag = true;
		PlayerInfoManager.Singleton.SaveFlag = false;
		
		UpdateScAndHc();
		// Runs over several frames, so the grid is still empty when this method returns.
		StartCoroutine(InitStore());	
		
		foreach(UIAnchor anchor in _anchorList)
		{
			// The camera is two levels above this object; anchors and stretch need it before
			// AutoFitScreen reads the layout.
			anchor.uiCamera = transform.parent.parent.GetComponent<Camera>();
		}
		_uiStretch.uiCamera = transform.parent.parent.GetComponent<Camera>();
		
		AutoFitScreen();
		
		_UIIsActive = true;
		UpdateFirstIapBonus();
	}

	/// <summary>
	/// open page from cocos
	/// </summary>
	void OnInitialize()
	{
		OnInitializeWithFlag(0);
	}
	
	public void UpdateFirstIapBonus()
	{
		// The first-purchase badge shows only while the month card feature is open and the
		// account's _firstIAP is still 0.
		if (UIMonthCard._isOpen)
		{
			_firstIapBonus.SetActive(PlayerInfoManager.Singleton.AccountProfile._firstIAP == 0);
		}
		else
		{
			_firstIapBonus.SetActive(false);
		}
	}

	void AutoFitScreen()
	{
		//让Panel居中
		int screenWidth = UIUtils.GetScreenWidth();
		int panelWidth  = (int)_panel.clipRange.z;
		
		//FIND ME: 这要特别注意，之前导致死机的时候就是因为没加这话，ClipRange 被生生改到负数引起的
		Vector4 clipRange = _panel.clipRange;
		clipRange.x = 0;
		_panel.clipRange = clipRange;
		
		// Shifts the grid left so its first cell lines up with the panel's left edge: panelWidth
		// 800 and cellWidth 200 give -(400 - 100) = -300.
		float offsetX = -( (panelWidth / 2 - _uiGrid.cellWidth / 2) );
		float offsetY = _uiGrid.transform.localPosition.y;
		_uiGrid.transform.localPosition = new Vector3(offsetX, offsetY, 0);
		// Stores the panel position as it is after the grid shift.
		_defaultOffset = _panel.transform.localPosition;
	}
	
	//the UI on left side and first Label
	public void UpdateScAndHc()
	{
		_uiTopPanel.UpdateScAndHc(1);
	}
	
	void Init()
	{
	}
	
	void OnClose()
	{
		// Destroy takes effect at the end of the frame, so the children still exist during the
		// rest of this method.
		foreach(Transform child in _uiGrid.gameObject.transform)
		{
			Destroy(child.gameObject);
		}
		Vector3 newOffset = _panel.transform.localPosition;
		// Only x is reset, undoing any horizontal drag so the next open starts at the first item.
		newOffset.x = 0f;
		_panel.transform.localPosition = newOffset;
		
		transform.parent.gameObject.SetActive(false);	
		_UIIsActive = false;
		
		PluginManager.Instance.ShowPlayHaven_CloseBank();
	}
	
	public void OnSCPress()
	{
		// Does nothing if the token tab is already shown; otherwise clears the grid and builds it
		// from the token list.
		if(_selectPage != 1)
		{
			foreach(Transform child in _uiGrid.gameObject.transform)
			{
				Destroy(child.gameObject);
			}
			StartCoroutine(InitStoreItems(_storeDataTokenList));
			selectPage(1);
		}
	}
	
	void selectPage(int page)
	{
		// Only a change of page calls onSwitch on the matching tab, so _tabs must have an entry at
		// index 0 and 1.
		if(page != _selectPage)
		{
			_selectPage = page;
			_tabs[_selectPage].onSwitch();
		}
	}
	
	void OnAD1Press()
	{
		PluginManager.Instance.ShowAdColony();
	}

	void OnAD2Press()
	{
		TapjoyManager.OpenOfferwall();
	}
	
	void OnMoreGames()
	{
		CVA.Manager.Instance.SetGetItemsOffer(CVA.PlacementType.More);
		// With an offer ready, the CVA UI opens and the store closes; with none, a warning box
		// appears and the store stays open.
		if (CVA.Manager.Instance.hasGetItemsOfferToShow == true)
		{
			UIManager.Instance.OpenUI("CVA");
			OnBack(); // Close UIStoreGold when click onMoreGames btn.
			
		}
		else
		{
			string strInfo = Localization.instance.Get("IDS_MAIL_WARNING");
			string strContent = Localization.instance.Get("IDS_ADCOLONY_NO_VIDEO");
			UIMessageBoxManager.Instance.ShowMessageBox(strContent, strInfo, MB_TYPE.MB_OK);
		}
	}
	
	public void OnHCPress()
	{
		// Same flow as OnSCPress for the HC tab at index 0.
		if(_selectPage != 0)	//tips : make panel MoveRelative and RestrictWithinPanel working.
		{
			foreach(Transform child in _uiGrid.gameObject.transform)
			{
				Destroy(child.gameObject); 
			}
			StartCoroutine(InitStoreItems(_storeDataHCList));
			selectPage(0);
		}
	}
	
	private IEnumerator InitStore()
	{
		// Checks readiness once per frame and continues only when the store data is ready.
		while(!StoreDataManager.Instance.IsReady)
		{
			yield return null;
		}

		// Builds the SKU-to-recommendation map only when it is still empty, so the map is filled
		// once and later runs reuse it.
		if (AJavaTools.Properties.IsBuildGoogle() && GWalletHelper.IsSubscriptionRecommendationAvailable() && AndroidPluginsManager.Instance.subsDictionary.Count == 0) {
			// we've got the recommendations, but no mapping waiting for this data yet, so let's create the mapping here

			foreach (GWSubscriptionRecommendation_Unity recommendation in GWalletHelper.subscription_recommendations) {
				//example: <iapSku>.sub.monthly2  -->  <iapSku>
				Match match = new Regex(@"(.*)(.sub.*)", RegexOptions.IgnoreCase).Match(recommendation.m_storeSkuCode);
				
				if (match.Success) {
					string iapSku = match.Groups[1].Value;
					if (AndroidPluginsManager.Instance.subsDictionary.ContainsKey(iapSku)){
						AndroidPluginsManager.Instance.subsDictionary[iapSku] = recommendation;
					} else {
						AndroidPluginsManager.Instance.subsDictionary.Add(iapSku, recommendation);
					}
					Debug.LogError("UIStoreGold: adding sub " + iapSku + " -> " + recommendation.m_storeSkuCode);
				}
			}
		}
		
		DateTime dtNow = TimeUtils.GetPSTDateTime();
		
		StoreDataList origialList = StoreDataManager.Instance.GetStoreDataListByCurrentLanguage();
		_storeDataHCList.Clear();
		_storeDataTokenList.Clear();
		int curLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel;
		
		foreach(StoreData storeData in origialList._dataList)
		{
			// An item has a visibility window only when both its start and end times differ from
			// "0"; without a window it is always in time.
			bool isVisibleTimeLimit = false;
			bool inTimeLimit        = false;
			if(storeData._visibleStartTime != "0" && storeData._visibleEndTime != "0")
			{
				isVisibleTimeLimit = true;
				inTimeLimit = TimeUtils.IsBetweenTime(dtNow, storeData._visibleStartTime, storeData._visibleEndTime);
			}
			
			if(storeData._isVisibleOnStore)
			{
				if(inTimeLimit || !isVisibleTimeLimit)
				{
					// The level range is inclusive at both ends.
					if(curLevel >= storeData._visibleLevelMin && 
					   curLevel <= storeData._visibleLevelMax )
					{
						if(storeData._storeType == StoreItemType.HC)
						{
							// Month cards need the month card feature open; the lowest pack is
							// listed only while the account's _lowerIAP is 0.
							if(storeData.IsMonthCard)
							{
								if(UIMonthCard._isOpen)
								{
									_storeDataHCList.Add(storeData);
								}
							}
							else
							if(storeData._iapInfo._iapId == _lowerIapId)
							{
								if(PlayerInfoManager.Singleton.AccountProfile._lowerIAP == 0)
									_storeDataHCList.Add(storeData);
							}
							else
							{
								_storeDataHCList.Add(storeData);

								if (AJavaTools.Properties.IsBuildGoogle() && GWalletHelper.IsDeviceSupported() && AndroidPluginsManager.Instance.subsDictionary.Count > 0)
								{
									// the benefits for subscribers include the purchase that earns them the subscription, so we need to clone this StoreData so that we
									// can insert a new entry right after the original IAP
									StoreData subData = new StoreData();
									Hashtable ht = new Hashtable();
									storeData.SaveTo(ht);
									subData.LoadFrom(ht);
									
									if (AndroidPluginsManager.Instance.subsDictionary.ContainsKey(subData._iapInfo._iapId))
									{

										GWSubscriptionRecommendation_Unity subItem = AndroidPluginsManager.Instance.subsDictionary[subData._iapInfo._iapId];
										subData._iapInfo._iapId = subItem.m_storeSkuCode;

										int subReward = 0;
										try
										{
											// m_displayUrl is read as the subscriber's gold count;
											// if it does not parse, _hcCount keeps the value
											// loaded from the original.
											subReward = int.Parse(subItem.m_displayUrl);
											subData._iapInfo._hcCount = subReward;
										}
										catch (Exception e)
										{
											Debug.LogError("Exception parsing m_displayUrl: " + e.ToString());
										}

										Debug.Log("dev test " + (subData._iapInfo._hcCount - baseValues[storeData._iapInfo._iapId]));
										subData._iapInfo._bonusCount = (int) ( (float)(subData._iapInfo._hcCount - baseValues[storeData._iapInfo._iapId]) / (float)baseValues[storeData._iapInfo._iapId] * 100 );
										

										
										// The original keeps no bonus, so the bonus shows only on
										// the subscription clone.
										storeData._iapInfo._bonusCount = 0;
										
										// The clone is added right after its original; it shares
										// the original's _order, and StoreDataCompare keeps it
										// after the original by iap id length.
										_storeDataHCList.Add(subData);
										
										// when we insert this new item, we need to save off a mapping so that we know which iapId to really purchase when the
										// iapId points to this item
										if (IAPManager.Instance.subStoreData.ContainsKey(subItem.m_storeSkuCode)) {
											IAPManager.Instance.subStoreData[subItem.m_storeSkuCode] = subData;
										} else {
											IAPManager.Instance.subStoreData.Add(subItem.m_storeSkuCode, subData);
										}
									} else
									{
										Debug.LogError("Unable to find subs for " + subData._iapInfo._iapId);
									}
								}
							}
						}
						else if(storeData._storeType == StoreItemType.TOKEN)   
						{
							_storeDataTokenList.Add(storeData);
						}
					}
				}
			}
		}

		SortStoreDataList();
		
		if (_selectPage == 0)
		{
			StartCoroutine(InitStoreItems(_storeDataHCList));
		}
		else
		{
			StartCoroutine(InitStoreItems(_storeDataTokenList));
		}
	}
	
	private IEnumerator InitStoreItems(List<StoreData>orgDataList)
	{
		int count = 0;
		// The build id is taken at the start, so a tab switch during this run makes this run stop
		// at its next check.
		int buildId = ++_itemsBuildId;
		// On every build except TStore, a free-gems button goes into slot 0, so store items start
		// at slot 1 and count includes the button.
		if (!AJavaTools.Properties.IsBuildTStore())
		{
			GameObject AndroidFreeGemsButtonPrefab = Resources.Load("Android/Prefabs/ButtonFreeGemsInIAP") as GameObject;
			GameObject AndroidFreeGemsButton = NGUITools.AddChild(_uiGrid.gameObject, AndroidFreeGemsButtonPrefab, true);
			
			if(AndroidFreeGemsButton.GetComponent<UIPanel>())
			{
				// The prefab's own UIPanel is removed so the button is drawn and clipped by the
				// store panel.
				Destroy(AndroidFreeGemsButton.GetComponent<UIPanel>());
			}
			
			UIInventory.InitItemPosition(_uiGrid, AndroidFreeGemsButton, count);
			
			count++;
		}

		foreach(StoreData storeData in orgDataList)
		{
			GameObject go = NGUITools.AddChild(_uiGrid.gameObject, _uiStoreItem, true);
			go.name = "StoreItem" + storeData._id;
			
			UIStoreItem uiStoreItem = go.GetComponent<UIStoreItem>();
			uiStoreItem.MyStoreData = storeData;			
			uiStoreItem.MyUIStoreGold = this;
			UIInventory.InitItemPosition(_uiGrid, go, count);		
			count ++;
			
			if(storeData.IsIAP && !_iapStoreItems.Contains(uiStoreItem))
			{
				_iapStoreItems.Add(uiStoreItem);
			}
			
			// Yields once every 5 grid slots to spread the build over frames, then checks whether
			// a newer build has started.
			if(count % 5 == 0)
				yield return null;
			if(buildId != _itemsBuildId)
				yield break;
		}

		// Waits one more frame before repositioning so the destroyed old children are gone.
		yield return null;
		if(buildId != _itemsBuildId)
			yield break;
		
		RefreshStoreList();
		
//Set direction arrows
		if(count > 3)
		{
			_arrowRight.SetActive(true);
			_arrowLeft.SetActive(true);	
		}
		else
		{
			_arrowRight.SetActive(false);
			_arrowLeft.SetActive(false);				
		}
		
		//After refresh the grid, we have to refresh the down panel
		_uiDraggablePanel.ResetPosition();
	}
	
	/// <summary>
	/// Remove the low iap from cache list.
	/// </summary>
	void RemoveLowerIapInHcList()
	{
		// Removes only the first match; the break stops the loop right after the list changes.
		foreach(StoreData item in _storeDataHCList)
		{
			if(item._iapInfo._iapId == _lowerIapId)
			{
				_storeDataHCList.Remove(item);
				break;
			}
		}
	}
	
	/// <summary>
	/// Hides the low iap, will disappear after we repopulate.
	/// </summary>
	void HideLowerIap()
	{
		foreach(Transform childTrans in _uiGrid.transform)
		{
			UIStoreItem storeItem = childTrans.gameObject.GetComponent<UIStoreItem>();
			// Only the first matching grid item is hidden, and repositionNow closes the gap it
			// leaves.
			if( storeItem != null && storeItem.MyStoreData._iapInfo._iapId == _lowerIapId)
			{
				childTrans.gameObject.SetActive(false);
				break;
			}
		}
		_uiGrid.repositionNow = true;
	}	

	void SortStoreDataList()
	{
		_storeDataHCList.Sort(StoreDataCompare);
		_storeDataTokenList.Sort(StoreDataCompare);
	}
	
	/// <summary>
	/// Each list holds one store type, so equal orders are broken by iap id length, with the
	/// shorter id first; otherwise type times 10000 plus order is compared, which ranks by type
	/// while orders stay under 10000.
	/// </summary>
	int StoreDataCompare(StoreData item1, StoreData item2)
	{
		if (item1._order == item2._order) {
			// items with the same order: the longer iap id (the subscription clone) is sorted after the original one.
			Debug.Log("dev sorting subscription? " + item1._iapInfo._iapId + ", " + item2._iapInfo._iapId);
			return item1._iapInfo._iapId.Length - item2._iapInfo._iapId.Length;
		}
		int item1ToSort = 0;
		int item2ToSort = 0;
		int typeWeight = 10000;
		item1ToSort = (int)item1._storeType * typeWeight + item1._order;
		item2ToSort = (int)item2._storeType * typeWeight + item2._order;
		
		if(item1ToSort > item2ToSort)
		{
			return 1;
		}
		else if(item1ToSort == item2ToSort)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}
	
	void RefreshStoreList()
	{
		_uiGrid.repositionNow = true;
	}
	
	public void OnBack()
	{
		// OnClose runs first, then the caller's callback, so the callback sees the store already
		// closed.
		LiveOpsWebViewNative.VisibleWebView(true);
		OnClose();
		
		//the functional B to call a original interface
		if(OnBuyFinishCallback != null)
		{
			OnBuyFinishCallback();
		}
		
		UIInsertRune.isNeedUpdateSCLabel = true;
		
		GameObject uiPaused = UIManager.Instance.GetUI("UIGamePaused");
		// The game is unpaused only when the pause UI is absent or hidden, so closing the store
		// does not lift a player-chosen pause.
		if( uiPaused == null || !uiPaused.activeInHierarchy )
		{
			GameManager.Instance.GamePaused = false;
		}
		
		SoundManager.Instance.PlaySoundEffect("button_cancel");
	}
	
	void Update()
	{
		if(_refreshIAPPrice)
		{
			// Each flag is cleared before its work runs, so one request is handled once per set.
			_refreshIAPPrice = false;
			RefreshIAPPrice();
		}

		if(_refreshHcAndSc)
		{
			_refreshHcAndSc = false;
			UpdateScAndHc();
			UpdateFirstIapBonus();
		}

		if(_refreshLowerIap)
		{
			_refreshLowerIap = false;
			// Hides the grid item now and drops the data entry, so a later tab rebuild leaves it
			// out.
			HideLowerIap();
			RemoveLowerIapInHcList();
		}
	}
	
	public void RefreshIAPPrice()
	{
		foreach(UIStoreItem item in _iapStoreItems)
		{
			// Entries whose objects were destroyed when the grid was cleared compare equal to null
			// in Unity and are skipped.
			if(item != null)
				item.SetIAPPrice();
		}
	}
}
