/*
 * Asset holding ItemData records; ItemDataManager merges arrays of these into its lookup.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItemDataList : ScriptableObject {
	public List<ItemData>	_dataList	=	new List<ItemData>();
}
