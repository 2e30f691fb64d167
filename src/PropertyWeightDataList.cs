/*
 * Pairs each hit parameter type with an integer weight, kept as a list in one asset.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PropertyWeightData {
	public EW_HIT_PARAMS _type;
	public int _weight;
}

public class PropertyWeightDataList : ScriptableObject {
	public List<PropertyWeightData>	_dataList	=	new List<PropertyWeightData>();
}
