/*
 * Holds item sets, each a list of member item ids plus bonuses that need a count of pieces.
 * Lookups scan the sets in order and return the first set that contains an item id. The count and
 * minimum methods build on that lookup, and the count reads the current player's inventory through
 * the player info singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class ItemSetsData : ScriptableObject 
{
	public List<ItemSet> _dataList = new List<ItemSet>();

	public void AddSet(ItemSet set)
	{
		if(_dataList == null)
			_dataList = new List<ItemSet>();

		_dataList.Add(set);
	}

	public ItemSet GetSetByItemId(string id)
	{
		foreach(ItemSet set in _dataList)
		{
			if(set.IncludesItem(id))
				return set;
		}
		return null;
	}

	public int GetNumOfEquippedSetItems(string itemid)
	{
		ItemSet set = GetSetByItemId (itemid);
		if(set == null)
			return 0;

		int count = 0;
		// Each set member counts at most once: the inner break stops at the first equipped
		// inventory match, so two equipped copies of one id add 1.
		foreach(string id in set._itemsIDs)
		{
			foreach(ItemInventory item in PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory)
			{
				if(item._itemDataId == id && item.IsEquiped())
				{
					count += 1;
					break;
				}
			}
		}
		return count;
	}
    //get the smallest set bonus requirement by item id
    public int getMinSetNumByItemId(string itemid)
    {
        ItemSet set = GetSetByItemId(itemid);
        if(set == null)
            return 0;
        // Zero means no minimum found yet. For requirements 4, 2, 6 the value becomes 4, then 2,
        // and stays 2. A set with an empty bonus list returns 0.
        int minNum = 0;
        foreach(ItemSetBonus id in set._bonuses)
        {
            if(id.bonusReq < minNum || minNum==0)
            {
                minNum = id.bonusReq;
            }
        }
        return minNum;
    }
	
	public void ClearSets()
	{
		_dataList.Clear();
	}
}


[System.Serializable]
public class ItemSet  
{
	public string setId;
	public string setName;
	public List<string> _itemsIDs;
	public List<ItemSetBonus> _bonuses;

	public void AddItemID(string data)
	{
		if(_itemsIDs == null)
			_itemsIDs = new List<string>();

		_itemsIDs.Add(data);
	}
	
	public void AddBonus(ItemSetBonus bonus)
	{
		if(_bonuses == null)
			_bonuses = new List<ItemSetBonus>();
		
		_bonuses.Add(bonus);
	}

	public bool IncludesItem(string id)
	{
		foreach(string itemId in _itemsIDs)
		{
			if(itemId == id)
				return true;
		}
		return false;
	}


}

[System.Serializable]
public class ItemSetBonus
{
	public string bonusName;
	public float bonusMin;
	public float bonusMax;
	public int bonusReq;
	public int bonusGS;
}
