/*
 * Asset that stores a list of FusionData entries as project data.
 */
using UnityEngine;
using System.Collections.Generic;

public class FusionDataList : ScriptableObject {
	public List<FusionData>	_dataList	=	new List<FusionData>();
}
