using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Zenmetor.Plugins.AStats;
using Zenmetor.Plugins.ANotificationManager;
using Zenmetor.Plugins.AInAppPurchase;
using Zenmetor.Plugins.AAds;

#if UNITY_ANDROID
#endif

public class AndroidPluginsManager : MonoBehaviour
{
    private static AndroidPluginsManager _instance;
    private bool _pluginsInitialized = false;
    private bool isRegisteredWithGcm = false;
    private bool outOfSpacePromptShowed = false;
    private string registrationToken = null;

    public Dictionary<string, GWSubscriptionRecommendation_Unity> subsDictionary = new Dictionary<string, GWSubscriptionRecommendation_Unity>();

    public static AndroidPluginsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AndroidPluginsManager", typeof(AndroidPluginsManager));
                DontDestroyOnLoad(go);
                _instance = go.GetComponent<AndroidPluginsManager>();
            }
            return _instance;
        }
    }

    public bool Initialized
    {
        get { return _pluginsInitialized; }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void InitAIAP()
    {
        string buildType = "google";
        if (AJavaTools.Properties.IsBuildAmazon())
        {
            buildType = "amazon";
        }
        if(AJavaTools.Properties.IsBuildTStore())
        {
            buildType = "tstore";
        }

        var props = new InAppPurchaseProperties();
        props.BuildType = buildType;
        props.PlayHavenVirtualGoodPromotion = false;
        AInAppPurchase.Init(props);
    }

    public void Init()
    {        
        if (!_pluginsInitialized)
        {
            AJavaTools.AJavaTools.Init(gameObject);
            
            AJavaTools.Util.VerifySignature();

            AStats.Init();

            Zenmetor.Plugins.AStats.Nanigans.Init(string.Empty);
            AStats.Kontagent.StartSession();
            ANotificationManager.Init();
            ANotificationManager.SetEnabled(true);
            ANotificationManager.RegisteredWithGcm += OnRegisteredWithGcm;
            ANotificationManager.RegisterWithGcm();
            AStats.Flurry.StartSession();
            Zenmetor.Plugins.AStats.AdX.Init();
            AAds_Wrapper.Init();
            AAds_Wrapper.Instance.VideoStarted += () => PluginManager.Instance.OnVideoStarted();
            AAds_Wrapper.Instance.VideoFinished += () => PluginManager.Instance.OnVideoFinished();
            AAds_Wrapper.Instance.VideoRewarded += (success, name, amount) => { if (success && name == CVA.Manager.DefaultCurrencyName) PluginManager.Instance.OnReward(amount, AAds_Wrapper.RewardSourceToOpType("adcolony")); else CVA.Manager.Instance.RewardHandler(success, name, amount); };

            InitAIAP();

            Zenmetor.Plugins.ACustomerSupport.CustomerSupport.Init();

            if (!PlayerPrefs.HasKey("HelpShiftInstallTime"))
            {
                PlayerPrefs.SetString("HelpShiftInstallTime", DateTime.Now.ToString());
            }

            _pluginsInitialized = true;
            OutOfSpacePrompt("Loading");

            if (AJavaTools.Properties.IsBuildGoogle()) 
            {
                StartCoroutine(StartGWallet());
            } 
            else 
            {
                Debug.LogError("GWallet not supported on this device");
            }
        }
    }

    IEnumerator StartGWallet()
    {
        while (string.IsNullOrEmpty(zenmetor.Telbeto.Gluon.Instance.playerInfo.playerId))
        {
            yield return null;
        }
        
        GWalletHelper.Init(gameObject, zenmetor.Telbeto.Gluon.Instance.playerInfo.playerId);
    }
    
    void onGWalletSubscriptionRecommendationsChanged()
    {
        foreach (GWSubscriptionRecommendation_Unity sub in GWalletHelper.subscription_recommendations)
        {
            Match m = Regex.Match(sub.m_storeSkuCode, @"(.*)(.sub.*)", RegexOptions.IgnoreCase);
            // Here we check the Match instance.
            if (m.Success) 
            {
                // Finally, we get the Group value and display it.
                string key = m.Groups[1].Value;
                if(subsDictionary.ContainsKey(key))
                {
                    subsDictionary[key] = sub;
                }
                else
                {
                    subsDictionary.Add(key, sub);
                }
                Debug.LogError("AndroidPluginsManager: adding sub " + key + " -> " + sub.m_storeSkuCode);
            }
        }
    }
    
    void onGWalletBalanceChanged()
    {
        Debug.Log("[GWH] onGWalletBalanceChanged() " + GWalletHelper.GetBalance());
        if(GWalletHelper.GetBalance() > 0)
        {
            PluginManager.Instance.OnReward(GWalletHelper.GetBalance(), AAds_Wrapper.RewardSourceToOpType("trialpay"));
            GWalletHelper.SubtractCurrency(GWalletHelper.GetBalance(), "DEBIT_IN_APP_PURCHASE", "subscription");
            if (ICInAppPurchase.GetInstance().RetrieveProduct() != null)
            {
                Debug.Log("akt iap success " + ICInAppPurchase.GetInstance().RetrieveProduct());
                CInAppPurchaseAndroid._transactionState = ICInAppPurchase.TRANSACTION_STATE.SUCCESS;
                IAPManager.Instance.m_transactionActive = false;
                IAPManager.Instance.HideTransactionnMessage();
                IAPManager.Instance.DoIapSuccess(ICInAppPurchase.GetInstance().RetrieveProduct(), false, true);
                ICInAppPurchase.GetInstance().FinishCurrentRetrieveTransaction();
                Debug.Log("akt OnReceiptReceived finish transaction");
            }
            Debug.Log("akt OnReceiptReceived finish iap success");
        }
        else
        {
            Debug.LogError("[GWH] onGWalletBalanceChanged() called with zero balance");
        }
    }
    
    public bool IsRegisteredWithGcm
    {
        get { return isRegisteredWithGcm; }
    }
    
    public string RegistrationToken
    {
        get { return registrationToken; }
    }
    
    private void OnRegisteredWithGcm(object sender, RegisteredEventArgs e)
    {
        isRegisteredWithGcm = true;
        registrationToken = e.Token;
    }

    void OnDestroy()
    {
        ANotificationManager.ClearScheduledNotifications();
    }

    public void AndroidQuit()
    {
        StartCoroutine(CoQuit());
    }

    IEnumerator CoQuit()
    {
        Debug.LogError("Android -- QUIT");
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }

    void onTapjoyPointsReceived(string info)
    {
        uint tapjoyGemAmount = Convert.ToUInt32(info);
        TapjoyManager.CheckTapjoyPoint(tapjoyGemAmount);
    }

    public void OutOfSpacePrompt(string callLocation)
    {
        if (!outOfSpacePromptShowed)
        {
            // ONLY FOR ANDROID
            float freeSpace = AJavaTools.DeviceInfo.GetFreeSpace("/sdcard/");
            if (freeSpace <= (1024.0f * 1024) * 100)
            {
                string message = AJavaTools.UI.GetString("out_of_space_prompt");
                AJavaTools.UI.ShowAlert(gameObject.name, "OnClickBackToTownCallback", "", message, Localization.instance.Get("IDS_BUTTON_OK"), "", "");

                outOfSpacePromptShowed = true;

                if (AStats.Kontagent.Initialized)
                {
                    if (callLocation == "Town" || callLocation == "Loading")
                        Zenmetor.Kontagent.Kontagent.LogEvent(callLocation, "PROG", "OUT_OFSPACE");
                }
            }
        }
    }

    void OnClickBackToTownCallback()
    {
    }
}
