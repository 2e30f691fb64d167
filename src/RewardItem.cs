/*
 * Serializable data for one reward entry: an item ID, how many of it are given, and its weight in
 * a weighted random draw.
 */
using UnityEngine;

[System.Serializable]
public class RewardItem
{
	public string itemID;
	public int 	itemNumber;
	public int 	rate;
	public RewardItem() { }
	
	public override string ToString() {
		return string.Format("[RewardItem]: "+ itemID);
	}
}
