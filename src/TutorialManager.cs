/*
 * The tutorials inside levels: steps of the level tutorial list, started and finished by the
 * level's tutorial triggers (their ids are the steps' start and finish ids for the hero's class),
 * each once the step before it is done. A step's state is kept per hero (PlayerProfile tutorial
 * states); InTutorialFlag is set while a step runs.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour, IRestartable
{
	public const string _level_use_skill1_40 = "level_use_skill1_40";
	public const string _level_use_skill2_50 = "level_use_skill2_50";

	public TutorialLevelList _tutorialLevelList;

	private TutorialLevel _activeTutorial;

	private static TutorialManager _instance = null;
	public static TutorialManager Instance
	{
		get { return _instance; }
	}

	public bool InTutorialFlag
	{
		get { return _activeTutorial != null; }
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

	private static bool HasId(string ids, string id)
	{
		return System.Array.IndexOf(ids.Split(','), id) >= 0;
	}

	public TutorialLevel GetTutorialLevel(string tutorialId)
	{
		return _tutorialLevelList._dataList.Find(tutorial => tutorial._id == tutorialId);
	}

	/// <summary>
	/// A level begins: no step runs yet.
	/// </summary>
	public void InitHudCompoment()
	{
		_activeTutorial = null;
	}

	/// <summary>
	/// The tutorial level begins: its first open step that waits for no trigger starts at once.
	/// </summary>
	public void EnterTutorialLevel()
	{
		ReceiveStartTutorialEvent(string.Empty);
	}

	public void ReceiveStartTutorialEvent(string triggerId)
	{
		if (_activeTutorial != null)
		{
			return;
		}
		foreach (TutorialLevel tutorial in _tutorialLevelList._dataList)
		{
			if (!IsFinished(tutorial._id) && HasId(tutorial.StartIds, triggerId)
				&& (string.IsNullOrEmpty(tutorial._preId) || IsFinished(tutorial._preId)))
			{
				_activeTutorial = tutorial;
				Profile.ChangeTutorialState(tutorial._id, TutorialState.TUTORIAL_BEGIN);
				return;
			}
		}
	}

	public void ReceiveFinishTutorialEvent(string triggerId)
	{
		if (_activeTutorial != null && HasId(_activeTutorial.FinishIds, triggerId))
		{
			Profile.ChangeTutorialState(_activeTutorial._id, TutorialState.FINISHED);
			_activeTutorial = null;
			PlayerInfoManager.Singleton.SaveFlag = true;
		}
	}

	public void CheatFinishALlLevelTutorial()
	{
		foreach (TutorialLevel tutorial in _tutorialLevelList._dataList)
		{
			Profile.ChangeTutorialState(tutorial._id, TutorialState.FINISHED);
		}
	}
}
