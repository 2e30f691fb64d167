/*
 * The achievements table (AchievementsData.asset): one entry per achievement the game reports.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementDataList : ScriptableObject
{
	public List<GameCenter.AchievementData> data = new List<GameCenter.AchievementData>();
}
