using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor;
using Zenmetor.Utils;
using Zenmetor.Plugins.ANotificationManager;
using Zenmetor.Plugins.AStats;
using Zenmetor.Plugins.ASocial;
using Zenmetor.Plugins.AInAppPurchase;
using Zenmetor.Plugins.AAds;

[Serializable]
public class PluginManager : MonoBehaviour, IRestartable
{
	#region constants
	private float _playTimer;
	private float _tapjopTimer;
	private bool _isPlayHavenInit;

	public string _stagePlayHavenToken = "YOUR_PLAYHAVEN_TOKEN";
	public string _stagePlayHavenSecretKey = "YOUR_PLAYHAVEN_SECRET_KEY";

	public string _livePlayHavenToken = "YOUR_PLAYHAVEN_TOKEN";
	public string _livePlayHavenSecretKey = "YOUR_PLAYHAVEN_SECRET_KEY";

	private bool _isFirstShowGameLaunch = true; // the first time called this function

	public string _chartBoostID = "YOUR_CHARTBOOST_APP_ID";
	public string _chartBoostKey = "YOUR_CHARTBOOST_APP_SIGNATURE";

	public string _stageUrbanAirshipKey = "YOUR_STAGE_URBANAIRSHIP_KEY";
	public string _stageUrbanAirshipSecret = "YOUR_STAGE_URBANAIRSHIP_SECRET";

	public string _liveUrbanAirshipKey = "YOUR_LIVE_URBANAIRSHIP_KEY";
	public string _liveUrbanAirshipSecret = "YOUR_LIVE_URBANAIRSHIP_SECRET";

	public string _adxClientId = "YOUR_ADX_CLIENT_ID";
	public string _adxUrlScheme = "YOUR_ADX_URL_SCHEME";
	public string _adxAppleId = "YOUR_APPLE_APP_ID";

	public string helpShiftAPIKey = "YOUR_HELPSHIFT_API_KEY";
	public string helpShiftAppId = "YOUR_HELPSHIFT_APP_ID";
	public string helpShiftDomain = "app.helpshift.example";
	public string licenseURL = "http://www.company.example/";

	#endregion
	
	#region properties and fields
	
	private struct VideoRewardDesc
	{
		public string opType;
		public int amount;
	}

	static Queue<VideoRewardDesc> mVideoRewardPayloads = new Queue<VideoRewardDesc>();


	//Propery setter for AdColonyAppID
	//@param[in]    string      AdColonyAppID
	private static string adColonyAppID = "oK+DXnkkK1P8HqFQOhs0ZtoOEVfNo/lu";
	public static string AdColonyAppID
	{
		get
		{ 
			return Utils.DesDecrypt(adColonyAppID);
		}
		set
		{
			adColonyAppID = value;
		}
	}
	
	//Property setter for AdColonyZoneID
	//@param[in]    string      AdColonyZoneID
	private static string adColonyZoneID = "coqFXUZFl1JdjeLxmwfh/yTBfP/jGzRc";
	public static string AdColonyZoneID
	{
		get
		{ 
			return Utils.DesDecrypt(adColonyZoneID);
		}
		set
		{
			adColonyZoneID = value;
		}
	}

	//Property setter for FlurryApiKey
	//@param[in]    string      FlurryApiKey
	private static string _flurryAdSpaceName = "/gL68Yc8uTuerhp6LEWgHFEuEAQXMQCiXtwXbLFxxCY/Y41SAl4SPQ==";
	public static string FlurryApiKey
	{
		get
		{ 
			return Utils.DesDecrypt(_flurryApiKey);
		}
		set
		{
			_flurryApiKey = value;
		}
	}

	//Property setter for FlurryAdSpaceName
	//@param[in]    string      FlurryAdSpaceName
	public static string FlurryAdSpaceName
	{
		get
		{ 
			return Utils.DesDecrypt(_flurryAdSpaceName);
		}
		set
		{
			_flurryAdSpaceName = value;
		}
	}

	private static string _flurryApiKey = "dx2otFIaQ9/pqOkCLJoA1cLpFu6Yb7f3";
	
	public static string moreGamesType = "playhaven";

	public float PlayTimer
	{
		get{ return _playTimer; }
		set{ _playTimer = value; }
	}

	//Propery setter for Amount
	//@param[in]    int      Amount
	static int _amount = 1; //amount of additional gems awarded to the player
	public static int Amount
	{
		get { return _amount-1; }
		set { _amount = value + 1; }
	}

	private GameCenter _gameCenter;
	public GameCenter gameCenter
	{
		get { return _gameCenter; }
	}

	public static bool _bjTestMAT = false;

	//Propery setter for Instance
	//@param[in]    PluginManager      Instance
	private static PluginManager _instance = null;
	public static PluginManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PluginManager)) as PluginManager;
			}
			return _instance;
		}
	}
	
	#endregion
	
	#region system methods
	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
			PluginPlayHaven.OnDestroy();
		}
	}

	void Awake()
	{
		AndroidPluginsManager.Instance.Init();

		CustomAndroidUtils.Instance.Init();

		_initVideoFlag = false;

        AdxTracking.Init();
        Zenmetor.ChartBoost.ChartBoost.Init(_chartBoostID, _chartBoostKey, new string[0]);
		
		_gameCenter = GetComponent<GameCenter>();

		RestartManager.Instance.RegisterRestartable(this);
	}

	public void Restart()
	{
		_instance = null;
		PluginPlayHaven.OnDestroy();
	}

	bool _helpShiftInitialized = false;
	public void InitHelpShift()
	{
		if (!_helpShiftInitialized)
		{
			HelpShift.Init(helpShiftAPIKey, helpShiftDomain, helpShiftAppId);
			HelpShift.SetUserIdentifier(GluonManager.Instance.AccountName);
			_helpShiftInitialized = true;
		}
	}

	public void InitPlayHaven()
	{
	}
	
	void Start()
	{
	}

	void OnApplicationPause( bool pause )
	{
		if(pause)
		{
			#if UNITY_ANDROID && !UNITY_EDITOR
			PluginPushNotifications.AddLocalPushNotication();
			#endif
		}
		else 
		{
			if(!IAPManager.InIapTransaction() && AAds_Wrapper.Instance != null)
				ShowPlayHaven_LaunchGame(false);
			PluginPushNotifications.ClearBadge();
			PluginPushNotifications.ClearLocalPushNotification();
			ANotificationManager.ClearActiveNotifications();
			ANotificationManager.ClearScheduledNotifications();

			AAds.Tapjoy.GetPoints();
			Zenmetor.Plugins.AAds.SponsorPay.QueryRewards();

			if( AAds_Wrapper.Instance != null && AAds_Wrapper.Instance.OfferWall )
			{
				Instance.ShowPlayHaven( "offerwall_wall" );
				AAds_Wrapper.Instance.OfferWall = false;
			}
		}
	}

	void OnApplicationQuit()
	{
		OnApplicationPause(true);
	}

	// Update is called once per frame
	void Update()
	{
	}
	#endregion

	#region Ad Colony

	public void ShowAdColony()
	{
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get( "IDS_GLUON_MSGBOX_RECONNECT_QUIT" ), "", MB_TYPE.MB_OK, null);
			return;
		}
		AAds_Wrapper.Instance.LaunchVideo("");
	}
	
	public bool IsAdColonyVideoAvailableByZone(string zone_id)
	{
		return true;
	}
	
	public void ShowAdColonyVideoAvailableByZone(string zone_id)
	{
		AAds_Wrapper.Instance.LaunchVideo(zone_id);
	}

	#endregion

	#region PlayHaven/MobilFuse.apps
	
	public void Show_MoreGame()
	{ 
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get( "IDS_GLUON_MSGBOX_RECONNECT_QUIT" ), "", MB_TYPE.MB_OK, null);
			return;
		}

		Zenmetor.Plugins.AInAppPurchase.Marketplace.LaunchGetMoreGames();
	}
	
	public void ShowPlayHaven_LaunchGame(bool checkFirst)
	{
		if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._used)
		{
			if(!checkFirst || _isFirstShowGameLaunch)
			{
				_isFirstShowGameLaunch = false;
				PluginPlayHaven.ShowWindow("game_launch");
			}
		}
	}
	
	public void ShowPlayHaven_LaunchStore()
	{
		if (!TutorialTownManager.Instance._inTutorialFlag)
		{
			PluginPlayHaven.ShowWindow("store_launch");
		}
	}
	
	public void ShowPlayHaven_CloseStore()
	{
		if (!TutorialTownManager.Instance._inTutorialFlag)
		{
			PluginPlayHaven.ShowWindow("store_close");
		}
	}
	
	public void ShowPlayHaven_LaunchBank()
	{
		if (!TutorialTownManager.Instance._inTutorialFlag)
		{
			PluginPlayHaven.ShowWindow("bank_launch");
		}
	}
	
	public void ShowPlayHaven_CloseBank()
	{
		if (!TutorialTownManager.Instance._inTutorialFlag && GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_TOWN )
		{
			PluginPlayHaven.ShowWindow("bank_close");
		}
	}
	
	public void ShowPlayHaven_InsufficientFundsHc()
	{
		if (!TutorialTownManager.Instance._inTutorialFlag)
		{
			PluginPlayHaven.ShowWindow("insufficient_funds_hc");
		}
	}
	
	public void ShowPlayHaven(string placement)
	{
		PluginPlayHaven.ShowWindow(placement);
	}

	public string GetPlayHavenBadgeNumber()
	{
		return string.Empty;
	}

	public void CheckAndShowPlayHavenAfterMission(bool isSuccess)
	{
		if (!TutorialTownManager.Instance.IfAllTutorialHaveFinish())
		{
			return;
		}
		
		if (LevelManager.Singleton.GetCurrentLevelData() != null)
		{
			string levelStr = LevelManager.Singleton.GetCurrentLevelData()._level;
			levelStr = LevelManager.Singleton.CurrentDifficultyLevel.ToString() + "_" + levelStr;
			
			int value = 0;
			
			// init the state
			if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playhavenCounter.ContainsKey(levelStr))
			{
				value = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playhavenCounter[levelStr];
			}
			
			if (isSuccess)
			{
				if ((value & (1 << 8)) == 0)
				{
					// do success playhaven call
					value |= (1 << 8);
					string placement = "mission_" + levelStr + "_success_1";
					ShowPlayHaven(placement);
				}
			}
			else
			{
				int failTime = (value & ((1 << 2) - 1)) + 1;
				// fail for 1, 3, 4, ... times
				if (failTime == 1 || failTime == 3)
				{
					// fail for 1, 3 times
					string placement = "mission_" + levelStr + "_failure_";
					placement += failTime.ToString();
					ShowPlayHaven(placement);
				}
				
				if (failTime < 4)
				{				
					// fail for 1, 2, 3
					// set the flags at first 2(2^2 = 4) bits
					value &= (~((1 << 2) - 1));
					value |= (failTime & ((1 << 2) - 1));
				}
			}
			
			PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playhavenCounter[levelStr] = value;
		}
	}
	#endregion

	public static void TrackAction_TutorialComplete()
	{
		AdxTracking.TrackAction("tutorial_complete");
	}

	public static void TrackAction(string eventName, string itemName, float itemPrice, string currencyCode)
	{
		AdxTracking.TrackSuccessfulPurchase(itemPrice, currencyCode);
	}

	public void OnReward(int amount, string opType)
	{
		VideoRewardDesc desc;
		desc.opType = opType;
		desc.amount = amount;
		mVideoRewardPayloads.Enqueue(desc);
		ConnectManager.Instance.RegisterHandler(ServerClaimBonus, true);
	}

	bool hasBGMBeenEnabled = false;
	public void OnVideoStarted()
	{
		hasBGMBeenEnabled = SoundManager.Instance.EnableBGM;
		SoundManager.Instance.EnableBGM = false;
	}

	public void OnVideoFinished()
	{
		SoundManager.Instance.EnableBGM = hasBGMBeenEnabled;
	}

	static void ServerClaimBonus()
	{
		if(mVideoRewardPayloads.Count == 0)
		return;

		VideoRewardDesc desc = mVideoRewardPayloads.Peek();

		//// Construct the CGS message.
		string payload = "{\"messageType\":\"tapjoy\", " +
			"\"op_type\": \"claim_" + desc.opType + "\", " +
			"\"value\": \"" + Utils.DesEncrypt(desc.amount.ToString()) + "\"}";
		Utils.CustomGameServerMessage(payload, GameManager.Instance.CGSID, OnClaimBonus);
	}

	static void OnClaimBonus(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
	{
		if (cgsmm.succeeded)
		{
			ConnectManager.Instance.SendACK(ServerClaimBonus, true);
			Hashtable hashtable = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString());
			int awarded_amount = (int)(double)hashtable["hc_current"] - PlayerInfoManager.Singleton.AccountProfile.HardCurrency;
			GameManager.Instance.ParseCommonReward(hashtable);

			AnalyticManager.Instance.TrackECO("HC_SOURCE", null, "VIDEOADS", awarded_amount, "video_ad", "HC");

			Amount += awarded_amount;

			mVideoRewardPayloads.Dequeue();
			if(mVideoRewardPayloads.Count == 0)
			{
				string msg = string.Empty;
				if(Amount > 1)
					msg = Localization.instance.Get("IDS_TAPJOY_GET_GEMS");
				else
					msg = Localization.instance.Get("IDS_TAPJOY_GET_ONE_GEM");

				string s = string.Format(msg, Amount);

				UIMessageBoxManager.Instance.ShowMessageBox(s, "", MB_TYPE.MB_OK, null);
				Amount = 0;
			}
		}
		else
		{
			if (cgsmm.response.payload == null)
			{
				// We don't know what to do in this case
				// For now, just resolve it and move on...
				ConnectManager.Instance.SendACK(ServerClaimBonus, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
			}
			else
			{
				var errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload.ToString());
				if (string.IsNullOrEmpty(errorCode))
				{
					ConnectManager.Instance.SendACK(ServerClaimBonus, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
				}
				else
				{
					// send ack
					ConnectManager.Instance.SendACK(ServerClaimBonus, true, errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
					mVideoRewardPayloads.Dequeue();
					// Popup Error
					UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode, null);
				}
			}
		}
	}

    #region old init
    private bool _initVideoFlag = false;
	public void InitVideo()
	{
	}
	#endregion
 }
