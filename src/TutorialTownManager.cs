/*
 * The town tutorials: steps of the town tutorial list, each starting once the step before it is
 * done (and its level passed), one at a time. The town hub shows the running step's hint
 * (UITownHome.DoStartTutorialTown) until the screen the step teaches reports it done
 * (TryFinishTutorialTown). A step's state is kept per hero (PlayerProfile tutorial states).
 */
using UnityEngine;

// A tutorial's state as PlayerProfile keeps it (an int): not begun, running, done.
public static class TutorialState
{
	public const int TUTORIAL_NEW = 0;
	public const int TUTORIAL_BEGIN = 1;
	public const int FINISHED = 2;
}

public static class TutorialStateType
{
	public const int TST_Doing = TutorialState.TUTORIAL_BEGIN;
}

public class TutorialTownManager : MonoBehaviour, IRestartable
{
	public const int InValid = -1;

	public static string _town_equip_10 = "town_equip_10";
	public static string _town_map_30 = "town_map_30";
	public static string _town_quest_40 = "town_quest_40";
	public static string _town_quest_41 = "town_quest_41";
	public static string _town_skill_50 = "town_skill_50";
	public static string _town_quest_51 = "town_quest_51";
	public static string _town_fusion_60 = "town_fusion_60";
	public static string _town_quest_61 = "town_quest_61";
	public static string _town_evolution_70 = "town_evolution_70";
	public static string _town_gacha_80 = "town_gacha_80";

	// The items the equip and fusion steps hand the hero.
	public static string _equipItem = "tutorial_equip";
	public static string _fusionItem_1 = "tutorial_fusion_1";
	public static string _fusionItem_2 = "tutorial_fusion_2";
	public static string _fusionItem_3 = "tutorial_fusion_3";

	public TutorialTownList _tutorialTownList;

	public bool _inTutorialFlag = false;

	private UITownHome _townHome;
	private string _activeTutorialId;

	private static TutorialTownManager _instance = null;
	public static TutorialTownManager Instance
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

	private PlayerProfile Profile
	{
		get { return PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile; }
	}

	private bool IsFinished(string tutorialId)
	{
		return Profile.GetTutorialState(tutorialId) == TutorialState.FINISHED;
	}

	public TutorialTown GetTutorialTown(string tutorialId)
	{
		return _tutorialTownList._dataList.Find(tutorial => tutorial._id == tutorialId);
	}

	public void InitTownCompoment(UITownHome townHome)
	{
		_townHome = townHome;
	}

	public void ResetActiveTutorial()
	{
		_activeTutorialId = null;
		_inTutorialFlag = false;
	}

	public void CheckIfStartTutorial()
	{
		if (_activeTutorialId != null)
		{
			return;
		}
		foreach (TutorialTown tutorial in _tutorialTownList._dataList)
		{
			if (IsFinished(tutorial._id)
				|| (!string.IsNullOrEmpty(tutorial._preId) && !IsFinished(tutorial._preId))
				|| (!string.IsNullOrEmpty(tutorial._level) && (int)Profile.GetLevelState(tutorial._level) < (int)LevelState.PASSED))
			{
				continue;
			}
			_activeTutorialId = tutorial._id;
			_inTutorialFlag = true;
			Profile.ChangeTutorialState(tutorial._id, TutorialState.TUTORIAL_BEGIN);
			if (_townHome != null)
			{
				_townHome.DoStartTutorialTown(tutorial._id);
			}
			return;
		}
	}

	public void TryFinishTutorialTown(string tutorialId)
	{
		if (Profile.GetTutorialState(tutorialId) != TutorialState.TUTORIAL_BEGIN)
		{
			return;
		}
		Profile.ChangeTutorialState(tutorialId, TutorialState.FINISHED);
		if (_activeTutorialId == tutorialId)
		{
			_activeTutorialId = null;
			_inTutorialFlag = false;
			if (_townHome != null)
			{
				_townHome.DoFinishTutorialTown(tutorialId);
			}
		}
	}

	public void SaveAfterCompleteTutorial()
	{
		PlayerInfoManager.Singleton.SaveGameData();
	}

	public bool IfAllTutorialHaveFinish()
	{
		return _tutorialTownList._dataList.TrueForAll(tutorial => IsFinished(tutorial._id));
	}

	public void CheatFinishAllTownTutorial()
	{
		foreach (TutorialTown tutorial in _tutorialTownList._dataList)
		{
			Profile.ChangeTutorialState(tutorial._id, TutorialState.FINISHED);
		}
	}
}
