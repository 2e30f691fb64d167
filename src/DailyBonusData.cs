/*
 * An asset holds a list of daily reward entries, each pairing a day with a reward item id and an
 * amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusDataList : ScriptableObject
{
	public List<DailyBonusData> dataList = new List<DailyBonusData>();
}

[System.Serializable]
public class DailyBonusData
{
	public int day;
	public string reward_item_id;
	public int amount;
}
