/*
 * ScriptableObject asset that holds all level reward records. Callers look up a record by level ID
 * and rank, then call its random draw. Static helpers convert between rank letters and LEVEL_RANK
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelRewardData:ScriptableObject
{
#region Data management
	public List<LevelRewardRecord> _rewardList = new List<LevelRewardRecord>();
#endregion
	public LevelRewardData ()
	{
	}
	
	/// <summary>
	/// Linear search that returns the first record matching both the level ID and the rank, or null
	/// when none matches.
	/// </summary>
	public LevelRewardRecord GetRewardItems(string levelID, LEVEL_RANK rank) {
		foreach(var record in _rewardList)
			if (record.levelID == levelID && record.levelRank == rank)
				return record;
		return null;
	}

	/// <summary>
	/// Only exact, case-sensitive "A" to "D" map to their ranks; every other string, including
	/// null, falls through to RANK_E.
	/// </summary>
	public static LEVEL_RANK Rank(string val) {		
		if (val == "A")
			return LEVEL_RANK.RANK_A;
		if (val == "B")
			return LEVEL_RANK.RANK_B;
		if (val == "C")
			return LEVEL_RANK.RANK_C;
		if (val == "D")
			return LEVEL_RANK.RANK_D;
		return LEVEL_RANK.RANK_E;
	}
		
	/// <summary>
	/// Any rank other than A to D is written as "E".
	/// </summary>
	public static string Rank(LEVEL_RANK val) {		
		if (val == LEVEL_RANK.RANK_A)
			return "A";
		if (val == LEVEL_RANK.RANK_B)
			return "B";
		if (val == LEVEL_RANK.RANK_C)
			return "C";
		if (val == LEVEL_RANK.RANK_D)
			return "D";
		return "E";
	}
}
