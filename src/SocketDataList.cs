/*
 * Socket requirements per item level and rare level, each a list of sc, hc and item costs, stored
 * in one asset.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SocketData{
	public int _level;
	public int _rareLevel;
	public List<SocketNeed>	_need	=	new List<SocketNeed>();
}

[System.Serializable]
public class SocketNeed{
	public int _sc;
	public int _hc;
	public string _itemId;
}

public class SocketDataList : ScriptableObject {
	public List<SocketData> _dataList = new List<SocketData>();
}
