/*
 * Serializable data records: a cost in soft and hard currency, and an item id with a count.
 */
using UnityEngine;

#region Cost
[System.Serializable]
public class Cost
{
	public int _softCurrency;
	public int _hardCurrency;
}
#endregion

#region ItemPack
[System.Serializable]
public class ItemPack
{
	public string _itemID;
	public int _count;
}
#endregion
