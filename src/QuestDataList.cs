/*
 * Quest definitions sit in a list asset searched by id. QuestProgress tracks a player's counts for
 * each target and lazily caches two derived flags: completion, worked out from the targets, and
 * main-quest status, looked up through QuestManager's current list.
 */
using System;
using System.Collections.Generic;
using Zenmetor.RuntimeDataProtection;
using UnityEngine;

public class QuestDataList : ScriptableObject
{
	public List<QuestData> dataList = new List<QuestData>();

	public QuestData FindQuestDataByID (int questID) {
		// Returns null when no entry has the id.
		return dataList.Find(data=>data.quest_id == questID);
	}

}

[System.Serializable]
public class QuestTarget {
	public QuestTargetType target_type;
	public string target_id;
	public string target_var1;
	public int target_count;

	public static string[] typeNames = new string[] {
		"IDS_QUEST_TARGET_TYPE_0",
		"IDS_QUEST_TARGET_TYPE_1",
		"IDS_QUEST_TARGET_TYPE_2",
		"IDS_QUEST_TARGET_TYPE_3",
		"IDS_QUEST_TARGET_TYPE_4",
		"IDS_QUEST_TARGET_TYPE_5",
		"IDS_QUEST_TARGET_TYPE_6",
		"IDS_QUEST_TARGET_TYPE_7",
		"IDS_QUEST_TARGET_TYPE_8",
		"IDS_QUEST_TARGET_TYPE_9",
		"IDS_QUEST_TARGET_TYPE_10",
		"IDS_QUEST_TARGET_TYPE_11",
		"IDS_QUEST_TARGET_TYPE_12",
		"IDS_QUEST_TARGET_TYPE_13"
	};
}

[System.Serializable]
public class QuestRewardItem {
	public string reward_item_id;
	public int reward_role;
	public int reward_item_count;
}

[System.Serializable]
public class QuestProgress {
	public Encrypted<int> quest_id;
	public List<QuestTargetProgress> target_progress_list;
	public bool viewed;

	private Encrypted<bool?> _isCompleted;
	public Encrypted<bool> isCompleted {
		get {
			// A stored result, from an earlier read or from the setter, is returned without
			// rechecking the targets.
			if(_isCompleted.Get() != null)
				return _isCompleted.Get().Value;
			_isCompleted = true;
			// The quest is complete unless some target needs more than it has: required 5 with
			// actual 3 gives false, and an empty list gives true.
			foreach(QuestTargetProgress target in target_progress_list) {
				if((int)target.required_amount > (int)target.actual_amount) {
					_isCompleted = false;
					break;
				}
			}
			return _isCompleted.Get().Value;
		}
		set {
			// Replaces the cached result, so later reads skip the target check.
			_isCompleted = value.Get();
		}
	}

	private bool? _isMain;
	public bool isMain {
		get {
			QuestData questData;
			// The flag is cached after the first lookup, so the quest type is read from
			// QuestManager only once.
			if(_isMain.HasValue)
				return _isMain.Value;
			questData = QuestManager.instance.CurrentQuestList.FindQuestDataByID((int)quest_id);
			_isMain = (questData.quest_type == QuestType.main);
			
			return _isMain.Value;
		}
	}
}

[System.Serializable]
public class QuestTargetProgress {
	public QuestTargetType target_type;
	public string target_id;
	public Encrypted<int> required_amount;
	public Encrypted<int> actual_amount;
	public string target_var1;
}
