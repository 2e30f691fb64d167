/*
 * Holds the store entries for one language and converts them to and from a Hashtable, with each
 * entry saved into its own table inside an ArrayList under "_dataList"; the Json methods wrap that
 * same table in a JSON string. Loading clears the current entries first, so it replaces them
 * rather than merging.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LZ4Sharp;
using Zenmetor.Utils;

public class StoreDataList : ScriptableObject 
{
	public List<StoreData> _dataList = new List<StoreData>();
    
    public void SaveTo(Hashtable saveObject)
    {
        ArrayList dataList = new ArrayList();
        foreach (StoreData data in _dataList)
        {
            Hashtable dataTable = new Hashtable();
            data.SaveTo(dataTable);
            dataList.Add(dataTable);
        }
        saveObject["_dataList"] = dataList;
    }

    public void LoadFrom(Hashtable saveObject)
    {
        ArrayList dataList = (ArrayList)saveObject["_dataList"]; 
        _dataList.Clear();
        foreach (object dataObj in dataList)
        {
            Hashtable dataTable = (Hashtable)dataObj;
            StoreData storeData = new StoreData();
            storeData.LoadFrom(dataTable);
            _dataList.Add(storeData);
        }
    }

    public string SaveToJson()
    {
        Hashtable saveData = new Hashtable();
        SaveTo(saveData);
        return EW3Json.jsonEncode(saveData);
    }

    /// <summary>
    /// A null or empty string is decoded as an empty object. Any exception from decoding or loading
    /// is swallowed, leaving the list in whatever state loading had reached.
    /// </summary>
    public void LoadFromJson(string jsonstring)
    {
        if (jsonstring == null || jsonstring == string.Empty)
        {
            jsonstring = "{}";
        }
        try
        {
            Hashtable loadData = (Hashtable)EW3Json.jsonDecode(jsonstring);
            LoadFrom(loadData);
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Returns the USD price of the first IAP entry whose product id matches, or 0 when none
    /// matches.
    /// </summary>
    public int GetIAPKontagentPrice(string productId)
    {
        foreach (StoreData storeData in _dataList)
        {
            if (storeData.IsIAP && storeData._iapInfo._iapId == productId)
            {
                return storeData._iapInfo._USD_price;
            }
        }
        return 0;
    }
}
