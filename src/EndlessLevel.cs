/*
 * Static state for the current endless or tower battle: the parsed waves, the current wave
 * position, an encrypted wave timer and a death count. ParseWaveData must run first. BeginWave
 * then starts the countdown, and UpdateEndlessTimer advances it each frame. At zero, it either
 * ends an event battle or opens the revive screen and removes the player's HP. As each enemy
 * spawns, ReadEnemyDataFromServer and ReadEnemyDataFromWave copy the server's stats and loot into
 * its AcData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.RuntimeDataProtection;
using Zenmetor;

/// <summary>
/// 当前游戏的当前关卡
/// </summary>
public class EndlessLevel
{

	public static List<EndlessWave> _waves = new List<EndlessWave>();

	public static bool _isContinue = false;
	public static bool _isEndlessLevel = false;
	public static bool _isTimeout = false;
	/// <summary>
	/// Position in _waves; CurWave, CurWaveIndex and SuccessKillCount throw while _waves is empty.
	/// </summary>
	public static int _curIndex = 0;
	public static string _towerId = string.Empty;
	public static int _startWaveIndex = 1;
	public static bool autoKillInProgress = false;
	
	/// <summary>
	/// 当前处理的波的id
	/// </summary>
	/// <value>The index of the current wave.</value>
	public static int CurWaveIndex
	{
		get {
			// Returns the server's wave number, not the position in the list.
			return _waves[_curIndex].waveIndex;
		}
	}
	
	/// <summary>
	/// 当前处理的波
	/// </summary>
	public static EndlessWave CurWave
	{
		get {
			return _waves[_curIndex];
		}
	}
	
	/// <summary>
	/// Kill当前波怪的成功次数
	/// </summary>
    public static int SuccessKillCount
    {
        get {
            return _waves[_curIndex].successKillCount;   
        }
    }
	
	private static int _deadCount = 0;
	
	public static void ReviveAddTime()
	{
		// Taking 10 off the elapsed time adds 10 to RemainingTime: with finishTime 60 and timer
		// 55, the remaining time goes from 5 to 15.
		EndlessLevel._timer -= 10;
	}
	
	public static void BeginWave()
	{
		_state = (int)EndlessWaveState.Send;
		// finishTime is a duration in seconds, measured against _timer, which restarts from zero
		// here.
		_finishTime = (Encrypted<float>)_waves[_curIndex].finishTime;
		_timer = 0;
		_deadCount = 0;
	}
	
	/// <summary>
	/// Tower战的当前波完成
	/// </summary>
	public static void FinishWave()
	{
		_state = (int)EndlessWaveState.Idle;
	}

    private static void FinishOnFail()
    {
		_state = (int)EndlessWaveState.Idle;
		UIManager.Instance.CloseUI("HomeUI");
		UIManager.Instance.OpenUI("BattleReviveUI", null);
		
		ActionController ac = ObjectManager.Instance.GetMyActionController();
		ac.ACReduceHP(ac.Data.TotalHp, true);
		_isTimeout = true;
    }

	public static void UpdateEndlessTimer()
	{
		if (_state == (int)EndlessWaveState.Send)
		{
			_timer += UnityEngine.Time.deltaTime;
			// RemainingTime is truncated to an int, so the timeout fires once less than a second
			// is left: finishTime 30 and timer 29.4 give 0.
			if (RemainingTime <= 0)
			{				
				// A timed-out event battle finishes the level; otherwise, unless the level has
				// already finished, the player loses all HP and the revive screen opens.
				if(LevelManager.Singleton.IsBGCBSEvent)
					EndBSEventBattle();
				else if(!LevelManager.Singleton.LevelFinishFlag)
				{
                    // Setting Idle first keeps later frames from running the timeout again.
                    _state = (int)EndlessWaveState.Idle;
					UIManager.Instance.CloseUI("HomeUI");
					UIManager.Instance.OpenUI("BattleReviveUI", null);
					
					ActionController ac = ObjectManager.Instance.GetMyActionController();
					ac.ACReduceHP(ac.Data.TotalHp, true);
					_isTimeout = true;
				}
			}
		}
	}

	public static void EndBSEventBattle()
	{
		FinishWave();
		BornPoint.FinishLevel ();
	}

	public static bool BSEventWinConditionMet()
	{
		// While the event player is dead, the win condition is never met, whatever the kill count.
		if (LevelManager.Singleton.eventPlayerAlive == false)
			return false;
		int enemyVal = RALNOFENGetNumOfKilledEnemies();
		if (enemyVal >= SuccessKillCount)
		{
			return true;
		}
		return false;
	}

	public static int RALNOFENGetNumOfKilledEnemies()
	{
		int totalKillCount = 0;
		// Adds up the counts for every key in TowerManager's enemiesKilled table.
		foreach(string key in TowerManager.Instance.enemiesKilled.Keys)
		{
			totalKillCount += (int)TowerManager.Instance.enemiesKilled[key];
		}
		return totalKillCount;
	}
	
	private static Encrypted<float> _timer = 0;
	private static Encrypted<float> _finishTime = 0;
	private static int _state = (int)EndlessWaveState.Idle;
	public static Encrypted<int> RemainingTime
	{
		get {
			// Whole seconds left, truncated toward zero; the value goes negative once the timer
			// passes finishTime.
			return (int)(_finishTime - _timer);
		}
	}
	
	public static void ParseWaveData(object obj)
	{
		_waves.Clear();
		ArrayList items = (ArrayList)obj;
		foreach(var w in items)
		{
			EndlessWave wave = new EndlessWave();
			wave.ReadFrom(w);

			_waves.Add(wave);
		}

		// Parsing restarts at the first wave and zeroes both timers; counting starts only after
		// BeginWave.
		_curIndex = 0;
		InitWaveEnemyIndex();
		
		_finishTime = 0;
		_timer = 0;
	}
	
	private static void InitWaveEnemyIndex()
	{
		// Gives each wave a range of global enemy slots: waves totalling 3 and 2 enemies get 0 to
		// 3 and 3 to 5.
		int counter = 0;
		foreach(var w in _waves)
		{
			w.beginIndex = counter;
			foreach(var en in w.enemys)
			{
				for(int i = 0; i < en._count; i++)
				{
					counter++;
				}
			}
			w.endIndex = counter;
		}
	}
	
	public static void ReadEnemyDataFromWave(AcData data, BasicWave wave)
	{
		// data._id must name an enemy in this wave, because the fields of en are read next.
		EndlessEnemy en = wave.GetEnemy(data._id);
		data.LootXp = en._lootXp;
		data._lootVp = en._lootVp;
		
		data._lootItems.Clear();
        data.eventDamageFactor = en.eventDamageFactor;
		// 4.19 pve怪物掉落改，区分波数
		if(en._lootItemsList.Count > 0)
		{
			List<LootObjData> itemList = (List<LootObjData>)en._lootItemsList[0];
			foreach(LootObjData item in itemList)
			{
				//质感表面掉落金钱怪数量为0时，原来的代码中会导致后面的所有怪都不掉落质感表面ID，现在做个修正
				if(item._lootId != "money")
				{
					// Non-money loot is split into single drops, so a count of 3 gives three
					// entries; money stays one entry with its full count.
					for (int i = 0; i < item._lootCount; i++)
					{
						LootObjData itemData = new LootObjData();
						itemData._lootId = item._lootId;
						itemData._lootCount = 1;
						data._lootItems.Add(itemData);
					}
				}
				else 
				{
					LootObjData itemData = new LootObjData();
					itemData._lootId = item._lootId;
					itemData._lootCount = item._lootCount;
					data._lootItems.Add(itemData);
				}
			}
			en._lootItemsList.RemoveAt(0);
		}
		

		int i1 = 0;
		// Attributes are read in a fixed server order; a list with fewer than 15 values throws.
		data._speed = (float)en._attributes[i1++];
		
		data.HitPoint = (int)en._attributes[i1++];
		data._physicalDamage = (float)en._attributes[i1++];
		data._physicalResist = (float)en._attributes[i1++];
		data._iceDamage = (float)en._attributes[i1++];
		data._iceResist = (float)en._attributes[i1++];
		data._fireDamage = (float)en._attributes[i1++];
		data._fireResist = (float)en._attributes[i1++];
		data._thunderDamage = (float)en._attributes[i1++];
		data._thunderResist = (float)en._attributes[i1++];
		data._poisonDamage = (float)en._attributes[i1++];
		data._poisonResist = (float)en._attributes[i1++];
		data._critRate = (float)en._attributes[i1++];
		data._critDamage = (float)en._attributes[i1++];
		data._thresholdMax = (int)en._attributes[i1++];
	}	

	public static void ReadEnemyDataFromServer(AcData data, int waveIndex)
	{
		for(int i = 0, count = _waves.Count; i < count; i++)
		{
			EndlessWave wave = _waves[i];
			// Every wave whose waveIndex matches is applied, in list order.
			if(wave.waveIndex == waveIndex)
			{
				ReadEnemyDataFromWave(data, wave);
			}
		}
	}
	
	public static void JumpToWaveEnd()
	{
		// Points at the last wave; with an empty list this gives -1.
		_curIndex = (_waves.Count - 1);
	}
	
	public static void DeadPerson(ActionController controller)
	{
		// Only deaths other than the player's own are counted; BeginWave resets the count.
		if(!controller.IsPlayerSelf)
		{
			_deadCount++;
		}
	}
}
