/*
 * Keeps the player in the chat rooms the game needs: the guild's room while in a guild. The rooms
 * are joined again after each login (ReconnectChatRoom). _roomList records the room names joined
 * on this connection.
 */
using System.Collections.Generic;
using UnityEngine;
using zenmetor.Telbeto;

public class ChatManager : MonoBehaviour, IRestartable
{
    public static List<string> _roomList = new List<string>();

    private string _guildRoom = null;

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

    /// <summary>
    /// Called once the account is loaded: starts from no joined rooms and joins the wanted ones.
    /// </summary>
    public void Initialize()
    {
        _roomList.Clear();
        ReconnectChatRoom();
    }

    public void ReconnectChatRoom()
    {
        if (!string.IsNullOrEmpty(_guildRoom))
        {
            JoinRoom(_guildRoom);
        }
    }

    public void JoinGuildRoom(string guildName)
    {
        _guildRoom = guildName;
        JoinRoom(guildName);
    }

    public void LeaveGuildRoom()
    {
        if (string.IsNullOrEmpty(_guildRoom))
        {
            return;
        }
        string room = _guildRoom;
        _guildRoom = null;
        Gluon.Instance.LeaveRoom(room, delegate(LeaveRoomMessage msg) { _roomList.Remove(room); }, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    private void JoinRoom(string room)
    {
        Gluon.Instance.JoinRoom(room, delegate(JoinRoomMessage msg)
        {
            if (msg.succeeded && !_roomList.Contains(room))
            {
                _roomList.Add(room);
            }
        }, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }
}
