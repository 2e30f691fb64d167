/*
 * Keeps a player's items as a list of ItemInventory entries, each identified by an inventory
 * position, and uses _incrementId as the counter for new positions. Server lists arrive as
 * ArrayLists of Hashtables. ChangeItems parses each entry, works out how much was gained for the
 * reward hint, and merges it through ChangeItem. AddItemInventory stacks the types that
 * IsCanDuplicate accepts under one entry per item id, and gives other items a fresh position. The
 * whole state round-trips through SaveToHashtable and LoadFromHashtable, directly or via JSON.
 * SortInventory ranks entries by weights that read the current player profile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PlayerInventory 
{
    /// <summary>
    /// AddItemInventory hands this out and post-increments it. ChangeItem raises it to one past any
    /// larger position it appends, so later additions don't reuse a position that came from the
    /// server.
    /// </summary>
    public int _incrementId = 1;
    public List<ItemInventory> _inventory = new List<ItemInventory>();

    /// <summary>
    /// Raised only by RemoveItem(string), and only when the count was actually subtracted.
    /// </summary>
    public delegate void OnItemRemoved(string itemID, int count);
    public OnItemRemoved _onItemRemoved;

    public PlayerInventory() { }

    /// <summary>
    /// Returns true only if every listed entry names an existing position and CheckWithJson accepts
    /// it. An empty list returns true.
    /// </summary>
    public bool checkEquipment(ArrayList list)
    {
        foreach (Hashtable equipItem in list)
        {
            // The position arrives boxed as a double, so it is unboxed to double and then
            // truncated. Unboxing straight to int would throw InvalidCastException.
            int invenPos = (int)(double)equipItem["_inventoryPos"];
            ItemInventory itemInven = GetItem(invenPos);
            if (itemInven == null)
                return false;

            if (itemInven.CheckWithJson(equipItem) == false)
                return false;
        }
        return true;
    }

    public void ChangeItems(ArrayList list, bool isDisplayItem, bool replace)
    {
        foreach (Hashtable itemHashTable in list)
        {
            ItemInventory itemInven = new ItemInventory();
            itemInven.LoadFromJson(itemHashTable);

            // The gain is computed before ChangeItem, because the merge changes the counts read
            // here.
            int addCount = 0;
            if (IsCanDuplicate(itemInven.ItemData) == true)
            {
                // The incoming amount is treated as the new total across all entries with that id.
                // For example, holding 3 when the server sends 5 gives addCount 2.
                addCount = (int) itemInven._amount - GetItemCount(itemInven._itemDataId);
            }
            else if (GetItem(itemInven._inventoryPos) == null)
            {
                // A non-stackable item counts as one gained only when its position was empty.
                addCount = 1;
            }
            ChangeItem(itemInven, replace);

            if (addCount > 0 && isDisplayItem == true && UIRewardHint.Instance != null)
                UIRewardHint.Instance.EnqueueDisplayItem(itemInven._itemDataId, addCount, itemInven._evolutionLevel);
        }
    }

    /// <summary>
    /// Matches by position. If the item id at that position differs, it returns without changing
    /// anything. Otherwise it copies all data (replace) or adds the amounts.
    /// </summary>
    public void ChangeItem(ItemInventory itemInventory, bool replace)
    {
        foreach (ItemInventory item in _inventory)
        {
            if (itemInventory._inventoryPos == item._inventoryPos)
            {
                if (itemInventory._itemDataId != item._itemDataId)
                    return;

                if (replace == true)
                {
                    item.CopyDataFrom(itemInventory);
                }
                else
                {
                    item._amount = (int)item._amount + (int)itemInventory._amount;
                }
                // Removing inside the foreach is only valid because the method returns right
                // after. Continuing the enumeration would throw.
                if ((int)item._amount <= 0)
                    _inventory.Remove(item);

                return;
            }
        }

        _inventory.Add(itemInventory);
        // For example, appending position 7 while _incrementId is 5 raises it to 8.
        if (itemInventory._inventoryPos + 1 > _incrementId)
            _incrementId = itemInventory._inventoryPos + 1;
    }

    /// <summary>
    /// Replaces the whole list with the entries from prop_id/count pairs and returns the summed
    /// money. Money is also kept as an entry of its own.
    /// </summary>
    public int resetForGacha(ArrayList list)
    {
        int addMoney = 0;
        List<ItemInventory> newInven = new List<ItemInventory>();
        foreach(Hashtable itemHashTable in list)
        {
            string itemDataId = itemHashTable["prop_id"].ToString();
            int count = (int)(double)itemHashTable["count"];

            ItemData newItemData = DataManager.Instance.GetItemData(itemDataId);
            if (itemDataId == "money")
            {
                addMoney += count;
                ItemInventory moneyInven = new ItemInventory();
                moneyInven._itemDataId = itemDataId;
                moneyInven._amount = count;
                newInven.Add(moneyInven);
            }
            else if (ItemInventory.IsEquipment(newItemData))
            {
                // Existing equipment with this id is reused as it stands, keeping its position and
                // data. Its amount is not set to count.
                ItemInventory equipInven = GetItem(itemDataId);
                if (equipInven == null)
                {
                    equipInven = new ItemInventory();
                    equipInven._itemDataId = itemDataId;
                    equipInven._amount = count;
                }
                newInven.Add(equipInven);
            }
            else
            {
                ItemInventory invensingleEquipInvenen = new ItemInventory();
                invensingleEquipInvenen._itemDataId = itemDataId;
                invensingleEquipInvenen._amount = count;
                newInven.Add(invensingleEquipInvenen);
            }
        }
        _inventory = newInven;
        return addMoney;
    }

    /// <summary>
    /// Only these types stack under one entry. Every other type takes one position per item.
    /// </summary>
    public static bool IsCanDuplicate(ItemData itemData)
    {
        if (itemData._type == ItemType.Element || itemData._type == ItemType.Drug || itemData._type == ItemType.Gem || 
            itemData._type == ItemType.Drill || itemData._type == ItemType.Rune || itemData._type == ItemType.MedallionDamage || 
            itemData._type == ItemType.MedallionChance || itemData._type == ItemType.EnergyRefill)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the position used. When it adds to an existing stack, equipAttList is ignored. A new
    /// entry takes the current counter, so with _incrementId 4 it gets position 4 and the counter
    /// becomes 5.
    /// </summary>
    public int AddItemInventory(ItemData itemData, EquipAttList equipAttList, int amount)
    {
        if (IsCanDuplicate(itemData))
        {
            ItemInventory curInven = GetItem(itemData._id);
            if (curInven != null)
            {
                curInven._amount = (int)curInven._amount + amount;
                return curInven._inventoryPos;
            }
        }

        ItemInventory newInven = new ItemInventory();
        newInven._inventoryPos = _incrementId++;
        newInven._itemDataId = itemData._id;
        newInven._amount = amount;

        newInven._equipAttList = equipAttList;
        newInven._isNew = true;
        _inventory.Add(newInven);
        return newInven._inventoryPos;
    }

    public void Clear()
    {
        _inventory.Clear();
    }

    /// <summary>
    /// Sums the amounts of entries with the same id, skipping the given instance (compared by
    /// reference) and any equipped entry.
    /// </summary>
    public int GetUniqueItemCount(ItemData itemData, ItemInventory itemData1)
    {
        int result = 0;

        foreach (ItemInventory item in _inventory)
        {
            if ((item._itemDataId == itemData._id) && (itemData1 != item) && (item.IsEquiped() == false))
                result += (int)item._amount;
        }

        return result;
    }

    /// <summary>
    /// Returns only the first matching entry's amount, unlike the string overload, which sums all
    /// matches.
    /// </summary>
    public int GetItemCount(ItemData itemData)
    {
        foreach (ItemInventory item in _inventory)
        {
            if (item._itemDataId == itemData._id)
            {
                return item._amount;
            }
        }

        return 0;
    }

    public int GetItemCount(string itemDataId)
    {
        int result = 0;
        foreach (ItemInventory item in _inventory)
        {
            if (item._itemDataId == itemDataId)
            {
                result += item._amount;
            }
        }

        return result;
    }


    public ItemInventory GetItem(string itemDataId)
    {
        foreach (ItemInventory item in _inventory)
        {
            if (item._itemDataId == itemDataId)
            {
                return item;
            }
        }
        return null;
    }

    
    /// <summary>
    /// The index is an inventory position, not a list index.
    /// </summary>
    public ItemInventory GetItem(int index)
    {
        foreach (ItemInventory item in _inventory)
        {
            if (item._inventoryPos == index)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// When count exceeds the amount, nothing is subtracted. For example, amount 2 with count 3
    /// stays 2. An entry already at zero or below is still removed.
    /// </summary>
    public void RemoveItem(int index, int count = 1)
    {            
        foreach (ItemInventory item in _inventory)
        {
            if (item._inventoryPos == index)
            {
                if (item._amount >= count)
                    item._amount = (int)item._amount - count;
                if ((int)item._amount <= 0)
                    _inventory.Remove(item);

                return;
            }
        }
    }

    /// <summary>
    /// Acts only on the first entry whose id matches.
    /// </summary>
    public void RemoveItem(string itemID, int count = 1)
    {
        foreach (ItemInventory item in _inventory)
        {
            if (item._itemDataId == itemID)
            {
                if (item._amount >= count)
                {
                    item._amount = (int)item._amount - count;
                    if( _onItemRemoved != null )
                        _onItemRemoved(itemID, count);
                }
                if ((int)item._amount <= 0)
                    _inventory.Remove(item);

                return;
            }
        }
    }

    public void RemoveItem(ItemInventory item, int count = 1)
    {
        RemoveItem(item._inventoryPos, count);
    }

    public void RemoveUnEquippedItems()
    {
        List<ItemInventory> removeList = new List<ItemInventory>();
        // Matches are collected first, because removing during the foreach would invalidate the
        // enumerator.
        foreach (ItemInventory item in _inventory)
        {
            if (item.IsEquiped() == false)
                removeList.Add(item);
        }

        foreach (ItemInventory item in removeList)
        {
            _inventory.Remove(item);
        }
        removeList.Clear();
    }

    public bool HasAnyItem(ItemType itemType)
    {
        foreach (ItemInventory item in _inventory)
        {
            if (item.ItemData._type == itemType)
                return true;
        }
        return false;
    }

    public bool HasNewItemInInventory()
    {
        foreach (ItemInventory item in _inventory)
        {
            if( item._isNew == true )
                return true;
        }
        return false;
    }

    public void ClearNewItemInInventory()
    {
        foreach (ItemInventory item in _inventory)
        {
            item._isNew = false;
        }
        return;
    }

    public void SortInventory()
    {
        _inventory.Sort(SortInventoryCompare);
    }

    public void SortByScore()
    {
        _inventory.Sort(ScoreCompare);
    }

    /// <summary>
    /// Sorts ascending by GetScore.
    /// </summary>
    int ScoreCompare(ItemInventory item1, ItemInventory item2)
    {
        int score1 = item1.GetScore();
        int score2 = item2.GetScore();

        if (score1 > score2)
            return 1;
        else if (score1 < score2)
            return -1;

        return 0;
    }

    int SortInventoryCompare(ItemInventory item1, ItemInventory item2)
    {
        // Read on every comparison, so the profile must be loaded before sorting.
        PlayerProfile curPlayerProfile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;

        int curLevel = curPlayerProfile.CurrentLevel;

        // Any weight term outranks all the smaller ones. Equipped outranks tutorial, which
        // outranks new, then type, part, level and finally the raw score. Since larger totals sort
        // first, a lower type or part enum value ranks higher. For example, type 2 adds 8,000,000.
        const int EQUIP_WEIGHT = 1000000000;

        const int LEVEL_WEIGHT = 10000;
        const int NEW_WEIGHT = 10000000;
        const int QUEST_WEIGHT = 100000000;

        const int TYPE_WEIGHT = 1000000;
        const int PART_WEIGHT = 100000;

        // These flags come from "tutorial" in the id and feed QUEST_WEIGHT.
        int relicWeight1 = 0;
        int relicWeight2 = 0;
        if (item1._itemDataId.Contains("tutorial"))
            relicWeight1 = 1;
        if (item2._itemDataId.Contains("tutorial"))
            relicWeight2 = 1;
        
        int newWeight1 = 0;
        int newWeight2 = 0;
        if (item1._isNew)
            newWeight1 = 1;
        if (item2._isNew)
            newWeight2 = 1;

        int equipWeight1 = 0;
        int equipWeight2 = 0;
        if (curPlayerProfile.IsEquip(item1))
            equipWeight1 = 1;
        if (curPlayerProfile.IsEquip(item2))
            equipWeight2 = 1;

        int levelWeight1 = 0;
        int levelWeight2 = 0;
        if( curLevel >= item1.ItemData._enableLevel )
            levelWeight1 = 1;
        if( curLevel >= item2.ItemData._enableLevel )
            levelWeight2 = 1;

        int score1 = item1.GetCompareScore();
        int score2 = item2.GetCompareScore();
        
        int weight1 = TYPE_WEIGHT * (10 - (int)item1.ItemData._type) + PART_WEIGHT * (10 - (int)item1.ItemData._part) + 
            EQUIP_WEIGHT * (equipWeight1) + LEVEL_WEIGHT * levelWeight1 + score1 + NEW_WEIGHT * newWeight1 + QUEST_WEIGHT * relicWeight1;

        int weight2 = TYPE_WEIGHT * (10 - (int)item2.ItemData._type) + PART_WEIGHT * (10 - (int)item2.ItemData._part) + 
            EQUIP_WEIGHT * (equipWeight2) + LEVEL_WEIGHT * levelWeight2 + score2 + NEW_WEIGHT * newWeight2 + QUEST_WEIGHT * relicWeight2;


        // An item whose id contains both "tutorial" and "relic" sorts before every non-tutorial
        // item, whatever its weights. Two tutorial items are ordered by culture-sensitive string
        // comparison of their ids.
        if (item1._itemDataId.Contains("relic") && relicWeight1 > 0)
        {
            if (relicWeight2 == 0)
                return -1;
            return item1._itemDataId.CompareTo(item2._itemDataId);
        }

        if (item2._itemDataId.Contains("relic") && relicWeight2 > 0)
        {
            if (relicWeight1 == 0)
                return 1;
            return item1._itemDataId.CompareTo(item2._itemDataId);
        }

        // Descending: the larger weight comes first.
        if (weight1 > weight2)
            return -1;
        else if (weight1 == weight2)
            return 0;
        return 1;
    }

    public void SaveToHashtable(Hashtable saveObject)
    {
        ArrayList itemList = new ArrayList();
        foreach (ItemInventory item in _inventory)
        {
            Hashtable itemHashTable = new Hashtable();
            item.SaveToJson(itemHashTable);
            itemList.Add(itemHashTable);
        }

        // The two keys written here are the ones LoadFromHashtable reads back.
        saveObject["_incrementId"] = _incrementId;
        saveObject["_inventory"] = itemList;
    }

    public void LoadFromHashtable(Hashtable saveObject)
    {
        // Numbers decoded from JSON are doubles, hence the double unbox. A missing key gives null
        // and the unbox throws.
        _incrementId = (int)(double)saveObject["_incrementId"];

        ArrayList jsonItemList = (ArrayList)saveObject["_inventory"];
        // The list is emptied before loading, so loading replaces the old contents rather than
        // merging with them.
        _inventory.Clear();
        foreach (object e in jsonItemList)
        {
            Hashtable itemHashtable = (Hashtable)e;
            ItemInventory item = new ItemInventory();
            item.LoadFromJson(itemHashtable);
            _inventory.Add(item);
        }
    }

    public string SaveToJson()
    {
        Hashtable hashtable = new Hashtable();
        SaveToHashtable(hashtable);
        return Zenmetor.Utils.EW3Json.jsonEncode(hashtable);
    }

    public void LoadFromJson(string jsonstring)
    {
        // Empty input becomes "{}". That table has no _incrementId, so LoadFromHashtable throws
        // before clearing, and the catch leaves the inventory unchanged.
        if (jsonstring == null || jsonstring == string.Empty)
            jsonstring = "{}";

        try
        {
            // Every decode or load failure is swallowed. A failure partway through the item list
            // leaves the list partly refilled.
            Hashtable hashtable = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(jsonstring);

            LoadFromHashtable(hashtable);
        }
        catch (System.Exception)
        {

        }        
    }
}
