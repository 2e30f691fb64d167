/*
 * Readers of the level table's live-ops cells: tips, a trigger's enemy configs and the scoring
 * chests. Lists are ';'-separated. A trigger cell holds its configs split by '|', each
 * "possibility#group[:delay],group[:delay]..."; a chest is "id,transformName,count,prefabPath".
 */
using System;
using System.Collections.Generic;

public partial class Utils
{
	/// <summary>
	/// Splits on ';', dropping empty pieces before trimming, so "a; b;" gives "a" and "b", and an
	/// empty string gives an empty list.
	/// </summary>
	public static List<string> ExtractTips(string tips)
	{
		List<string> result = new List<string>();
		foreach (string tip in tips.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			result.Add(tip.Trim());
		}
		return result;
	}

	public static TriggerEnemyConfigMapping GetEnemyTriggerInfo(string cell, string triggerName)
	{
		TriggerEnemyConfigMapping mapping = new TriggerEnemyConfigMapping();
		mapping.TriggerName = triggerName;
		// Each '|'-separated part becomes one EnemyConfig at the same index; for example
		// "30#g1:2,g2" gives possibility 30, with group g1 after delay 2 and group g2 after delay
		// 0.
		string[] configs = cell.Split('|');
		mapping.Configs = new EnemyConfig[configs.Length];
		for (int i = 0; i < configs.Length; i++)
		{
			string[] parts = configs[i].Split('#');
			EnemyConfig config = new EnemyConfig();
			// The text before '#' is the possibility, and the text after it is the group list.
			config.Possibility = int.Parse(parts[0].Trim());
			string[] groups = parts[1].Split(',');
			config.GroupConfigs = new EnemyGroupConfig[groups.Length];
			for (int j = 0; j < groups.Length; j++)
			{
				string[] nameAndDelay = groups[j].Trim().Split(':');
				config.GroupConfigs[j] = new EnemyGroupConfig();
				config.GroupConfigs[j].GroupName = nameAndDelay[0];
				config.GroupConfigs[j].DelayTime = nameAndDelay.Length > 1 ? int.Parse(nameAndDelay[1]) : 0;
			}
			mapping.Configs[i] = config;
		}
		return mapping;
	}

	public static ChestInfo[] ExtractChestInfos(string cell)
	{
		List<ChestInfo> result = new List<ChestInfo>();
		// Fields fill from the left: a missing transform name or prefab path is empty and a
		// missing count is 1, so "c1,Spot" gives one chest c1 at Spot.
		foreach (string chest in cell.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] parts = chest.Split(',');
			ChestInfo info = new ChestInfo();
			info._id = parts[0].Trim();
			info._transformName = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			info._count = parts.Length > 2 ? int.Parse(parts[2]) : 1;
			info._prefabPath = parts.Length > 3 ? parts[3].Trim() : string.Empty;
			result.Add(info);
		}
		return result.ToArray();
	}
}
