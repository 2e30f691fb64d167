/*
 * One quest of the quest list asset: its kind (main or side), how often it comes back, the quest
 * that must be done first, the level it needs, what it asks (targets) and what it gives (rewards).
 */
using System.Collections.Generic;

[System.Serializable]
public class QuestData
{
	public int quest_id;
	public QuestType quest_type;
	public QuestCycleType quest_cycle;
	public int pre_quest_id = -1;
	public int require_level;
	public string quest_name_ids;
	public string quest_desc_ids;
	public List<QuestTarget> quest_targets = new List<QuestTarget>();
	public List<QuestRewardItem> quest_rewards = new List<QuestRewardItem>();
}
