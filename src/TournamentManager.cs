/*
 * Holds the downloaded tournament list in a scene-persistent singleton and answers which
 * tournament of each type is live, gated by per-type global config flags. GetTournamentList asks
 * the server again through ConnectManager when an enabled type has no live tournament, and the
 * reply replaces the whole list. getVpEnemys and checkFinishLevel scale per-action VP values by
 * the player's class factor and leave their results in _vpEnemys and FinishLevelVp for callers to
 * read right after the call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TournamentManager : MonoBehaviour, IRestartable
{
	private static TournamentManager _instance;
    /// <summary>
    /// Written only by checkFinishLevel, which resets it to 0 on every call.
    /// </summary>
    int _finishLevelVp = 0;

	public List<TournamentData> _tournamentDataList = new List<TournamentData>();
	
	/// <summary>
	/// Enemy id to VP for the level last passed to getVpEnemys; rebuilt from scratch on each call.
	/// </summary>
	public Dictionary<string, int> _vpEnemys = new Dictionary<string, int>();


	public TournamentManager()
	{
		
	}
	
	public static TournamentManager Instance 
	{
		get
		{
            // An existing component in the scene is preferred; a new GameObject is created only
            // when none is found.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TournamentManager)) as TournamentManager;
                if (_instance == null)
                    _instance = new GameObject("TournamentManager").AddComponent<TournamentManager>();
            }

            return _instance;
		}
	}

    public int FinishLevelVp
    {
        get
        {
            return _finishLevelVp;
        }
    }

    void Awake()
    {
        // Awake overwrites the cached reference, so the most recently awakened component becomes
        // Instance.
        _instance = this;
        RestartManager.Instance.RegisterRestartable(this);
        DestroyOnRestart.EnsurePresenceOn(gameObject);
        DontDestroyOnLoad(gameObject);
    }

    public void Restart()
    {
        _instance = null;
    }

    void OnDestroy()
    {
        _instance = null;
    }

	/// <summary>
	/// Clears the map, then fills it only when the live Normal tournament is a kill-enemy event;
	/// the tournament is returned either way and may be null.
	/// </summary>
	public TournamentData getVpEnemys(string levelId)
	{
		_vpEnemys.Clear();
        TournamentData data = GetCurrentTournament(TournamentTypes.Normal);
		if(data != null && data._actionType == ActionTypes.KILL_ENEMY)
		{
            double factor = getVPRatio(data);
			
			foreach(KillEnemyData one in data._killEnemyDataList)
			{
				// Entries for "all" and for this level both apply, and a later entry for the same
				// enemy overwrites an earlier one.
				if(one._levelId == "all" || one._levelId == levelId)
				{
					// Scaled VP is truncated but never below 1: 3 at factor 0.25 gives 0.75,
					// truncated to 0, then raised to 1.
					_vpEnemys[one._enemyId] = Mathf.Max(1, (int)(one._vpValue * factor) );					
				}
			}
		}		
		return data;
	}

    /// <summary>
    /// Roles 0, 1 and 2 pick the mage, warrior and monk factors; any other role gives 0.
    /// </summary>
    public static double getVPRatio(TournamentData data)
    {
        switch (PlayerInfoManager.Singleton.AccountProfile._curRole)
        {
            case 0:
                return data._mageFactor;
            case 1:
                return data._warriorFactor;
            case 2:
                return data._monkFactor;
        }

        return 0;
    }


    public bool checkFinishLevel(string level, int diff, TournamentData data)
    {
        _finishLevelVp = 0;
        if (data._actionType != ActionTypes.FINISH_LEVEL)
            return false;

        foreach (TournamentFinishLevelData one in data._finishLevelDataList)
        {
            if (one._levelId == level && one._difficulty == diff)
            {
                // Only the first matching level and difficulty counts, and unlike enemy VP there
                // is no floor of 1, so the method can return true with 0 VP.
                _finishLevelVp = (int)(one._vpValue * getVPRatio(data));
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Disabled type gives false; enabled with its check flag off gives true for any action; with
    /// the check flag on, a live tournament of that type must have the given action.
    /// </summary>
    public bool IsInTournament(TournamentTypes t, ActionTypes vpAction)
    {
        bool result = false;
        if( IsTournamentOpen( t ) )
        {
            if (IsTournamentCheck(t))
            {
                TournamentData data = GetCurrentTournament(t);

                if (data != null && data._actionType == vpAction)
                {
                    result = true;
                }
            }
            else
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Only the config value 1 enables a type; a missing DataManager or a missing key counts as
    /// disabled.
    /// </summary>
    public static bool IsTournamentOpen(TournamentTypes t = TournamentTypes.Normal)
    {
        Dictionary<TournamentTypes, string> tournamentNames = new Dictionary<TournamentTypes, string>();
        tournamentNames.Add(TournamentTypes.Normal, "tournamentFlag");
        tournamentNames.Add(TournamentTypes.PvP, "tournamentPvPFlag");
        tournamentNames.Add(TournamentTypes.Spender, "tournamentSpenderFlag");

        bool bOpenEvent = false;

        if (DataManager.Instance != null)
        {
            if (DataManager.Instance.CurGlobalConfig.getConfig(tournamentNames[t]) != null)
            {
                bOpenEvent = ((int)DataManager.Instance.CurGlobalConfig.getConfig(tournamentNames[t]) == 1);
            }
        }

        return bOpenEvent;
    }

    /// <summary>
    /// Same lookup as IsTournamentOpen but on the per-type check keys.
    /// </summary>
    public static bool IsTournamentCheck(TournamentTypes t = TournamentTypes.Normal)
    {
        Dictionary<TournamentTypes, string> tournamentNames = new Dictionary<TournamentTypes, string>();
        tournamentNames.Add(TournamentTypes.Normal, "tournamentCheck");
        tournamentNames.Add(TournamentTypes.PvP, "tournamentPvPCheck");
        tournamentNames.Add(TournamentTypes.Spender, "tournamentSpenderCheck");

        bool bCheckEvent = false;

        if (DataManager.Instance.CurGlobalConfig.getConfig(tournamentNames[t]) != null)
        {
            bCheckEvent = ((int)DataManager.Instance.CurGlobalConfig.getConfig(tournamentNames[t]) == 1);
        }

        return bCheckEvent;
    }

	/// <summary>
	/// Returns the first entry in list order whose type matches and whose begin-to-end window
	/// contains now; a disabled type always gives null.
	/// </summary>
	public TournamentData GetCurrentTournament(TournamentTypes t = TournamentTypes.Normal)
	{
        if( !IsTournamentOpen( t ) )
        {
            return null;
        }

        foreach( TournamentData tournamentData in _tournamentDataList )
		{
            if ((tournamentData.GetTournamentType() == t) && (TimeUtils.IsBetweenTime(tournamentData._beginTime, tournamentData._endTime)))
            {
                return tournamentData;
            }
		}
		
		return null;
	}

    /// <summary>
    /// Picks the first in list order, not the earliest start, among entries of the type that are
    /// not live and begin at or after now.
    /// </summary>
    private TournamentData GetNextTournament(TournamentTypes t = TournamentTypes.Normal)
    {
        if( !IsTournamentOpen( t ) )
        {
            return null;
        }

        System.DateTime cur = TimeUtils.GetPSTDateTime();
        foreach (TournamentData data in _tournamentDataList)
        {
            if (data.GetTournamentType() == t && !TimeUtils.IsBetweenTime(data._beginTime, data._endTime) && (data._beginTime.CompareTo(cur) >= 0))
            {
                return data;
            }
        }

        return null;
    }
	
	/// <summary>
	/// One enabled type without a live tournament is enough to request the whole list again.
	/// </summary>
	public void GetTournamentList()
	{
        bool CurTournamentIsInValid = false;

        System.Array TournamentType = System.Enum.GetValues(typeof(TournamentTypes));
        foreach (TournamentTypes t in TournamentType)
        {
            if (IsTournamentOpen(t) && GetCurrentTournament(t) == null)
            {
                CurTournamentIsInValid = true;
                break;
            }
        }

        if (CurTournamentIsInValid)
        {
            PreSendGetTournamentDataRequest();
        }
	}

	/// <summary>
	/// Replaces the list wholesale, with a new TournamentData per entry so each object's lists
	/// start empty.
	/// </summary>
	public void LoadFromHashtable(object obj)
	{
		_tournamentDataList.Clear();		
		
		ArrayList infoList = (ArrayList)obj;		
		foreach(object info in infoList)
		{
			TournamentData tempTimeLittleInfo = new TournamentData();
			tempTimeLittleInfo.LoadFromHashtable((Hashtable)info);
			_tournamentDataList.Add(tempTimeLittleInfo);
		}	
	}
    
    private void PreSendGetTournamentDataRequest()
    {
        // The send is registered as a ConnectManager handler instead of going out directly; each
        // SendACK below names DoSendGetTournamentDataRequest again.
        ConnectManager.Instance.RegisterHandler(
                    new ConnectManager.sourceAPIDelegate(DoSendGetTournamentDataRequest), true);

    }

    private void DoSendGetTournamentDataRequest()
    {
        SendGetTournamentDataRequest();
    }

    private void SendGetTournamentDataRequest()
    {
        Hashtable tempHashtable = new Hashtable();
        tempHashtable.Add("messageType", "tournament");
        tempHashtable.Add("op_type", "get_tournament_list");
        string payload = Zenmetor.Utils.EW3Json.jsonEncode(tempHashtable);
        Utils.CustomGameServerMessage(payload, GameManager.Instance.CGSID, OnSendGetTournamentDataRequest);
    }
    
    public void OnSendGetTournamentDataRequest(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        // On success the decoded payload must be a list of tournament hashtables, and the ACK
        // reports success.
        if (cgsmm.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS)
        {
            object obj = Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString());
            LoadFromHashtable(obj);

            ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(DoSendGetTournamentDataRequest), true,
                string.Empty, string.Empty, string.Empty);
        }
        else
        {
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            // Without a parseable error code the ACK is sent as failed with a fixed code; with one
            // it is acknowledged and the error box is shown.
            if (string.IsNullOrEmpty(errorCode))
            {
                ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(DoSendGetTournamentDataRequest),
                    false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(DoSendGetTournamentDataRequest),
                    true, errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);

                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode, null);
            }
        }
    }
}
