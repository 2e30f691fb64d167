/*
 * The quest screen ("Quest", opened by the town hub's quest button): one row per quest the current
 * hero holds in QuestManager's list, with its name, what it asks and each target's progress
 * (done/needed), and whether it is complete. Opening it marks the quests seen, so the hub's new
 * quest count clears; the back button (and the back key) closes it back to the town hub.
 */
using UnityEngine;

public class UIQuest : MonoBehaviour
{
	public UIGrid _questGrid;
	public GameObject _questItemPrefab;

	void OnInitialize()
	{
		foreach (Transform child in _questGrid.transform)
		{
			Destroy(child.gameObject);
		}
		_questGrid.transform.DetachChildren();

		PlayerProfile profile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;
		foreach (QuestProgress progress in profile.questProgressList)
		{
			QuestData data = QuestManager.instance.CurrentQuestList.FindQuestDataByID((int)progress.quest_id);
			if (data == null)
			{
				continue;
			}
			GameObject item = NGUITools.AddChild(_questGrid.gameObject, _questItemPrefab);
			item.name = "Quest" + data.quest_id;
			item.transform.FindChild("_name").GetComponent<UILabel>().text = Localization.instance.Get(data.quest_name_ids);
			item.transform.FindChild("_desc").GetComponent<UILabel>().text = Localization.instance.Get(data.quest_desc_ids);
			string counts = string.Empty;
			foreach (QuestTargetProgress target in progress.target_progress_list)
			{
				counts += (counts.Length > 0 ? "\n" : string.Empty) + (int)target.actual_amount + "/" + (int)target.required_amount;
			}
			item.transform.FindChild("_progress").GetComponent<UILabel>().text = counts;
			item.transform.FindChild("_completed").gameObject.SetActive((bool)progress.isCompleted);
			progress.viewed = true;
		}
		_questGrid.repositionNow = true;
		PlayerInfoManager.Singleton.SaveFlag = true;
	}

	void OnButtonBackClick()
	{
		UIManager.Instance.CloseUI("Quest");
		UIManager.Instance.OpenUI("TownHome");
	}
}
