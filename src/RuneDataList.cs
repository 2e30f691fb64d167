using UnityEngine;
using System.Collections.Generic;

public class RuneDataList : ScriptableObject {
	public List<RuneData>	_dataList	=	new List<RuneData>();
}
