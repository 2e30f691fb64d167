using System;
using System.Text.RegularExpressions;
using Zenmetor.Plugins.AInAppPurchase;
using Zenmetor.Plugins.AStats;
using Zenmetor.Kontagent;
using Zenmetor.Web;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.Utils;
using UnityEngine;
using zenmetor.Telbeto;
using System.Text;

public class IAPManager : MonoBehaviour
{
	public static Dictionary<string, int> RevenueTracking = new Dictionary<string, int> {
		{ "com.zenmetor.ralnofen.gold_pack_1", 199},
		{ "com.zenmetor.ralnofen.gold_pack_2", 499},
		{ "com.zenmetor.ralnofen.gold_pack_3", 999},
		{ "com.zenmetor.ralnofen.gold_pack_4", 1999},
		{ "com.zenmetor.ralnofen.gold_pack_5", 2999},
		{ "com.zenmetor.ralnofen.gold_pack_6", 4999},
		{ "com.zenmetor.ralnofen.gold_pack_7", 9999},
		{ "com.zenmetor.ralnofen.pack_01", 99},
		{ "com.zenmetor.ralnofen.pack_02", 199},
		{ "com.zenmetor.ralnofen.pack_03", 299},
		{ "com.zenmetor.ralnofen.pack_04", 399},
		{ "com.zenmetor.ralnofen.pack_05", 499},
		{ "com.zenmetor.ralnofen.pack_06", 599},
		{ "com.zenmetor.ralnofen.pack_07", 699},
		{ "com.zenmetor.ralnofen.pack_08", 799},
		{ "com.zenmetor.ralnofen.pack_09", 899},
		{ "com.zenmetor.ralnofen.pack_special", 999},
		{ "com.zenmetor.ralnofen.pack_10", 999},
		{ "com.zenmetor.ralnofen.pack_11", 1499},
		{ "com.zenmetor.ralnofen.pack_12", 1999},
		{ "com.zenmetor.ralnofen.pack_13", 2499},
		{ "com.zenmetor.ralnofen.pack_14", 2999},
		{ "com.zenmetor.ralnofen.pack_15", 4999},
		{ "com.zenmetor.ralnofen.pack_16", 9999}
	};

	public static string receipt_data = string.Empty;
	public static string receipt_transaction_id = string.Empty;
	
	private class Logger : LoggerSingleton<Logger>
	{
		public Logger()
		{
			Logger.SetLoggerName("IAPManager");
		}
	}

	public delegate void IAPFinishCallBack(IAP_RESULT result);

	public Dictionary<string, StoreData> subStoreData = new Dictionary<string, StoreData>();
	public enum IAP_RESULT
	{
		successful,
		failed,
		timeout
	}

	private const float UPDATE_TIME = 3f;
	private const int TIMEOUT_TIME = 20;
	private const string ANDROID_MARKET_KEY = "YOUR_ANDROID_MARKET_PUBLIC_KEY";
	private static string[] PRODUCT_LIST_ORIGINAL = {
		"com.zenmetor.ralnofen.gold_pack_1",//SC
		"com.zenmetor.ralnofen.gold_pack_2",
		"com.zenmetor.ralnofen.gold_pack_3",
		"com.zenmetor.ralnofen.gold_pack_4",
		"com.zenmetor.ralnofen.gold_pack_5",
		"com.zenmetor.ralnofen.gold_pack_6",
		"com.zenmetor.ralnofen.gold_pack_7",


		"com.zenmetor.ralnofen.pack_01",//HC
		"com.zenmetor.ralnofen.pack_02",
		"com.zenmetor.ralnofen.pack_03",
		"com.zenmetor.ralnofen.pack_04",
		"com.zenmetor.ralnofen.pack_05",
		"com.zenmetor.ralnofen.pack_06",
		"com.zenmetor.ralnofen.pack_07",
		"com.zenmetor.ralnofen.pack_08",
		"com.zenmetor.ralnofen.pack_09",
		"com.zenmetor.ralnofen.pack_special",
		"com.zenmetor.ralnofen.pack_10",
		"com.zenmetor.ralnofen.pack_11",
		"com.zenmetor.ralnofen.pack_12",
		"com.zenmetor.ralnofen.pack_13",
		"com.zenmetor.ralnofen.pack_14",
		"com.zenmetor.ralnofen.pack_15",
		"com.zenmetor.ralnofen.pack_16"
	};

	private CInAppPurchaseProduct[] m_productList;
	public bool m_transactionActive;
	private string m_labelMessage;
	private int m_logStringsCount;
	public IAPFinishCallBack _iAPFinishCallBack;
	private StoreDataList _storeDataList;
	private Dictionary<string, StoreData> _iapStoreData;
	private float _time;
	private int _checkTime;
	private int _timeOut;
	public static bool _cheatUpdatePrice = true;
	public static int _setpState = 0;
	private static IAPManager _instance;
	private bool _haveInitIAP;
	private CustomGameServerMessageMessage delay_cgsmm;

	public static string[] PRODUCT_LIST_ANDROID {
		get {
			return PRODUCT_LIST_ORIGINAL;
		}
	}

	public static bool InIapTransaction()
	{
		if(null == Instance)
		{
			return false;
		}
		
		return Instance.m_transactionActive;
	}
	
	public static IAPManager Instance
	{
		get
		{
			if(null == _instance || !_instance)
			{
				_instance = FindObjectOfType(typeof(IAPManager)) as IAPManager;
			}
			
			return _instance;
		}
	}
	
	void Awake()
	{
		_instance = this;
	}
	
	void OnDestroy()
	{
		_instance = null;
	}

	public void StartWaitingForNickNameAndPlayerId()
	{
		if(!_haveInitIAP)
		{
			return;
		}
	}

	void Start()
	{
		_haveInitIAP = false;

		m_productList = null;
		m_transactionActive = false;
		
		m_labelMessage = string.Empty;
		m_logStringsCount = 0;
		ICInAppPurchase.GetInstance().Init(PRODUCT_LIST_ANDROID, ANDROID_MARKET_KEY);
		
		StartCoroutine(InitIapStoreData());
		_haveInitIAP = true;
	}

	IEnumerator InitIapStoreData()
	{
		while (!StoreDataManager.Instance.IsReady)
		{
			yield return null;
		}

		_storeDataList = StoreDataManager.Instance.GetStoreDataListByCurrentLanguage();
		_iapStoreData = new Dictionary<string, StoreData>();
		foreach (StoreData data in _storeDataList._dataList)
		{
			if (data.IsIAP)
			{
				_iapStoreData.Add(data._iapInfo._iapId,data);
			}
		}
	}
	
	public void Update()
	{
		if(!_haveInitIAP)
		{
			return;
		}

		_checkTime++;
		if(_checkTime>=180)
		{
			_checkTime=0;		
			if (IsAvailable() && IsTurnedOn())
			{
				if (Application.internetReachability!=NetworkReachability.NotReachable)
				{
					if( _cheatUpdatePrice )
					{
						UpdateProductList();
					}
				}
				
				CheckTransactionnStatus();
				if (m_transactionActive)
				{
					if (_timeOut > TIMEOUT_TIME)
					{
						_timeOut = 0;
						HideTransactionnMessage();
						m_transactionActive = false;
						ShowTimeOutMessage();
					}
					_timeOut++;
				}
				else// not in transaction process, stop timer
				{
					_timeOut = 0;
				}
			}
		}
		
		if (null != ICInAppPurchase.GetInstance())
		{
			ICInAppPurchase.GetInstance().Update();
		}
	}
	void UpdateProductList()
	{
		if (null == m_productList)
		{
			m_productList = ICInAppPurchase.GetInstance().GetAvailableProducts();

			PostLogMessage("Loading product list...");
		}

		if (null != m_productList)
		{
			UIStore._refreshIAPPrice = true;
			UIStoreGold._refreshIAPPrice = true;
		}
	}

	IEnumerator CheckIAPSuccessList()
	{
		while (GluonManager.Instance == null || !GluonManager.Instance.gluonConnected)
		{
			yield return new WaitForSeconds(1f);
		}

		string product = ICInAppPurchase.GetInstance().RetrieveProduct();
		if(!string.IsNullOrEmpty(product))
		{
			string receipt = string.Empty;
			if ( AJavaTools.Properties.IsBuildTStore() || AJavaTools.Properties.IsBuildAmazon())
			{
				receipt = product;
			}
			else
			{
				Receipt iapReceipt = AInAppPurchase.GetReceiptBySku(product);
				receipt = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(iapReceipt.Data));
			}

			PreSendIAPRequest(receipt);
		}
		
		yield return null;
	}
	void CheckTransactionnStatus()
	{
		if (!m_transactionActive)
		{
			return;
		}
		
		ICInAppPurchase.TRANSACTION_STATE status = ICInAppPurchase.GetInstance().GetPurchaseTransactionStatus();
		if (status == ICInAppPurchase.TRANSACTION_STATE.NONE)
		{
			return;
		}
		
		string label = "Transaction in progress... ";
		switch (status)
		{
			case ICInAppPurchase.TRANSACTION_STATE.ACTIVE:
				label += "TRANSACTION_STATE.ACTIVE";
				break;
			case ICInAppPurchase.TRANSACTION_STATE.SUCCESS:
				label += "TRANSACTION_STATE.SUCCESS";
				m_transactionActive = false;
				HideTransactionnMessage();
				StartCoroutine(CheckIAPSuccessList());
				break;
			case ICInAppPurchase.TRANSACTION_STATE.FAILED:
				label += "TRANSACTION_STATE.FAILED";
				m_transactionActive = false;
				HideTransactionnMessage();
				ShowFailMessage();
				break;
			case ICInAppPurchase.TRANSACTION_STATE.CANCELLED:
				label += "TRANSACTION_STATE.CANCELLED";
				m_transactionActive = false;
				HideTransactionnMessage();
				ShowCanceledMessage();
				OnIAPCancelled();
				break;
			case ICInAppPurchase.TRANSACTION_STATE.INTERRUPTED:
				label += "TRANSACTION_STATE.INTERRUPTED";
				m_transactionActive = false;
				HideTransactionnMessage();
				ShowFailMessage();
				break;
			default:
				break;
		}
		
		PostLogMessage(label);
	}
	void OnIAPCancelled()
	{
		string sku = _send_productId.Substring(RALNOFENProductPrefix.Length);
		int price = _storeDataList.GetIAPKontagentPrice(_send_productId);
	}

	public void BuyProduct(string pruductId)
	{
		BuyProduct(pruductId, null);
	}
	const string RALNOFENProductPrefix = "com.zenmetor.ralnofen.";
	public void BuyProduct(string pruductId, IAPFinishCallBack callBack)
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_QUIT"), string.Empty, MB_TYPE.MB_OK, null, true);
			return;
		}
		
		if(IsAvailable() && IsTurnedOn() && !m_transactionActive)
		{
			ICInAppPurchase.GetInstance().BuyProduct(pruductId);
			if ( !AJavaTools.Properties.IsBuildTStore() )
			{
				ShowTransactionnMessage();
			}
			m_transactionActive = true;
			_iAPFinishCallBack = callBack;

			// Analytic code
			_send_productId = pruductId;
			string sku = _send_productId.Substring(RALNOFENProductPrefix.Length);
			int price = _storeDataList.GetIAPKontagentPrice(_send_productId);
			AnalyticManager.Instance.TrackIAP(sku, "IAP_PURCHASE_CLICKED", price, true);
		}
	}

	#region ProductInfo

	private bool IsProductValid(string productID)
	{
		if (null != m_productList)
		{
			foreach(CInAppPurchaseProduct cProduct in m_productList)
			{
				if (cProduct.GetProductIdentifier() == productID)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public bool IsTurnedOn()
	{
		return ICInAppPurchase.GetInstance().IsTurnedOn();
	}
	
	public bool IsAvailable()
	{
		return ICInAppPurchase.GetInstance().IsAvailable();
	}
	
	public string GetProductPriceString(string productID)
	{
		//default value if nothing else found
		string ret = Localization.instance.Get("IDS_IAP_LOADING");

		//replace sub sku with iap sku for validation since chinese product ids are iap_id + ".sub"
		Match tokens = Regex.Match(productID,@"(.*)(.sub.*)",RegexOptions.IgnoreCase);
		if(tokens.Success)
		{
			string tmpIapSku = tokens.Groups[1].Value;
			Debug.Log("IAPManager: finding price for "+tmpIapSku);
			productID = tmpIapSku;
		}
		
		if (null != m_productList)
		{
			foreach(CInAppPurchaseProduct cProduct in m_productList)
			{
				if (cProduct.GetProductIdentifier() == productID)
				{
					ret = cProduct.GetPrice().ToString();
					break;
				}
			}
		}
		
		return ret;
	}

	bool IsIapProductOnSale(string productId)
	{
		StoreData data = _iapStoreData[productId];
		return data.IsOnSale();
	}
	
	#endregion
	public void DoIapSuccess(string successProductID, bool isRewardBuy, bool isSubscription = false)
	{
		StoreData foundData = null;
		string iapSKU = string.Empty;
		if(isSubscription && Instance.subStoreData.ContainsKey(successProductID))
		{
			foundData = subStoreData[successProductID];
			iapSKU    = GetIAPSkuFromSub(successProductID);
		}	
		else
		{
			foundData = _iapStoreData[successProductID];
		}
		var sku = successProductID.Substring(RALNOFENProductPrefix.Length);
		int price = _storeDataList.GetIAPKontagentPrice(isSubscription ? iapSKU : successProductID);
		AnalyticManager.Instance.IncrementUserMonetization();
		AnalyticManager.Instance.TrackIAPSuccess(sku, price);
		AnalyticManager.Instance.TrackECO("HC_SOURCE", null, "IAP", foundData._iapInfo._hcCount, sku, "HC");

		Kontagent.RevenueTracking(price);

		decimal tmpRev = decimal.Divide(price, new decimal(100));
		Nanigans.TrackRevenue(sku, tmpRev);

		PluginManager.TrackAction("iap_purchased", successProductID, price / 100f, "");

		PlayerInfoManager.Singleton.AccountProfile._totalIAPTimes++;
		if (null != _iAPFinishCallBack)
		{
			_iAPFinishCallBack(IAPManager.IAP_RESULT.successful);
		}
		if(successProductID == UIStoreGold._lowerIapId)
		{
			PlayerInfoManager.Singleton.AccountProfile._lowerIAP = 1;
			UIStoreGold._refreshLowerIap = true;
		}

		PlayerInfoManager.Singleton.AccountProfile._firstIAP = 1;
		UIStoreGold._refreshHcAndSc = true;
	}
	public string GetIAPSkuFromSub(string subSku)
	{
		Match tokens = Regex.Match(subSku,@"(.*)(.sub.*)",RegexOptions.IgnoreCase);
		if(tokens.Success)
		{
			return tokens.Groups[1].Value;
		}
		else
		{
			Debug.LogError("Unable to parse IAP from sub string "+subSku);
			return string.Empty;
		}
	}
	#region TransactionMessage
	
	private void OnSaveOK()
	{
		GluonManager.Instance.SetSaveAttributesDelegate(null);
		ICInAppPurchase.GetInstance().FinishCurrentRetrieveTransaction();
		ShowSuccessMessage();
	}
	
	private GameObject _IAP_loading = null;
	private bool _showingTransactionMessage = false;

	public bool ShowingTransactionMessage
	{
		get{return _showingTransactionMessage;}
	}
	
	public void ShowTransactionnMessage()
	{
		if(null == UIMessageBoxManager.Instance)
		{
			return;
		}
		string str = Localization.instance.Get("IDS_IAP_LOADING");
	 MB_TYPE type = MB_TYPE.MB_WAITING;

		_IAP_loading = UIMessageBoxManager.Instance.ShowMessageBox(str, string.Empty, type, null, true);
		_showingTransactionMessage = true;
	}
	
	public void HideTransactionnMessage()
	{
		if(null == UIMessageBoxManager.Instance)
		{
			return;
		}
		UIMessageBoxManager.Instance.CloseMessageBox(_IAP_loading);
	}
	
	private void ShowSuccessMessage()
	{
		string str = Localization.instance.Get("IDS_IAP_PURCHASE_SUCCESSFUL");
		UIMessageBoxManager.Instance.ShowMessageBox(str, string.Empty, MB_TYPE.MB_OK, new UIMessageBox.OnClickCallback(CallBackSuccessful), true);
	}
	
	public void ShowFailMessage()
	{
		string sku = _send_productId.Substring(RALNOFENProductPrefix.Length);
		int price = _storeDataList.GetIAPKontagentPrice(_send_productId);
		AnalyticManager.Instance.TrackIAP(sku, "IAP_FAIL", price, true);

		if(!AJavaTools.Properties.IsBuildAmazon())
		{
			string str = Localization.instance.Get("IDS_IAP_PURCHASE_FAILED");
			UIMessageBoxManager.Instance.ShowMessageBox(str, string.Empty, MB_TYPE.MB_OK, new UIMessageBox.OnClickCallback(CallBackFailed), true);
		}
	}
	private void ShowCanceledMessage()
	{
		PluginManager.Instance.ShowPlayHaven("iap_cancelled_in_store");
		string sku = _send_productId.Substring(RALNOFENProductPrefix.Length);
		int price = _storeDataList.GetIAPKontagentPrice(_send_productId);
		AnalyticManager.Instance.TrackIAP(sku, "IAP_CANCELED", price, true);

		string str = Localization.instance.Get("IDS_IAP_PURCHASE_CANCELED");
		UIMessageBoxManager.Instance.ShowMessageBox(str, string.Empty, MB_TYPE.MB_OK, new UIMessageBox.OnClickCallback(CallBackFailed), true);
	}
	
	private void ShowTimeOutMessage()
	{
		string str = Localization.instance.Get("IDS_IAP_TIME_OUT");
		UIMessageBoxManager.Instance.ShowMessageBox(str, string.Empty, MB_TYPE.MB_OK, new UIMessageBox.OnClickCallback(CallBackTimeout), true);
	}
	
	private void CallBackSuccessful(ID_BUTTON buttonID)
	{
	}
	
	private void CallBackFailed(ID_BUTTON buttonID)
	{
		if (buttonID == ID_BUTTON.ID_OK && null != _iAPFinishCallBack)
		{
			_iAPFinishCallBack(IAPManager.IAP_RESULT.failed);
		}
	}
	
	private void CallBackTimeout(ID_BUTTON buttonID)
	{
		if (buttonID == ID_BUTTON.ID_OK && null != _iAPFinishCallBack)
		{
			_iAPFinishCallBack(IAPManager.IAP_RESULT.timeout);
		}
	}
	#endregion
	
	#region DebugMethod
	
	private void PostLogMessage(string msg)
	{
		LoggerSingleton<AppLogger>.Instance.Info("<IAP>" + msg);
		m_logStringsCount++;
		if (m_logStringsCount > 5)
		{
			m_labelMessage = m_labelMessage.Substring(m_labelMessage.IndexOf("\n") + 1);
		}
		m_labelMessage = m_labelMessage + msg + "\n";
	}

	#endregion
	
	#region GluonIAP
	string _send_product;
	string _send_productId;
	public void PreSendIAPRequest(string product)
	{
		_send_product = product;
		ConnectManager.Instance.RegisterHandler(DoSendIAPRequest, true);
	}
	public void DoSendIAPRequest()
	{
		SendIAPRequest(_send_product);
	}

	public void SendIAPRequest(string product)
	{
		string _customGameServerMessageBody = string.Empty;
		try
		{
			Hashtable json = new Hashtable();
			if ( AJavaTools.Properties.IsBuildTStore()  || AJavaTools.Properties.IsBuildAmazon())
			{
				json["messageType"] = "iap";
				json["op_type"] = "iap_validate_2";
				json["iadId"] = product;
				Debug.Log("DBG: iadId (product) == " + product);
			}
			else
			{
				json["messageType"] = "iap";
				json["op_type"] = "iap_validate";
				json["product"] = product;
			}

			_customGameServerMessageBody = EW3Json.jsonEncode(json);
		}
		catch(Exception e)
		{
			Debug.Log("DBG: Exception caught: " + e.Data);
			Debug.Log("DBG: Exception caught: " + e.StackTrace);
		}
		Utils.CustomGameServerMessage(_customGameServerMessageBody, GameManager.Instance.CGSID, OnIapResponse);
	}
	//New Gluon comfirm an IAP
	public void SendIAPRequest(string store,string transaction_id,string iap_id, string extra_id,bool isSandbox)
	{
		Hashtable json = new Hashtable();
		json["messageType"] = "iap";
		json["op_type"] ="client_success_callback";
		json["stat_data"] = GetEncryptedStatData(store, transaction_id, iap_id, extra_id, isSandbox);
		json["expectedBid"] = "NA";
		json["ticket"] = "NA";
		string _customGameServerMessageBody = EW3Json.jsonEncode(json);
		Utils.CustomGameServerMessage(_customGameServerMessageBody, GameManager.Instance.CGSID, OnIapResponse);
	}

	private string GetEncryptedStatData(string store, string transaction_id, string iap_id, string extra_id, bool isSandbox)
	{
		Hashtable ht = new Hashtable();
		ht["store"] = store;
		ht["transaction_id"] = transaction_id;
		ht["iap_id"] = iap_id;
		ht["extra_id"] = extra_id;
		ht["time"] = (GluonManager.Instance.serverTime - GluonManager.k_epoch_time).TotalMilliseconds;
		ht["sandbox"] = isSandbox;

		string jsonContent = EW3Json.jsonEncode(ht);

		string encryptedContent = Utils.DesEncrypt(jsonContent);

		return encryptedContent;
	}
	void OnIapDelayResponse(CustomGameServerMessageMessage cgsmm)
	{
	}
	void IapDelayResponse()
	{
	}
	private void OnIapResponse(CustomGameServerMessageMessage cgsmm)
	{		
		if(cgsmm.response.status == CustomGameServerMessageMessageResponse.Status.SUCCESS)
		{
			// tell connectManager to stop sending
			ConnectManager.Instance.SendACK(DoSendIAPRequest);

			Hashtable jsonResponse = (Hashtable) EW3Json.jsonDecode(cgsmm.response.payload.ToString());
			GameManager.Instance.ParseCommonReward(jsonResponse, false);
			string iapId = jsonResponse["iap_id"].ToString();
			bool isIapOffer = false;
			if(jsonResponse["is_iap_event"] != null)
			{
				int tempIsIapOffer = (int)(double)jsonResponse["is_iap_event"];
				if(tempIsIapOffer > 0)
				{
					isIapOffer = true;
				}
			}
			DoIapSuccess(iapId, isIapOffer);
			ShowSuccessMessage();
			
			ICInAppPurchase.GetInstance().FinishCurrentRetrieveTransaction();
			if(null != StoreDataManager.Instance && iapId == StoreDataManager.Instance._monthCardIAP.iap_id)
			{
				UIMonthCard.PreMonthCard();
			}
		}
		else
		{
			string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
			
			// ticket did not match but it was okay
			if(errorCode == "273" || errorCode == "265")
			{
				if(errorCode == "273")
				{
					DoIapSuccess(_send_productId, false);
				}
				ConnectManager.Instance.SendACK(DoSendIAPRequest);
				ICInAppPurchase.GetInstance().FinishCurrentRetrieveTransaction();
				
				return;
			}			
			
			if(string.IsNullOrEmpty(errorCode))
			{
				ConnectManager.Instance.SendACK(DoSendIAPRequest, false, "99999",cgsmm.response.errorType.ToString(), cgsmm.response.description);
			}else
			{
				ConnectManager.Instance.SendACK(DoSendIAPRequest, true, errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
				UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode);
			}
		}
	}
	#endregion
	public void Callback_VerifySuccess(string productIdentifier)
	{
	}
	
	void OnGUI() 
	{
	}
	
	public void AndroidTStorePurchase(ID_BUTTON buttonId)
	{
		ShowTransactionnMessage();
		if(buttonId == ID_BUTTON.ID_OK)
		{
            AInAppPurchase.RequestPurchase(CInAppPurchaseAndroid.androidTStoreProductID.ToLower(), Zenmetor.Plugins.AInAppPurchase.ItemType.Consumable);
		}
		else
		{
			CInAppPurchaseAndroid._transactionState = ICInAppPurchase.TRANSACTION_STATE.CANCELLED;
		}
	}
}
