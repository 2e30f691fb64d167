/*
 * When tower energy comes back each day: recovery points as minutes after midnight (in order) and
 * how much each gives. recoverTimeStamp is the moment of the next such point, set by TowerManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnergyRecoverConfig : ScriptableObject
{
	public List<EnergyRecoverConfigItem> energyRecoverConfigList = new List<EnergyRecoverConfigItem>();
}

[Serializable]
public class EnergyRecoverConfigItem
{
	public int recoverTime;
	public int recoverCount;
	[NonSerialized] public DateTime recoverTimeStamp;
}
