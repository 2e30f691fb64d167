/*
 * Keeps private-chat history per peer for one chat channel. Join and Leave subscribe and
 * unsubscribe the incoming-private-message notification. Each message from another player, and
 * each own message once the server confirms it, is stored under its peer and marks that peer
 * unread. Two dictionaries share the PlayerInfo key: _chatMessages holds history, and
 * _newChatMessage holds the unread flag and also serves as the peer list. The parameterless
 * overrides all act on ChatManager's current peer, so that must be set before sending, reading,
 * sorting or flagging.
 */
using System.Collections.Generic;
using zenmetor.Telbeto;

public class WhisperChat : IChatChannel
{
    public delegate void OnReceivePrivateMessage(PlayerInfo playerInfo);
    private Dictionary<PlayerInfo, List<ChatMessage>> _chatMessages = null;
    /// <summary>
    /// A key here means the peer is listed, and the value is its unread flag. KillPeer removes only
    /// this entry, so history survives.
    /// </summary>
    private Dictionary<PlayerInfo, bool> _newChatMessage = null;
    /// <summary>
    /// Called with the sender when a message comes from a peer not in _newChatMessage.
    /// </summary>
    public OnReceivePrivateMessage _onReceivePrivateMessage = null;

    public WhisperChat(string channelId, ENUM_CHAT_CHANNEL type)
    {
        _channelId = channelId;
        _type = type;
        _chatMessages = new Dictionary<PlayerInfo, List<ChatMessage>>();
        _newChatMessage = new Dictionary<PlayerInfo, bool>();
    }

    public override void Join()
    {
        // listener - private message 
        GluonClient.Instance.SubscribeToMessage(typeof(ReceivePrivateMessageNotification), OnReceivePrivateMsg);
    }

    public override void Leave()
    {
        // stop listener
        GluonClient.Instance.UnsubscribeFromMessage(typeof(ReceivePrivateMessageNotification), OnReceivePrivateMsg);
    }

    public override void Reset()
    {
    }

    public void KillPeer(PlayerInfo peerInfo)
    {
        // Drops the peer from the list and unread state but keeps its history. Its next incoming
        // message makes it new again and fires the callback.
        _newChatMessage.Remove(peerInfo);
    }

    public bool IsNewPeer(PlayerInfo peerInfo)
    {
        if (!_newChatMessage.ContainsKey(peerInfo))
        {
            return true;
        }
        return false;
    }

    private void AddMessage(ReceivePrivateMessageNotification message, PlayerInfo peerInfo)
    {
        // The first message from a peer creates its history list and marks it unread.
        if (!_chatMessages.ContainsKey(peerInfo))
        {
            _chatMessages.Add(peerInfo, new List<ChatMessage>());
            _newChatMessage[peerInfo] = true;
        }
        _chatMessages[peerInfo].Add(new ChatMessage(message));
    }

    private void OnReceivePrivateMsg(object obj)
    {
        ReceivePrivateMessageNotification notification = (ReceivePrivateMessageNotification)obj;
        
        if(null != notification.message)
        {
            // Echoes of this player's own messages are skipped here. Own messages are stored by
            // OnSendPrivateMessageResponse instead.
            if (Gluon.Instance.playerInfo.playerId != notification.fromPlayerInfo.playerId)
            {
                // This check must come before AddMessage and SetNewMessageFlag, which add the peer
                // to _newChatMessage and would make IsNewPeer false.
                if (null != _onReceivePrivateMessage
                    && IsNewPeer(notification.fromPlayerInfo))
                {
                    _onReceivePrivateMessage(notification.fromPlayerInfo);
                }
                // notify message receiver 
                AddMessage(notification, notification.fromPlayerInfo);
                SetNewMessageFlag(notification.fromPlayerInfo, true);
            }
        }
        else
        {
            
        }
    }

    public override void SendMessage(string message)
    {
        string peerId = ChatManager.Instance.CurrentPeerInfo.playerId;
        // Nothing is stored until the reply reports success.
        Gluon.Instance.SendPrivateMessage(peerId, message, OnSendPrivateMessageResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    void OnSendPrivateMessageResponse(SendPrivateMessageMessage sendPrivateMessageMessage)
    {
        // A status of 0 is treated as success. The sent text is wrapped in a notification from
        // this player with the local time, so it sorts alongside received messages.
        if((int)sendPrivateMessageMessage.response.status == 0)
        {
            ReceivePrivateMessageNotification notification = new ReceivePrivateMessageNotification();
            notification.fromPlayerInfo = Gluon.Instance.playerInfo;
            notification.message = sendPrivateMessageMessage.request.message;
            notification.timestamp = System.DateTime.Now;

            if(null != notification.message)
            {
                AddMessage(notification, ChatManager.Instance.CurrentPeerInfo);
                SetNewMessageFlag(ChatManager.Instance.CurrentPeerInfo, true);
            }
        }
        else
        {
        }
    }

    public override void SortMessagesByStamptime()
    {
        PlayerInfo peerInfo = ChatManager.Instance.CurrentPeerInfo;
        
        if (_chatMessages.ContainsKey(peerInfo))
        {
            // Sorts by timestamp, oldest first, and then trims from the front. For example, if the
            // count is 5 over MAX_MESSAGE_COUNT, the 5 oldest messages are removed.
            _chatMessages[peerInfo].Sort(delegate(ChatMessage cm1, ChatMessage cm2)
                {
                    return cm1.timestamp.CompareTo(cm2.timestamp);
                });
            // remove 
            if(_chatMessages[peerInfo].Count > MAX_MESSAGE_COUNT)
            {
                _chatMessages[peerInfo].RemoveRange(0, _chatMessages[peerInfo].Count - MAX_MESSAGE_COUNT);
            }
        }
    }

    /// <summary>
    /// Returns the last list element, which is the newest only after SortMessagesByStamptime has
    /// run.
    /// </summary>
    public override ChatMessage GetLatestMessage()
    {
        PlayerInfo peerInfo = ChatManager.Instance.CurrentPeerInfo;
        if (!_chatMessages.ContainsKey(peerInfo))
        {
            return null;
        }
        int msgCount = _chatMessages[peerInfo].Count;
        if (msgCount > 0)
        {
            return _chatMessages[peerInfo][msgCount - 1];
        }
        return null;
    }

    public override List<ChatMessage> GetMessages()
    {
        PlayerInfo peerInfo = ChatManager.Instance.CurrentPeerInfo;
        if (_chatMessages.ContainsKey(peerInfo))
        {
            // Returns the stored list itself, so a caller's changes alter the kept history.
            return (_chatMessages[peerInfo]);
        }
        return null;
    }

    public void SetNewMessageFlag(PlayerInfo peerInfo, bool hasNew)
    {
        _newChatMessage[peerInfo] = hasNew;
    }

    public override void SetNewMessageFlag(bool hasNew)
    {
        SetNewMessageFlag(ChatManager.Instance.CurrentPeerInfo, hasNew);
    }

    public bool HasNewMessage(PlayerInfo peerInfo)
    {
        if (_newChatMessage.ContainsKey(peerInfo))
        {
            return _newChatMessage[peerInfo];
        }
        return false;
    }

    public override bool HasNewMessage()
    {
        // Returns true if any listed peer is unread.
        foreach(System.Collections.Generic.KeyValuePair<PlayerInfo, bool> newChat in _newChatMessage)
        {
            if(newChat.Value)
            {
                return true;
            }
        }
        return false;
    }

    public List<PlayerInfo> GetPeersList()
    {
        // Peers come from _newChatMessage, so a peer removed by KillPeer is missing here even
        // though its history remains.
        List<PlayerInfo> peerInfoList = new List<PlayerInfo>();
        
        foreach (System.Collections.Generic.KeyValuePair<PlayerInfo, bool> newChat in _newChatMessage)
        {
            peerInfoList.Add(newChat.Key);
        }
        return peerInfoList;
    }

    public override void Update()
    {
    }
}
