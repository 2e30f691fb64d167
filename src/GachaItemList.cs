/*
 * Asset storing the list of GachaItem draw options as project data.
 */
using UnityEngine;
using System.Collections.Generic;


public class GachaItemList : ScriptableObject {
	public List<GachaItem>	_dataList	=	new List<GachaItem>();
}
