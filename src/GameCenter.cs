using UnityEngine;
using System;
using System.Collections.Generic;
using Zenmetor;

#if UNITY_ANDROID
using Zenmetor.Plugins.ASocial;
#endif


public class GameCenter : MonoBehaviour
{
    private class Logger : LoggerSingleton<Logger>
    {
        public Logger() : base() 
        { 
            SetLoggerName("App.GameCenter");
        }
    }

    private const float AchievementsSendPeriod = 60.0f;

    [Serializable]
    public enum AchievementType
    {
        MissionComplete,
        FriendsCount,
        GuildJoin,
        PlayerLevel,
        Credits,
        MaxOutAllActiveSkills,
        MaxOutAllPassiveSkills,
    }

    [Serializable]
    public class AchievementData
    {
        public string id; // id from AchievementsData.asset
        public string gcId; // game center id
        public AchievementType type;
        public float counter;
        public bool isBinary; // need exact match in case of binary achievement
        public string option;
    }

    private const string assetPath =
        "Assets/GlobalManagers/Data/AchievementsData.asset";

    private const string LeaderboardId = "RALNOFEN_BOARD_GS_TOTAL";

    private int AchievementTypesCount;
    private static Action OnLoginSuccess;
    private static Action OnLoginFail;

    private bool _isLoggingIn = false;
    private bool _shouldSendAchievements;
    private float lastTimeAchievementsSent;
    private int lastScore;
    private bool _shouldSendLeaderboards;

    private Dictionary<string, AchievementData> _achievements = new Dictionary<string, AchievementData>();
    private Dictionary<AchievementType, List<AchievementData>> _achievementDataByType = new Dictionary<AchievementType, List<AchievementData>>();
    private Dictionary<string, AchievementState> _states = new Dictionary<string, AchievementState>();
    private List<string> _notYetSent = new List<string>();

    private class AchievementState
    {
        public string id;
        public float counter;
    }

    void Start()
    {
        AchievementTypesCount = Enum.GetValues(typeof (AchievementType)).Length;
        InitAchievements();
    }

    void Update()
    {
        if (isAunthenticatedAndroid)
        {
            TrySendAchievements();
            TrySendLeaderboards();
        }
    }

    public void Login()
    {
        Login(null, null);
    }

    public void Login(Action onSuccess, Action onFail)
    {
        if (onSuccess != null)
        {
            OnLoginSuccess += onSuccess;
        }
        if (onFail != null)
        {
            OnLoginFail += onFail;
        }

        if (_isLoggingIn)
        {
            return;
        }

        _isLoggingIn = true;
        Social.localUser.Authenticate(HandleAuthenticate);
    }
    
    void OnApplicationPause(bool pause)
    {
    }

    public void HandleAuthenticate(bool success)
    {
        if (success)
        {
            if (OnLoginSuccess != null)
            {
                OnLoginSuccess();
            }
        }
        else
        {
            if (OnLoginFail != null)
            {
                OnLoginFail();
            }
        }

        OnLoginSuccess = null;
        OnLoginFail = null;

        _isLoggingIn = false;
    }

    public bool isAuthenticated
    {
        get { return Social.localUser.authenticated; }
        set { }
    }

    public bool isAunthenticatedAndroid
    {
        get
        {
            if(AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore())
            {
                return PlayGameServices.IsSignedIn;
            }

            if(AJavaTools.Properties.IsBuildAmazon())
            {
                return Zenmetor.Plugins.ASocial.Amazon.IsSignedIn();
            }

            return false;
        }
        set { }
    }

    public string username
    {
        get { return isAuthenticated ? Social.localUser.userName : string.Empty; }
    }

    #region Achievements
    #region initialization
    public void InitAchievements()
    {
        var assets = Zenmetor.AssetBundles.AssetBundles.Load(assetPath) as AchievementDataList;
        for (int i = 0; i < assets.data.Count; i++ )
        {
            var data = assets.data[i];
            _achievements.Add(data.id, data);

            List<AchievementData> achievementDatas = null;
            if (_achievementDataByType.TryGetValue(data.type, out achievementDatas))
            {
                achievementDatas.Add(data);
            }
            else
            {
                _achievementDataByType.Add(data.type, new List<AchievementData> { data });
            }
        }
    }
    #endregion initialization

    #region achievements
    public void ReportAchievement(AchievementType type)
    {
        ReportAchievement(type, 1);
    }

    public void ReportAchievement(AchievementType type, float counter)
    {
        ReportAchievement(type, counter, null);
    }

    public void ReportAchievement(AchievementType type, float counter, string option)
    {
        List<AchievementData> achievementDatas = null;
        if (!_achievementDataByType.TryGetValue(type, out achievementDatas))
        {
            return;
        }

        for (int i = 0; i < achievementDatas.Count; i++)
        {
            var achievement = achievementDatas[i];

            if (!string.IsNullOrEmpty(achievement.option) && (string.IsNullOrEmpty(option) || !achievement.option.Equals(option, StringComparison.OrdinalIgnoreCase)))
            {
                continue;
            }

            if (achievement.isBinary && achievement.counter != counter)
            {
                continue;
            }

            AchievementState state = null;
            if (_states.TryGetValue(achievement.id, out state))
            {
                state.counter = Mathf.Max(state.counter, counter);
            }
            else
            {
                state = new AchievementState { id = achievement.id, counter = counter };
                _states.Add(achievement.id, state);
            }
            _notYetSent.Add(achievement.id);
        }
    }

    public void ShowAchievements()
    {
        if (isAuthenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Login(Social.ShowAchievementsUI, null);
        }
    }

    public void SendAchievements()
    {
        _shouldSendAchievements = true;
    }

    public void SendAchievementsImmediately()
    {
        if (!isAunthenticatedAndroid)
        {
            return;
        }

        _shouldSendAchievements = false;
        lastTimeAchievementsSent = Time.realtimeSinceStartup;

        for (int i = 0; i < _notYetSent.Count; i++)
        {
            string id = _notYetSent[i];
            AchievementData achievement = null;
            AchievementState state = null;
            if (!_achievements.TryGetValue(id, out achievement) || !_states.TryGetValue(id, out state))
            {
                continue;
            }
            SendAchievement(achievement, state.counter);
        }
        _notYetSent.Clear();

    }

    void SendAchievement(AchievementData achievementData, float counter)
    {
        if (!isAunthenticatedAndroid)
        {
            return;
        }

        float progress = 100 * counter / achievementData.counter;
       
        if(AJavaTools.Properties.IsBuildAmazon())
        {
            Zenmetor.Plugins.ASocial.Amazon.UpdateProgress(achievementData.gcId, progress);
        }
        else
        {
            PlayGameServices.UpdateProgress(achievementData.gcId, progress);
        }
    }

    public void ResetAchievements()
    {
    }

    void TrySendAchievements()
    {
        bool shouldSendPeriodically = _shouldSendAchievements || lastTimeAchievementsSent + AchievementsSendPeriod < Time.realtimeSinceStartup;
        shouldSendPeriodically &= GameManager.Instance != null && GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_TOWN;
        shouldSendPeriodically &= _notYetSent.Count > 0;

        if (shouldSendPeriodically)
        {
            SendAchievementsImmediately();
        }
    }
    #endregion achievements
    #endregion

    #region leaderboard

    void TrySendLeaderboards()
    {
        if (_shouldSendLeaderboards)
        {
            _shouldSendLeaderboards = false;
            SendLeaderboardsImmediately();
        }
    }

    public int GetLeaderboardScore()
    {
        return PlayerInfoManager.Singleton.AccountProfile.GetTotalMaxGS();
    }

    public void ShowLeaderboards()
    {
        if (isAuthenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Login(Social.ShowLeaderboardUI, null);
        }
    }

    public void SendLeaderboards()
    {
        _shouldSendLeaderboards = true;
    }

    public void SendLeaderboardsImmediately()
    {
        if (!isAunthenticatedAndroid)
        {
            return;
        }

        CheckLeaderboard(LeaderboardId, GetLeaderboardScore());
    }

    void SetLeaderboardScore(string leaderboardID, int score)
    {
        if (!isAunthenticatedAndroid)
        {
            return;
        }

        if(AJavaTools.Properties.IsBuildAmazon())
        {
            Zenmetor.Plugins.ASocial.Amazon.SubmitScore(leaderboardID, score);
        }
        else
        {
            PlayGameServices.SubmitScore(leaderboardID, score);
        }
    }

    public void CheckLeaderboard(string leaderBoardId, int score)
    {
        if (!Integrity.IsJailbroken() && score > lastScore)
        {
            SetLeaderboardScore(leaderBoardId, score);
            lastScore = score;
        }
    }
    #endregion leaderboard
}
