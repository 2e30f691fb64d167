/*
 * Turns hard-currency spending into a running spender-tournament score and opens a milestone
 * reward window when that score crosses a new milestone. A lazily created singleton keeps previous
 * and current currency and score values. The first NextMilestoneReached call with a live spender
 * tournament seeds them from the account profile, and later calls treat any currency drop as
 * spending added to the score. TryShowMilestoneReached opens the SpenderMilestone UI for the
 * milestone after the previous score and raises a showing flag; SaveRewardShown clears the flag
 * and advances the previous score by one milestone step, so milestones are shown one per show/save
 * cycle. Milestones repeat in loops whose length is the last milestone's VP, and the data classes
 * below unpack decoded hashtables into rewards, milestones, PvP rules and per-action VP tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reached through Instance; the constructor resets the counters and registers with RestartManager,
/// so each restart followed by an Instance access yields a fresh manager that reseeds itself.
/// </summary>
public class RALNOFENSpenderNotificationManager : IRestartable 
{
    /// <summary>
    /// Currency amount the score was last settled against; it is raised by currency gains and
    /// lowered by SaveRewardShown, so it can differ from any balance the player actually held.
    /// </summary>
    public int prevHCValue = 0;
    /// <summary>
    /// Score at the last settled milestone step; -1 means it has not yet been seeded from the
    /// account profile.
    /// </summary>
    public int prevTSScore = 0;
    /// <summary>
    /// Balance seen on the last NextMilestoneReached call; gains are measured against it.
    /// </summary>
    public int curHCValue = 0;
    /// <summary>
    /// Derived on each NextMilestoneReached call as prevTSScore + (prevHCValue - curHCValue), the
    /// settled score plus the currency spent since.
    /// </summary>
    public int curTSScore = 0;
    // Whether we're currently showing a milestone.
    private bool IsShowing;

    public RALNOFENSpenderNotificationManager()
    {
        // All four values start at -1, which NextMilestoneReached reads as a request to seed from
        // the profile on first use.
        Reset();
        RestartManager.Instance.RegisterRestartable(this);
    }

    #region Singleton
    private static RALNOFENSpenderNotificationManager _instance = null;
    /// <summary>
    /// Created on first access; the counters stay at -1 until NextMilestoneReached runs while a
    /// spender tournament is live.
    /// </summary>
    public static RALNOFENSpenderNotificationManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new RALNOFENSpenderNotificationManager();
            }
            return _instance;
        }
    }

    public void Restart()
    {
        // Dropping the reference makes the next Instance access build and re-register a new
        // manager, discarding the counters and the showing flag.
        _instance = null;
    }
    #endregion

    /// <summary>
    /// Setting prevTSScore back to -1 makes the next NextMilestoneReached reseed from the account
    /// profile instead of comparing against old values.
    /// </summary>
    public void Reset()
    {
        prevHCValue = -1;
        prevTSScore = -1;
        curHCValue = -1;
        curTSScore = -1;
    }

    /// <summary>
    /// Decides whether spending since the last settled point moved the score into a new milestone
    /// or a new loop; it also refreshes curHCValue and curTSScore, which TryShowMilestoneReached
    /// reads afterwards, so it has to run first.
    /// </summary>
    private bool NextMilestoneReached()
    {
        // Without a live spender tournament the counters are left untouched, so seeding waits
        // until one is available.
        if (TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender) == null)
        {
            //We've activated the RALNOFENSpenderNotificationManager, but have no data for the 
            //spender tournament, so we don't have a tournament score to check for rewards.
            return false;
        }

        TournamentData curEvent = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);
      
        //We are just initializing with valid tournament data, so load the stored data.
        if (prevTSScore == -1) 
        {
            // A tournament id missing from the profile's VP table seeds the score at 0.
            int tournamentScore = 0;
            if (PlayerInfoManager.Singleton.AccountProfile.TournamentVp != null &&  
                PlayerInfoManager.Singleton.AccountProfile.TournamentVp.ContainsKey(curEvent._tournamentId))
            {
                tournamentScore = PlayerInfoManager.Singleton.AccountProfile.GetTournamentVp(curEvent._tournamentId);
            }
            //These values do not need to be updated here. 
            prevTSScore = curTSScore = tournamentScore;
            // Previous and current are set to the same values, so nothing counts as spent and no
            // milestone fires on the seeding call.
            prevHCValue = curHCValue = PlayerInfoManager.Singleton.AccountProfile.HardCurrency;
            return false;
        }

        //If someone/something gave us HC we need to make sure to account for it. //
        if (PlayerInfoManager.Singleton.AccountProfile.HardCurrency > curHCValue)
        {
            // Gains are added to the baseline so they are not read as negative spending; e.g.
            // curHC 970, a grant lifts the balance to 1020: prevHC 1000 becomes 1050 and spend
            // stays 1050 - 1020 = 30. Drops are not adjusted and count as spend.
            prevHCValue +=
                PlayerInfoManager.Singleton.AccountProfile.HardCurrency - curHCValue;
        }

        //Save the values. //
        curHCValue = PlayerInfoManager.Singleton.AccountProfile.HardCurrency;
        // e.g. prevTS 80, prevHC 1000 and a balance of 970 give curTS 80 + 30 = 110.
        curTSScore = prevTSScore + (prevHCValue - curHCValue);

        // Only an increase can reach a milestone; with no spend the score equals prevTSScore and
        // the method returns false.
        if (curTSScore > prevTSScore)
        {
            // With milestone VPs 100, 250, 500 the example gives -1 for 80 and 0 for 110, so a
            // milestone is reported.
            int milestonesCompletedLast = GetLastCompletedMilestone(prevTSScore);
            int milestonesCompletedNow = GetLastCompletedMilestone(curTSScore);

            // The last milestone's VP is the loop length, so integer division counts full loops;
            // entering a new loop is reported even when the in-loop index comes out the same.
            int loopsCompletedBefore = prevTSScore / curEvent.milestones[curEvent.milestones.Count - 1].milestoneVp;
            int loopsCompetedNow = curTSScore / curEvent.milestones[curEvent.milestones.Count - 1].milestoneVp;
            
            if (loopsCompletedBefore != loopsCompetedNow || milestonesCompletedLast != milestonesCompletedNow)
            {
                return true;
            }
        }
        return false;
    }
    
    /// Returns the index of the last event reward reached based our current tournament score. 
    private int GetLastCompletedMilestone(int score)
    {
        // Reduces the score modulo the loop length and returns the highest index whose VP is at
        // most the remainder, or -1 if none. With VPs 100, 250, 500: 300 gives 1, 40 gives -1, and
        // 520 (remainder 20, one full loop) gives 2 through the check below.
        int lastCompletedMilestone = -1;
        TournamentData curEvent = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);
        
        int milestoneScore = score % curEvent.milestones[curEvent.milestones.Count - 1].milestoneVp;
        // Walking down from the top and keeping only the first hit yields the highest qualifying
        // index.
        for(int i = curEvent.milestones.Count - 1; i >= 0; i--)
        {
            RALNOFENEventMilestone tournamentMilestone = curEvent.milestones[i];
            if(milestoneScore >= tournamentMilestone.milestoneVp && lastCompletedMilestone == -1)
            {
                lastCompletedMilestone = i;
            }
        }
        // Just past a loop boundary the remainder is below the first milestone, yet the final
        // milestone of the finished loop was reached, so that index is returned.
        if(lastCompletedMilestone == -1 && 
            (score / curEvent.milestones[curEvent.milestones.Count - 1].milestoneVp) > 0)
        {
            lastCompletedMilestone = curEvent.milestones.Count - 1;
        }
        return lastCompletedMilestone;
    }


    /// <summary>
    /// Shows at most one milestone window at a time: it returns while one is up or when
    /// NextMilestoneReached reports nothing new, then opens the UI for the milestone that follows
    /// prevTSScore.
    /// </summary>
    public void TryShowMilestoneReached()
    {
        if(IsShowing)
        {
            return;
        }
        if (!NextMilestoneReached())
        {
            //We have not reached the next milestone, return.
            return;
        }
       
        TournamentData curEvent = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);
        
        //The milestone we most recently completed (they don't reset.)
        int milestoneLastCompleted = GetLastCompletedMilestone(prevTSScore);
        int milestoneCompletedNow = GetLastCompletedMilestone(curTSScore);

        // Loop count from the settled score, used only to number the milestone across loops.
        int loopsCompletedBefore = prevTSScore / curEvent.milestones[curEvent.milestones.Count - 1].milestoneVp;
        int loopsCompetedNow = curTSScore / curEvent.milestones[curEvent.milestones.Count - 1].milestoneVp;

        int nextMilestoneIndex = 0;

        // After the final milestone of a loop the next one wraps to index 0 of the following loop;
        // from -1 it is index 0.
        if (milestoneLastCompleted < curEvent.milestones.Count - 1)
        {
            nextMilestoneIndex = milestoneLastCompleted + 1;
        }

        // One-based milestone number counted across loops: with 3 milestones and prevTS 520, one
        // loop and next index 0 give 1 * 3 + 0 + 1 = 4; with prevTS 80 it gives 1.
        int milestonIndexGUIValue = loopsCompletedBefore * curEvent.milestones.Count + nextMilestoneIndex + 1;

        // We know what index to use, so find the rewards.
        List<RewardInfo> milestoneRewards = curEvent.milestones[nextMilestoneIndex ].rewards;
        UIManager.Instance.OpenUI("SpenderMilestone", null);
        // The window is looked up by the same name it was opened with; null means the open did not
        // produce it.
        GameObject spenderMilestone = UIManager.Instance.GetUI("SpenderMilestone");

        // Do nothing if spender milestone failed to open.
        if (spenderMilestone != null)
        {
            UISpenderMilestone milestoneUI = spenderMilestone.GetComponent<UISpenderMilestone>();
            // The window receives the rewards of nextMilestoneIndex and the cross-loop number.
            milestoneUI.Init(milestoneRewards, milestonIndexGUIValue);
            // Raised only when the window exists, so a failed open lets a later call try again;
            // while set, further calls return at once until SaveRewardShown clears it.
            IsShowing = true;
        }
    }


    /// <summary>
    /// Settles the milestone just shown: clears the showing flag, then moves prevTSScore up by one
    /// milestone step and takes the same amount off prevHCValue. It reads the current spender
    /// tournament's milestones, so one must be live.
    /// </summary>
    public void SaveRewardShown()
    {
        IsShowing = false;
        TournamentData curEvent = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Spender);

        int milestoneLastCompleted = GetLastCompletedMilestone(prevTSScore);
    
        // The step moves prevTSScore and prevHCValue in opposite directions, so their sum is kept
        // and curTSScore for an unchanged balance stays the same, while the settled score rises
        // toward it.
        int milestoneDifference = 0;

        // Below the first milestone (-1) or at the final one, the step is the first milestone's
        // VP; otherwise it is the gap to the next, e.g. 250 - 100 = 150 from index 0.
        if (milestoneLastCompleted < curEvent.milestones.Count - 1 && milestoneLastCompleted > -1)
        {
            milestoneDifference = curEvent.milestones[milestoneLastCompleted + 1].milestoneVp - curEvent.milestones[milestoneLastCompleted].milestoneVp;
        }
        else
        {
            milestoneDifference = curEvent.milestones[0].milestoneVp;
        }

        //Add the difference between the last milestone and this milestone to the score.
        prevTSScore += milestoneDifference;
        //Subtract it from our current HC value to create a dynamic "HC value" that equates to the same score mechanic as TSScore.
        prevHCValue -= milestoneDifference;
    }

    /// <summary>
    /// Tells callers whether a milestone window is still waiting for SaveRewardShown.
    /// </summary>
    public bool isShowingMilestone()
    {
        return IsShowing;
    }
}


/// <summary>
/// Item reward for a rank range, filled from a decoded hashtable.
/// </summary>
[System.Serializable]
public class TournamentReward
{
	public string _itemId;
	public string _itemCount;
	public string _itemClass;
    public int _beginRank;
    public int _endRank;

    public TournamentReward()
    {
    }

    /// <summary>
    /// Item fields are cast to string; the rank fields are optional and keep their previous values
    /// when the keys are absent.
    /// </summary>
    public void LoadFromHashtable(Hashtable saveObject)
    {
        _itemId = (string)saveObject["itemId"];
        _itemCount = (string)saveObject["itemCount"];
        _itemClass = (string)saveObject["itemClass"];
        // Numbers arrive boxed as double, and a boxed double cannot be unboxed straight to int, so
        // each is unboxed as double and then truncated.
        if (saveObject.Contains("beginRank")) _beginRank = (int)(double)saveObject["beginRank"];
        if (saveObject.Contains("endRank")) _endRank = (int)(double)saveObject["endRank"];
    }
}

[System.Serializable]
public class TournamentGachaData
{
    public string _gachaId;
    public int _vpValue;

    public TournamentGachaData()
    {
    }

    /// <summary>
    /// vpValue is unboxed without a presence check, so it has to be in the payload.
    /// </summary>
    public void LoadFromHashtable(Hashtable saveObject)
    {
        _gachaId = (string)saveObject["gachaId"];
        _vpValue = (int)(double)saveObject["vpValue"];
    }
}

[System.Serializable]
public class TournamentFinishLevelData
{
    public string _levelId;
    public int _difficulty;
    public int _vpValue;

    public TournamentFinishLevelData()
    {
    }

    public void LoadFromHashtable(Hashtable saveObject)
    {
        _levelId = (string)saveObject["levelId"];
        _difficulty = (int)(double)saveObject["difficulty"];
        _vpValue = (int)(double)saveObject["vpValue"];
    }
}

[System.Serializable]
public class KillEnemyData
{
    /// <summary>
    /// The value "all" matches every level in TournamentManager.getVpEnemys.
    /// </summary>
    public string _levelId;
    public string _enemyId;
    public int _vpValue;

    public KillEnemyData()
    {
    }

    public void LoadFromHashtable(Hashtable saveObject)
    {
        _levelId = (string)saveObject["levelId"];
        _enemyId = (string)saveObject["enemyId"];
        _vpValue = (int)(double)saveObject["vpValue"];
    }
}
[System.Serializable]
public class TournamentPvpStepReward
{
    public int _lp;
    public List<TournamentReward> _rewards = new List<TournamentReward>();

    public TournamentPvpStepReward()
    {
    }

    /// <summary>
    /// Clearing before the load lets the same object be reloaded without doubling its rewards; a
    /// missing or null rewards entry leaves the list empty.
    /// </summary>
    public void LoadFromHashtable(Hashtable saveObject)
    {
        _lp = (int)(double)saveObject["lp"];

        _rewards.Clear();

        if (saveObject["rewards"] != null)
        {
            ArrayList tempList = (ArrayList)saveObject["rewards"];
            foreach(object one in tempList)
            {
                Hashtable aStep = (Hashtable)one;
                TournamentReward reward = new TournamentReward();
                reward.LoadFromHashtable(aStep);
                _rewards.Add(reward);
            }
        }
    }

};


[System.Serializable]
public class TournamentPvPData
{
    public int _killCount;
    public int _timeLimit;
    public bool _enableHPPotion;
    public bool _enableMPPotion;
    public int _minGsLimit;
    public int _energyCost;
    public List<TournamentPvpStepReward> _setpRewardList = new List<TournamentPvpStepReward>();

    /// <summary>
    /// These defaults stand until a payload with exactly one match entry overrides them.
    /// </summary>
    public TournamentPvPData()
    {
        _killCount = 5;
        _timeLimit = 180; // 3 min is 180 sec
        _enableHPPotion = false;
        _enableMPPotion = false;
        _energyCost = 0;
    }

    public void LoadFromHashtable(Hashtable saveObject)
    {
        //StepReward
        _setpRewardList.Clear();
        if (saveObject["step_reward"] != null)
        {
            ArrayList tempList = (ArrayList)saveObject["step_reward"];
            foreach(object one in tempList)
            {
                Hashtable aStep = (Hashtable)one;
                TournamentPvpStepReward aStepReward = new TournamentPvpStepReward();
                aStepReward.LoadFromHashtable(aStep);
                _setpRewardList.Add(aStepReward);
            }
        }

        // Match
        ArrayList matchList = (ArrayList)saveObject["match"];
        // Only a single-entry match list is applied; an empty or longer list leaves the defaults
        // or earlier values in place. The match key is read without a null check.
        if (matchList.Count == 1)
        {
            Hashtable saveMatch = (Hashtable)matchList[0];

            _killCount = (int)(double)saveMatch["KillCount"];
            _timeLimit = (int)(double)saveMatch["TimeLimit"];
            // Any non-zero value enables the potion.
            _enableHPPotion = ((int)(double)saveMatch["EnableHPPotion"] == 0) ? false : true;
            _enableMPPotion = ((int)(double)saveMatch["EnableMPPotion"] == 0) ? false : true;
            _minGsLimit = (int)(double)saveMatch["MinGsLimit"];
            _energyCost = (int)(double)saveMatch["EnergyCost"];
        }
    }
};

/// <summary>
/// One tournament event as decoded from the server list; GetTournamentType maps its action to
/// Normal, PvP or Spender, which is how TournamentManager selects it.
/// </summary>
[System.Serializable]
public class TournamentData
{
    public string _tournamentId;
    public string _name;
    public string _beginTimeStr;
    public string _endTimeStr;
    public System.DateTime _beginTime;
    public System.DateTime _endTime;
    public ActionTypes _actionType;
    public double _mageFactor;
    public double _warriorFactor;
    public double _monkFactor;
    public int _rewardCount;
    public string _billBoard_url;
    public string _player_lb;
    public string _guild_lb;
    public string iconHudPath;
    public string RALNOFENEventSettingsEasy;
    public string RALNOFENEventSettingsNormal;
    public string RALNOFENEventSettingsHard;
    public string RALNOFENEventLevelEasy;
    public string RALNOFENEventLevelNormal;
    public string RALNOFENEventLevelHard;
    public string _grandPrizeId;
    public string linkedGachaGroup;
    public string _medallionBannerURL;
    public string _descrBannerURL;
    public string _rulesPageURL;
    public string _guildBannerURL;
    public string bundlesTip;

    //Store all the prizes rewarded on this event.
    public List<RALNOFENEventPrize> prizes = new List<RALNOFENEventPrize>();
    public List<RALNOFENEventPrize> guildPrizes = new List<RALNOFENEventPrize>();

    // Spender's tournament milestones
    public List<RALNOFENEventMilestone> milestones = new List<RALNOFENEventMilestone>();

    public List<string> bundlesList = new List<string>();

    public List<TournamentReward> _reward_player = new List<TournamentReward>();
    public List<TournamentReward> _reward_guild = new List<TournamentReward>();

    public List<KillEnemyData> _killEnemyDataList = new List<KillEnemyData>();
    public List<TournamentFinishLevelData> _finishLevelDataList = new List<TournamentFinishLevelData>();
    public List<TournamentGachaData> _gachaDataList = new List<TournamentGachaData>();

    public TournamentPvPData _pvpData;

	public TournamentData()
	{
	}

	/// <summary>
	/// Keys tested first are optional, the rest are cast directly. prizes, guildPrizes and
	/// milestones are appended to, while the per-action lists further down are cleared first;
	/// TournamentManager.LoadFromHashtable builds a new object per entry.
	/// </summary>
	public void LoadFromHashtable(Hashtable saveObject)
	{
        _tournamentId = (string)saveObject["tournamentId"];
        _name = (string)saveObject["name"];
        _beginTimeStr = (string)saveObject["beginTime"];
        _endTimeStr = (string)saveObject["endTime"];
        _beginTime = TimeUtils.ConvertFromStringWithSplit(_beginTimeStr, ",");
        _endTime = TimeUtils.ConvertFromStringWithSplit(_endTimeStr, ",");
        _actionType = GetActionType((string)saveObject["vpAction"]);
        _mageFactor = (double)saveObject["mageFactor"];
        _warriorFactor = (double)saveObject["warriorFactor"];
        _monkFactor = (double)saveObject["monkFactor"];
        _rewardCount = (int)(double)saveObject["rewardCount"]; //Top XXXX Guild/player.
        _billBoard_url = (string)saveObject["billBoard_url"];
        iconHudPath = (string)saveObject["hudIcon"];

        RALNOFENEventSettingsEasy = (string)saveObject["easyID"];
        RALNOFENEventSettingsNormal = (string)saveObject["mediumID"];
        RALNOFENEventSettingsHard = (string)saveObject["hardID"];

        RALNOFENEventLevelEasy = (string)saveObject["easyLevelName"];
        RALNOFENEventLevelNormal = (string)saveObject["mediumLevelName"];
        RALNOFENEventLevelHard = (string)saveObject["hardLevelName"];
        _grandPrizeId = (string)saveObject["grandPrizeId"];
        if (saveObject["rewards"] != null)
        {
            ArrayList tempList = saveObject["rewards"] as ArrayList;

            // foreach casts each element to Hashtable, so elements must be hashtables or null;
            // null ones are skipped.
            foreach (Hashtable tempHashtable in tempList)
            {
                if (tempHashtable != null)
                {
                    RALNOFENEventPrize tempPrize = new RALNOFENEventPrize();

                    // Prize ranks arrive as strings and go through int.Parse, unlike the
                    // double-typed numbers used elsewhere.
                    tempPrize.Init(int.Parse((string)tempHashtable["beginRank"]),
                             int.Parse((string)tempHashtable["endRank"]),
                             tempHashtable["items"] as ArrayList);
                    prizes.Add(tempPrize);
                }
            }
        }

        if (saveObject["guildRewards"] != null)
        {
            ArrayList tempList = saveObject["guildRewards"] as ArrayList;

            foreach (Hashtable tempHashtable in tempList)
            {
                if (tempHashtable != null)
                {
                    RALNOFENEventPrize tempPrize = new RALNOFENEventPrize();

                    tempPrize.Init(int.Parse((string)tempHashtable["beginRank"]),
                             int.Parse((string)tempHashtable["endRank"]),
                             tempHashtable["items"] as ArrayList);
                    guildPrizes.Add(tempPrize);
                }
            }
        }

        if (saveObject["milestones"] != null)
        {
            ArrayList tempList = saveObject["milestones"] as ArrayList;
            foreach (Hashtable tempHashtable in tempList)
            {
                if (tempHashtable != null)
                {
                    RALNOFENEventMilestone tempMilsetone = new RALNOFENEventMilestone();

                    tempMilsetone.Init((int)(double)tempHashtable["milestone"],
                             (int)(double)tempHashtable["milestoneVp"],
                             tempHashtable["_muti_data"] as ArrayList);
                    // Kept in payload order; the spender manager takes the last entry's VP as the
                    // loop length and searches indices by position, so the order carries meaning.
                    milestones.Add(tempMilsetone);
                }
            }
        }
        linkedGachaGroup = (string)saveObject["gachaType"];

		// Reset first so a missing key, a null value or an empty string all lead to the default
		// paths below.
		_medallionBannerURL = null;
		_descrBannerURL = null;
		_rulesPageURL = null;
		_guildBannerURL = null;
		
		if (saveObject.ContainsKey("medallionIcon")){
			_medallionBannerURL = (string)saveObject["medallionIcon"];
		}

		if (string.IsNullOrEmpty(_medallionBannerURL)){
			_medallionBannerURL = "default/medallion/<language>.png";
		}

		if(saveObject.ContainsKey("descrIcon")){
			_descrBannerURL = (string)saveObject["descrIcon"];
		}
			
		if (string.IsNullOrEmpty(_descrBannerURL)){
			_descrBannerURL = "default/descr/<language>.png";
		}
		
		if (saveObject.ContainsKey("rulesPage")){
			_rulesPageURL = (string)saveObject["rulesPage"];
		}
		
		if (string.IsNullOrEmpty(_rulesPageURL)){
			_rulesPageURL = "default/rules/<language>.html";
		}
		
		if (saveObject.ContainsKey("guildBannerIcon")){
			_guildBannerURL = (string)saveObject["guildBannerIcon"];
		}
		
		if (string.IsNullOrEmpty(_guildBannerURL)){
			_guildBannerURL = "default/guild_banner/<language>.png";
		}

        if (saveObject.ContainsKey("bundlesTip"))
        {
            bundlesTip = (string)saveObject["bundlesTip"];
        }
        if (saveObject.ContainsKey("bundlesList"))
        {
            string bunldesString = (string)saveObject["bundlesList"];
            // e.g. "a,,b" becomes a.version and b.version, with empty pieces dropped. Without the
            // key the list keeps its earlier contents.
            bundlesList = new List<string>(bunldesString.Split(new char[]{','},System.StringSplitOptions.RemoveEmptyEntries));
            //Since we do not have .unity3d bundles, but instead only have versions in the event settings. 
            //We need to add a .version suffix to the end of all the RALNOFENEvnetV1 bundles if they exist// 
            for(int i = 0; i < bundlesList.Count; i++)
            {
                bundlesList[i] = bundlesList[i] + ".version";
            }
        }

	    // Leaderboard ids keep their earlier values when the key is missing or null.
	    if (saveObject["player_lb"] != null)
	    {
	        _player_lb = (string)saveObject["player_lb"];
	    }
	    if (saveObject["guild_lb"] != null)
	    {
	        _guild_lb = (string)saveObject["guild_lb"];
	    }

        // Cleared so a reload replaces these lists instead of extending them.
        _reward_player.Clear();
        _reward_guild.Clear();
        _killEnemyDataList.Clear();
        _finishLevelDataList.Clear();
        _gachaDataList.Clear();

        if (saveObject["KILL_ENEMY"] != null)
        {
            ArrayList tempList = (ArrayList)saveObject["KILL_ENEMY"];
            foreach (object one in tempList)
            {
                Hashtable saveData = (Hashtable)one;
                KillEnemyData data = new KillEnemyData();
                data.LoadFromHashtable(saveData);
                _killEnemyDataList.Add(data);
            }
        }

        if (saveObject["FINISH_LEVEL"] != null)
        {
            ArrayList tempList = (ArrayList)saveObject["FINISH_LEVEL"];
            foreach (object one in tempList)
            {
                Hashtable saveData = (Hashtable)one;
                TournamentFinishLevelData data = new TournamentFinishLevelData();
                data.LoadFromHashtable(saveData);
                _finishLevelDataList.Add(data);
            }
        }

        if (saveObject["GACHA"] != null)
        {
            ArrayList tempList = (ArrayList)saveObject["GACHA"];
            foreach (object one in tempList)
            {
                Hashtable saveData = (Hashtable)one;
                TournamentGachaData data = new TournamentGachaData();
                data.LoadFromHashtable(saveData);
                _gachaDataList.Add(data);
            }
        }

        if (saveObject["PVP"] != null)
        {
            Hashtable saveData = (Hashtable)saveObject["PVP"];
            // An existing PvP object is reused and reloaded; without a PVP key the field stays as
            // it was, possibly null.
            if (_pvpData == null)
            {
                _pvpData = new TournamentPvPData();
            }
            _pvpData.LoadFromHashtable(saveData);
        }
	}

	public static ActionTypes GetActionType(string data)
	{
		// Enum.Parse is case-sensitive and throws for a null or unknown name, so vpAction must
		// spell an ActionTypes member exactly.
		ActionTypes type = (ActionTypes) System.Enum.Parse( typeof(ActionTypes), data);
		return type;
	}

    /// <summary>
    /// Only PVP and TIERED_SPENDER get their own types; every other action counts as Normal.
    /// </summary>
    public TournamentTypes GetTournamentType()
    {
        if(_actionType == ActionTypes.PVP)
        {
            return TournamentTypes.PvP;
        }
        else if(_actionType == ActionTypes.TIERED_SPENDER)
        {
            return TournamentTypes.Spender;
        }

        return TournamentTypes.Normal;
    }

    //this event has custom .unity3d bundles that should be downloaded before starting.
    public bool DoesRequireBundles()
    {
        return bundlesList != null && bundlesList.Count > 0;
    }

    public string GetRALNOFENEventSettingsIDByDifficulty( RALNOFENEventDifficulty difficulty )
    {
        // HARD and any unlisted value share the hard settings id.
        switch( difficulty )
        {
            case RALNOFENEventDifficulty.EASY:
                return RALNOFENEventSettingsEasy;
            case RALNOFENEventDifficulty.NORMAL:
                return RALNOFENEventSettingsNormal;
            case RALNOFENEventDifficulty.HARD:
            default:
                return RALNOFENEventSettingsHard;
        }
    }

    public string GetRALNOFENEventLevelByDifficulty( RALNOFENEventDifficulty difficulty )
    {
        switch( difficulty )
        {
            case RALNOFENEventDifficulty.EASY:
                return RALNOFENEventLevelEasy;
            case RALNOFENEventDifficulty.NORMAL:
                return RALNOFENEventLevelNormal;
            case RALNOFENEventDifficulty.HARD:
            default:
                return RALNOFENEventLevelHard;
        }
    }

    public static string GetRALNOFENEventStringIdByDifficulty(RALNOFENEventDifficulty difficulty)
    {
        switch (difficulty)
        {
            case RALNOFENEventDifficulty.EASY:
                return Localization.instance.Get("IDS_EVENT_DIFFICULTY_EASY");
            case RALNOFENEventDifficulty.NORMAL:
                return Localization.instance.Get("IDS_EVENT_DIFFICULTY_NORMAL");
            case RALNOFENEventDifficulty.HARD:
                return Localization.instance.Get("IDS_EVENT_DIFFICULTY_HARD");
            default:
                return Localization.instance.Get("IDS_EVENT_DIFFICULTY_HARD");
        }
    }

    /// <summary>
    /// Formats the time left in the current tournament of type t as days : hours : minutes against
    /// TimeUtils.GetPSTDateTime; e.g. 2 days 5 hours 7 minutes gives "02 : 05 : 07", and days are
    /// not capped, so 123 days shows as 123. Returns empty when no tournament of that type is live.
    /// </summary>
    public static string GetTimeLeftAsString(TournamentTypes t = TournamentTypes.Normal)
    {
        TournamentData curEvent = TournamentManager.Instance.GetCurrentTournament(t);
        if (curEvent != null)
        {
            System.TimeSpan daySpan = curEvent._endTime.Subtract(TimeUtils.GetPSTDateTime());

            string result = "";
            result += numAsTwoSymbols(daySpan.Days) + " : ";
            result += numAsTwoSymbols(daySpan.Hours) + " : ";
            result += numAsTwoSymbols(daySpan.Minutes);
            return result;
        }
        else
        {
            return string.Empty;
        }
    }

    private static string numAsTwoSymbols(int num)
    {
        // Values below 10 get one leading zero.
        if (num < 10)
            return "0" + num;
        return num.ToString();
    }
}
