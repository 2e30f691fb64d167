/*
 * One entry of the store: an in-app gem pack (an IAP sku) or an item sold for soft or hard
 * currency, with its shelf, visibility window, level range and sale. StoreDataList saves it
 * to and loads it from a Hashtable; the two price records nest as tables of their own.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;

[System.Serializable]
public class StoreIAPInfo
{
	public string _iapId = string.Empty;
	public int _hcCount;
	public int _bonusCount;
	public int _USD_price;
}

[System.Serializable]
public class StoreNormalInfo
{
	public string _itemID = string.Empty;
	public int _count = 1;
	public int _hardCurrency;
	public int _softCurrency;
	public int _dissountHardCurrency;
	public int _discountSoftCurrency;
}

[System.Serializable]
public class StoreData
{
	public string _id = string.Empty;
	public int _order;
	public StoreItemType _storeType;
	public string _storeIconName = string.Empty;
	public string _displayNameIds = string.Empty;
	public bool _isNew;
	public bool _isRecommend;
	public bool _isVisibleOnStore = true;
	// "0" means no window; else "yyyy,MM,dd,HH,mm,ss" in PST.
	public string _visibleStartTime = "0";
	public string _visibleEndTime = "0";
	public int _visibleLevelMin = 0;
	public int _visibleLevelMax = 999;
	public float _discount;
	public string _discountStartTime = string.Empty;
	public string _discountEndTime = string.Empty;
	public StoreIAPInfo _iapInfo = new StoreIAPInfo();
	public StoreNormalInfo _normalInfo = new StoreNormalInfo();

	public bool IsIAP
	{
		get { return !string.IsNullOrEmpty(_iapInfo._iapId); }
	}

	public bool IsMonthCard
	{
		get { return IsIAP && StoreDataManager.Instance != null && _iapInfo._iapId == StoreDataManager.Instance._monthCardIAP.iap_id; }
	}

	// Gem packs and coin packs: they live on the currency shop, not on the store's shelves.
	public bool IsCurrency
	{
		get { return _storeType == StoreItemType.HC || (_storeType == StoreItemType.TOKEN && _normalInfo._itemID == "money"); }
	}

	public bool IsOnSale()
	{
		if (_discount <= 0.001f || _discountStartTime.Length <= 6 || _discountEndTime.Length <= 6)
		{
			return false;
		}
		return TimeUtils.IsBetweenTime(TimeUtils.GetPSTDateTime(), _discountStartTime, _discountEndTime);
	}

	/// <summary>
	/// What a pack gives: gems, coins, and bonus gems on top (the pack's bonus share of its gems while on sale).
	/// </summary>
	public void GetIAPSellInfo(out int sell, out int bonus, out int bonusHc)
	{
		sell = _iapInfo._hcCount;
		bonus = _normalInfo._itemID == "money" ? _normalInfo._count : 0;
		bonusHc = IsOnSale() ? (int)(_iapInfo._hcCount * _discount) : 0;
	}

	public void SaveTo(Hashtable saveObject)
	{
		Save(this, saveObject);
	}

	public void LoadFrom(Hashtable saveObject)
	{
		Load(this, saveObject);
	}

	static void Save(object obj, Hashtable table)
	{
		foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			object value = field.GetValue(obj);
			if (value is StoreIAPInfo || value is StoreNormalInfo)
			{
				Hashtable sub = new Hashtable();
				Save(value, sub);
				value = sub;
			}
			else if (value is Enum)
			{
				value = value.ToString();
			}
			table[field.Name] = value;
		}
	}

	static void Load(object obj, Hashtable table)
	{
		Utils.LoadFromTable(obj, table);
		foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (table[field.Name] is Hashtable && (field.FieldType == typeof(StoreIAPInfo) || field.FieldType == typeof(StoreNormalInfo)))
			{
				Load(field.GetValue(obj), (Hashtable)table[field.Name]);
			}
		}
	}
}
