/*
 * The attributes an item instance rolled: each a hit parameter with its value (the same number
 * counts for its score), natural or added. Saved into the item's JSON table as a list of
 * {type (the attribute's name), value, nature} tables.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EquipAttList
{
	public List<EquipAttributes> _list = new List<EquipAttributes>();

	public void AddAttribute(EW_HIT_PARAMS type, double value, bool isNature = true)
	{
		EquipAttributes att = new EquipAttributes();
		att.HitParames = type;
		att.HitValues = (float)value;
		att.GSValues = value;
		att.IsNature = isNature;
		_list.Add(att);
	}

	// By the attribute's name in the item and set tables ("None" or an unknown name adds nothing).
	public void AddAttribute(string type, double value, bool isNature = true)
	{
		if (Enum.IsDefined(typeof(EW_HIT_PARAMS), type))
		{
			AddAttribute((EW_HIT_PARAMS)Enum.Parse(typeof(EW_HIT_PARAMS), type), value, isNature);
		}
	}

	public void SaveToJson(Hashtable saveObject)
	{
		ArrayList list = new ArrayList();
		foreach (EquipAttributes att in _list)
		{
			Hashtable ht = new Hashtable();
			ht["type"] = att.HitParames.ToString();
			ht["value"] = att.GSValues;
			ht["nature"] = att.IsNature ? 1 : 0;
			list.Add(ht);
		}
		saveObject["_list"] = list;
	}

	public void LoadFromJson(Hashtable saveObject)
	{
		_list.Clear();
		ArrayList list = saveObject["_list"] as ArrayList;
		if (list == null)
		{
			return;
		}
		foreach (Hashtable ht in list)
		{
			AddAttribute((string)ht["type"], (double)ht["value"], (int)(double)ht["nature"] == 1);
		}
	}

	public bool CheckWithJson(Hashtable ht)
	{
		EquipAttList other = new EquipAttList();
		if (ht != null)
		{
			other.LoadFromJson(ht);
		}
		if (other._list.Count != _list.Count)
		{
			return false;
		}
		for (int i = 0; i < _list.Count; i++)
		{
			if (other._list[i].HitParames != _list[i].HitParames || Math.Abs(other._list[i].GSValues - _list[i].GSValues) > 0.001
				|| other._list[i].IsNature != _list[i].IsNature)
			{
				return false;
			}
		}
		return true;
	}
}
