/*
 * Asset storing the list of MedallionData entries as project data.
 */
using UnityEngine;
using System.Collections.Generic;


public class MedallionDataList : ScriptableObject {
	public List<MedallionData>	_dataList	=	new List<MedallionData>();
}
