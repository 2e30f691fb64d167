/*
 * Runs a persistent singleton MonoBehaviour that queues asset-bundle index downloads, hands them
 * one at a time to DynamicContent, and reads a server post JSON that configures services and
 * decides whether play may go on. Server roots and paths are built from the region choice stored
 * in PlayerPrefs, an optional runtime override and DynamicContent.Impl settings. Callers call Init
 * and then CheckDynamicContentInfo. Update does nothing until the dynamic content info is Ready;
 * it then prunes stored and queued indices against that info once, and starts the head of
 * downloadList whenever no download is current. Results reach the game only through the public
 * delegate fields, and finished background indices are remembered as a comma-separated PlayerPrefs
 * string.
 */
using System.Collections;
using System.Collections.Generic;
using zenmetor;
using Zenmetor;
using Zenmetor.ABTesting;
using Zenmetor.AssetBundles;
using Zenmetor.AssetBundles.DownloadManager;
using Zenmetor.DynamicContentPipeline;
using Zenmetor.Utils;
using UnityEngine;

public class EW3DownloadManager : MonoBehaviour, IRestartable
{
	/// <summary>
	/// Created lazily by CheckDynamicContentInfo and reused after that; Update,
	/// IsIndexInDCInfoCache and CurrentAssetBundleTag treat it as absent until its Ready flag is
	/// set.
	/// </summary>
	private DynamicContentInfo DCInfoCache = null;
	
	/// <summary>
	/// One queued index. Its name and type are fixed when AddDownloadIndex creates it, while
	/// IndexDownloadInfo starts null and is only read here by the progress methods, which report
	/// nothing for it while it is still null.
	/// </summary>
	public class EW3IndexDownloadInfo
	{
		public EW3IndexDownloadInfo(string name, DownloadType type)
		{
			IndexDownloadType = type;
			IndexDownloadName = name;
			IndexDownloadInfo = null;
		}
		
		public DownloadType IndexDownloadType {get;set;}
		public string IndexDownloadName {get;set;}
		public IndexInfo IndexDownloadInfo {get;set;}
	}
	
	public class EW_SERVERS
	{
		public const string TEST = "test";
		public const string IOS_CN = "iOS_CN";
		public const string IOS_GLOBAL = "iOS_GLOBAL";
		
		public const string ANDROID_CN = "Android_CN";
		public const string ANDROID_GLOBAL = "Android_GLOBAL";
	}
	
	
	public enum DownloadType
	{
		DT_Foreground,
		DT_Background
	}
	
	public enum IndexCheckResult
	{
		ICR_AllFinished,
		ICR_Downloading,
		ICR_WaitingForDownload,
		ICR_NotInList
	}
	
	public enum ServerSelectionType
	{
		SST_NoSelect,
		SST_China,
		SST_Global
	}
	
	public delegate void OnDownloadSuccessDelegate( EW3IndexDownloadInfo indexInfo);
	// Download callback when succeed.
	public OnDownloadSuccessDelegate OnDownloadSuccess;
	
	public delegate void OnDownloadFailedDelegate( EW3IndexDownloadInfo indexInfo);
	// Download callback when failed.
	public OnDownloadFailedDelegate OnDownloadFailed;

	public delegate void OnStartNewDownloadDelegate( EW3IndexDownloadInfo indexInfo);
	// Download callback when received over-all start notification.
	public OnStartNewDownloadDelegate OnStartNewDownload;

	public delegate void OnAllDownloadFinishedDelegate();
	// Download callback when download list is empty.
	public OnAllDownloadFinishedDelegate OnAllDownloadFinished;

	/// <summary>
	/// Receives the force-update URL after ProcessURL; raising it makes DoGetServerPost stop before
	/// the whitelist and maintenance checks.
	/// </summary>
	public delegate void OnForceUpdateDelegate( string URL);
	public OnForceUpdateDelegate OnForceUpdate;

	/// <summary>
	/// Receives the maintenance page URL after placeholder replacement; it is never raised for a
	/// whitelisted device.
	/// </summary>
	public delegate void OnServerMaintainingDelegate( string URL);
	public OnServerMaintainingDelegate OnServerMaintaining;

	public delegate void OnServerAvailableDelegate();
	public OnServerAvailableDelegate OnServerAvailable;
	
	
	/// <summary>
	/// Raised on server post timeout or error and also on dynamic content info failure, so one
	/// handler covers both checks.
	/// </summary>
	public delegate void OnServerCheckFailedDelegate();
	public OnServerCheckFailedDelegate OnServerCheckFailed;

	
	public delegate void OnNoNeedForceUpdateDelegate();
	public OnNoNeedForceUpdateDelegate OnNoNeedForceUpdate;

    public const string URL_SERVER_POST_ROOT_CN_KEY = "UrlServerPostRootCNKey";
    public const string URL_SERVER_POST_ROOT_GLOBAL_KEY = "UrlServerPostRootGlobalKey";

	#region Const Server String
    public static string URL_SERVER_ROOT_DEFAULT_CN = "https://content-cn.example/ralnofen";
    public static string URL_SERVER_ROOT_DEFAULT_GLOBAL = "https://content-global.example/ralnofen";
	
    private const string TRACK_ERROR_CODE_BUNDLE_FAILED  = "80000";
    /// <summary>
    /// Placeholder token that ProcessURL replaces with URL_SERVER_ROOT;
    /// UploadLocalDynamicInfoURLPrefix leaves it unreplaced at its start.
    /// </summary>
    public static string URL_BUNDLE_BASE_ADDRESS = "<baseurl>";
	private const string GLUON_CGSID = "GLUON_CGSID";
	#endregion
	
	#region Property
	
	/// <summary>
	/// Chooses the upload paths independently of the player's saved ServerSelection; it defaults to
	/// global.
	/// </summary>
	private static ServerSelectionType uploadServerSelectionType = ServerSelectionType.SST_Global;
	public static ServerSelectionType UploadServerSelectionType
	{
		get
		{
			return uploadServerSelectionType;
		}
		set
		{
			uploadServerSelectionType = value;	
		}
	}
	
	/// <summary>
	/// When non-empty it wins over the region defaults in URL_SERVER_ROOT; it is set through that
	/// property's setter, which CheckZenmetorOnConfig calls when the server post supplies a root.
	/// </summary>
	static string _overrideServerRoot = null;	//used for dynamic server url.
	public static string UploadServerpostName
	{
		get
		{
			// Only SST_China and SST_Global have file names; SST_NoSelect gives "None".
			switch(UploadServerSelectionType)
			{
			case ServerSelectionType.SST_China:
				return                     "serverpostDefaultCN.json";
			case ServerSelectionType.SST_Global:
				return                     "serverpostDefaultGlobal.json";
			}
			return "None";
		}
	}
	
	public static string UploadServerPlatform
	{
		get
		{
			// Within a region every build branch yields either "amazon" or "android"; only an
			// unselected region reaches "None".
			switch(UploadServerSelectionType)
			{
				case ServerSelectionType.SST_China:
					if(AJavaTools.Properties.IsBuildAmazon()){
						return "amazon";
					}
					else if(AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore()){
						return "android";
					}
					return "android";
				case ServerSelectionType.SST_Global:
					if(AJavaTools.Properties.IsBuildAmazon()){
						return "amazon";
					}
					else if(AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore()){
						return "android";
					}
					return "android";
			}
			return "None";
			
		}
	}
	
	public static string UploadLocalS3BuildJSONAddress
	{
		get
		{
			return "http://203.0.113.10/ew3/" + UploadServerPlatform + "/" + DynamicContent.Impl.Config + "/bundles/" + DynamicContent.Impl.BuildTag;
		}
	}
	
	public static string UploadLocalS3ServerpostJSONAddress
	{
		get
		{
			return "http://203.0.113.10/ew3/" + UploadServerPlatform + "/" + DynamicContent.Impl.Config + "/";
		}
	}
	
	/// <summary>
	/// Extends the build JSON path with /AssetBundles/ and the upload tag.
	/// </summary>
	public static string UploadLocalS3BuildBundleTagAddress
	{
		get
		{
			return "http://203.0.113.10/ew3/" + UploadServerPlatform + "/" + DynamicContent.Impl.Config + "/bundles/" + DynamicContent.Impl.BuildTag + "/AssetBundles/" + DynamicContent.Impl.AssetBundleUploadTag;
		}
	}
	
	public static string UploadLocalDynamicInfoURLPrefix
	{
		get
		{
			return URL_BUNDLE_BASE_ADDRESS + "/" + UploadServerPlatform + "/" + DynamicContent.Impl.Config + "/bundles/" + DynamicContent.Impl.BuildTag + "/AssetBundles/" + DynamicContent.Impl.AssetBundleUploadTag;
		}
	}
	
	/// <summary>
	/// Fallback base index list used when the index_list resource is missing or empty.
	/// </summary>
	public static string[] baseIndexList = new string[] {"index.version"};
	public bool IsServerBlock{get;set;}
	
	bool _inWhitelist = false;
	public bool InWhitelist{get{return _inWhitelist;}}
	
	
	
	/// <summary>
	/// Every server address below is built on this root, so changing the override or
	/// ServerSelection changes all of them at once; an unselected region falls back to the global
	/// default.
	/// </summary>
	public static string URL_SERVER_ROOT
	{
		get 
		{
			if(!string.IsNullOrEmpty(_overrideServerRoot))
			{
				return _overrideServerRoot;	
			}
			switch(ServerSelection)
			{
				case ServerSelectionType.SST_China:
					return URL_SERVER_ROOT_DEFAULT_CN;
				case ServerSelectionType.SST_Global:
					return URL_SERVER_ROOT_DEFAULT_GLOBAL;
			}	
			return URL_SERVER_ROOT_DEFAULT_GLOBAL;
		}
		set {
			_overrideServerRoot = value;
		}
	}
	
	/// <summary>
	/// Path shape is root/platform/config/bundles/buildTag/DynamicContentInfo.json;
	/// DynamicContentInfoAddress appends a random query before use.
	/// </summary>
	public static string DynamicContentInfoAddressDefault
	{
		get 
		{
			return URL_SERVER_ROOT + "/" + ServerPlatform + "/" + DynamicContent.Impl.Config + "/bundles/" + DynamicContent.Impl.BuildTag + "/DynamicContentInfo.json" ;
		}
	}
	
	public static string ABTestingUrl
	{
		get
		{
			return URL_SERVER_ROOT + "/" + ServerPlatform + "/" + DynamicContent.Impl.Config + "/ABTesting/ABTesting_" + DynamicContent.Impl.BuildTag + ".xml";
		}
	}

	public static string LiveOpsRootAddress
	{
		get
		{
			return URL_SERVER_ROOT + "/" + ServerPlatform + "/" + LiveOpsManager.liveOpsUrlConfig + "/ops";
		}
	}
	
	//server news html
	public string ServerNewsAddress
	{
		get 
		{
			return URL_SERVER_ROOT + "/" + ServerPlatform + "/" + DynamicContent.Impl.Config + "/html/serverNews/notice_" + LocalizationContainer.CurSystemLang + ".html" ;
		}
	}
	
	/// <summary>
	/// Returns null when there is no current normal tournament; otherwise it fills the lowercase
	/// &lt;language&gt; token of the rules page path, which ProcessURL's &lt;Language&gt;
	/// replacement would not match.
	/// </summary>
	public string TournamentAddress
	{		
		get 
		{
			if(TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal)!=null)
			{
				string returnString = URL_SERVER_ROOT + "/" + ServerPlatform + "/" + DynamicContent.Impl.Config + "/event/" + TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal)._rulesPageURL ;
				returnString=returnString.Replace("<language>",LocalizationContainer.CurSystemLang);
				return returnString;
			}
			else
				return null;
		}
	}
	
	public string EventListAddress
	{
		get
		{
			return URL_SERVER_ROOT + "/" + ServerPlatform + "/" + DynamicContent.Impl.Config + "/html/serverNews/eventlist_" + LocalizationContainer.CurSystemLang + ".html" ;
		}
	}
	
	public string ServerPostAddressDefault{
		get{
			return URL_SERVER_ROOT + "/" + ServerPlatform + "/" + DynamicContent.Impl.Config + "/serverpost_" + DynamicContent.Impl.BuildTag + ".json";
		}
	}
	
	public static string ServerWebTextureAddress{
		get{
			return URL_SERVER_ROOT + "/" + ServerPlatform + "/" + DynamicContent.Impl.Config; 
		}
	}
	
	public static string CheaterHtmlAddress{
		get{
			return URL_SERVER_ROOT + "/" + ServerPlatform + "/html/cheater";
		}
	}
	
	public static string ServerMusicAddress{
		get{
			return URL_SERVER_ROOT + "/" + ServerPlatform + "/" + DynamicContent.Impl.Config + "/music";
		}
	}
	
	/// <summary>
	/// Set by the first Awake and cleared by Restart or by that instance's OnDestroy.
	/// </summary>
	private static EW3DownloadManager _instance = null;
	public static EW3DownloadManager Instance
	{
		get
		{
			return _instance;
		}
	}
	#endregion
	
	#region Init in First Load
	
	/// <summary>
	/// A second instance removes only this component, not its GameObject, and keeps the first. The
	/// kept instance is registered for restarts and survives scene loads.
	/// </summary>
	private void Awake()
	{
		if(_instance != null){
			Destroy(this);
			return;
		}
		
		_instance = this;
		RestartManager.Instance.RegisterRestartable(this);
		DestroyOnRestart.EnsurePresenceOn(this.gameObject);
		DontDestroyOnLoad(this);	
	}
	
	public void Restart()
	{
		// Clears the singleton and the static DynamicContent callbacks, which would otherwise
		// still hold closures over this manager's download state.
		_instance = null;
		DynamicContent.OnFail = null;
		DynamicContent.OnSuccess = null;
	}
	
	private void OnDestroy()
	{
		if(_instance == this)
			_instance = null;
	}
	
	/// <summary>
	/// Written by CheckBlockPolicy: "no" when a block policy applies, "yes" otherwise;
	/// IsServerSelected reads it back.
	/// </summary>
	public static void SaveServerSelected(bool isSelected)
	{
		PlayerPrefs.SetString(IsServerSelectedKey, isSelected? "yes":"no");
		PlayerPrefs.Save();
	}
	
	public static string ServerPlatform
	{
		get
		{
			switch(ServerSelection)
			{
				case ServerSelectionType.SST_China:
					if(AJavaTools.Properties.IsBuildAmazon()){
						return "amazon";
					}
					else if(AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore()){
						return "android";
					}
					return "android";
				case ServerSelectionType.SST_Global:
					if(AJavaTools.Properties.IsBuildAmazon()){
						return "amazon";
					}
					else if(AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore()){
						return "android";
					}
					return "android";
			}
			return "None";
		}
	}
	
	/// <summary>
	/// Keys of persisted state: the comma-separated background index names, the region as an int,
	/// and the selected flag.
	/// </summary>
	static string BackgroundStorageKey = "BACKGROUND_INDEX_NAMES";
	static string ServerSelectionKey = "ServerSelection";
	static string IsServerSelectedKey = "IsServerSelected";
	static string IsNeedTestServerBlockKey = "IsFirstBlood";
	
	public static bool IsServerSelected
	{
		get
		{
			// A key that was never written counts as unselected, so a fresh install reads false.
			if(!PlayerPrefs.HasKey(IsServerSelectedKey))
			{
				return false;
			}
			
			return PlayerPrefs.GetString(IsServerSelectedKey).Equals("yes");
		}
	}
	
	/// <summary>
	/// Stored as the enum's int; a missing key reads as SST_NoSelect. The setter skips the write
	/// and Save when the value is unchanged.
	/// </summary>
	public static ServerSelectionType ServerSelection
	{
		get
		{
			if(!PlayerPrefs.HasKey(ServerSelectionKey))
			{
				return ServerSelectionType.SST_NoSelect;
			}
			
			return (ServerSelectionType) PlayerPrefs.GetInt(ServerSelectionKey);
		}
		set
		{
			if(ServerSelection != value)
			{
				PlayerPrefs.SetInt(ServerSelectionKey, (int) value);
				PlayerPrefs.Save();
			}
		}
	}
	
	
	public string ServerSelectionCountryCode
	{
		get
		{
			switch(ServerSelection)
			{
				case ServerSelectionType.SST_China:
					return "CN";
				case ServerSelectionType.SST_Global:
					return "Global";
				default:
					return "None";
			}
		}
	}
	
	public string ServerSelectionServerId
	{
		get
		{
			// Maps the region to an id from EW_SERVERS; SST_NoSelect gives the test id.
			switch(ServerSelection)
			{
				case ServerSelectionType.SST_China:
					return EW_SERVERS.IOS_CN;
				case ServerSelectionType.SST_Global:
					return EW_SERVERS.IOS_GLOBAL;
				default:
					return EW_SERVERS.TEST;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds checkUpdateList from base and stored indices before counting, so the count reflects
	/// PlayerPrefs at call time.
	/// </summary>
	public int CheckUpdateListCount
	{
		get
		{
			RefreshCheckIndexList();
			return checkUpdateList.Count;
		}
	}
	
	/// <summary>
	/// Returns the live list, not a copy; it is cleared and refilled on every refresh, so a caller
	/// holding it sees it change.
	/// </summary>
	public List<string> ChecKUpdatekList
	{
		get
		{
			RefreshCheckIndexList();
			return checkUpdateList;
		}
	}
	
	public int DownloadingListCount
	{
		get
		{
			return downloadList.Count;
		}
	}
	
	/// <summary>
	/// Records every successful index, foreground or background; UpdateDownloadingProgress gives
	/// these a full share.
	/// </summary>
	private List<EW3IndexDownloadInfo> downloadedIndexList = new List<EW3IndexDownloadInfo> ();
	public List<EW3IndexDownloadInfo>  DownloadedIndexList{get {return downloadedIndexList;}}
	
	private EW3IndexDownloadInfo curDownloadingIndex = null;
	public EW3IndexDownloadInfo CurDownloadingInfo
	{
		get
		{
			return curDownloadingIndex;
		}
		set{
			curDownloadingIndex = value;	
		}
	}
	
	public bool IsCurIndexDownloading
	{
		get 
		{
		  // True while DynamicContent has a loaded index with at least one bundle.
		  return (DynamicContent.AssetBundlesIndexInfo != null && DynamicContent.AssetBundlesIndexInfo.assetBundleInfo.Length > 0);
		}
	}
	
	public int TotalAssetBundlesCountInCurIndex
	{
		get
		{
			// Dereferences DynamicContent.AssetBundlesIndexInfo without a check, so a null index
			// info throws here; IsCurIndexDownloading tests the same value.
			return DynamicContent.AssetBundlesIndexInfo.assetBundleInfo.Length;
		}
	}
	
	public string CurrentAssetBundleTag
	{
		get
		{
			if(DCInfoCache != null)
			{
				return DCInfoCache.AssetBundleTag;
			}
			
			return string.Empty;
		}
	}

	private List<string> baseIndices;
	/// <summary>
	/// Loads the index_list text resource once and caches its non-empty newline-separated lines;
	/// e.g. text "a\nb\n" yields [a, b]. When the resource is missing or empty, a fresh copy of
	/// baseIndexList is returned and nothing is cached, so the load is retried on the next call.
	/// </summary>
	public List<string> GetBaseIndices()
	{
		if (baseIndices == null)
		{
			TextAsset indexesBinary = Resources.Load("index_list") as TextAsset;
			if (indexesBinary == null || indexesBinary.text.Length == 0)
			{
				return new List<string>(baseIndexList);
			}
			baseIndices = new List<string>(indexesBinary.text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
		}
		return baseIndices;
	}
	public void Init()
	{
		// Points DynamicContent at the current root, so ServerSelection or an override must be
		// settled before this call.
		DynamicContent.Init(new string[] { URL_SERVER_ROOT });
		downloadList.Clear();
		checkUpdateList.Clear();
		
		//force clean cache
		if(PlayerPrefs.HasKey("ForceCleanCache"))
		{
			CleanIndexStorageList();
			Caching.CleanCache();
			Zenmetor.AssetBundles.Internal.PrefetchedFile.CleanLocalRepository();
			PlayerPrefs.DeleteKey("ForceCleanCache");
			PlayerPrefs.Save();
		}
		// Update stays idle until this is set.
		IsDownloadManagerInited = true;
	}
	
	public bool HasFatalError()
	{
		return PlayerPrefs.HasKey("ForceCleanCache");
	}
	
	public bool IsDownloadManagerInited {get;set;}
	private class Logger : LoggerSingleton<Logger>
	{
		public Logger()
		{
			SetLoggerName("App.EW3DownloadManager");
		}
	}
	
	private void Start ()
	{
    }
	
	/// <summary>
	/// Never reset in this class, so the reconciliation runs once per instance even if the info is
	/// downloaded again.
	/// </summary>
	private bool hasAlreadyCheckedAgainstDC = false;
	// Update is called once per frame
	private void Update ()
	{
		if(!IsDownloadManagerInited)
			return;
		
		if(!(DCInfoCache != null && DCInfoCache.Ready))
			return;
		
		// Runs on the first frame where the info is Ready, so stored and queued names absent from
		// the current content are dropped before any download starts.
		if(!hasAlreadyCheckedAgainstDC)
		{
			hasAlreadyCheckedAgainstDC = true;
			CheckUpdateAndDownloadListsAgainstDC();
		}
		
		// Downloads are serial: a new one starts only when none is current, and it is always the
		// list head. The entry stays in downloadList until OnSuccess removes it.
		if(curDownloadingIndex == null && downloadList.Count > 0)
		{
			curDownloadingIndex = downloadList[0];
			StartDownloadIndex(curDownloadingIndex);
		}
	}
	
	/// <summary>
	/// Rewrites the stored background list, keeping only names present in DCInfoCache and deleting
	/// the key when none remain; e.g. stored "a,b,c" with only a and c in the bundle list becomes
	/// "a,c". Queued entries missing from the cache are then removed.
	/// </summary>
	private void CheckUpdateAndDownloadListsAgainstDC()
	{
		string [] indexList = GetIndexFromStorageList();
		string newList = null;

		if(indexList != null)
		{
		    foreach (string index in indexList) 
		    {
		        if (IsIndexInDCInfoCache(index)) 
		        {
		            newList = string.IsNullOrEmpty(newList) ? index : newList + "," + index;
		        }
		    }
		    if (string.IsNullOrEmpty(newList))
		        PlayerPrefs.DeleteKey(BackgroundStorageKey);
		    else
		        PlayerPrefs.SetString(BackgroundStorageKey, newList);
		}

	    RefreshCheckIndexList();

	    for (int i = 0; i < downloadList.Count; i ++) 
	    {
	        if (!IsIndexInDCInfoCache(((downloadList[i])).IndexDownloadName)) 
	        {
               // The i-- makes the loop re-check the element that shifts into slot i after the
               // removal.
               downloadList.RemoveAt(i--);
            }
		}
	}

	/// <summary>
	/// Compares the index with the last path segment of each bundle entry, case-sensitively and
	/// culture-invariantly; e.g. entry "x/y/ui" matches "ui". An entry without '/' is compared
	/// whole, because LastIndexOf returns -1. Returns false while the info is absent or not Ready.
	/// </summary>
	private bool IsIndexInDCInfoCache(string index) 
	{
		if(DCInfoCache == null || DCInfoCache.Ready == false)
			return false;

	    string [] assetBundleList = DCInfoCache.AssetBundleList;
	    for (int i = 0; i < assetBundleList.Length; i++) 
	    {
	        string name = assetBundleList[i].Substring(assetBundleList[i].LastIndexOf('/')+1);
	        if (index.Equals(name, System.StringComparison.InvariantCulture)) 
	        {
	            return true;
	        }
	    }

	    return false;
	}

    /// <summary>
    /// checkUpdateList is rebuilt rather than kept in sync: base indices first, then each stored
    /// background name. Names in both sources are not deduplicated.
    /// </summary>
    private void RefreshCheckIndexList()
    {
        checkUpdateList.Clear();
	    checkUpdateList.AddRange(GetBaseIndices());
        string [] GLIndices = GetIndexFromStorageList();
        if(GLIndices != null)
        {
            foreach(string index in GLIndices)
            {
                checkUpdateList.Add(index);
            }
        }
    }
    
	/// <summary>
	/// Later calls reuse the existing info object and only start another download coroutine; the
	/// failure hook is attached once.
	/// </summary>
	public void CheckDynamicContentInfo()
	{
		if(DCInfoCache == null)
		{
			DCInfoCache = new DynamicContentInfo(DynamicContentInfoAddress());
			DCInfoCache.OnDCInfoFailed = delegate() 
			{
				if(OnServerCheckFailed != null)
					OnServerCheckFailed();
			};
		}
		StartCoroutine(DCInfoCache.StartDownloadContent());
	}
	
	#endregion
	
	#region Update All Index for Whole Game
	
	
	/// <summary>
	/// Queues every base and stored index as foreground; AddDownloadIndex skips names that are
	/// already queued.
	/// </summary>
	public void UpdateAllIndexDownloaded()
	{
		RefreshCheckIndexList();
		AddDownloadIndex(checkUpdateList.ToArray(), DownloadType.DT_Foreground);
	}
	
	private List<EW3IndexDownloadInfo> downloadList = new List<EW3IndexDownloadInfo>();
	private List<string> checkUpdateList = new List<string> ();
	
	
	/// <summary>
	/// ////////////////////////////////////////////////////////////
	/// Add/Remove download Index
	/// </summary>
	
	public void AddDownloadIndex(string indexNames, DownloadType type)
	{

		// Splits on commas without trimming, so "a, b" queues "a" and " b".
		string [] nameList = indexNames.Split(new char[]{','});
		AddDownloadIndex(nameList, type);
	}
	
	/// <summary>
	/// Removes the first queued entry that matches both name and type. If the current download
	/// matches, curDownloadingIndex is cleared so Update picks the next head.
	/// </summary>
	public void RemoveDownloadIndex(string indexNames, DownloadType type)
	{
		
		EW3IndexDownloadInfo item = downloadList.Find(delegate(EW3IndexDownloadInfo obj) {
			if(indexNames == obj.IndexDownloadName && type == obj.IndexDownloadType)
				return true;

			return false;});
		
		if(item != null)
		{
			downloadList.Remove(item);
		}
		
		if(curDownloadingIndex != null && curDownloadingIndex.IndexDownloadName == indexNames && curDownloadingIndex.IndexDownloadType == type)
		{
			curDownloadingIndex = null;
		}
	}
	
	/// <summary>
	/// Duplicates are judged by name alone, so a name already queued keeps its first type; e.g.
	/// adding "a" as background while "a" is queued as foreground changes nothing.
	/// </summary>
	public void AddDownloadIndex(string [] indexNames, DownloadType type)
	{
		foreach(var name in indexNames)
		{
			string targetIndexName = name;
			if(!downloadList.Exists(delegate(EW3IndexDownloadInfo obj) { return obj.IndexDownloadName == targetIndexName;}))
			{
				EW3IndexDownloadInfo downloadinfo = new EW3IndexDownloadInfo(targetIndexName, type);
				downloadList.Add(downloadinfo);
			}
		}
	}
	
	/// <summary>
	/// Treats base and stored background indices as downloaded; foreground successes appear only in
	/// DownloadedIndexList, which this does not check.
	/// </summary>
	public bool IsIndexDownloaded(string indexName)
	{
		RefreshCheckIndexList();
		return checkUpdateList.Contains(indexName);
	}
	
	public bool IsIndexDownloading(string indexName)
	{
		// True for any queued entry, including the current one, because the current entry stays in
		// downloadList until it succeeds.
		return downloadList.Exists(delegate(EW3IndexDownloadInfo obj) { return obj.IndexDownloadName == indexName;});
	}
	
	
	/// <summary>
	/// The DynamicContent callbacks are static single slots, so each start replaces the previous
	/// download's handlers; the closures capture info for this download.
	/// </summary>
	private void StartDownloadIndex(EW3IndexDownloadInfo info)
	{
		DynamicContent.OnSuccess = delegate() 
		{
			// Only background indices are persisted; e.g. finishing background "a" appends it to
			// the stored list, so later refreshes count it as downloaded.
			if(info.IndexDownloadType == DownloadType.DT_Background)
			{
				AddIndexIntoStorageList(info.IndexDownloadName);
		    }
			
			if(OnDownloadSuccess != null)
				OnDownloadSuccess(info);
			
			if(!downloadedIndexList.Contains(info))
				downloadedIndexList.Add(info);
			
			// Clearing the current entry and removing it from the queue lets Update start the next
			// head on a later frame.
			curDownloadingIndex = null;
			downloadList.Remove(info);
			
			// Prefetched file pruning runs only once the queue drains, not after every index.
			if(downloadList.Count == 0)
			{
				Zenmetor.AssetBundles.Internal.PrefetchedFile.RemoveRecentlyUnusedPersistedFiles();
			}
			
			if(downloadList.Count == 0 && OnAllDownloadFinished != null)
			{
				OnAllDownloadFinished();	
			}
		};
		
		// On failure the entry stays current and queued, so Update starts nothing further until
		// curDownloadingIndex is cleared, e.g. by RestartAllDownloads or RemoveDownloadIndex.
		DynamicContent.OnFail = delegate()
		{
			if(OnDownloadFailed != null)
				OnDownloadFailed(info);
		};
		
		if(OnStartNewDownload != null)
			OnStartNewDownload(curDownloadingIndex);
		
		DynamicContent.StartContentUpdate(new DynamicContentParam()
		                                  {
											SpecialIndexName = curDownloadingIndex.IndexDownloadName,
											IsAddonContent = false,
											DCInfoCache = DCInfoCache, 
											TargetIndexDownloadInfo = curDownloadingIndex
										});
	}
	
	/////////////////////////////////////////
	///Remove Download Tasks
	
	
	
	public void RemoveAllDownloads(DownloadType type)
	{
		// The current entry is cleared even when it has the other type; such an entry stays
		// queued, and Update then starts whatever is at the head.
		downloadList.RemoveAll(delegate(EW3IndexDownloadInfo obj) { return obj.IndexDownloadType == type;});
		
		curDownloadingIndex = null;
	}
	
	/// <summary>
	/// Clearing the current entry without dequeuing it makes Update start the list head again on
	/// its next run, which retries a download that failed.
	/// </summary>
	public void RestartAllDownloads()
	{
		curDownloadingIndex = null;
	}
	
	/////////////////////////////////////////
	///Maintain Background Download List
	
	public void CleanIndexStorageList()
	{
		// Also empties the in-memory list, though any later refresh repopulates it with the base
		// indices.
		checkUpdateList.Clear();
		PlayerPrefs.DeleteKey(BackgroundStorageKey);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Skips names already among the base or stored indices; otherwise it appends with a comma,
	/// e.g. stored "a,b" plus "c" becomes "a,b,c".
	/// </summary>
	public void AddIndexIntoStorageList(string indexName)
	{
		RefreshCheckIndexList();
		if(checkUpdateList.Contains(indexName))
			return;

		if(PlayerPrefs.HasKey(BackgroundStorageKey))
		{
			PlayerPrefs.SetString(BackgroundStorageKey, PlayerPrefs.GetString(BackgroundStorageKey)  + "," +  indexName);
		}
		else
		{
			PlayerPrefs.SetString(BackgroundStorageKey, indexName);
		}
		PlayerPrefs.Save();
	}

    /// <summary>
    /// Returns null when the key is absent, otherwise the comma-split names.
    /// </summary>
    private string [] GetIndexFromStorageList()
    {
        if(PlayerPrefs.HasKey(BackgroundStorageKey))
        {
            return PlayerPrefs.GetString(BackgroundStorageKey).Split(new char[]{','});
        }
        return null;
    }
	
	/// <summary>
	/// Sums bundle sizes and size-weighted progress for the current index; e.g. bundles of size 10
	/// and 30 at progress 1 and 0.5 give a total of 40 and 25 received. Returns false with zeros
	/// while there is no current index or its info is unset.
	/// </summary>
	public bool CurIndexDownloadingSize(out float totalSize, out float receivingProgress)
	{
		totalSize = 0;
		receivingProgress = 0;
		if(CurDownloadingInfo == null || CurDownloadingInfo.IndexDownloadInfo == null)
			return false;
		
		foreach(AssetBundleInfo assetInfo in CurDownloadingInfo.IndexDownloadInfo.assetBundleInfo)
		{
			totalSize += assetInfo.Size;
			receivingProgress += assetInfo.downloadInfo.ReceivingProgress * assetInfo.Size;
		}
		return true;
	}
	
	/// <summary>
	/// Reports only the first bundle that is receiving from the Online source; -1 values with false
	/// mean no bundle qualified or no info was set.
	/// </summary>
	public bool CurBundleDownloadingSize(out float totalSize, out float receivingProgress)
	{
		totalSize = -1;
		receivingProgress = -1;	
		if(CurDownloadingInfo == null || CurDownloadingInfo.IndexDownloadInfo == null)
			return false;
		
		foreach(AssetBundleInfo assetInfo in CurDownloadingInfo.IndexDownloadInfo.assetBundleInfo)
		{
			if(assetInfo.downloadInfo.state == Info.State.Receiving 
        	&& assetInfo.downloadInfo.CurDownloadSource == Download.DownloadSource.Online)
			{
				totalSize = assetInfo.Size;
				receivingProgress = assetInfo.downloadInfo.ReceivingProgress * assetInfo.Size;
				return true;
			}
		}
		return false;
	}
	
	private const float MaxPercentage = 100f;
	
	/// <summary>
	/// Each requested name gets an equal share of 100. A queued name adds its share times its
	/// average bundle progress, a finished name in downloadedIndexList adds a full share, and a
	/// name in neither adds nothing. Example: 4 names, one finished and one queued with two bundles
	/// at 1 and 0.5, gives 25 + 25 * 0.75 = 43.75.
	/// </summary>
	public float UpdateDownloadingProgress(string [] indexNames, bool isCheckCacheLoad)
	{
		List<EW3IndexDownloadInfo> downloadingNames = new List<EW3IndexDownloadInfo>();
		List<EW3IndexDownloadInfo> downloadedNames = new List<EW3IndexDownloadInfo>();
		foreach(string indexName in indexNames)
		{
			string curIndexName = indexName;
			EW3IndexDownloadInfo info = downloadList.Find(delegate(EW3IndexDownloadInfo obj) { return obj.IndexDownloadName == curIndexName;});
			if(info != null)
			{
				downloadingNames.Add(info);
				continue;
			}
			
			info = downloadedIndexList.Find(delegate(EW3IndexDownloadInfo obj) { return obj.IndexDownloadName == curIndexName;});
			if(info != null)
			{
				downloadedNames.Add(info);
				continue;
			}
		}
		
		int cacheLoadedCount = downloadedNames.Count;
		float indexPercentage = MaxPercentage / indexNames.Length;
		float result = cacheLoadedCount * indexPercentage;
		
		foreach(EW3IndexDownloadInfo index in downloadingNames)
		{
			float tmp = 0;
			// A queued index whose info is not yet set contributes nothing.
			if(index.IndexDownloadInfo == null || index.IndexDownloadInfo.assetBundleInfo.Length == 0)
			{
			}
			else
			{
				foreach(AssetBundleInfo assetBundle in index.IndexDownloadInfo.assetBundleInfo)
				{
					// Without isCheckCacheLoad only Online-source bundles add progress, while the
					// divisor still counts every bundle, so bundles served otherwise count as
					// zero.
					if(!isCheckCacheLoad)
					{
						if(assetBundle.downloadInfo.CurDownloadSource == Download.DownloadSource.Online)
						{
							tmp += assetBundle.downloadInfo.ReceivingProgress;
						}	
					}
					else
					{
						tmp += assetBundle.downloadInfo.ReceivingProgress;
					}
				}
				
				float percentageInIndex = tmp / index.IndexDownloadInfo.assetBundleInfo.Length;
				result += indexPercentage * percentageInIndex;
				
			}
		}
		return result;
	}
	
	/// <summary>
	/// AllFinished wins when every name is among the base or stored indices. Otherwise, if any name
	/// is queued, Downloading means one of them is the current entry and WaitingForDownload means
	/// none is. E.g. [a, b] with a stored and b queued but not current gives WaitingForDownload.
	/// </summary>
	public IndexCheckResult CheckIndexState(string [] indexNames)
	{
		bool isAllFinished = true;
		bool isAnyWaitingForDownload = false;
		bool isCurIndexMatch = false;
		foreach(string index in indexNames)
		{
			if(!IsIndexDownloaded(index))
				isAllFinished = false;
			
			if(IsIndexDownloading(index))
				isAnyWaitingForDownload = true;
			
			if(curDownloadingIndex != null && curDownloadingIndex.IndexDownloadName == index)
				isCurIndexMatch = true;
		}
		
		if(isAllFinished)
			return IndexCheckResult.ICR_AllFinished;
		
		if(isAnyWaitingForDownload && isCurIndexMatch)
			return IndexCheckResult.ICR_Downloading;
		if(isAnyWaitingForDownload && !isCurIndexMatch)
			return IndexCheckResult.ICR_WaitingForDownload;
		
		return IndexCheckResult.ICR_NotInList;
	}
	

	#endregion

	#region ServerPost
	
	/// <summary>
	/// Outcomes arrive only through the delegates; the coroutine runs on this component.
	/// </summary>
	public void CheckServerPost()
	{
		StartCoroutine(DoGetServerPost());
	}

	/// <summary>
	/// Appends a random number as the query so each request URL differs and an earlier cached
	/// response is not reused.
	/// </summary>
	private string ServerPostAddress() {
		var address = ServerPostAddressDefault;
		var r = new System.Random();
		return address+"?"+r.Next();
	}

	private string DynamicContentInfoAddress()
	{
		var address = DynamicContentInfoAddressDefault;
		var r = new System.Random();
		return address + "?" + r.Next();
	}
	
	private const float ServerPostTimeOut = 5;
	private IEnumerator DoGetServerPost()
	{
		var getPostWWW = new WWW(ServerPostAddress());
		try
		{
		var sendDateTime = System.DateTime.UtcNow; 
		
		// Polls each frame for up to ServerPostTimeOut seconds of wall-clock UTC time; a timeout
		// raises OnServerCheckFailed and ends without reading the response.
		while(!getPostWWW.isDone && string.IsNullOrEmpty(getPostWWW.error))
		{
			//time out
			if((System.DateTime.UtcNow-sendDateTime).TotalSeconds >= ServerPostTimeOut)
			{
				if(OnServerCheckFailed != null)
				{
					OnServerCheckFailed();	
				}
				yield break;
			}
			else
			{
				yield return null;
			}
		}
		
		if(!string.IsNullOrEmpty(getPostWWW.error))
		{
			if(OnServerCheckFailed != null)
			{
				OnServerCheckFailed();
			}
			yield break;
		}
		
		// The order below matters: a block ends the check before any config is applied, and a
		// forced update ends it before the whitelist and maintenance checks, so neither
		// OnServerAvailable nor OnServerMaintaining fires.
		var serverPost = EW3Json.jsonDecode(getPostWWW.text) as Hashtable;
		
		
		var policy = serverPost["BlockerPolicy"] as string;
        var URLGroup = serverPost["BlockerURLGroup"] as Hashtable;
		// JSON numbers arrive as double, so BlockerLimit is unboxed as double and then truncated
		// to int; an absent key means 0.
		var blockerLimit = serverPost.ContainsKey("BlockerLimit") ? (int)(double)serverPost["BlockerLimit"] : 0;
        bool isBlock = CheckBlockPolicy(policy, URLGroup, blockerLimit);
        if(isBlock)
        {
            yield break;
        }
		
		CheckZenmetorOnConfig(serverPost["ZenmetorOnConfig"] as Hashtable);
		CheckSpecialOptions(serverPost["SpecialOptions"] as Hashtable);
		
		if(serverPost["Analytics"]!=null)
			CheckAnalyticsParameters(serverPost["Analytics"] as Hashtable);
		
		if(serverPost["WhatNews"]!=null)
			CheckWhatNews(serverPost["WhatNews"] as Hashtable);
		
		if(serverPost["LiveOps"]!=null)
			CheckLiveOpsPath(serverPost["LiveOps"] as Hashtable);

		Check3rdKeys(serverPost["3rdKeys"] as Hashtable);
		
		if(CheckNeedForceUpdate(serverPost["ForceUpdate"] as Hashtable))
		{
			yield break;
		}
		
		if(serverPost["Whitelist"]!=null)
			CheckWhitelist(serverPost["Whitelist"] as ArrayList);
		
		CheckServerMaintain(serverPost["ServerMaintain"] as Hashtable);
		}
		finally
		{
			// Runs on every exit from the try, including each yield break, so the request object
			// is disposed.
			getPostWWW.Dispose();
		}
	}

	/// <summary>
	/// Keeps the previous LiveOps config when path is missing or empty; the value feeds
	/// LiveOpsRootAddress.
	/// </summary>
	private void CheckLiveOpsPath(Hashtable ht) {
		if(ht["path"] != null)
		{
			var result = ht["path"] as string;
			if (!string.IsNullOrEmpty(result))
			{
				LiveOpsManager.liveOpsUrlConfig = result;
			}
		}
	}
	
	/// <summary>
	/// Uses the udid pref, falling back to the login id pref; with neither, the flag stays as it
	/// is. A match found with string.Compare sets InWhitelist, which CheckServerMaintain then
	/// honours; nothing in this class sets it back to false.
	/// </summary>
	private void CheckWhitelist(ArrayList whitelist)
	{
		string deviceId = string.Empty;
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString("udid")))
			deviceId = PlayerPrefs.GetString("udid");
		else if(!string.IsNullOrEmpty(PlayerPrefs.GetString("GluonLoginId")))
			deviceId = PlayerPrefs.GetString("GluonLoginId");
			
		if(string.IsNullOrEmpty(deviceId))
		{
			return;
		}
		foreach(string  item in whitelist){
			if(string.Compare(deviceId,item) == 0)
			{
				_inWhitelist = true;
				return;
			}
		}
	}
	
    /// <summary>
    /// BlockJB blocks when Integrity.IsJailbroken() is true. BlockAll blocks when the limit exceeds
    /// the ABTesting __RandomId parameter; e.g. a limit of 30 blocks an id of 12 but not an id of
    /// 30. A block marks the server unselected and opens that policy's URL from the group in a web
    /// view; any other outcome marks it selected.
    /// </summary>
    private bool CheckBlockPolicy(string blockerPolicy, Hashtable blockerURLGroup, int blockerLimit)
    {
        if(blockerPolicy == "BlockJB" && Integrity.IsJailbroken())
        	
        {
            SaveServerSelected(false);
            AJavaTools.Internet.LoadWebView(ProcessURL(blockerURLGroup[blockerPolicy] as string), string.Empty);
            return true;
        }
    	else if (blockerPolicy == "BlockAll" && blockerLimit > (int)(ABTesting.parameters["__RandomId"]))
		{
			SaveServerSelected(false);
            AJavaTools.Internet.LoadWebView(ProcessURL(blockerURLGroup[blockerPolicy] as string), string.Empty);
            return true;
		}
            
            
        SaveServerSelected(true);
        return false;
    }
	
	/// <summary>
	/// A missing LoadBalancer clears the stored URL, and a missing GameID restores the built-in id.
	/// </summary>
	private void CheckZenmetorOnConfig(Hashtable gluonConfig)
	{
		string gluonEndPointURLBase = gluonConfig["ServerName"] as string;
		string loadBalancer = gluonConfig["LoadBalancer"] as string;
		string gameID = gluonConfig["GameID"] as string;
		if(!string.IsNullOrEmpty(loadBalancer))
		{
			GluonManager.loadBalancerUrl = loadBalancer;
		}
		else
		{
			GluonManager.loadBalancerUrl = null;
		}
		
		if(!string.IsNullOrEmpty(gameID))
		{
			GluonManager.GameID = gameID;
		}
		else
		{
			GluonManager.GameID = "com.zenmetor.ralnofen-ios";
		}
		
		string testEndpoint = zenmetor.Telbeto.Endpoint.TEST.ToString();
		string submissionEndpoint = zenmetor.Telbeto.Endpoint.SUBMISSION.ToString();
		string prodEndpoint = zenmetor.Telbeto.Endpoint.PROD.ToString();
		// The endpoint is chosen by which enum name prefixes ServerName. For TEST the rest of the
		// name is parsed as the environment number, e.g. "TEST3" gives 3, and a non-numeric rest
		// keeps the previous number. Any other name means PROD with environment 2.
		if (gluonEndPointURLBase.StartsWith(testEndpoint))
		{
			GluonManager.CurEndPoint = zenmetor.Telbeto.Endpoint.TEST;
			try
			{
				GluonManager.currentEnvironmentNumber = int.Parse(gluonEndPointURLBase.Substring(testEndpoint.Length));
			}
			catch (System.Exception)
			{
				// ignore
			}
		}
		else if (gluonEndPointURLBase.StartsWith(submissionEndpoint))
		{
			GluonManager.CurEndPoint = zenmetor.Telbeto.Endpoint.SUBMISSION;
		}
		else
		{
			GluonManager.CurEndPoint = zenmetor.Telbeto.Endpoint.PROD;
			GluonManager.currentEnvironmentNumber = 2;
		}
		
		if (gluonConfig.Contains("CloudFront"))
		{
			// Overrides URL_SERVER_ROOT, so every address built afterwards uses the new root,
			// including the maintenance and force-update URLs that ProcessURL handles later in
			// this same post.
			URL_SERVER_ROOT = gluonConfig["CloudFront"] as string;
		}
		
		if (gluonConfig.Contains("Timeout"))
		{
			// The timeout arrives as a JSON number, is read as a double and is narrowed to float.
			var timeout = gluonConfig["Timeout"] as double?;
			zenmetor.EW_CONST.GLUON_REQUEST_TIMEOUT = (System.Single)timeout.Value;
		}
		
		Hashtable EdgePointGroup = gluonConfig["EdgePoint"] as Hashtable;
		foreach (string URL in EdgePointGroup.Values)
		{
		}
	}
	
	/// <summary>
	/// Copies each key group's values into static plugin settings; a group or field absent from the
	/// post leaves the previous value.
	/// </summary>
	private void Check3rdKeys(Hashtable keysHash)
	{
		if(keysHash.ContainsKey("KeyAD"))
		{
			Hashtable adKeyGroup = keysHash["KeyAD"] as Hashtable;
			if (adKeyGroup.ContainsKey("appID"))
			{
				PluginManager.AdColonyAppID = adKeyGroup["appID"] as string;	
			}
			
			if (adKeyGroup.ContainsKey("zoneID"))
			{
				PluginManager.AdColonyZoneID = adKeyGroup["zoneID"] as string;	
			}	
		}
		
		if(keysHash.ContainsKey("KeyTJ"))
		{
			Hashtable tjKeyGroup = keysHash["KeyTJ"] as Hashtable;
			if (tjKeyGroup.ContainsKey("appID"))
			{
				TapjoyManager.AppID = tjKeyGroup["appID"] as string;
			}
			
			if (tjKeyGroup.ContainsKey("secretKey"))
			{
				TapjoyManager.SecretKey = tjKeyGroup["secretKey"] as string;	
			}	
		}

		if(keysHash.ContainsKey("KeyFLAD"))
		{
			Hashtable fladKeyGroup = keysHash["KeyFLAD"] as Hashtable;
			if (fladKeyGroup.ContainsKey("appID"))
			{
				PluginManager.FlurryApiKey = fladKeyGroup["appID"] as string;	
			}
			
			if (fladKeyGroup.ContainsKey("spaceID"))
			{
				PluginManager.FlurryAdSpaceName = fladKeyGroup["spaceID"] as string;	
			}
		}
		
		if(keysHash.ContainsKey("KeyMG"))
		{
			Hashtable mgKeyGroup = keysHash["KeyMG"] as Hashtable;
				
			if (mgKeyGroup.ContainsKey("type"))
			{
				PluginManager.moreGamesType = mgKeyGroup["type"] as string;	
			}	
		}

	}
	
	private void CheckSpecialOptions(Hashtable specialOptions)
	{
		// An empty or missing name keeps the current town home name.
		if(specialOptions.ContainsKey("ActiveTownName"))
		{
			var activeTownName = specialOptions["ActiveTownName"] as string;
			if (!string.IsNullOrEmpty(activeTownName))
			{
				LiveOpsManager.ActiveTownHomeName = activeTownName;
			}
		}
	}
	
	private void CheckWhatNews(Hashtable hash)
	{
		// version arrives as a string; an unparsable value sets 0. showed is true only for "yes".
		if(hash.ContainsKey("version"))
		{
			int last = 0;
			int.TryParse(hash["version"] as string, out last);
			UITownHome.versionWhatNews = last;
		}
		
		if(hash.ContainsKey("showed"))
		{
			UITownHome.showWhatNews = (hash["showed"] as string) == "yes";
		}
	}
	
	private void CheckAnalyticsParameters(Hashtable hash)
	{
		// Defaults to false, so a missing or empty entry disables the flag; initialization runs
		// after both settings are loaded.
		bool isKontagentEnabled = false;
		
		if(hash.ContainsKey("Kontagent"))
		{
			var res = hash["Kontagent"] as string;
			if(!string.IsNullOrEmpty(res))
			{
				isKontagentEnabled = res == "yes";
			}
		}
		
		AnalyticManager.Instance.EnableKontagent = isKontagentEnabled;
		AnalyticManager.Instance.LoadZenmetorAnalyticsState (hash["Zenmetor"] as Hashtable);
		
		AnalyticManager.Instance.Initialize();
	}
	
	private bool CheckNeedForceUpdate(Hashtable forceUpdateData)
	{
		// Returns true only when ForceUpdateEnable is "yes" and a handler is attached; a "yes"
		// without a handler lets the server check continue.
		var forceUpdateURL = ProcessURL(forceUpdateData["ForceUpdateURL"] as string);
		if (forceUpdateData["ForceUpdateEnable"] as string == "yes" && OnForceUpdate != null)
		{
			OnForceUpdate(forceUpdateURL);
			
			return true;
		}
		else if(forceUpdateData["ForceUpdateEnable"] as string == "no" && OnNoNeedForceUpdate!=null)
		{
			OnNoNeedForceUpdate();
			return false;
		}
		return false;
	}
	
	/// <summary>
	/// Replaces the case-sensitive &lt;Language&gt; and &lt;baseurl&gt; tokens; e.g.
	/// "&lt;baseurl&gt;/x" becomes the current root followed by "/x".
	/// </summary>
	public static string ProcessURL(string orgURL)
	{
		string processedURL = orgURL;
		processedURL = processedURL.Replace("<Language>", LocalizationContainer.CurSystemLang);
		processedURL = processedURL.Replace("<baseurl>", URL_SERVER_ROOT);
		return processedURL;
	}
	
	private void CheckServerMaintain(Hashtable serverMaintainData)
	{
		// A whitelisted device always gets OnServerAvailable whatever the maintenance state.
		// Otherwise only "yes" or "no" reaches a handler, and any other value raises nothing.
		if(InWhitelist)
		{
			if (OnServerAvailable != null)
			{
				OnServerAvailable();	
			}
			
			return;
		}
		
		if (serverMaintainData["ServerMaintainEnable"] as string == "yes" && OnServerMaintaining != null)
		{
			OnServerMaintaining(ProcessURL(serverMaintainData["ServerMaintainURL"] as string));
		}
		else if(serverMaintainData["ServerMaintainEnable"] as string == "no" && OnServerAvailable != null)
		{
			OnServerAvailable();
		}
	}
	
	#endregion
	
	#region ABTesting
	
	public string GetGluonCGSIDByABTesting()
	{
		// Reads the key that DoABTesting seeds, so DoABTesting must have set
		// DynamicContent.ABTestingResolution first.
		return DynamicContent.ABTestingResolution.Data["GLUON_CGSID"];
	}

    /// <summary>
    /// Resolves against the single ABTesting URL under the current root, passing the default keys
    /// to the resolver, waits a frame at a time until the resolution is Ready and then commits it.
    /// </summary>
    public IEnumerator DoABTesting()
    {
        var defaultKeys = new Dictionary<string, string>();
        defaultKeys.Add(GLUON_CGSID, "ralnofen-cgs"); // This is the default value until we download ab testing record.
        defaultKeys.Add("VariantId", "A");

        var urls = new string[1];
        urls[0] = ABTestingUrl;
        var resolver = new ClientABTestingResolver(defaultKeys, urls);
        DynamicContent.ABTestingResolution = resolver.Resolve();
        while (!DynamicContent.ABTestingResolution.Ready)
        {
            yield return null;
        }
		DynamicContent.ABTestingResolution.Commit();
        yield return null;
    }

    
    #endregion
}
