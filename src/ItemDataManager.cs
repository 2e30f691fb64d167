/*
 * Builds a dictionary of item data keyed by id from one or more list assets and answers lookups by
 * id. Entries can also be added or replaced one at a time.
 */
using System.Collections.Generic;
public class ItemDataManager  {
	private	Dictionary<string, ItemData>	_dataBase	=	new Dictionary<string, ItemData>();
	//--------------------------------------------------------------------------
	public Dictionary<string, ItemData> DataBase{
		get{ return _dataBase; }
	}
	
	public void SetData(ItemDataList[] itemDataList){
		foreach(ItemDataList itemDataLib in itemDataList){
			foreach(ItemData itemData in itemDataLib._dataList){
				// Add throws on a duplicate id and the exception is swallowed, so the first entry
				// for an id wins and loading continues.
				try{
					_dataBase.Add(itemData._id, itemData);
				}catch{
				}
			}
		}
	}
	
	public ItemData GetItemData(string itemId){
		ItemData itemData = null;
		if(_dataBase.TryGetValue(itemId, out itemData))
			return itemData;
		else return null;		
	}
	
	public ItemData CheckItemData(string itemId)
	{
		ItemData itemData = null;
		_dataBase.TryGetValue(itemId, out itemData);
		return itemData;
	}
	
	public void SetData(string itemId, ItemData itemData){
		// Unlike the bulk load, this overload replaces an existing entry.
		if(_dataBase.ContainsKey(itemId))
			_dataBase[itemId]	=	itemData;
		else
			_dataBase.Add(itemId, itemData);
	}
}
