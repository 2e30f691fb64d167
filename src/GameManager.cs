/*
 * Acts as the single scene-wide game controller: it holds the game mode, step, sub-step and pause
 * state, and handles store purchases and item evolution through the game server. A request
 * (BuyItem, BuyItems, EvolveItem) stores its arguments in fields, marks CGSStatus busy and hands a
 * sender delegate to ConnectManager. The sender builds a JSON message for the CGSID, and the
 * response handler sets the status to result_ok or result_error, acknowledges the sender delegate
 * and applies the reply through ParseCommonReward. That method reconciles currencies, experience,
 * gear score, bag size, items and tokens with the local profile and collects gains in
 * rewardItemList. Only one request of each kind can be pending at a time, since each uses one set
 * of fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using zenmetor.Telbeto;
using Zenmetor.Plugins.AInAppPurchase;
using clientHashtable = System.Collections.Hashtable ;
using clientData = System.Collections.Generic.Dictionary<string, object>;

public class GameManager : MonoBehaviour, IRestartable
{
	public enum EW_GAME_MODE
	{
		SINGLE = 0,
		MULTIPLAY = 1,
		MULTIPLAY_GC = 2,
		PVP = 3,
		PVP_GC = 4
	}

	private class Logger : LoggerSingleton<GameManager.Logger> {
		public Logger() { SetLoggerName("Game manager"); }
	}

	public enum EW_GAME_STEPS
	{
		LUANCH = 0,
		CHARACTER_SELECT = 1,
		GAME_TOWN = 2,
		GAME_BATTLE = 3,
		GAME_BATTLE_END = 4,
		GAME_BATTLE_QUIT = 5
	}

	public enum EW_GAME_SUBSTEPS
	{
		GAME_DEFAULT = 0,
		GAME_TOWN_WORLDMAP = 1
	}

	/// <summary>
	/// Polled every frame by Update; the value 1 opens the cheater message box once for this
	/// instance.
	/// </summary>
	public static int _cheatFlag = 0;

	public static int _mageUnlock = 0;

	/// <summary>
	/// Shared by every caller of GainHitID, so hit IDs are unique across the whole game, not per
	/// instance.
	/// </summary>
	protected static int _hitID = 0;

	private static GameManager _instance;

	/// <summary>
	/// Awake replaces this value with the ID chosen by EW3DownloadManager, so the inspector value
	/// only lasts until then.
	/// </summary>
	public string GLUON_CGSID = "ralnofen-trunk-cgs-18_03_1";

	public string LiveOpsConfigUUID = string.Empty;

	/// <summary>
	/// Setting true sets the refresh flags of the top panel and inventory, asks any open skills or
	/// evolution panel to redraw, and clears the top panel flag two frames later;
	/// DontRequireReceiver keeps SendMessage silent when a panel lacks the method.
	/// </summary>
	public bool RefreshHcAndSc
	{
		set{
			UITopPanel._refrashValues   = value;
			UIInventory._refreshHcAndSc = value;
			if (value == true)
			{
				//instant update
				UISkillsHandler skh = (UISkillsHandler)GameObject.FindObjectOfType(typeof(UISkillsHandler));
				if (skh != null)
					skh.SendMessage("DisplaySkillInfo", SendMessageOptions.DontRequireReceiver);

				UIEvolution evoDisplay = (UIEvolution)GameObject.FindObjectOfType ( typeof(UIEvolution) );
				if (evoDisplay != null){
					evoDisplay.SendMessage("UpdateMaterialsDisplay", SendMessageOptions.DontRequireReceiver);
				}

				StartCoroutine(resetUpdateUpPanel());
			}
		}
	}

	/// <summary>
	/// Pre-increments, so the first ID is 1; after 0xffffff (16777215) it wraps back to 1, so an ID
	/// is never 0 or negative.
	/// </summary>
	public static int GainHitID( )
	{
		_hitID++;
		if (_hitID > 0xffffff)
		{
			_hitID = 1;
		}

		return _hitID;
	}

	public static GameManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Awake()
	{
		// A second GameManager removes only its own component (Destroy(this)), not its GameObject,
		// and leaves the existing instance in place.
		if(_instance != null)
		{
			Destroy(this);
		}
		else
		{
			_instance = this;
			// Registration lets RestartManager call Restart, which drops the static reference so a
			// new GameManager can take over.
			RestartManager.Instance.RegisterRestartable(this);

			GLUON_CGSID = EW3DownloadManager.Instance.GetGluonCGSIDByABTesting();
		}
	}

	public void Restart()
	{
		 // Only clears the static reference; the fields of this object and the static flags keep
		 // their values.
		 _instance = null;
	}

	private void OnDestroy()
	{
		// Checking identity stops a destroyed duplicate from clearing the live instance's
		// reference.
		if(_instance == this)
		{
			 _instance = null;
		}
	}

	/// <summary>
	/// Only the top panel flag is cleared here; UIInventory._refreshHcAndSc stays as the setter
	/// left it.
	/// </summary>
	private System.Collections.IEnumerator resetUpdateUpPanel()
	{
		// Wait for 2 frames for updating the top panel
		// and the equip panel.
		yield return null;
		yield return null;
		
		UITopPanel._refrashValues = false;
	}

	
	public GameManager.EW_GAME_STEPS CurrentStep
	{
		get
		{
			return this._currentStep;
		}
		set
		{
			this._currentStep = value;
		}
	}
	public GameManager.EW_GAME_SUBSTEPS CurrentSubStep
	{
		get
		{
			return this._currentSubStep;
		}
		set
		{
			this._currentSubStep = value;
		}
	}
	public GameManager.EW_GAME_MODE CurrGameMode
	{
		get
		{
			return this._currGameMode;
		}
		set
		{
			this._currGameMode = value;
		}
	}
	public bool IsMultiplayMode
	{
		get
		{
			return this.CurrGameMode == GameManager.EW_GAME_MODE.MULTIPLAY || this.CurrGameMode == GameManager.EW_GAME_MODE.MULTIPLAY_GC;
		}
	}
	public bool IsPVPMode
	{
		get
		{
			return false;
		}
	}

	public string CGSID
	{
		get
		{
			return GLUON_CGSID;
		}
	}

	private EnumCGSStatus _CGSStatus;

	private GameManager.EW_GAME_STEPS _currentStep;

	private GameManager.EW_GAME_SUBSTEPS _currentSubStep;

	private GameManager.EW_GAME_MODE _currGameMode;

	private bool _pauseStatus;

	/// <summary>
	/// Time.timeScale 0 stops everything driven by scaled time (physics, Time.deltaTime) until the
	/// value is set back to false.
	/// </summary>
	public bool GamePaused
	{
		get
		{
			return this._pauseStatus;
		}
		set
		{
			this._pauseStatus = value;
			Time.timeScale = (value ? 0f : 1f);
		}
	}

	public float StartTime
	{
		get;
		set;
	}

	private void Start()
	{
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		AndroidBackKeyManager.Create();

		// The list fields start empty, so OnBuyResponse treats a response as a single-item
		// purchase unless BuyItems set them.
		_buyItemStoreDatas = null;
		_buyItemAmounts = null;
	}

	private bool cheatBoxPopup = false;
	public bool CheatBoxPopUp
	{
		get{
			return cheatBoxPopup;
		}
	}
	void Update()
	{
		// cheatBoxPopup is set right after showing the box and never reset, so the prompt appears
		// once rather than every frame.
		if(_cheatFlag==1 && !cheatBoxPopup)
		{
			string strMsg = Localization.instance.Get("IDS_CHEATER_CAPTION");
			UIMessageBoxManager.Instance.ShowMessageBox( strMsg, string.Empty, MB_TYPE.MB_OK, onCheaterPressCallback );
			cheatBoxPopup = true;
		}
	}
	
	/// <summary>
	/// Any button leads to the same end: it opens the page for the current system language and then
	/// quits the app.
	/// </summary>
	private void onCheaterPressCallback (ID_BUTTON buttonID)
	{
		string _url = EW3DownloadManager.CheaterHtmlAddress + "/cheater_" + LocalizationContainer.CurSystemLang + ".html";
		Application.OpenURL(_url);
		AndroidPluginsManager.Instance.AndroidQuit();
	}

	public EnumCGSStatus CGSStatus
	{
		get
		{
			return _CGSStatus;
		}
	}

	/// <summary>
	/// CGSStatus stays at result_ok or result_error after a response until a caller resets it here.
	/// </summary>
	public void ResetCGSStatus()
	{
		_CGSStatus = EnumCGSStatus.idle;
	}

    public enum EnumBuyItemType
    { 
        none, evolution_material
    }

    /// <summary>
    /// The request is not sent here: ServerBuyItem runs through ConnectManager, and the same
    /// delegate is what OnBuyResponse later passes to SendACK.
    /// </summary>
    public void BuyItem ( StoreData storeData, int amount, EnumBuyItemType buyItemType, System.Action callback = null )
	{
		_CGSStatus = EnumCGSStatus.busy;
        _buyItemStoreData = storeData;
        _buyItemAmount = amount;
        _buyItemCallback = callback;
        _buyItemType = buyItemType;

        ConnectManager.Instance.RegisterHandler(ServerBuyItem, true);
	}

    StoreData           _buyItemStoreData;
    int                 _buyItemAmount;
    
    /// <summary>
    /// The list and the amounts array are read in parallel by index, so amounts must be at least as
    /// long as the list.
    /// </summary>
    List<StoreData>     _buyItemStoreDatas;
    int[]               _buyItemAmounts;

    System.Action       _buyItemCallback;
    EnumBuyItemType     _buyItemType;

    public void BuyItems( List<StoreData> storeDatas, int [] amounts, EnumBuyItemType buyItemType, System.Action callback = null )
    {
        _CGSStatus = EnumCGSStatus.busy;
        _buyItemStoreDatas = storeDatas;
        _buyItemAmounts = amounts;
        _buyItemCallback = callback;
        _buyItemType = buyItemType;

        ConnectManager.Instance.RegisterHandler(ServerBuyItems, true);
    }

	private void ServerBuyItem()
	{
		// The doubled braces are string.Format escapes for the literal JSON braces around the
		// message.
		string message = string.Format( "{{\"messageType\":\"store\", \"op_type\": \"buy\", \"id\": \"{0}\", \"amount\": {1}}}",
			_buyItemStoreData._id, _buyItemAmount );
		Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnBuyResponse);
	}
    
    private void ServerBuyItems()
    {
        //{"messageType":"store", "op_type": "buy","item_list":{"treasure_chest_free_48hr":1}}
        //{"messageType":"store", "op_type": "buy","item_list":{"petal_4000_pack_0":1,"petal_1000_pack_0":1,"stardust_100_pack_0":1}}	
        string format = "\"{0}\": {1}";
        // Entries with amount 0 are skipped; for ids a, b, c with amounts 1, 0, 2 the list becomes
        // "a": 1,"c": 2 and is wrapped into item_list. If the list is null, nothing is sent.
        string item_list = string.Empty;
        if (_buyItemStoreDatas != null)
        {
            for (int i = 0; i < _buyItemStoreDatas.Count; i++)
            {
                if (_buyItemAmounts[i] == 0)
                    continue;
                if (item_list == string.Empty)
                {
                    item_list = string.Format(format, _buyItemStoreDatas[i]._id, _buyItemAmounts[i]);
                }
                else
                {
                    item_list += "," + string.Format(format, _buyItemStoreDatas[i]._id, _buyItemAmounts[i]);
                }
            }
            string message = "{\"messageType\":\"store\", \"op_type\": \"buy\", \"item_list\" :{" + item_list + "}}";

            Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnBuyResponse);
        }

    }

	/// <summary>
	/// Success is acknowledged for whichever form of purchase is pending; the reply payload is then
	/// applied and the stored callback runs before all pending purchase fields are cleared.
	/// </summary>
	private void OnBuyResponse( CustomGameServerMessageMessage cgsmm)
	{
		if (cgsmm.succeeded)
		{
			_CGSStatus = EnumCGSStatus.result_ok;
            if (_buyItemStoreData != null)
            {
                ConnectManager.Instance.SendACK(ServerBuyItem, true, string.Empty, string.Empty, string.Empty);
            }
            if (_buyItemStoreDatas != null)
            {
                ConnectManager.Instance.SendACK(ServerBuyItems, true, string.Empty, string.Empty, string.Empty);
                for (int i = 0; i < _buyItemStoreDatas.Count; i++)
                {
                }
            }

            clientHashtable ht = (clientHashtable) Zenmetor.Utils.EW3Json.jsonDecode ( cgsmm.response.payload.ToString() );
            // ParseCommonReward only updates _hcDiff when the reply has hc_current, so this zero
            // keeps a stale difference out of HCDiff.
            this._hcDiff = 0;
			ParseCommonReward(ht);

            if (_buyItemCallback != null)
                _buyItemCallback();
            
            _buyItemCallback = null;
            _buyItemStoreData = null;
            _buyItemAmounts = null;
            _buyItemStoreDatas = null;
            _buyItemAmount = 0;
            _buyItemType = EnumBuyItemType.none;
		}
		else
		{
			_CGSStatus = EnumCGSStatus.result_error;
			string cgsErrorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
			// With no error code in the payload the ACK is sent as not succeeded with code 99999,
			// and the pending purchase fields and callback are left as they are. The ACK goes to
			// whichever form of purchase is pending.
			ConnectManager.sourceAPIDelegate pendingBuy = _buyItemStoreDatas != null ? (ConnectManager.sourceAPIDelegate)ServerBuyItems : ServerBuyItem;
			if (string.IsNullOrEmpty(cgsErrorCode))
			{
				ConnectManager.Instance.SendACK(pendingBuy, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
			}
			else
			{
				// With a known error code the ACK is marked handled, the player sees the error
				// message, and the pending purchase is cleared without running the callback.
				ConnectManager.Instance.SendACK(pendingBuy, true, cgsErrorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
				UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(cgsErrorCode);

                _buyItemCallback = null;
                _buyItemStoreData = null;
                _buyItemStoreDatas = null;
                _buyItemAmounts = null;
                _buyItemAmount = 0;
                _buyItemType = EnumBuyItemType.none;
			}
		}
	}

    public void HcHotEnoughCallBack(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
            if (buttonID == ID_BUTTON.ID_OK)
            {

                GameObject inventory = UIManager.Instance.GetUI("Inventory");
                if (inventory != null)
                {
                }
                UIMessageBoxManager.Instance.ShowShortcutIAP ( null, true );
            }
        }
    }

    public void ScHotEnoughCallBack ( ID_BUTTON buttonID )
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
 
            GameObject inventory = UIManager.Instance.GetUI("Inventory");
            if (inventory != null)
            {
            }
            UIMessageBoxManager.Instance.ShowShortcutIAP ( null, false );
        }
    }

    public void ShowHcHotEnough()
    {
        string strMsg = Localization.instance.Get("IDS_HC_NOT_ENOUGH");
        UIMessageBoxManager.Instance.ShowMessageBox(strMsg, string.Empty, MB_TYPE.MB_OKCANCEL, HcHotEnoughCallBack);

        PluginManager.Instance.ShowPlayHaven_InsufficientFundsHc();
    }

    public void ShowScNotEnough()
    {
        string strMsg = Localization.instance.Get("IDS_SC_NOT_ENOUGH");
        UIMessageBoxManager.Instance.ShowMessageBox ( strMsg, string.Empty, MB_TYPE.MB_OKCANCEL, ScHotEnoughCallBack );
    }

    /// <summary>
    /// Any positive hard currency cost picks the hard currency message; otherwise the soft currency
    /// one is shown.
    /// </summary>
    public void ShowNotEnoughPopup ( Cost cost )
    {
        if ( cost._hardCurrency > 0 )
            ShowHcHotEnough();
        else
            ShowScNotEnough();
    }

    public int HCDiff
    {
        get
        {
            return this._hcDiff;
        }
    }

    public enum RateAppPoint
    {
        NONE = 0,
        AT_FUSION = 1,
        AT_EVOLUTION = 2,
        AT_FINIST_QUEST = 3      
    }

    public static RateAppPoint _currentRatePoint = RateAppPoint.NONE;
    
    public static bool _showRateApp = false;
    /// <summary>
    /// Asks at most once per prompt point. "RateAppY" marks a yes for all points, and "RateApp"
    /// plus the point's number marks a no for that point only, e.g. AT_EVOLUTION uses "RateApp2".
    /// Missing keys read as 0, so a new install asks.
    /// </summary>
    public void ShowRateApp(RateAppPoint rap)
    {
		if (Marketplace.IsSupported (StoreCapability.RateTheApp))
		{
			_currentRatePoint = rap;
			if (PlayerPrefs.GetInt("RateAppY") == 0 && PlayerPrefs.GetInt("RateApp" + (int)rap) == 0)
			{
				// The prompt is also only shown once the profile's nickname has been changed.
				if (PlayerInfoManager.Singleton.AccountProfile._haveChangeNickname == true)
				{
					string strRateMsg = AJavaTools.UI.GetString("rtg_prompt");
					if (string.IsNullOrEmpty(strRateMsg))
						strRateMsg = Localization.instance.Get("IDS_RATE_OUR_GAME");

					UIMessageBoxManager.Instance.ShowMessageBox(strRateMsg, string.Empty, MB_TYPE.MB_YESNO, OnRateClick);
				}
			}
		}
        // _showRateApp is cleared on every call, whether or not a prompt was shown.
        _showRateApp = false;
    }

    public void OnRateClick(ID_BUTTON buttonID)
    {
		if (buttonID == ID_BUTTON.ID_YES) {
			PlayerPrefs.SetInt ("RateAppY", 1);
			PlayerPrefs.Save ();
			GotoRateApp ();
		} else {
			// A no only silences the point that was shown, so the prompt can still appear at the
			// other points.
			PlayerPrefs.SetInt ("RateApp" + (int)_currentRatePoint, 1);
		}
		_currentRatePoint = RateAppPoint.NONE;
	}
    
    public void GotoRateApp()
    {
		Marketplace.LaunchRateTheGame ();
    }

    /// <summary>
    /// Returns how much the summed tournament valor points changed: each entry under "vp"
    /// overwrites the stored value, and the totals before and after are compared, e.g. 120 then 150
    /// gives 30. The hint is only queued for a gain.
    /// </summary>
    public int HandleTournamentVp( clientHashtable ht, bool showHint ){
        
        int vpDelta = 0;
        if ( ht["vp"] != null ) {
            clientHashtable allVp = ( clientHashtable )( ht["vp"] );
            int originalVp = AccountProfile.GetTotalVp ( PlayerInfoManager.Singleton.AccountProfile.TournamentVp );
            foreach ( object i in allVp.Keys ){
                // Decoded JSON numbers are boxed doubles, so they are unboxed as double before
                // truncating to int; a boxed int would throw InvalidCastException at this cast.
                PlayerInfoManager.Singleton.AccountProfile.SetTournamentVP ( i, (int)(double)allVp[i] );
            }
            int afterVp = AccountProfile.GetTotalVp ( PlayerInfoManager.Singleton.AccountProfile.TournamentVp );
            vpDelta = afterVp - originalVp;
            AnalyticManager.Instance.TrackVPEarn ( vpDelta );
        }
        
        if ( showHint && (vpDelta > 0) ){
            UIRewardHint.Instance.EnqueueDisplayItem ( "valor_point", vpDelta, 0 );
        }
        
        return vpDelta;
    }

	private int _scDiff = 0;

	private int _hcDiff = 0;
	
	public void ParseCommonReward(clientHashtable ht)
    {
        ParseCommonReward(ht, true, string.Empty);
	}
    
    public void ParseCommonReward(clientHashtable ht, string source)
    {
        ParseCommonReward(ht, true, source);
	}
    
    public void ParseCommonReward(clientHashtable ht, bool isDisplayItem)
    {
        ParseCommonReward(ht, isDisplayItem, string.Empty);
	}
    
    public List<ItemInventory> rewardItemList = new List<ItemInventory>();

    /// <summary>
    /// Each key is optional and handled on its own; a currency or token rises when the server's
    /// value goes above the local one. rewardItemList is replaced first, so it holds only this
    /// reply's gains, and it is empty when ht is null.
    /// </summary>
    public void ParseCommonReward(clientHashtable ht, bool isDisplayItem, string source)
    {
        rewardItemList = new List<ItemInventory>();
        if (ht == null)
        {
            return;
        }

        if (ht["sc_current"] != null)
        {
            int newSC = (int)(double)ht["sc_current"];
            // The difference is old minus new, so a gain is negative: 500 locally and 800 from the
            // server gives -300, recorded as 300 "money".
            this._scDiff = PlayerInfoManager.Singleton.AccountProfile.SoftCurrency - newSC;
            PlayerInfoManager.Singleton.AccountProfile.SoftCurrency = newSC;
            this.RefreshHcAndSc = true;
            if (_scDiff != 0)
            {
                SoundManager.Instance.PlaySoundEffect("money_loot");

                if (_scDiff < 0)
                {
                    ItemInventory item = new ItemInventory();
                    item._amount = -_scDiff;
                    item._itemDataId = "money";
                    rewardItemList.Add(item);
                }
            }
        }
        if (ht["hc_current"] != null)
        {
            int newHC = (int)(double)ht["hc_current"];
            this._hcDiff = PlayerInfoManager.Singleton.AccountProfile.HardCurrency - newHC;
			PlayerInfoManager.Singleton.AccountProfile.HardCurrency = newHC;
			this.RefreshHcAndSc = true;
			// Hard currency gains go into rewardItemList only when UIRewardHint exists, and are
			// shown as a hint only when isDisplayItem is also true.
			if (this._hcDiff < 0 && UIRewardHint.Instance != null)
			{
                if (isDisplayItem)
                {
                    UIRewardHint.Instance.EnqueueDisplayItem("hard_currency", -this._hcDiff, 0);
                }
                ItemInventory item1 = new ItemInventory("hard_currency", -this._hcDiff );
                rewardItemList.Add(item1);
			}
        }
        
        if (ht["exp"] != null)
			{
            int newExp = (int)(double)ht["exp"];
				// The level is only recalculated when the experience actually changed.
				if ( newExp != PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentXp)
				{
                    PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentXp = newExp;
					PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.RecalculateLevel();
				}
			}

        if (ht["gs"] != null)
			{
            int gs = (int)(double)ht["gs"];
            // Gear score is stored under the current role, and a new best for that role also
            // updates the leaderboards.
            int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
            PlayerInfoManager.Singleton.AccountProfile._playerGS[role] = gs;
            if (PlayerInfoManager.Singleton.AccountProfile._playerGSMax[role] < gs)
            {
                PlayerInfoManager.Singleton.AccountProfile._playerGSMax[role] = gs;
                
                PluginManager.Instance.gameCenter.SendLeaderboards();
            }
        }

        if (ht["bag_size"] != null)
        {
            PlayerInfoManager.Singleton.AccountProfile.BagSize = (int)(double)ht["bag_size"];
        }

        if (ht["items"] != null)
        {
            ArrayList items = (ArrayList)ht["items"];
            
            foreach (clientHashtable item in items)
            {
                ItemInventory itemInv = new ItemInventory();
                itemInv.LoadFromJson(item);

                // Both cases compare against the inventory before ChangeItems below applies the
                // server list. A stackable item counts as gained by the rise in its total (server
                // 7, held 4 gives 3), and any other item counts once if its inventory position is
                // still empty.
                int amountDiff = 0;

                if (PlayerInventory.IsCanDuplicate(itemInv.ItemData))
                {
                    amountDiff = (int)itemInv._amount - PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory.GetItemCount(itemInv._itemDataId);
                }
                else
                {
                    if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory.GetItem(itemInv._inventoryPos) == null)
                    {
                        amountDiff = 1;
                    }
                }
                if (amountDiff > 0)
                {
                    itemInv._amount = amountDiff;
                    rewardItemList.Add(itemInv);

                    if (source != null &&  source != String.Empty)
                    {
                        for (int i = 0; i < amountDiff; i++)
                        {
                        }
                    }
                }
            }

            // The whole server list is applied, including items that were not counted as gains.
            PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory.ChangeItems(items, isDisplayItem, true);

            UIInventory.CheckPlayerInfo();
        }
        
        if (ht["token"] != null)
        {
            clientHashtable oldToken = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._token;
            clientHashtable newToken = (clientHashtable)ht["token"];
            foreach(string tokenName in EW_CONST.k_token_names)
            {				
                // A token missing from either table counts as 0, so old 2 and new 5 gives a gain
                // of 3, and a token seen for the first time counts in full.
                int newCnt = (newToken[tokenName] == null?0:Convert.ToInt32 ( newToken[tokenName]));
                int oldCnt = (oldToken[tokenName] == null?0:Convert.ToInt32 ( oldToken[tokenName]));
                if (newCnt > oldCnt)
                {
                    if (isDisplayItem && UIRewardHint.Instance != null)
					{
						UIRewardHint.Instance.EnqueueDisplayItem(tokenName, newCnt - oldCnt, 0);
					}

					ItemInventory item = new ItemInventory(tokenName, newCnt - oldCnt);
					string detail = "TC_SOURCE";
                    AnalyticManager.Instance.TrackECO( "TC_SOURCE", null , detail, newCnt - oldCnt, item.ItemData._kontagentId, "TC");

                    rewardItemList.Add(item);
                    if (source != null && source != String.Empty)
                    {
                        for (int i = 0; i < newCnt - oldCnt; i++)
                        {
                        }
                    }
                }
            }
            // The new token table replaces the profile's tokens after all comparisons against the
            // old one are done.
            PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.LoadGachaTokenJson(newToken);
        }

    }

    /// <summary>
    /// These fields carry EvolveItem's arguments to ServerEvolve, which runs later through
    /// ConnectManager.
    /// </summary>
    private int _evolveItemPos;
    private bool _isEvolveTutorial = false;
    public void EvolveItem(int itemPos, bool isTutorial)
    {
        _CGSStatus = EnumCGSStatus.busy;
        _evolveItemPos = itemPos;
        _isEvolveTutorial = isTutorial;
        ConnectManager.Instance.RegisterHandler(ServerEvolve, true);
    }

    private void ServerEvolve()
    {
        clientHashtable ht = new clientHashtable();
        ht.Add("messageType", "evolution");
        // The tutorial flag only changes op_type; the rest of the message is the same.
        if (_isEvolveTutorial == false)
            ht.Add("op_type", "do_evolution");
        else
            ht.Add("op_type", "tutorial");

        ht.Add("evolution_item_pos", _evolveItemPos);
        // vp_action is added only while a normal tournament counts evolutions, so the server knows
        // to award valor points.
        if (TournamentManager.Instance.IsInTournament(TournamentTypes.Normal, ActionTypes.EVOLUTION))
        {
            ht.Add("vp_action", "EVOLUTION");
        }

        string message = Zenmetor.Utils.EW3Json.jsonEncode(ht);

        Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnServerEvolve);
    }

    private void OnServerEvolve(CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            _CGSStatus = EnumCGSStatus.result_ok;
            ConnectManager.Instance.SendACK(ServerEvolve, true, string.Empty, string.Empty, string.Empty);

            clientHashtable ht = (clientHashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString());
		    // ParseCommonReward sets _scDiff only when the reply has sc_current; the zero keeps
		    // the SC_SINK amount below from reusing an older value. Spending 150 of 1000 leaves
		    // _scDiff at 150.
		    this._scDiff = 0;
            ParseCommonReward(ht, false);
            UIInventory.refreshGS = true;

            //tournament handle

            GameManager.Instance.HandleTournamentVp(ht, true);

            if (ht["items"] != null)
            {
                ArrayList fusionedItems = (ArrayList)ht["items"];
                ItemInventory fusitonedItem = new ItemInventory();
                // The last entry of the reply's item list is taken as the evolved item for the
                // analytics records.
                fusitonedItem.LoadFromJson((clientHashtable)(fusionedItems[fusionedItems.Count - 1]));

                Guid gid = Guid.NewGuid();

                ItemData itemData = DataManager.Instance.GetItemData(fusitonedItem._itemDataId);
			    string detail = string.Format("{0},{1},{2},{3},{4}", itemData._kontagentId, 
                                              itemData._rareLevel, fusitonedItem._fusionLevel, fusitonedItem._evolutionLevel, fusitonedItem.GetScore());

                // Both records share one generated GUID and detail string.
                AnalyticManager.Instance.TrackECO("SC_SINK", null, itemData._kontagentId + "_up", _scDiff,
                               itemData._type.ToString(), gid.ToString(), "SC", 0, true, detail);
                AnalyticManager.Instance.TrackECO("ITEM_SOURCE", "EVOLVE", itemData._kontagentId + "_up", 1,
                                itemData._type.ToString(), gid.ToString(), "SC", 0, false, detail);

            }
            
            // The evolution tutorial step is completed on success and on a coded error, but not
            // when the error has no code.
            TutorialTownManager.Instance.TryFinishTutorialTown ( TutorialTownManager._town_evolution_70 );
            TutorialTownManager.Instance.SaveAfterCompleteTutorial();
        }
        else
        {
            _CGSStatus = EnumCGSStatus.result_error;
            string cgsErrorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (string.IsNullOrEmpty(cgsErrorCode))
            {
                ConnectManager.Instance.SendACK(ServerEvolve, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                ConnectManager.Instance.SendACK(ServerEvolve, true, cgsErrorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(cgsErrorCode);
                // After a coded error, inventory attributes are downloaded again from the server.
                GluonManager.Instance.DownloadInventoryAttributes();
                TutorialTownManager.Instance.TryFinishTutorialTown ( TutorialTownManager._town_evolution_70 );
                TutorialTownManager.Instance.SaveAfterCompleteTutorial();
            }
        }

        // Cleared after every response, so the next EvolveItem starts from a normal evolution
        // unless it asks for the tutorial.
        _isEvolveTutorial = false;
    }
}
