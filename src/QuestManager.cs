/*
 * The current hero's quests: which are active (activeIDQuestList and questProgressList of the
 * player profile, saved with the hero's attributes) and their progress. CheckToActivateQuests
 * gives the hero every quest of the list whose earlier quest is done and whose level is reached;
 * UpdateQuests counts what the game reports towards the active quests' targets. The list can be
 * replaced by live-ops rows ("QuestDB"), keyed by quest_id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : MonoBehaviour, IRestartable
{
	public QuestDataList _questDataList;
	private QuestDataList _curQuestDataList;

	private bool _hasSyncedWithServer = false;
	public bool HasSyncedWithServer
	{
		get { return _hasSyncedWithServer; }
	}

	public QuestDataList CurrentQuestList
	{
		get { return _curQuestDataList != null ? _curQuestDataList : _questDataList; }
	}

	private static QuestManager _instance = null;
	public static QuestManager instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		RestartManager.Instance.RegisterRestartable(this);
	}

	public void Restart()
	{
		_instance = null;
	}

	/// <summary>
	/// The hero changes: its quests are checked again on the next town entry.
	/// </summary>
	public void ResetSyncTime()
	{
		_hasSyncedWithServer = false;
	}

	private PlayerProfile Profile
	{
		get { return PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile; }
	}

	private QuestProgress GetProgress(int questId)
	{
		return Profile.questProgressList.Find(progress => (int)progress.quest_id == questId);
	}

	private bool IsQuestDone(int questId)
	{
		QuestProgress progress = GetProgress(questId);
		return progress != null && (bool)progress.isCompleted;
	}

	public void CheckToActivateQuests(Action onFinish)
	{
		PlayerProfile profile = Profile;
		bool changed = false;
		foreach (QuestData data in CurrentQuestList.dataList)
		{
			if (GetProgress(data.quest_id) != null || profile.CurrentLevel < data.require_level
				|| (data.pre_quest_id >= 0 && !IsQuestDone(data.pre_quest_id)))
			{
				continue;
			}
			QuestProgress progress = new QuestProgress();
			progress.quest_id = data.quest_id;
			progress.target_progress_list = new List<QuestTargetProgress>();
			foreach (QuestTarget target in data.quest_targets)
			{
				QuestTargetProgress targetProgress = new QuestTargetProgress();
				targetProgress.target_type = target.target_type;
				targetProgress.target_id = target.target_id;
				targetProgress.target_var1 = target.target_var1;
				targetProgress.required_amount = target.target_count;
				targetProgress.actual_amount = 0;
				progress.target_progress_list.Add(targetProgress);
			}
			profile.questProgressList.Add(progress);
			profile.activeIDQuestList.Add(data.quest_id);
			changed = true;
		}
		if (changed)
		{
			PlayerInfoManager.Singleton.SaveGameData();
		}
		_hasSyncedWithServer = true;
		if (onFinish != null)
		{
			onFinish();
		}
	}

	public void UpdateQuests(QuestTargetType type)
	{
		UpdateQuests(type, null, 1);
	}

	/// <summary>
	/// Counts towards the active quests' targets of this type whose id is the given one (a target
	/// without an id takes any). A level reached is a level, not a count: it replaces the amount.
	/// </summary>
	public void UpdateQuests(QuestTargetType type, string id, int count)
	{
		bool changed = false;
		foreach (QuestProgress progress in Profile.questProgressList)
		{
			foreach (QuestTargetProgress target in progress.target_progress_list)
			{
				if (target.target_type != type || (!string.IsNullOrEmpty(target.target_id) && target.target_id != id))
				{
					continue;
				}
				int amount = type == QuestTargetType.level_up ? count : (int)target.actual_amount + count;
				target.actual_amount = Mathf.Min(amount, (int)target.required_amount);
				changed = true;
			}
			progress.isCompleted = progress.target_progress_list.TrueForAll(target => (int)target.actual_amount >= (int)target.required_amount);
		}
		if (changed)
		{
			PlayerInfoManager.Singleton.SaveFlag = true;
		}
	}

	public int GetCompletedQuestCount()
	{
		return Profile.questProgressList.FindAll(progress => (bool)progress.isCompleted).Count;
	}

	public int GetNewQuestCount()
	{
		return Profile.questProgressList.FindAll(progress => !progress.viewed).Count;
	}

	public void OnQuestDataListMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
	{
		if (LiveOpsManager.ModificationState.MS_ENABLE == newState)
		{
			QuestDataList curData = ScriptableObject.CreateInstance<QuestDataList>();
			Utils.GetLiveOpesData<QuestData>(bookName, curData.dataList, _questDataList.dataList,
				delegate(Type t, object obj, int index) { return ((QuestData)obj).quest_id.ToString(); },
				delegate(Hashtable table) { return "quest_id"; });
			_curQuestDataList = curData;
		}
		else
		{
			_curQuestDataList = _questDataList;
		}
	}
}
