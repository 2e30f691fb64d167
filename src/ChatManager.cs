/*
 * Keeps the player in the chat rooms the game needs: the world room (the town's room, where the
 * players in town meet) always, the guild's room while in a guild, and the private messages. The
 * rooms are joined again after each login (ReconnectChatRoom). _roomList records the room names
 * joined on this connection. ActiveChatRoom is the channel the chat screen shows and sends to;
 * CurrentPeerInfo the player the private channel talks with.
 */
using System.Collections.Generic;
using UnityEngine;
using zenmetor.Telbeto;

public class ChatManager : MonoBehaviour, IRestartable
{
    public static List<string> _roomList = new List<string>();

    private string _guildRoom = null;
    private GroupChat _worldChat = null;
    private GroupChat _guildChat = null;
    private WhisperChat _whisperChat = null;

    public IChatChannel ActiveChatRoom { get; set; }
    public PlayerInfo CurrentPeerInfo { get; set; }

    private static ChatManager _instance = null;
    public static ChatManager Instance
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
        _roomList.Clear();
    }

    void Update()
    {
        foreach (IChatChannel channel in new IChatChannel[] { _worldChat, _guildChat, _whisperChat })
        {
            if (channel != null)
            {
                channel.Update();
            }
        }
    }

    /// <summary>
    /// Called once the account is loaded: starts from no joined rooms and joins the wanted ones.
    /// </summary>
    public void Initialize()
    {
        _roomList.Clear();
        if (_whisperChat == null)
        {
            _whisperChat = new WhisperChat(Gluon.Instance.playerInfo.playerId, IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_PRIVATE);
        }
        _whisperChat.Join();
        ReconnectChatRoom();
    }

    public void ReconnectChatRoom()
    {
        if (_worldChat == null)
        {
            _worldChat = new GroupChat(GluonManager.Instance._townRoomName, IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_WORLD);
            _worldChat.IsCooldownEnable = DataManager.Instance.CurGlobalConfig.getConfig("worldchat_cooldown_time") != null;
        }
        _worldChat.Reset();
        _worldChat.Join();
        if (ActiveChatRoom == null)
        {
            ActiveChatRoom = _worldChat;
        }
        if (!string.IsNullOrEmpty(_guildRoom))
        {
            JoinGuildRoom(_guildRoom);
        }
    }

    public void JoinGuildRoom(string guildName)
    {
        if (_guildChat == null || _guildRoom != guildName)
        {
            _guildChat = new GroupChat(guildName, IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_GUILD);
        }
        _guildRoom = guildName;
        _guildChat.Reset();
        _guildChat.Join();
    }

    public void LeaveGuildRoom()
    {
        if (_guildChat == null)
        {
            return;
        }
        _guildChat.Leave();
        if (ActiveChatRoom == _guildChat)
        {
            ActiveChatRoom = _worldChat;
        }
        _guildChat = null;
        _guildRoom = null;
    }

    public IChatChannel GetChatChannel(IChatChannel.ENUM_CHAT_CHANNEL type)
    {
        switch (type)
        {
            case IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_WORLD:
                return _worldChat;
            case IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_GUILD:
                return _guildChat;
            default:
                return _whisperChat;
        }
    }
}
