/*
 * Groups the reward entries for one level and rank, and draws one entry at random. The chance of
 * each entry is its rate divided by the stored total rate. AddItem appends to the list and adds
 * the entry's rate to _totalRate, a separate serialized field that is set to zero in the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelRewardRecord
{
	public string levelID;
	public LEVEL_RANK levelRank;
	
	public List<RewardItem> rewardList = new List<RewardItem>();
	
	[HideInInspector]
	[SerializeField] public int _totalRate;

	public LevelRewardRecord() {
		_totalRate = 0;
	}
	
	public void AddItem(RewardItem item) {
		rewardList.Add(item);
		_totalRate += item.rate;
	}
	
	/// <summary>
	/// Walks the list and adds up rate/_totalRate until the running sum passes a uniform draw in
	/// [0,1]. For example, with rates 1 and 3 and _totalRate 4, a draw of 0.5 passes 0.25 but not
	/// 1.0, so the second item is returned. Returns null for an empty list, or when the summed
	/// shares never exceed the draw.
	/// </summary>
	public RewardItem RandomRewardItem() {
		float sums = 0f;
		float randomNumber = Random.Range(0f, 1f);
		foreach(var item in rewardList) {
			float div = (float) item.rate / (float) (_totalRate);
			sums += div;
			
			if(randomNumber < sums)
				return item;
			
		}
		return null;
	}
	

}
