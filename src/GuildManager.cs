/*
 * Keeps one scene-wide copy of the local player's guild and sends every guild action to the game
 * server. A load starts in getGuild, and its get_guild reply comes back through OnCGSSuccess.
 * onGetGuild then hands getGuildMember, getMemberPlayerAttribute and getMemberOnline to
 * ConnectManager one after another, and each callback merges more server data into GuildMember
 * objects before it registers the next step. The finished members get default values, levels, gear
 * scores and tournament points, are sorted by rank and then gear score, and the guild screen opens
 * if the caller asked for it. The _getGuildError flag marks the cached data as stale whenever a
 * group notification or error arrives, and only a full load, a join or a leave clears it. Rank
 * checks, join and apply requests, invitations and settings changes are thin wrappers over
 * GluonCGSManager or custom server messages.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zenmetor.Telbeto;
using Zenmetor.Utils;

/// <summary>
/// Only one live instance is kept: later copies remove themselves in Awake, and IRestartable lets a
/// restart drop the static reference.
/// </summary>
public class GuildManager : MonoBehaviour, IRestartable, CGSCallback
{
    public const string GUILD_LEADERBOARD = "guild_leaderboard";


    public const string ATTR_MAX_SIZE = "max_size";
    public const string ATTR_ALLOW_APPLICATION = "allow_application";
    /// <summary>
    /// Key of the member attribute that holds the stored rank value, which is one of the entries of
    /// RANKS rather than a RANK_* position.
    /// </summary>
    public const string ATTR_RANK = "role";
    /// <summary>
    /// Group type passed with every guild request and used in the descriptor when subscribing to
    /// notifications.
    /// </summary>
    public const string GUILD_TYPE = "clan";
    public const string GUILD_JOIN_APPROVE_TAG = "gj_approve";
    public const string GUILD_JOIN_REJECT_TAG = "gj_reject";
    public const string GUILD_FIRE_MEMBER_TAG = "g_fire";
    public const string GUILD_LEAVE_TAG = "g_leave";
    public const string GUILD_INVITE_TAG = "g_invite";
    
    public const string GUILD_APPLICATION = "GuildApplication";
    public const string GUILD_APPLICATION_ACCEPTED = "GuildApplicationAccepted";
    public const string GUILD_APPLICATION_REJECTED = "GuildApplicationRejected";

    public const int SEARCH_PAGE_SIZE = 4;

    /// <summary>
    /// The RANK_* constants are positions in RANKS, not stored rank values; getRankIndex turns a
    /// stored value back into a position, for example 900 into 2.
    /// </summary>
    public const int RANK_LEADER = 3;
    public const int RANK_MANAGER = 1;
    public const int RANK_SR_MANAGER = 2;
    public const int RANK_OTHER = 0;
    /// <summary>
    /// Stored rank values in ascending order; RANKS[RANK_LEADER] is the 1000 that is forced onto
    /// the owner after each member load.
    /// </summary>
    public static int[] RANKS = new int[] {RANK_OTHER, 800, 900, 1000};
    /// <summary>
    /// Holds the same number of entries as RANKS.
    /// </summary>
    public static Color[] RANK_COLORS = new Color[] { new Color(0.97f, 0.91f, 0.73f, 1f), new Color(0.92f, 0.75f, 0.18f, 1f), new Color(0f, 0.67f, 0f, 1f), new Color(0.22f, 0.64f, 1f, 1f)};


    static private GuildManager _instance;

    private bool _hasGuild;
    private string _name;
    private string _type;
    private bool _isOpen;
    /// <summary>
    /// Starts true, so the guild counts as not yet loaded. Group notifications, get_guild errors
    /// and clearGuild set it back to true, and a completed load, a join or a leave clears it.
    /// </summary>
    private bool _getGuildError = true;

    private int _salary;

    private Hashtable _attributes;
    private List<GuildMember> _members;


    private GuildMember _ownerMember;
    private GuildMember _selfMember;

    /// <summary>
    /// onGetMemberOnline never sets this below 1, and resetOnlineCount clamps it to the member
    /// count.
    /// </summary>
    private int _onlineMemberCount = 1;
    /// <summary>
    /// Set by getGuild and used up once by openGuildUI, so a single load opens the guild screen at
    /// most once.
    /// </summary>
    private bool _isOpenGuildUI;

    private int _leaderboardRank;
    private int _vpAllTimeRank;
    private int _vpCurrentRank;
    private int _vp;
    private int _totalVp;
    private int _totalGs;

    private string _ownerId;
    /// <summary>
    /// _tempMembers and _memberIds exist only between the member-list step and the player-attribute
    /// step, and they are cleared when those steps finish.
    /// </summary>
    private Dictionary<string, GuildMember> _tempMembers;
    private List<string> _memberIds;
    /// <summary>
    /// Set from the current normal tournament in getGuildMember; when there is no such tournament,
    /// the previous value is kept.
    /// </summary>
    private string _tournamentId = string.Empty;

    /// <summary>
    /// Fallback values for member attributes that the server leaves out. The same Hashtable objects
    /// are shared by every member that receives them, so changing one in place changes it for all
    /// of them.
    /// </summary>
    private Hashtable _defaultAttributes = new Hashtable();

    public bool HasTournament
    {
        get { return !string.IsNullOrEmpty(_tournamentId); }
    }

    static public GuildManager Instance
    {
        get { return _instance; }
    }

    public int AllTimeVpRank
    {
        get { return _vpAllTimeRank; }
    }

    public int CurrentVpRank
    {
        get { return _vpCurrentRank; }
    }

    public int TotalVp 
    {
        get { return _totalVp; }
    }

    public int TotalGs
    {
        get { return _totalGs; }
    }

    public int CurrentVp
    {
        get { return _vp; }
    }

    public int LeaderboardRank
    {
        get { return _leaderboardRank; }
    }

    public bool HasGuild
    {
        get { return _hasGuild; }
    }

    public int OnlineMemberCount
    {
        get { return _onlineMemberCount; }
    }

    public int Salary
    {
        get { return _salary; }
    }

    public List<GuildMember> Members
    {
        get { return _members; }
    }

    public GuildMember SelfMember
    {
        get { return _selfMember; }
    }

    public bool IsGetGuildError
    {
        get { return _getGuildError; }
        set { _getGuildError = value; }
    }

    /// <summary>
    /// Reads _members, which is null before the first load and after clearGuild.
    /// </summary>
    public int guildSize
    {
        get { return _members.Count; }
    }

    public string Name
    {
        get { return _name; }
    }

    public GuildMember OwnerMember
    {
        get { return _ownerMember; }
        set { _ownerMember = value; }
    }

    public string Type
    {
        get
        {
            return _type;
        }
    }

    /// <summary>
    /// Keeps the online count from exceeding the current list: for example, 7 online with 5 members
    /// becomes 5, and a smaller count is left as it is.
    /// </summary>
    public void resetOnlineCount()
    {
        if (_onlineMemberCount > _members.Count)
        {
            _onlineMemberCount = _members.Count;
        }
    }


    /// <summary>
    /// A second GuildManager removes only its own component and returns before registering or
    /// building defaults, so the first instance keeps its state.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(this);
            return;
        }

        _instance = this;

        RestartManager.Instance.RegisterRestartable(this);

        //add default attribute for null	

        _defaultAttributes.Add(ATTR_RANK, RANK_OTHER);
        // The experience defaults are boxed ints because onGetMemberPlayerAttribute casts them
        // straight to int. The gear score entries below are doubles because they are read with an
        // (int)(double) cast, like the decoded JSON values.
        _defaultAttributes.Add("mage_xp", 0);
        _defaultAttributes.Add("warrior_xp", 0);
        _defaultAttributes.Add("monk_xp", 0);
        _defaultAttributes.Add("tournament_vp", new Hashtable());


        Hashtable gearscoreInfo = new Hashtable();
        gearscoreInfo["mage"] = 0d;
        gearscoreInfo["warrior"] = 0d;
        gearscoreInfo["monk"] = 0d;
        _defaultAttributes.Add("gearscore", gearscoreInfo);
    }

    /// <summary>
    /// Drops only the static reference; the component itself and its cached data are not cleared
    /// here.
    /// </summary>
    public void Restart()
    {
        _instance = null;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

	/// <summary>
	/// Returns one member's tournament points for the current tournament. Decoded JSON numbers are
	/// doubles, so an entry of 37.0 under the current id returns 37; with no tournament or no entry
	/// the result is 0.
	/// </summary>
	public int getMemberVp(GuildMember gm)
	{
        if(HasTournament)
        {
            Hashtable all = (Hashtable)gm._attrs["tournament_vp"];
            if (all.Contains(_tournamentId))
            {
                return (int)(double)all[_tournamentId];
            }
        }		

        return 0;
	}
	
    /// <summary>
    /// Adds up every tournament entry of the member, so entries of 20 and 15 give 35. This happens
    /// only while a current tournament id is set; otherwise it returns 0 even if entries exist.
    /// </summary>
    private int getMemberAllVp(GuildMember gm)
	{
        if (HasTournament)
        {
            int total = 0;
            Hashtable all = (Hashtable)gm._attrs["tournament_vp"];
            foreach (var key in all.Keys)
            {
                total += (int)(double)all[key];
            }

            return total;
        }
		
        return 0;
	}

    /// <summary>
    /// Overwrites every default key on the member, including values the member already had.
    /// </summary>
    public void setDefaultAttribute(GuildMember member)
    {

        foreach(var key in _defaultAttributes.Keys)
        {
            member._attrs[key] = _defaultAttributes[key];
        }
    }

    public void addMember(GuildMember member)
    {
        _members.Add(member);
    }

    // Use this for initialization
    void Start()
    {
        // Group state and attribute changes only mark the cached guild as stale; nothing is
        // reloaded until getGuild runs again.
        Gluon.Instance.AddGroupMembershipModifiedCallback(new Gluon.OnGroupMembershipModifiedNotification(OnGroupMembershipModifiedNotification));
        Gluon.Instance.AddGroupStateModifiedCallback(new Gluon.OnGroupStateModifiedNotification(OnGroupStateModifiedNotification));
        Gluon.Instance.AddGroupAttributesModifiedCallback(new Gluon.OnGroupAttributesModifiedNotification(OnGroupAttributesModifiedNotification));
    }
	
    // Update is called once per frame
    void Update()
    {
    }

    void OnGroupAttributesModifiedNotification(zenmetor.Telbeto.GroupAttributesModifiedNotification groupAttributesModifiedNotification)
    {
        _getGuildError = true;
    }

    /// <summary>
    /// Only get_guild replies are handled here; other operations that pass this manager as their
    /// callback get no success handling.
    /// </summary>
    public void OnCGSSuccess(CGSMessage msg)
    {
        if (msg.OP == GluonCGSManager.CGSMessageOP.get_guild.ToString())
        {
            onGetGuild(msg);
        }
    }

    /// <summary>
    /// The connection error popup is shown for every failed operation, not only for get_guild.
    /// </summary>
    public void OnCGSError(CGSMessage msg)
    {
        if (msg.OP == GluonCGSManager.CGSMessageOP.get_guild.ToString())
        {
            onGetGuildError();
        }

        GluonCGSManager.Instance.popupConnectError();
    }

	public void OnCGSLogicError(string opType,int errorCode)
	{
		UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode.ToString(),null);
	}

    void OnGroupStateModifiedNotification(GroupStateModifiedNotification groupStateModifiedNotification)
    {
        _getGuildError = true;

    }

    void OnGroupMembershipModifiedNotification(GroupMembershipModifiedNotification gms)
    {

    }


    #region get guild info
    /// <summary>
    /// Parses the get_guild reply, where numbers arrive as doubles and are truncated to int. When
    /// the player has a guild the UI is not opened here; the member chain started below opens it at
    /// the end.
    /// </summary>
    private void onGetGuild(CGSMessage msg)
    {
        if (msg.getValue("has_guild").ToString() == "1")
        {

			// The achievement is reported on every successful reply that contains a guild.
			PluginManager.Instance.gameCenter.ReportAchievement(GameCenter.AchievementType.GuildJoin);
            _hasGuild = true;
            _name = msg.getValue("name").ToString();
            _type = msg.getValue("type").ToString();
            _ownerId = msg.getValue("owner_id").ToString();
            ChatManager.Instance.JoinGuildRoom(_name);
            _isOpen = (bool)msg.getValue("open");

            _leaderboardRank = (int)(double)msg.getValue("gs_r");
            _totalGs = (int)(double)msg.getValue("gs_v");

            Hashtable attributes = (Hashtable)msg.getValue("attributes");
            _vp = (int)(double)msg.getValue("c_v");
            _totalVp = (int)(double)msg.getValue("vp_v");
            _vpCurrentRank = (int)(double)msg.getValue("c_r");
            _vpAllTimeRank = (int)(double)msg.getValue("vp_r");

            _attributes = new Hashtable();
            // Double values are stored as int under their original key, and every other value is
            // stored as a string under the key's text. Callers must therefore accept either form;
            // Convert.ToInt32 handles both.
            foreach (var key in attributes.Keys)
            {
                if (attributes[key].GetType() == typeof(double))
                {
                    _attributes.Add(key, (int)(double)attributes[key]);
                }
                else
                {
                    _attributes.Add(key.ToString(), attributes[key].ToString());
                }


            }

            if (_attributes.ContainsKey("level"))
            {
                // Parsed from text because level may be stored as an int or as a string, depending
                // on how it arrived.
                int level = int.Parse(_attributes["level"].ToString());
                AnalyticManager.Instance.SetGuildLevel(level);
            }

            // Loading goes on asynchronously: ConnectManager is given getGuildMember to run, and
            // each later step registers the next one in the same way.
            ConnectManager.Instance.RegisterHandler(getGuildMember, false);

        }
        else
        {
            // Without a guild the cached flags are reset at once, and openGuildUI then starts a
            // search for recruiting guilds.
            _hasGuild = false;
            openGuildUI();
            _getGuildError = false;
            PlayerInfoManager.Singleton.LocalPlayerInfo._guildName = string.Empty;
            UITownHome._hasChangeNickname = true;
        }
    }

    #endregion

    #region get guild member
    /// <summary>
    /// Requests the guild-level attributes of up to the member cap of the highest guild level,
    /// starting at index 0, so one page covers the whole guild.
    /// </summary>
    void getGuildMember()
    {
        TournamentData t = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
        List<string> json = new List<string>();
        json.Add(ATTR_RANK);
        json.Add("contribution");
        json.Add("groupName");
        json.Add("mage_gearscore");
        json.Add("monk_gearscore");
        json.Add("warrior_gearscore");
		json.Add("vp");
        if (t != null)
        {
            _tournamentId = t._tournamentId;

        }

        GuildLevelSetting setting = DataManager.Instance.GuildsData.GetMaxLevelSetting();
        Gluon.Instance.GetPaginatedGroupMemberAttributes(_name, GUILD_TYPE, json, 0, setting.maxMembers, onGetGuildMember, EW_CONST.GLUON_REQUEST_TIMEOUT);
        
    }

    /// <summary>
    /// Builds fresh temporary members keyed by player id and drops entries with no player id or
    /// nickname. The ACK reports this step's result to ConnectManager before the next step is
    /// registered.
    /// </summary>
    void onGetGuildMember(GetPaginatedGroupMemberAttributesMessage msg)
    {
         _tempMembers = new Dictionary<string, GuildMember>();
         _memberIds = new List<string>();

        if (msg.response.status == GluonResponseStatus.SUCCESS)
        {

            ConnectManager.Instance.SendACK(getGuildMember, true, string.Empty, string.Empty, string.Empty);

            foreach (var pi in msg.response.playersAndAttributes)
            {
                if (pi.playerInfo == null || string.IsNullOrEmpty(pi.playerInfo.playerId) || string.IsNullOrEmpty(pi.playerInfo.nickName))
                {
                    continue;
                }

                GuildMember gm = new GuildMember(pi.playerInfo.playerId, pi.playerInfo.nickName);

                if(pi.attributes != null)
                {
                    foreach (var att in pi.attributes)
                    {
                        gm._attrs[att.name] = att.value;
                    }
                }

                // Dictionary.Add throws if the server lists the same player id twice.
                _tempMembers.Add(gm._id, gm);

                _memberIds.Add(gm._id);
            }



            ConnectManager.Instance.RegisterHandler(getMemberPlayerAttribute, false);

        }
        else
        {
            // On failure the error is acknowledged and the chain stops here, because no later step
            // is registered.
            ConnectManager.Instance.SendACK(getGuildMember, false, "99999", "onGetGuildMember", string.Empty);
            GluonCGSManager.Instance.popupConnectError();
        }
    }
	
    /// <summary>
    /// Asks for per-player attributes of the ids gathered in onGetGuildMember. The field is cleared
    /// once the request is sent, and the next load rebuilds it.
    /// </summary>
    void getMemberPlayerAttribute()
    {
        List<string> playIds = new List<string>();
        List<string> names = new List<string>();

        names.Add("mage_xp");
        names.Add("warrior_xp");
        names.Add("monk_xp");
        names.Add("gearscore");
        names.Add("tournament_vp");
        names.Add("loginTime");

        Gluon.Instance.GetAttributesForPlayers(_memberIds, names, onGetMemberPlayerAttribute, EW_CONST.GLUON_REQUEST_TIMEOUT);

        _memberIds = null;
    }

    /// <summary>
    /// Finishes a load. It merges player attributes into the temporary members, works out per-class
    /// levels and gear scores, finds the owner and the local player, and filters and sorts the
    /// list. Then it registers the online-count step and opens the UI if that was requested.
    /// </summary>
    void onGetMemberPlayerAttribute(GetAttributesForPlayersMessage msg)
    {
        if (msg.response.status == GluonResponseStatus.SUCCESS)
        {
            ConnectManager.Instance.SendACK(getMemberPlayerAttribute, true, string.Empty, string.Empty, string.Empty);

            // A new list replaces _members, so references to the old list held elsewhere keep the
            // previous load's data.
            _members = new List<GuildMember>();

            foreach (var p in msg.response.playerAndAttributesList)
            {
                GuildMember gm = _tempMembers[p.playerInfo.playerId];

                gm._levels = new int[3];


                foreach (var att in p.attributes)
                {
                    // These two attributes arrive as JSON text and are decoded to Hashtables,
                    // which getMemberVp, getMemberAllVp and the gear score code below cast them
                    // to.
                    if (att.name == "gearscore" || att.name == "tournament_vp")
                    {
                        gm._attrs[att.name] = (Hashtable)EW3Json.jsonDecode(att.value.ToString());
                    }
                    else
                    {
                        gm._attrs[att.name] = att.value;
                    }

                }


            }

            foreach (var key in _tempMembers.Keys)
            {
                GuildMember gm = _tempMembers[key];


                // Defaults fill only missing keys here, unlike setDefaultAttribute, which
                // overwrites.
                foreach (var k in _defaultAttributes.Keys)
                {
                    if (!gm._attrs.ContainsKey(k))
                    {
                        gm._attrs.Add(k, _defaultAttributes[k]);
                    }
                }

                // Index 0 is mage, 1 is warrior and 2 is monk, in both _levels and _gs.
                gm._levels[0] = PlayerProfile.calculateLevel((int)gm._attrs["mage_xp"]);
                gm._levels[1] = PlayerProfile.calculateLevel((int)gm._attrs["warrior_xp"]);
                gm._levels[2] = PlayerProfile.calculateLevel((int)gm._attrs["monk_xp"]);

                gm._gs = new int[3];
                Hashtable gearscore = (Hashtable)gm._attrs["gearscore"];
                gm._gs[0] = (int)(double)gearscore["mage"];
                gm._gs[1] = (int)(double)gearscore["warrior"];
                gm._gs[2] = (int)(double)gearscore["monk"];

                // loginTime has no default, so a member without it gets Convert.ToInt32(null),
                // which is 0.
                int t = Convert.ToInt32(gm._attrs["loginTime"]);
                gm._lastLoginTime = TimeUtils.GetLastLoginTimeText(t);

                if (gm._id == _ownerId)
                {
                    _ownerMember = gm;
                }

                if (gm._id == PlayerInfoManager.Singleton.LocalPlayerInfo._id)
                {
                    _selfMember = gm;
                }

                // For example, gear scores of 1200, 950 and 800 give a total of 2950, which
                // sortMember uses as the tie breaker.
                gm._totalGS = gm._gs[0] + gm._gs[1] + gm._gs[2];
                gm._allVp = getMemberAllVp(gm);

                int rank;
                // Members whose rank value is null or not integer text are left out of _members,
                // although they may already have been picked as owner or self above.
                if(gm._attrs[ATTR_RANK] != null && int.TryParse(gm._attrs[ATTR_RANK].ToString(), out rank))
                {
                    _members.Add(gm);
                }
                
            }

            _tempMembers = null;

            // Sorting uses the stored rank before the owner's rank is overwritten below, so the
            // owner's position follows the value the server sent.
            _members.Sort(sortMember);

            // From here on the owner's rank value is 1000, the top entry of RANKS, whatever the
            // server sent.
            _ownerMember._attrs[ATTR_RANK] = RANKS[RANK_LEADER];

            ConnectManager.Instance.RegisterHandler(getMemberOnline, false);

            // Publishes the guild name to the local player and sets the same UITownHome flag that
            // the join and leave paths set.
            PlayerInfoManager.Singleton.LocalPlayerInfo._guildName = _name;
            UITownHome._hasChangeNickname = true;
            _getGuildError = false;
            openGuildUI();

        }
        else
        {
            // On failure nothing else runs: the list is not published and the UI is not opened.
            ConnectManager.Instance.SendACK(getMemberPlayerAttribute, false, "99999", "onGetMemberPlayerAttribute", string.Empty);
        }
    }


    private void getMemberOnline()
    {
        Gluon.Instance.GetPlayersInRoom(_name, onGetMemberOnline, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }


    private void onGetMemberOnline(GetPlayersInRoomMessage msg)
    {
        if (msg.response.status == GluonResponseStatus.SUCCESS)
        {
            ConnectManager.Instance.SendACK(getMemberOnline, true, string.Empty, string.Empty, string.Empty);

            // The local player is always counted as online, so an empty room still reports 1.
            _onlineMemberCount = Mathf.Max(1, msg.response.players.Count);
            UIGuildTotalPanel.setOnlineCount();
        }
        else
        {
            ConnectManager.Instance.SendACK(getMemberOnline, false, "99999", "onGetMemberOnline", string.Empty);
        }
    }
    #endregion

    /// <summary>
    /// Without a guild, a recruiting search starts on every call; the guild screen itself opens
    /// only when a caller asked for it through getGuild.
    /// </summary>
    void openGuildUI()
    {
        if (!HasGuild)
        {
            GuildSearchManager.Instance.StartGuildSearch(GuildSearchType.RECRUTING_GUILDS, null);
        }
        if (_isOpenGuildUI)
        {
            if (HasGuild)
                PluginManager.Instance.gameCenter.ReportAchievement(GameCenter.AchievementType.GuildJoin);
            UIManager.Instance.OpenUI("Guild",null);

            UIManager.Instance.CloseUI("TownHome");
            _isOpenGuildUI = false;
        }
    }

    public void OpenCreateGuildUI()
    {
        UIManager.Instance.CloseUI("Guild");
        UIManager.Instance.OpenUI("CreateGuild",null);
    }

    /// <summary>
    /// Subscribes to notifications for this guild only, using its name and type as the descriptor.
    /// </summary>
    private void registerCallback()
    {
        List<GroupDescriptor> activeGroups = new List<GroupDescriptor>();
        activeGroups.Add(new GroupDescriptor(_name, GUILD_TYPE));

        Gluon.Instance.SubscribeToGroupNotifications(activeGroups, onRegisterCallback, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    private void onRegisterCallback(SubscribeToGroupNotificationsMessage msg)
    {
        if (msg.response.status == GluonResponseStatus.SUCCESS)
        {
            _getGuildError = false;
            openGuildUI();
        }
        else
        {
            GluonCGSManager.Instance.popupConnectError();
        }

        // The ACK reports success whatever the subscription status was.
        ConnectManager.Instance.SendACK(registerCallback, true, string.Empty, string.Empty, string.Empty);
    }



    /// <summary>
    /// Orders members by stored rank value, highest first, then by total gear score, highest first.
    /// For ranks 900 and 800 the result is 800 minus 900, which is negative, so the 900 member
    /// comes first. With equal ranks and totals of 3000 and 2500, the 3000 member comes first. The
    /// casts expect boxed int rank values.
    /// </summary>
    private int sortMember(GuildMember m1, GuildMember m2)
    {
        int r1 = (int)m1._attrs[ATTR_RANK];
        int r2 = (int)m2._attrs[ATTR_RANK];

        if (r1 != r2)
        {
            return r2 - r1;
        }


        return m2._totalGS - m1._totalGS;
    }


    /// <summary>
    /// With forceUpdate the guild is reloaded from the server and the screen opens when loading
    /// ends. Without it, the screen is chosen at once from the cached _hasGuild.
    /// </summary>
    public void tryToOpenGuildUI(bool forceUpdate = true)
    {
        if (_hasGuild)
            PluginManager.Instance.gameCenter.ReportAchievement(GameCenter.AchievementType.GuildJoin);

        if (forceUpdate)
        {
            // When the guild server is switched off, a message is shown and nothing is loaded.
            if (!LiveOpsManager.instance.IsGuildServerEnable)
            {
                UIMessageBoxManager.Instance.ShowMessageBox(Localization.Localize("IDS_SERVER_DOWN_GUILD"), string.Empty,
                    MB_TYPE.MB_OK, null, true);
                return;
            }

            GuildManager.Instance.getGuild(true);
        }
        else
        {
            if (_hasGuild)
            {
                UIManager.Instance.OpenUI("Guild",null);
				PluginManager.Instance.gameCenter.ReportAchievement(GameCenter.AchievementType.GuildJoin);
            }
            else
            {
                UIManager.Instance.OpenUI("CreateGuild",null);
            }

            UIManager.Instance.CloseUI("TownHome");
        }
    }

    private void onGetGuildError()
    {
        _getGuildError = true;
    }

    private void onSendInvite()
    {
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("inveted"), 
            Localization.instance.Get("successs"), MB_TYPE.MB_OK, null, true);
    }

    private void onSendInviteError()
    {
        GluonCGSManager.Instance.popupConnectError();
    }

    public void setGuildMessage(string message, CGSCallback callback)
    {
        GluonCGSManager.Instance.setGuildMessage(_name, GUILD_TYPE, message, callback);
    }

    /// <summary>
    /// Records whether the screen should open once loading completes, then starts the get_guild
    /// request with this manager as the callback.
    /// </summary>
    public void getGuild(bool isOpenUI)
    {
        _isOpenGuildUI = isOpenUI;
        GluonCGSManager.Instance.getMyGuild(GUILD_TYPE, this);
		if (_hasGuild)
		{
			PluginManager.Instance.gameCenter.ReportAchievement(GameCenter.AchievementType.GuildJoin);
		}
    }


    public void getGuildLeaderboard(int min, int max, CGSCallback callback)
    {
        GluonCGSManager.Instance.guildLeaderboard(min, max, callback);
    }

    #region new guild
    public void OnNewJoinedGuild(string name)
    {
        OnNewJoinedGuild(name, false);
    }

    /// <summary>
    /// Updates the local player, quest progress and chat room for the new guild, but leaves
    /// _hasGuild and the member list as they are. A later getGuild brings those up to date, as
    /// OnGuildJoinComplete does through tryToOpenGuildUI.
    /// </summary>
    public void OnNewJoinedGuild(string name, bool isCreate)
    {
        _getGuildError = false;
        PlayerInfoManager.Singleton.LocalPlayerInfo._guildName = name;
        UITownHome._hasChangeNickname = true;

        QuestManager.instance.UpdateQuests(QuestTargetType.enter_guild, null, 1);

        ChatManager.Instance.JoinGuildRoom(name);
    }


    /// <summary>
    /// Clears the guild flag and name and leaves the guild chat room; the cached members and
    /// attributes stay until clearGuild or the next load.
    /// </summary>
    public void OnNewLeavedGuild()
    {
        _hasGuild = false;
        _getGuildError = false;
        PlayerInfoManager.Singleton.LocalPlayerInfo._guildName = string.Empty;
        UITownHome._hasChangeNickname = true;

        ChatManager.Instance.LeaveGuildRoom();
    }


    /// <summary>
    /// After this, Members, guildSize and getAttribute need a new load before use, because the data
    /// behind them is null.
    /// </summary>
    public void clearGuild()
    {
        _hasGuild = false;

        _attributes = null;
        _members = null;

        _getGuildError = true;
    }
    #endregion

    public void getRandomGuild(CGSCallback callback)
    {
        GluonCGSManager.Instance.getRandomGuild(GUILD_TYPE, 0, 100, 4, callback);
    }

    /// <summary>
    /// Returns null for an unknown name; _attributes must already be loaded.
    /// </summary>
    public object getAttribute(string name)
    {
        if (_attributes.ContainsKey(name))
        {
            return _attributes[name];
        }
        return null;
    }

    public void setAttribute(string name, object val)
    {
        _attributes[name] = val;
    }

    public void createGuild(string name, int size, bool isOpen, CGSCallback callback)
    {
        GluonCGSManager.Instance.createGuild(name, GUILD_TYPE, size, isOpen, callback);
    }

    public void getSalary(CGSCallback callback)
    {
        GluonCGSManager.Instance.guildSalary(_name, GUILD_TYPE, callback);
    }

    /// <summary>
    /// Each page holds SEARCH_PAGE_SIZE guilds, which is four.
    /// </summary>
    public void searchGuild(string text, int page, CGSCallback callback)
    {
        GluonCGSManager.Instance.searchGuild(text, GUILD_TYPE, SEARCH_PAGE_SIZE, page, callback);
    }

    public void invite(string player, CGSCallback callback)
    {
        GluonCGSManager.Instance.guildInvite(player, _name, callback);
    }

    public string requestJoinGuild(string name, int maxSize, bool isOpne, CGSCallback callback)
    {
        return GluonCGSManager.Instance.joinGuild(name, GUILD_TYPE, maxSize, isOpne, callback);
    }

    /// <summary>
    /// Uses the owner's id, so the member list must be loaded first.
    /// </summary>
    public void getJoinRequeset(CGSCallback callback)
    {
        GluonCGSManager.Instance.getJoinGuildRequest(GUILD_TYPE, _ownerMember._id, callback);
    }

    /// <summary>
    /// The tag tells the server which outcome to record. The guild's max_size goes along with it,
    /// read with Convert.ToInt32 so it works whether onGetGuild stored it as an int or as a string.
    /// </summary>
    public void responseJoinRequeset(string playerID, string requestID, bool isApprove, CGSCallback callback)
    {
        List<string> tags = new List<string>();
        if (isApprove)
        {
            tags.Add(GUILD_JOIN_APPROVE_TAG);
        }
        else
        {
            tags.Add(GUILD_JOIN_REJECT_TAG);
        }
        GluonCGSManager.Instance.responseJoinGuildRequest(_name, GUILD_TYPE, playerID, _ownerMember._id, isApprove, requestID, tags,
         Convert.ToInt32(_attributes[GuildManager.ATTR_MAX_SIZE]), callback);
    }

    public void responseGuildInvite(bool isAccept, string name, string inviteId, string inviterPlayerId, CGSCallback callback)
    {
        GluonCGSManager.Instance.responseGuildInvite(name, GUILD_TYPE, inviteId, inviterPlayerId, isAccept, callback);
    }

    /// <summary>
    /// Sends the request only when canChangeRank allows it, and returns whether it was sent, not
    /// whether the server accepted it.
    /// </summary>
    public bool changeMemberRank(bool isUp, GuildMember member, CGSCallback callback)
    {
        if (canChangeRank(member, isUp))
        {
            GluonCGSManager.Instance.changeMemberRank(member._id, _name, GUILD_TYPE, isUp, callback);
            return true;
        }

        return false;
    }

    /// <summary>
    /// With client checks off, every dismissal is allowed. The owner may dismiss anyone but
    /// themselves. Otherwise the local player's rank must be at least RANK_SR_MANAGER (by index)
    /// and its stored value must be greater than the target's: 900 against 800 is allowed, and 800 against 800 is
    /// refused.
    /// </summary>
    public bool canFire(GuildMember gm)
    {
        if (!CheatManager._clientCheck)
        {
            return true;
        }

        if (_selfMember == _ownerMember && gm != _selfMember)
        {
            return true;
        }

        int sr = (int)SelfMember._attrs[GuildManager.ATTR_RANK];

        if (getRankIndex(sr) < GuildManager.RANK_SR_MANAGER)
        {
            return false;
        }

        int dr = (int)gm._attrs[GuildManager.ATTR_RANK];


        if (sr <= dr)
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// Works on RANKS positions and always allows when client checks are off. Demoting a member
    /// already at position 0 is refused; after that, the owner may change anyone else. Other
    /// members need position RANK_SR_MANAGER or higher and must stand above the target. A promotion
    /// must also leave the target below the actor, so a member at position 2 may promote position 0
    /// to 1 but not position 1 to 2.
    /// </summary>
    public bool canChangeRank(GuildMember gm, bool isUp)
    {
        if (!CheatManager._clientCheck)
        {
            return true;
        }

        int sIndex = getRankIndex((int)_selfMember._attrs[ATTR_RANK]);
        int dIndex = getRankIndex((int)gm._attrs[ATTR_RANK]);

        if (!isUp && dIndex <= 0)
        {
            return false;
        }

        if (_selfMember == _ownerMember && _selfMember != gm)
        {
            return true;
        }

        if (sIndex < RANK_SR_MANAGER)
        {
            return false;
        }


        if (_ownerMember == _selfMember && dIndex == RANK_SR_MANAGER)
        {
            return true;
        }

        if (sIndex <= dIndex)
        {
            return false;
        }

        if (isUp && sIndex <= dIndex + 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unknown values map to 0, the same position as the lowest rank.
    /// </summary>
    public int getRankIndex(int rank)
    {
        for (int i = 0; i < GuildManager.RANKS.Length; i++)
        {
            if (rank == GuildManager.RANKS[i])
            {
                return i;
            }
        }

        return 0;
    }

    public void fireMember(GuildMember member, CGSCallback callback)
    {
        GluonCGSManager.Instance.fireMember(member._id, _name, GUILD_TYPE, callback);
    }

    public void leaveGuild(CGSCallback callback)
    {
        GluonCGSManager.Instance.leaveGuild(callback);
    }

    /// <summary>
    /// Sends a join_guild request as JSON through the custom server message channel; the lambda
    /// keeps the guild name for the completion handler.
    /// </summary>
    public void JoinPublicGuild(string name)
    {
        Hashtable request = new Hashtable();
        request.Add("messageType", "guild");
        request.Add("op_type", "join_guild");
        request.Add("guildName", name);

        AnalyticManager.Instance.TrackGuild("join", "GUILD_JOIN", null, name);
        
        Utils.CustomGameServerMessage(EW3Json.jsonEncode(request), GameManager.Instance.CGSID,
                                      (msg) =>
                                      {
                                          OnGuildJoinComplete(name, msg);
                                      });
    }

    /// <summary>
    /// Only failures are shown to the player; a success shows nothing here.
    /// </summary>
    public void ApplyToGuild(string name)
    {
        Hashtable request = new Hashtable();
        request.Add("messageType", "guild");
        request.Add("op_type", "send_application");
        request.Add("guildName", name);

        AnalyticManager.Instance.TrackGuild("apply", "GUILD_APPLY", null, name);
        Utils.CustomGameServerMessage(EW3Json.jsonEncode(request), GameManager.Instance.CGSID,
				OnGuildApplyComplete);
    }

    public void CancelApplicationToGuild(string name)
    {
        Hashtable request = new Hashtable();
        request.Add("messageType", "guild");
        request.Add("op_type", "cancel_application");
        request.Add("guildName", name);
        
        Utils.CustomGameServerMessage(EW3Json.jsonEncode(request), GameManager.Instance.CGSID,
				OnGuildCancelApplicationComplete);
        
    }
    
    /// <summary>
    /// On success the local state is updated and the guild is reloaded, with the screen opening
    /// afterwards. On failure the error code taken from the payload is shown.
    /// </summary>
    void OnGuildJoinComplete(string name, CustomGameServerMessageMessage msg)
    {
        if (msg.response.status == GluonResponseStatus.SUCCESS)
        {
            OnNewJoinedGuild(name);
            tryToOpenGuildUI();
        }
        else
        {
            string errorCode = Utils.GetCGSErrorCode(msg.response.payload);
            UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode,null);
        }
    }
    
    void OnGuildApplyComplete(CustomGameServerMessageMessage msg)
    {
        if (msg.response.status != GluonResponseStatus.SUCCESS)
        {
            string errorCode = Utils.GetCGSErrorCode(msg.response.payload);
            UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode,null);
        }
    }
    
    void OnGuildCancelApplicationComplete(CustomGameServerMessageMessage msg)
    {
        if (msg.response.status != GluonResponseStatus.SUCCESS)
        {
            string errorCode = Utils.GetCGSErrorCode(msg.response.payload);
            UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode,null);
        }
    }

    /// <summary>
    /// Passes the values on as given; they are not checked here.
    /// </summary>
    public void ChangeGuildSettings(string requiredGS, string apptype, CGSCallback callback)
    {
        GluonCGSManager.Instance.changeGuildSettings(requiredGS, apptype, callback);
    }
}
