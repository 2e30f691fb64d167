/*
 * Pairs a language code with that language's store list and saves or loads both through a
 * Hashtable. The list's own table is nested under "_storeDataList", and loading casts both keys,
 * so both must be present.
 */
using UnityEngine;
using System;
using System.Collections;
using Zenmetor.Utils;

[System.Serializable]
public class StoreDataForLanuage
{
    public string _language;
    public StoreDataList _storeDataList = ScriptableObject.CreateInstance<StoreDataList>();

    public StoreDataForLanuage()
    {

    }

    public void SaveTo(Hashtable saveObject)
    {
        saveObject["_language"] = _language;
        Hashtable storeDataListTable = new Hashtable();
        _storeDataList.SaveTo(storeDataListTable);
        saveObject["_storeDataList"] = storeDataListTable;
    }

    public  void LoadFrom(Hashtable saveObject)
    {
        _language = (string)saveObject["_language"];
        _storeDataList.LoadFrom((Hashtable)saveObject["_storeDataList"]);
    }
}
