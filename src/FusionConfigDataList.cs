/*
 * Asset that keeps the fusion config records in one editable list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FusionConfigDataList : ScriptableObject {
	public List<FusionConfigData>	_dataList	=	new List<FusionConfigData>();
}
