/*
 * Keeps a single EnergyManager that caches per-level energy costs and holds one counter per energy
 * type, both filled from game-server replies. Each request follows the same path: a Do method is
 * registered with ConnectManager and sends a JSON message. Its On handler passes the reply to
 * DefaultCGSFinishAction, which acknowledges it and hands the decoded table to a Process method.
 * Level info reaches callers through a callback and is served straight from the cache when
 * present; counters are read with GetEnergyCounter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.Utils;
using zenmetor.Telbeto;

public class EnergyManager : MonoBehaviour,IRestartable
{
	public class LevelEnergyInfo
	{
        /// <summary>
        /// Only slots 0 (Normal) and 1 (Hard) are filled by ProcessGetLevelEnergyInfo; the other
        /// two keep their defaults of 0 and null.
        /// </summary>
        public int[] energyCost = new int[4];
        public string[] energyType = new string[4];
	}

	private class Logger : LoggerSingleton<EnergyManager.Logger>
	{
		public Logger ()
		{
			SetLoggerName ("EnergyManager");
		}
	}

    public class EnergyCounter
    {
        public string energyType;
        public int next_point;
        public float timer;
        public int energy_value;
        public int max_point;
        public int one_price;
    }

	public delegate void OnLevelInfoGot(LevelEnergyInfo info);
    /// <summary>
    /// Only one level request can be pending: a second call before the reply replaces both this
    /// callback and _levelid.
    /// </summary>
    private OnLevelInfoGot _lastCallback;
    private string _levelid;

    private Hashtable _levelEnergyInfo = new Hashtable();
    private List<EnergyCounter> _energyCounter = new List<EnergyCounter>();


	public delegate void OnCGSResponseDelegate(Hashtable table);

	private static EnergyManager _instance = null;


	public static EnergyManager Instance
	{
		get
		{
			return _instance;
		}
	}


	private void Awake()
	{
		// A second instance removes only this component and leaves the first registered; Restart
		// clears the reference so a later Awake can take over.
		if (_instance != null)
		{
			Destroy (this);
			return;
		}
		RestartManager.Instance.RegisterRestartable(this);
		_instance = this;
	}

	public void Restart()
	{
		_instance = null;
	}

	public void UpdateEnergyStorage()
	{
        ConnectManager.Instance.RegisterHandler(new ConnectManager.sourceAPIDelegate(DoUpdateEnergyStorage), true);
    }

	public void GetLevelEnergyInfo(string level_id, OnLevelInfoGot callback)
	{
        // On a cache hit the callback runs synchronously inside this call; on a miss it runs
        // later, from the server reply.
        if (_levelEnergyInfo.ContainsKey(level_id) == false)
        {
            _lastCallback = callback;
            _levelid = level_id;
            // call server
            ConnectManager.Instance.RegisterHandler(new ConnectManager.sourceAPIDelegate(DoGetLevelEnergyInfoFromServer), true);
        }
        else
        {
            callback((LevelEnergyInfo)_levelEnergyInfo[level_id]);
        }
	}

	void DoGetLevelEnergyInfoFromServer()
	{
		string message = "{\"messageType\":\"battle\",\"op_type\":\"battle_enter\",\"level_id\": \"" + _levelid  + "\"}";
		Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnGetLevelEnergyInfo);
	}

    void DoUpdateEnergyStorage()
    {
        string message = "{\"messageType\":\"energy\",\"op_type\":\"get_info\"}";
        Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnUpdateEnergyStorage);
    }

	void OnGetLevelEnergyInfo(CustomGameServerMessageMessage cgsmm)
	{
		DefaultCGSFinishAction (cgsmm, DoGetLevelEnergyInfoFromServer, ProcessGetLevelEnergyInfo);
	}

    void OnUpdateEnergyStorage(CustomGameServerMessageMessage cgsmm)
    {
        DefaultCGSFinishAction(cgsmm, DoUpdateEnergyStorage, ProcessUpdateEnergyStorage);
    }

	void ProcessGetLevelEnergyInfo(Hashtable table)
	{
		if (table.ContainsKey ("level_id")) {
            LevelEnergyInfo info = null;
			// If either difficulty is missing, the callback gets null and nothing is cached; the
			// cache key is the level_id from the reply, not _levelid.
			if(table.Contains("Hard") && table.Contains("Normal"))
			{
				info = new LevelEnergyInfo();
				string level_id = Convert.ToString(table["level_id"]);
                Hashtable ht = table["Hard"] as Hashtable;
				info.energyCost[1] = Convert.ToInt32(ht["energyCost"]);
				info.energyType[1] = Convert.ToString(ht["energyType"]);
				ht = table["Normal"] as Hashtable;
				info.energyCost[0] = Convert.ToInt32(ht["energyCost"]);
				info.energyType[0] = Convert.ToString(ht["energyType"]);
				_levelEnergyInfo[level_id] = info;
           }

            if (_lastCallback != null)
                _lastCallback(info);
            _lastCallback = null;
        }
	}

    void ProcessUpdateEnergyStorage(Hashtable table)
    {
        // Each top-level key is an energy type. An existing counter is updated in place so holders
        // of its reference see the new values, and a new key adds a counter; timer is reset to 0
        // on every update.
        foreach (string key in table.Keys)
        {
            EnergyCounter counter = null;
            foreach(EnergyCounter ec in _energyCounter)
            {
                if(ec.energyType == key)
                {
                    counter = ec;
                    break;
                }
            }
            if(counter == null)
            {
                counter = new EnergyCounter();
                counter.energyType = key;
                _energyCounter.Add(counter);
            }

            Hashtable ht = table[key] as Hashtable;
            counter.next_point = Convert.ToInt32(ht["next_point"]);
            counter.timer = 0;
            counter.energy_value = Convert.ToInt32(ht["energy_value"]);
            counter.max_point = Convert.ToInt32(ht["max_point"]);
            counter.one_price = Convert.ToInt32(ht["one_price"]);
        }
    }

    public EnergyCounter GetEnergyCounter(string energyType)
    {
        foreach(EnergyCounter ec in _energyCounter)
        {
            if(ec.energyType == energyType)
            {
                return ec;
            }
        }
        // An unknown type yields null.
        return null;
    }

	void DefaultCGSFinishAction(CustomGameServerMessageMessage cgsmm, ConnectManager.sourceAPIDelegate sourceAPI, OnCGSResponseDelegate successedFunc)
	{
		if( cgsmm.succeeded )
		{
			ConnectManager.Instance.SendACK(sourceAPI, true, "", "", "");
			
			// A null successedFunc means the reply is only acknowledged.
			if( successedFunc != null )
			{
				Hashtable json = Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload as string) as Hashtable;
				successedFunc( json );
			}
		}
		else
		{			
			// Failure handling matches the purchase popup: with no error code the ack is sent as
			// failed with code 99999, otherwise it is sent as handled and the error box is shown.
			string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
			if( string.IsNullOrEmpty(errorCode) )
			{
				ConnectManager.Instance.SendACK(sourceAPI, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);				
			}
			else
			{
				ConnectManager.Instance.SendACK(sourceAPI, true, errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
				UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode, null);
            }            
        }
    }

    void Update()
    {
        // timer is the time passed since the counter's last server update (next_point - timer is
        // the countdown the entry screen shows).
        foreach (EnergyCounter ec in _energyCounter)
        {
            ec.timer += Time.deltaTime;
        }
    }
}
