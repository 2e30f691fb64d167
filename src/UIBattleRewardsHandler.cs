/*
 * The battle rewards screen ("BattleRewardsUI"): lists the loot of the battle just ended; needRefresh
 * asks it to list again (energy or gems bought meanwhile). Continue leaves the level for town.
 */
using System.Collections;
using UnityEngine;

public class UIBattleRewardsHandler : MonoBehaviour
{
	public static bool needRefresh;

	public UILabel _rewardsLabel;

	void OnInitialize()
	{
		needRefresh = false;
		string text = string.Empty;
		Hashtable loot = BattleSummary.Instance.GetLootInfos();
		foreach (DictionaryEntry entry in loot)
		{
			text += entry.Key + " x" + entry.Value + "\n";
		}
		_rewardsLabel.text = text;
	}

	void Update()
	{
		if (needRefresh)
		{
			OnInitialize();
		}
	}

	void OnClickContinue()
	{
		UIManager.Instance.CloseUI("BattleRewardsUI");
		LevelManager.Singleton.ExitLevel();
	}
}
