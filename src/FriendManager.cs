/*
 * Loads and holds the player's friend list through a chain of server calls. First the FriendList
 * attribute gives the friend ids. Then a loginTime attribute request for those ids returns their
 * PlayerInfo, which creates the FriendMessage entries. Last, an online query marks who is online
 * and sets Changed. Only the first step goes through ConnectManager and is acknowledged on
 * response. Friend requests are separate: a JSON custom game server message by nickname, with the
 * result shown in a message box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zenmetor.Telbeto;
using Zenmetor.Utils;

public class FriendManager  
{       
    /// <summary>
    /// Holds the size of the last decoded FriendList. It is reported to the friends-count
    /// achievement.
    /// </summary>
    private int _friendCount = 0;
    private FriendMessage _selectedFriend = null;    
    /// <summary>
    /// Stores the nickname between SendFriendRequest and SendFriendRequestOp, which reads it from
    /// here.
    /// </summary>
    private string _friendNicknameBySendFriendRequest = string.Empty;
    
    public FriendManager() 
    {        
        _friendCount = 0;
        _friendList = new List<FriendMessage>();

        Changed = false;
    }
    
    // Properties
    public FriendMessage SelectedFriend
    {
        set{_selectedFriend = value;}
        get{return _selectedFriend;}
    }
    
    public bool Changed
    {
        get { return changed_; }
        set { changed_ = value; }
    }
    
    /**************************************
    *                                     *
    *                                     *
    *              Operations             *
    *                                     *
    *                                     *
    **************************************/
    public void TryToOpenFriendsUI(bool forceUpdate = true)
    {
        UIManager.Instance.OpenUI("SocialFriend");

        if(forceUpdate)
        {
            SendGetFriendListRequest();
            
            if(LiveOpsManager.instance.IsGuildServerEnable)
            {
                GuildManager.Instance.getGuild(false);
            }
        }

        // This reports the count known now. Because the refresh is asynchronous, that is the
        // previous load's value, or 0 on the first open.
        PluginManager.Instance.gameCenter.ReportAchievement(GameCenter.AchievementType.FriendsCount, (float)_friendCount);
    }
    
    public void SendGetFriendListRequest()
    {
        // ConnectManager runs the op. The response acknowledges with the same delegate, so the ack
        // matches this registration.
        ConnectManager.Instance.RegisterHandler(SendGetFriendListRequestOp, true);
    }
    
    void SendGetFriendListRequestOp()
    {
        List<string> attributeName = new List<string>();
        attributeName.Add("FriendList");

        Gluon.Instance.GetAttributes(Gluon.Instance.playerInfo.playerId, attributeName, 
                                           OnGetFriendListResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    public void OnGetFriendListResponse(GetAttributesMessage getAttributesMessage)
    {
        if(getAttributesMessage.succeeded)
        {
            ConnectManager.Instance.SendACK(SendGetFriendListRequestOp, true);
            
            // The list is cleared only on success, so a failed refresh keeps the old friends.
            _friendList.Clear();
            
            if(getAttributesMessage.response.attributes.Count > 0)
            {
                PlayerAttribute playerAttribute = getAttributesMessage.response.attributes[0];                
                
                // The attribute value is a JSON array of player id strings. For example, ["a","b"]
                // gives a count of 2.
                ArrayList json_list = (ArrayList)EW3Json.jsonDecode((string)playerAttribute.value);
                
                _friendCount = json_list.Count;

                PluginManager.Instance.gameCenter.ReportAchievement(GameCenter.AchievementType.FriendsCount, (float)_friendCount);
                if(_friendCount > 0)
                {
                    // The quest update runs on every successful refresh that finds any friend, not
                    // only when a friend is added.
                    QuestManager.instance.UpdateQuests(QuestTargetType.add_friend);
                }
                List<string> playerId = new List<string>();                
                
                for(int i = 0; i < json_list.Count; i ++)
                {   
                    playerId.Add((string)json_list[i]);
                }

                List<string> attributeName = new List<string>();
                attributeName.Add("loginTime");
                
                // Only the playerInfo of each reply item is used later, to build the friend
                // entries.
                Gluon.Instance.GetAttributesForPlayers(playerId, attributeName, OnGetFriendAttributeResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
            }
            else
            {
                Changed = true;
            }
        }
        else
        {          
            ConnectManager.Instance.SendACK(SendGetFriendListRequestOp, false, "99999", "OnGetFriendListResponse");
        }        
    }
    
    
    public void OnGetFriendAttributeResponse(GetAttributesForPlayersMessage getAttributesForPlayersMessage)
    {        
        if(getAttributesForPlayersMessage.succeeded)
        {
            foreach(PlayerAndAttributes playerAndAttributes in getAttributesForPlayersMessage.response.playerAndAttributesList)
            {
                // GetFriend's linear search keeps each player id once, even if the reply repeats
                // it.
                FriendMessage f = GetFriend(playerAndAttributes.playerInfo.playerId);
                if(f == null)
                {
                    f = new FriendMessage(playerAndAttributes.playerInfo);                    
                    _friendList.Add(f);            
                }
            }

            if(_friendList.Count >= 1)
            {         
                SendOnlineFriendsRequest();
            }
            else
            {
                Changed = true;
            }
        }
        else
        {          
            Changed = true;
        }
    }
    
    public void SendOnlineFriendsRequest()
    {
        List<string> playerId = new List<string>();                
        
        foreach(FriendMessage f in _friendList)
        {   
            playerId.Add(f.PlayerId);
        }
        
        Gluon.Instance.GetPlayersOnline(playerId, OnGetOnlineStateResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }
    
    public void OnGetOnlineStateResponse(GetPlayersOnlineMessage getPlayersOnlineMessage)
    {
        if(getPlayersOnlineMessage.succeeded)
        {
            // The reply lists online players only. Flags are set true here and never cleared, and
            // freshly created entries start false.
            foreach(PlayerInfo playerInfo in getPlayersOnlineMessage.response.players)
            {
                FriendMessage f = GetFriend(playerInfo.playerId);       
                if(f != null)
                    f.Online = true;
            }  
        }
        else
        {          
            
        }
        
        // Changed is set even on failure, so listeners redraw with whatever state the list has.
        Changed = true;
    }    
    
    public FriendMessage GetFriend(string playerId)
    {
        foreach(FriendMessage f in _friendList)
        {
            if(f.PlayerId == playerId)
                return f;
        }
        
        return null;
    }
    
    public void DeleteFriend(string playerId)
    {
        foreach(FriendMessage f in _friendList)
        {
            if(f.PlayerId == playerId)      
            {                
                // Returning right after Remove ends the enumeration, which would otherwise throw
                // on the changed list. Only the first match is removed.
                _friendList.Remove(f);
                Changed = true;
                return ;
            }
        }       
    }
    
    public void SendFriendRequest(string friendNickname)
    {
        // save message box info
        _friendNicknameBySendFriendRequest = friendNickname;

        AnalyticManager.Instance.TrackFriend("FRIEND_INVITE");
        SendFriendRequestOp();
    }
    
    private void SendFriendRequestOp()
    {
        string appId = string.Empty;
        // The app id is chosen by the current Gluon endpoint.
        if(GluonManager.CurEndPoint == zenmetor.Telbeto.Endpoint.PROD)
        {
            appId = "YOUR_PRODUCTION_APP_ID";
        }
        else
        {
            appId = "YOUR_SANDBOX_APP_ID";
        }
        // Backslashes are doubled first, then quotes are escaped, so the nickname fits in a JSON
        // string. For example, a"b\c becomes a\"b\\c. In the reverse order, the backslashes added
        // before quotes would be doubled again.
        string escapedNickname = (_friendNicknameBySendFriendRequest ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
        string friendRequest = "{\"messageType\":\"friend\", \"op_type\": \"SendFriendRequest\", \"nickname\": \""
                             + escapedNickname + "\", \"app_id\": \"" + appId + "\"}";
        Utils.CustomGameServerMessage(friendRequest, GameManager.Instance.CGSID, OnAddFriendResponse);
    }

    private void OnAddFriendResponse(CustomGameServerMessageMessage cgsmm)
    {
        // On status 0, the payload's nickname is put into the localized success text through
        // string.Format. Without that key, the box shows an empty message.
        if ((int)cgsmm.response.status == 0)
        {
            string title = Localization.instance.Get("IDS_ADD_FRIEND");
            string message = Localization.instance.Get("IDS_FRIENDS_MSG_INVITATION_SUCC");
            string nickname = string.Empty;
            System.Collections.Hashtable ht = (Hashtable)EW3Json.jsonDecode(cgsmm.response.payload.ToString());
            if (ht.ContainsKey("nickname"))
            {
                object o = ht["nickname"];
                nickname = string.Format(message, o);
            }
            UIMessageBoxManager.Instance.ShowMessageBox(nickname, title, MB_TYPE.MB_OK, null, true);
        }
        else
        {
            // A failure shows an error box only when an error code can be read from the payload.
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (!string.IsNullOrEmpty(errorCode))
            {
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode, null);
            }
        }
    }

    class Logger : LoggerSingleton<Logger>
    {
        public Logger()
        {
            SetLoggerName("Friend Manager");
        }
    }

    /// <summary>
    /// This public list is read and changed directly by other code. Only the methods above set
    /// Changed.
    /// </summary>
    public List<FriendMessage> _friendList;
    bool changed_;
}


public class FriendMessage
{
    /// <summary>
    /// Only _id is set here. Everything else is filled when UIFriendCell asks it to download its
    /// data.
    /// </summary>
    public EWPlayerInfo _ewPlayerInfo;

    public FriendMessage(PlayerInfo playerInfo)
    {
        PlayerId = playerInfo.playerId;
        Nickname = playerInfo.nickName;
        _ewPlayerInfo = new EWPlayerInfo();
        _ewPlayerInfo._id = playerInfo.playerId;
    }
    
    // Properties

    public string PlayerId
    {
        get;
        set;
    }

    public string Nickname
    {
        get; 
        set;
    }
    
    public bool Online
    {
        get; 
        set;
    }
}
