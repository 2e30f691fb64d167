/*
 * The daily login bonus: after the account loads, Init tells whether today's bonus is still to be
 * claimed (the last claim, in Unix seconds, lies on an earlier server day). The reward table can
 * be replaced by live-ops rows keyed by day.
 */
using System;
using UnityEngine;

public class DailyBonusManager : MonoBehaviour, IRestartable
{
    public DailyBonusDataList _dailyBonusList;
    private DailyBonusDataList _curDailyBonusList;

    private bool _isBonusReady = false;
    public bool isBonusReady
    {
        get { return _isBonusReady; }
    }

    public DailyBonusDataList CurDailyBonusList
    {
        get { return _curDailyBonusList != null ? _curDailyBonusList : _dailyBonusList; }
    }

    private static DailyBonusManager _instance = null;
    public static DailyBonusManager instance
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

    public void Init()
    {
        DateTime lastClaim = GluonManager.k_epoch_time.AddSeconds(PlayerInfoManager.Singleton.AccountProfile._dailyBonusClaimTime);
        _isBonusReady = lastClaim.Date < GluonManager.Instance.serverTime.Date;
    }

    public void OnDailyBonusListMoidificationEvent(LiveOpsManager.ModificationState newState, string bookName)
    {
        if (LiveOpsManager.ModificationState.MS_ENABLE == newState)
        {
            DailyBonusDataList curData = ScriptableObject.CreateInstance<DailyBonusDataList>();
            Utils.GetLiveOpesData<DailyBonusData>(bookName, curData.dataList, _dailyBonusList.dataList,
                delegate(Type t, object obj, int index) { return ((DailyBonusData)obj).day.ToString(); },
                delegate(System.Collections.Hashtable table) { return "day"; });
            _curDailyBonusList = curData;
        }
        else
        {
            _curDailyBonusList = _dailyBonusList;
        }
    }
}
