/*
 * Holds the store's entries: the shipped list, the lists live-ops gives per language (book
 * "Shop", sheet "store", a "language" column naming the list a row goes to), and the month-card
 * sku. Ready once it has started; screens wait for that before building their shelves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreDataManager : MonoBehaviour, IRestartable
{
	public StoreDataList _storeDataList;
	public MonthCardIAP _monthCardIAP;
	public List<StoreDataForLanuage> _storeDataForLanguages = new List<StoreDataForLanuage>();

	static StoreDataManager _instance = null;
	public static StoreDataManager Instance { get { return _instance; } }

	bool _isReady = false;
	public bool IsReady { get { return _isReady; } }

	void Awake()
	{
		_instance = this;
		RestartManager.Instance.RegisterRestartable(this);
	}

	void Start()
	{
		_isReady = true;
	}

	public void Restart()
	{
		_instance = null;
	}

	public StoreDataList GetStoreDataListByCurrentLanguage()
	{
		string language = Localization.instance != null ? Localization.instance.currentLanguage : string.Empty;
		foreach (StoreDataForLanuage data in _storeDataForLanguages)
		{
			if (data._language == language)
			{
				return data._storeDataList;
			}
		}
		return _storeDataList;
	}

	/// <summary>
	/// The entry with this store id, else the first that sells this item.
	/// </summary>
	public StoreData GetStoreData(string id)
	{
		List<StoreData> list = GetStoreDataListByCurrentLanguage()._dataList;
		foreach (StoreData data in list)
		{
			if (data._id == id)
			{
				return data;
			}
		}
		foreach (StoreData data in list)
		{
			if (data._normalInfo._itemID == id)
			{
				return data;
			}
		}
		return null;
	}

	public void OnMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		_storeDataForLanguages.Clear();
		if (LiveOpsManager.ModificationState.MS_ENABLE != newState)
		{
			return;
		}
		Dictionary<string, ArrayList> rowsByLanguage = new Dictionary<string, ArrayList>();
		foreach (Hashtable row in Utils.GetLiveOpesDataStep1(bookName))
		{
			if ("store".Equals(row["_sheet_name"]) && row.ContainsKey("language"))
			{
				string language = row["language"].ToString();
				if (!rowsByLanguage.ContainsKey(language))
				{
					rowsByLanguage[language] = new ArrayList();
				}
				rowsByLanguage[language].Add(row);
			}
		}
		foreach (KeyValuePair<string, ArrayList> pair in rowsByLanguage)
		{
			StoreDataForLanuage data = new StoreDataForLanuage();
			data._language = pair.Key;
			Utils.GetLiveOpesData<StoreData>(pair.Value, data._storeDataList._dataList, _storeDataList._dataList);
			_storeDataForLanguages.Add(data);
		}
	}
}
