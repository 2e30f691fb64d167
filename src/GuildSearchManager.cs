using System;
using System.Collections;
using Zenmetor.Utils;
using zenmetor.Telbeto;

/// <summary>
/// Lazily created singleton that holds the last search so "next page" can repeat it; Restart drops
/// the instance so the next access builds a fresh one and re-registers with the restart manager.
/// </summary>
public class GuildSearchManager : IRestartable
{
    private static GuildSearchManager _instance;

    public static GuildSearchManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GuildSearchManager();
            }
            return _instance;
        }
    }

    public void Restart()
    {
        _instance = null;
    }

    private GuildSearchManager()
    {
        RestartManager.Instance.RegisterRestartable(this);
    }

    private ArrayList guilds;
    public static Action OnGuildListReady = null;

    /// <summary>
    /// Page size shared by both paging schemes; the ranked list asks the server for one more than
    /// this to learn whether another page exists.
    /// </summary>
    public static int NUM_OF_ENTRIES_IN_ONE_SEARCH = 9;
    private int numOfEntriesReceived;

    private GuildSearchType _lastSearchType;
    private string _lastSearchString;
    private int _curGuildsPage;

    /// <summary>
    /// Public entry point that always starts from the first page and remembers the type and text
    /// for GetMoreSameGuilds.
    /// </summary>
    public void StartGuildSearch(GuildSearchType type, string searchStr = null)
    {
        _lastSearchType = type;
        _lastSearchString = searchStr;
        StartGuildSearch(_lastSearchType, _lastSearchString, false);
    }

    public void GetMoreSameGuilds()
    {
        StartGuildSearch(_lastSearchType, _lastSearchString, true);
    }

    /// <summary>
    /// Builds the server request for the given search type; a SPECIFIC_GUILD search with an empty
    /// string sends only the message type, with no op_type.
    /// </summary>
    private void StartGuildSearch(GuildSearchType type, string searchStr, bool nextPage)
    {
        Hashtable searchHashtable = new Hashtable();
        searchHashtable.Add("messageType", "guild");
        if (type == GuildSearchType.ALL_GUILDS)
        {
            // get existing guilds, ranked by attributes
            int offset = 1;
            // Ranked listing pages by rank, not page number: with the last shown guild at rank 9
            // the next request starts at offset 10.
            if (nextPage && guilds != null && guilds.Count > 0)
            {
                // grab the position of the last guid in the list
                offset = ((Guild)guilds[guilds.Count - 1]).gldPosition + 1;
            }
            searchHashtable.Add("offset", offset);
            // try to grab one more, if there are more pages
            searchHashtable.Add("limit", (NUM_OF_ENTRIES_IN_ONE_SEARCH + 1));
            searchHashtable.Add("op_type", "list_guilds");
        }
        else if (type == GuildSearchType.RECRUTING_GUILDS)
        {
            // get matching guilds
            if (nextPage)
                _curGuildsPage++;
            else
                _curGuildsPage = 0;
            searchHashtable.Add("page", _curGuildsPage);
            searchHashtable.Add("pageSize", NUM_OF_ENTRIES_IN_ONE_SEARCH);
            searchHashtable.Add("op_type", "find_matching_guilds");
        }
        else if (type == GuildSearchType.SPECIFIC_GUILD && !string.IsNullOrEmpty(searchStr))
        {
            // try to get the guild with the same name
            searchHashtable.Add("op_type", "search_guilds");
            searchHashtable.Add("name", searchStr);
        }
        Utils.CustomGameServerMessage(EW3Json.jsonEncode(searchHashtable), GameManager.Instance.CGSID,
                OnGuildSearchComplete);
    }

    /// <summary>
    /// On success replaces the cached list with the parsed results and raises OnGuildListReady; on
    /// failure shows the server error and still raises the event with the old list.
    /// </summary>
    private void OnGuildSearchComplete(CustomGameServerMessageMessage msg)
    {
        if (msg.response.status == GluonResponseStatus.SUCCESS)
        {
            string jsonrepsp = msg.response.payload.ToString();
            ArrayList respspData = (ArrayList)EW3Json.jsonDecode(jsonrepsp) ?? new ArrayList();

            // Recorded before trimming so CanGetMoreGuilds can tell whether the extra entry
            // arrived; a null decode result is treated as an empty list.
            numOfEntriesReceived = respspData.Count;

            if (respspData == null || respspData.Count == 0)
            {
                // do not overwrite previous guilds if we got no results this time
                if (guilds != null && guilds.Count != 0)
                {
                    // presumably this is due to the user hitting "Next" and getting no results
                    if (_lastSearchType == GuildSearchType.SPECIFIC_GUILD)
                    {
                        // if they typed in a guild and there are no results, just leave the
                        // previous results oin place
                        return;
                    }
                    // else -  for LIST_ALL_GUILDS / RECRUTING_GUILDS we want to show only the last
                    // guild from the previous search
                    Guild lastGuild = null;
                    // The loop only finds the final element; after it the list holds that single
                    // guild, so an empty next page leaves one entry on screen.
                    foreach (Guild guild in guilds)
                    {
                        lastGuild = guild;
                    }
                    guilds.Clear();
                    guilds.Add(lastGuild);
                    if (OnGuildListReady != null)
                        OnGuildListReady();
                    return;
                }
            }

            if (guilds == null)
            {
                guilds = new ArrayList();
            }
            else
            {
                guilds.Clear();
            }

            int len = respspData.Count;
            // With 10 rows returned for a page of 9, only the first 9 are kept and the 10th just
            // signals more pages; recruiting results are not trimmed because they were requested
            // without the extra row.
            if (respspData.Count > NUM_OF_ENTRIES_IN_ONE_SEARCH && _lastSearchType != GuildSearchType.RECRUTING_GUILDS)
            {
                // deliberately pull down one extra guild to see if there are more pages
                // just cut off one (either one if we have more than 2) if there are extras 
                len = respspData.Count - 1; 
            }
            for (int i = 0; i < len; i++)
            {
                Hashtable guildItem = (Hashtable)respspData[i];
                Guild guild = new Guild();
                // Every listed key must be present and parse, or the whole response handling
                // throws midway after the old list was cleared.
                guild.gldPosition = int.Parse(guildItem["rank"].ToString());
                guild.gldName = guildItem["name"].ToString();
                guild.gldLevel = int.Parse(guildItem["level"].ToString());
                guild.gldVP = int.Parse(guildItem["vp"].ToString());
                guild.gldMembersCur = int.Parse(guildItem["members"].ToString());
                guild.gldMembersTotal = int.Parse(guildItem["maxMembers"].ToString());
                guild.gldReqGS = int.Parse(guildItem["requiredGS"].ToString());
                bool applicationSent = Boolean.Parse(guildItem["appStatus"].ToString());
                if (applicationSent)
                {
                    guild.gldReqStatus = JoinRequestStatus.APP_SENT;
                }
                else
                {
                    guild.gldReqStatus = JoinRequestStatus.NONE;
                }

                string temp = guildItem["appType"].ToString();
                switch (temp)
                {
                    case "App":
                        guild.gldType = GuildJoinType.App;
                        break;
                    case "Open":
                        guild.gldType = GuildJoinType.Open;
                        break;
                    // Any unrecognised join type is treated as Closed.
                    default: //  Closed/invitationOnly
                        guild.gldType = GuildJoinType.Closed;
                        break;
                }
                guilds.Add(guild);
            }
        }
        else
        {
            string errorCode = Utils.GetCGSErrorCode(msg.response.payload);
            UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode, null);
        }
        if (OnGuildListReady != null)
            OnGuildListReady();
    }

    public ArrayList GetGuildsFound()
    {
        return guilds;
    }

    /// <summary>
    /// Recruiting pages are assumed to continue while a page came back full; ranked pages continue
    /// when the trimmed extra row existed. Assumes a search has completed, since guilds is read
    /// without a null check.
    /// </summary>
    public bool CanGetMoreGuilds()
    {
        if (_lastSearchType == GuildSearchType.RECRUTING_GUILDS)
        {
            return guilds.Count == NUM_OF_ENTRIES_IN_ONE_SEARCH;
        }
        else
        {
            return guilds.Count < numOfEntriesReceived;
        }
    }
}
