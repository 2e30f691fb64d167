/*
 * A spawn trigger of a level, a child of the TriggerManager. It wakes its enemies (the range
 * LevelManager gives it) when the local hero comes within _activeRadius, or when an earlier trigger
 * is done; each enemy appears at one of its EnemySpot children, in turn. Every frame LevelManager
 * asks its callback whether it is done (KillAllBornPoint: all its enemies dead); then the next
 * triggers wake, and after the last one the level is finished. In a tower battle the beginning
 * trigger runs the waves instead: each wave's enemies at once, the wave timer running, the next
 * wave when they are all dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BornPoint : MonoBehaviour
{
	public enum EnemyType
	{
		Invalid = -1,
		VeryEasy = 0,
		Easy = 1,
		Normal = 2,
		Hard = 3,
		Elite = 4,
		MiniBoss = 5,
		Boss = 6,
		hero = 7,
		Chest = 8,
		Bigchest = 9,
		Obj = 10,
		BigObj = 11,
	}

	public List<BornPoint> _nextTriggers = new List<BornPoint>();
	public bool _isFinalTrigger;
	public float _activeRadius = 6f;

	private BornPointCallback _callback = new KillAllBornPoint();
	private int _startEnemyIndex;
	private int _endEnemyIndex;
	private bool _actived;
	private ActivedTriggerInfo _info;

	public int StartEnemyIndex
	{
		get { return _startEnemyIndex; }
		set { _startEnemyIndex = value; }
	}

	public int EndEnemyIndex
	{
		get { return _endEnemyIndex; }
		set { _endEnemyIndex = value; }
	}

	public bool Shielding { get; set; }

	void Update()
	{
		if (_actived || EndlessLevel._isEndlessLevel || GameManager.Instance.CurrentStep != GameManager.EW_GAME_STEPS.GAME_BATTLE)
		{
			return;
		}
		ActionController hero = ObjectManager.Instance.GetMyActionController();
		if (hero != null && hero.IsAlived && Vector3.Distance(hero.ThisTransform.position, transform.position) <= _activeRadius)
		{
			Active();
		}
	}

	public void Active()
	{
		if (_actived)
		{
			return;
		}
		_actived = true;
		EnemySpot[] spots = GetComponentsInChildren<EnemySpot>();
		ActivedTriggerInfo info = new ActivedTriggerInfo();
		info._trigger = this;
		_info = info;
		for (int i = _startEnemyIndex; i < _endEnemyIndex; i++)
		{
			StartCoroutine(ActiveEnemyAfter(i, spots.Length > 0 ? spots[(i - _startEnemyIndex) % spots.Length] : null, LevelManager.Singleton.GetDelayTimeByEnemyIndex(i)));
			info._alived++;
		}
		LevelManager.Singleton.AddActivedTrigger(info);
	}

	private IEnumerator ActiveEnemyAfter(int index, EnemySpot spot, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		if (spot == null)
		{
			spot = gameObject.AddComponent<EnemySpot>();
		}
		LevelManager.Singleton.ActiveEnemy(index, spot);
	}

	/// <summary>
	/// Starts the current tower wave: its enemies come out at once and the wave timer runs.
	/// </summary>
	public void Active_endless()
	{
		_actived = true;
		EndlessWave wave = EndlessLevel.CurWave;
		EnemySpot[] spots = GetComponentsInChildren<EnemySpot>();
		if (spots.Length == 0)
		{
			spots = new EnemySpot[] { gameObject.AddComponent<EnemySpot>() };
		}
		ActivedTriggerInfo info = new ActivedTriggerInfo();
		info._trigger = this;
		_info = info;
		_startEnemyIndex = wave.beginIndex;
		_endEnemyIndex = wave.endIndex;
		for (int i = wave.beginIndex; i < wave.endIndex; i++)
		{
			LevelManager.Singleton.ActiveEnemy(i, spots[(i - wave.beginIndex) % spots.Length]);
			info._alived++;
		}
		LevelManager.Singleton.AddActivedTrigger(info);
		EndlessLevel.BeginWave();
	}

	/// <summary>
	/// True once the trigger is done and can be dropped from the active list.
	/// </summary>
	public bool CallbackPerFrame(ActivedTriggerInfo info)
	{
		if (EndlessLevel._isEndlessLevel)
		{
			EndlessLevel.UpdateEndlessTimer();
			bool won = LevelManager.Singleton.IsBGCBSEvent ? EndlessLevel.BSEventWinConditionMet() : _callback.OnCallback(info);
			if (!won)
			{
				return false;
			}
			EndlessLevel.FinishWave();
			if (EndlessLevel._curIndex < EndlessLevel._waves.Count - 1)
			{
				EndlessLevel._curIndex++;
				Active_endless();
			}
			else
			{
				FinishLevel();
			}
			return true;
		}
		if (!_callback.OnCallback(info))
		{
			return false;
		}
		foreach (BornPoint next in _nextTriggers)
		{
			next.Active();
		}
		if (_isFinalTrigger)
		{
			FinishLevel();
		}
		return true;
	}

	/// <summary>
	/// An enemy of this trigger died (tower events count kills here).
	/// </summary>
	public void HandleEnemyDeath(int index)
	{
		if (_info != null)
		{
			_info.OnEnemyDie(index);
		}
	}

	/// <summary>
	/// The level is over: no more enemies wake, and the battle summary takes over.
	/// </summary>
	public static void FinishLevel()
	{
		if (LevelManager.Singleton.LevelFinishFlag)
		{
			return;
		}
		LevelManager.Singleton.LevelFinishFlag = true;
		BattleSummary.Instance.FinishBattle();
	}
}
