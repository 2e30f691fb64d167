/*
 * The times of day (minutes after midnight) at which tower energy refills, and by how much.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class EnergyRecoverConfigItem
{
	public int recoverTime;
	public int recoverCount;
	[NonSerialized]
	public DateTime recoverTimeStamp;
}

public class EnergyRecoverConfig : ScriptableObject
{
	public List<EnergyRecoverConfigItem> energyRecoverConfigList = new List<EnergyRecoverConfigItem>();
}
