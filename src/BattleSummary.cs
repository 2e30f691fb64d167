/*
 * The running battle's record: time, kills' experience, loot picked up and what was spent (potions,
 * revives, gems). When the level is finished the result goes to the server (a tower battle through
 * TowerManager, a story level as battle/battle_end); the server's reward is applied and the
 * summary screen opens. The rank comes from the time: at or under the level's _timeOfMaxScore is A,
 * at or over _timeOfMinScore is E, evenly in between.
 */
using System.Collections;
using UnityEngine;
using Zenmetor.Utils;
using zenmetor.Telbeto;

public class BattleSummary
{
	public enum EnumBattleQuitSource
	{
		Full_of_pack,
		Quit,
	}

	public delegate void OnBattleSaved();

	private static BattleSummary _instance;

	public int HcCost;
	public int HpCost;
	public int MpCost;
	public int RpCost;
	public int ReviveUsed;
	public bool NewCheckpointReached;

	private bool _isFinish;
	private bool _isPass;
	private float _beginTime;
	private float _timeConsumed;
	private int _xp;
	private LEVEL_RANK _levelRank = LEVEL_RANK.RANK_E;
	private Hashtable _lootInfos = new Hashtable();
	private OnBattleSaved _onSaved;
	private string _battleEndMessage;

	public static BattleSummary Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BattleSummary();
			}
			return _instance;
		}
	}

	public bool IsFinish
	{
		get { return _isFinish; }
	}

	public float TimeConsumed
	{
		get { return _isFinish ? _timeConsumed : Time.time - _beginTime; }
	}

	public LEVEL_RANK LevelRank
	{
		get { return _levelRank; }
	}

	public Hashtable GetLootInfos()
	{
		return _lootInfos;
	}

	public void BeginBattle()
	{
		HcCost = HpCost = MpCost = RpCost = ReviveUsed = 0;
		NewCheckpointReached = false;
		_isFinish = false;
		_isPass = false;
		_xp = 0;
		_lootInfos = new Hashtable();
		_beginTime = Time.time;
		// The battle's counters (the hack parameters a tower battle's end reports) start again; town cleared them.
		LevelManager.Singleton.TotalCounter = new float[(int)LevelManager.VarNeedCount.MAX];
	}

	public void OnEnemyKilled(ActionController enemy)
	{
		_xp += enemy.Data.LootXp;
	}

	public void AddLoot(string lootId, int count)
	{
		_lootInfos[lootId] = (_lootInfos.ContainsKey(lootId) ? (int)_lootInfos[lootId] : 0) + count;
	}

	public static LEVEL_RANK ChangeToLeveRank(EW_LEVEL_STATE state)
	{
		return (LEVEL_RANK)(EW_LEVEL_STATE.A - state);
	}

	public static EW_LEVEL_STATE ChangeToLevelState(LEVEL_RANK rank)
	{
		return EW_LEVEL_STATE.A - (int)rank;
	}

	/// <summary>
	/// The rank a time earns against the level's best (A) and worst (E) times.
	/// </summary>
	public static LEVEL_RANK RankOfTime(float seconds, int timeOfMaxScore, int timeOfMinScore)
	{
		if (seconds <= timeOfMaxScore || timeOfMinScore <= timeOfMaxScore)
		{
			return LEVEL_RANK.RANK_A;
		}
		if (seconds >= timeOfMinScore)
		{
			return LEVEL_RANK.RANK_E;
		}
		return (LEVEL_RANK)Mathf.CeilToInt((seconds - timeOfMaxScore) * (int)LEVEL_RANK.RANK_E / (timeOfMinScore - timeOfMaxScore));
	}

	public string ScoreTime(LEVEL_RANK rank)
	{
		LevelData levelData = LevelManager.Singleton.GetCurrentLevelData();
		float seconds = levelData._timeOfMaxScore + (levelData._timeOfMinScore - levelData._timeOfMaxScore) * (int)rank / (float)LEVEL_RANK.RANK_E;
		return UIUtils.GetBattleTimerString(seconds);
	}

	public void CancelPopup()
	{
		UIManager.Instance.CloseUI("BattleSummeryTimerUI");
	}

	/// <summary>
	/// The level is over: passed while the hero lives. The result is sent and, once the server has
	/// answered, the summary screen opens.
	/// </summary>
	public void FinishBattle()
	{
		if (_isFinish)
		{
			return;
		}
		_timeConsumed = Time.time - _beginTime;
		_isFinish = true;
		ActionController hero = ObjectManager.Instance.GetMyActionController();
		_isPass = hero != null && hero.IsAlived;
		LevelData levelData = LevelManager.Singleton.GetCurrentLevelData();
		_levelRank = RankOfTime(_timeConsumed, levelData._timeOfMaxScore, levelData._timeOfMinScore);
		if (EndlessLevel._isEndlessLevel)
		{
			TowerManager.Instance.onFinishTowerBattleCGS = OnTowerBattleSaved;
			TowerManager.Instance.FinishTowerBattle(EndlessLevel._towerId, EndlessLevel.CurWaveIndex, _isPass, _lootInfos, null, _xp);
		}
		else
		{
			SendBattleEnd();
		}
	}

	/// <summary>
	/// The battle is given up (a full bag): the result goes to the server as not passed, then
	/// onSaved runs.
	/// </summary>
	public void CancelBattle(EnumBattleQuitSource source, OnBattleSaved onSaved)
	{
		_timeConsumed = Time.time - _beginTime;
		_isFinish = true;
		_isPass = false;
		_onSaved = onSaved;
		SendBattleEnd();
	}

	private void SendBattleEnd()
	{
		Hashtable data = new Hashtable();
		data.Add("level_id", LevelManager.Singleton.CurrentLevel);
		data.Add("difficulty", LevelManager.Singleton.CurrentDifficultyLevel);
		data.Add("pass", _isPass ? 1 : 0);
		data.Add("rank", (int)ChangeToLevelState(_levelRank));
		data.Add("time", (int)_timeConsumed);
		data.Add("exp", _xp);
		data.Add("items", _lootInfos);
		data.Add("revive", ReviveUsed);
		data.Add("sign", Utils.Md5Encryt(string.Empty + LevelManager.Singleton.CurrentLevel + (_isPass ? 1 : 0) + GluonCGSManager.Instance.BattleToken));
		Hashtable ht = new Hashtable();
		ht.Add("messageType", "battle");
		ht.Add("op_type", "battle_end");
		ht.Add("data", Utils.DesEncrypt(EW3Json.jsonEncode(data)));
		_battleEndMessage = EW3Json.jsonEncode(ht);
		ConnectManager.Instance.RegisterHandler(DoSendBattleEnd, true);
	}

	private void DoSendBattleEnd()
	{
		Utils.CustomGameServerMessage(_battleEndMessage, GameManager.Instance.CGSID, OnBattleEnd);
	}

	private void OnBattleEnd(CustomGameServerMessageMessage msg)
	{
		ConnectManager.Instance.SendACK(DoSendBattleEnd, msg.response.status == GluonResponseStatus.SUCCESS);
		if (msg.response.status == GluonResponseStatus.SUCCESS)
		{
			Hashtable reply = (Hashtable)EW3Json.jsonDecode(msg.response.payload.ToString());
			GameManager.Instance.ParseCommonReward(reply, false, "battle");
			if (_isPass)
			{
				PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.ChangeLevelState(LevelManager.Singleton.CurrentLevel, LevelManager.Singleton.CurrentDifficultyLevel, ChangeToLevelState(_levelRank));
				PlayerInfoManager.Singleton.SaveGameData();
			}
			ShowResult();
		}
	}

	private void OnTowerBattleSaved(bool success)
	{
		if (success)
		{
			GameManager.Instance.ParseCommonReward(TowerManager.Instance.GetBattleLevelReward(), false, "battle");
		}
		NewCheckpointReached = TowerManager.Instance.GetSavepointReward() != null;
		ShowResult();
	}

	private void ShowResult()
	{
		if (_onSaved != null)
		{
			OnBattleSaved onSaved = _onSaved;
			_onSaved = null;
			onSaved();
			return;
		}
		UIManager.Instance.CloseUI("HomeUI");
		UIManager.Instance.OpenUI(_isPass ? "BattleSummary" : "BattleRewardsUI", null);
	}
}
