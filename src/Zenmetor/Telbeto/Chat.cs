/*
 * Defines the request, response and notification messages for chat rooms and private messages.
 * Each request extends AbstractGluonMessage and has two constructors, one that leaves passthrough
 * null and one that takes it. Each response extends AbstractGluonResponseMessage, so its ToString
 * ends with StatusToString, which prints "Success" or the error type, description and action. The
 * two incoming-message notifications extend the plain message base and carry no status, while
 * PlayerMutedNotification extends the response base and does.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Get Joined Rooms
    /// </summary>
    public class GetJoinedRoomsRequest : AbstractGluonMessage
    {
        /// <summary>
        /// The request has no fields of its own, so the passthrough tag is all it carries.
        /// </summary>
        public GetJoinedRoomsRequest()
        {
            passthrough = null;
        }

        public GetJoinedRoomsRequest(string passthrough)
        {
            this.passthrough = passthrough;
        }

        public override string ToString()
        {
            string retval = "GetJoinedRoomsRequest: " +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }

    public class GetJoinedRoomsResponse : AbstractGluonResponseMessage
    {
        public GetJoinedRoomsResponse()
        {
            
        }

        /// <summary>
        /// May be null, in which case ToString prints nothing after the rooms label.
        /// </summary>
        public List<string> rooms
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Each room name gets a trailing space, so ["lobby", "team"] becomes "lobby team ".
            string roomStr = string.Empty;
            if (this.rooms != null)
            {
                foreach (string s in this.rooms)
                {
                    roomStr = roomStr + s + " ";
                }
            }

            // The status block goes on its own indented line after the room list.
            string retval = "GetJoinedRoomsResponse: " +
                            "\n  rooms: " + roomStr + "\n  " + StatusToString();

            return retval;
        }
    }



    /// <summary>
    /// Get Players In Room
    /// </summary>
    public class GetPlayersInRoomRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Leaves passthrough null; use the two-argument overload to tag the request.
        /// </summary>
        public GetPlayersInRoomRequest(string roomName)
        {
            this.roomName = roomName;
            passthrough = null;
        }

        public GetPlayersInRoomRequest(string roomName, string passthrough)
        {
            this.roomName = roomName;
            this.passthrough = passthrough;
        }



        public string roomName
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "GetPlayersInRoomRequest: " +
                            "\n  roomName: " + this.roomName +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }

    public class GetPlayersInRoomResponse : AbstractGluonResponseMessage
    {
        public GetPlayersInRoomResponse()
        {
            
        }

        public string roomName
        {
            get;
            set;
        }

        /// <summary>
        /// Each entry is rendered with its own ToString when the response is printed.
        /// </summary>
        public List<PlayerInfo> players
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Each player is followed by a newline, so with players present a blank line comes
            // before the status block; with none, the status follows the label's line directly.
            string playerStr = string.Empty;
            if (this.players != null)
            {
                foreach (PlayerInfo p in this.players)
                {
                    playerStr = playerStr + p + "\n";
                }
            }

            string retval = "GetPlayersInRoomResponse: " +
                            "\n  roomName: " + this.roomName +
                            "\n  players: " + playerStr + "\n  " + StatusToString();

            return retval;
        }
    }



    /// <summary>
    /// Join Room
    /// </summary>
    public class JoinRoomRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Leaves passthrough null; the two-argument overload takes the tag.
        /// </summary>
        public JoinRoomRequest(string roomName)
        {
            this.roomName = roomName;
            passthrough = null;
        }

        public JoinRoomRequest(string roomName, string passthrough)
        {
            this.roomName = roomName;
            this.passthrough = passthrough;
        }



        public string roomName
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "JoinRoomRequest: " +
                            "\n  roomName: " + this.roomName +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }



    public class JoinRoomResponse : AbstractGluonResponseMessage
    {
        public JoinRoomResponse()
        {
            
        }

        /// <summary>
        /// No constructor sets this; it is filled through the setter.
        /// </summary>
        public string roomName
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "JoinRoomResponse: " +
                            "\n  roomName: " + this.roomName + "\n  " + StatusToString();

            return retval;
        }
    }



    /// <summary>
    /// Leave Room
    /// </summary>
    public class LeaveRoomRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Same shape as JoinRoomRequest: the room name, plus an optional passthrough that this
        /// overload leaves null.
        /// </summary>
        public LeaveRoomRequest(string roomName)
        {
            this.roomName = roomName;
            passthrough = null;
        }

        public LeaveRoomRequest(string roomName, string passthrough)
        {
            this.roomName = roomName;
            this.passthrough = passthrough;
        }



        public string roomName
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "LeaveRoomRequest: " +
                            "\n  roomName: " + this.roomName +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }



    public class LeaveRoomResponse : AbstractGluonResponseMessage
    {
        public LeaveRoomResponse()
        {
            
        }

        /// <summary>
        /// Like roomName on JoinRoomResponse, assigned only through the setter.
        /// </summary>
        public string roomName
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "LeaveRoomResponse: " +
                            "\n  roomName: " + this.roomName + "\n  " + StatusToString();

            return retval;
        }
    }



    /// <summary>
    /// Player Muted Notification
    /// </summary>
    public class PlayerMutedNotification : AbstractGluonResponseMessage
    {
        public PlayerMutedNotification()
        {
            
        }

        /// <summary>
        /// Since this notification derives from the response base, its ToString includes a status
        /// block, unlike the two Receive notifications.
        /// </summary>
        public PlayerInfo playerInfo
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "PlayerMutedNotification: " +
                            "\n  playerInfo: " + this.playerInfo + "\n  " + StatusToString();

            return retval;
        }
    }



    /// <summary>
    /// Receive Private Message Notification
    /// </summary>
    public class ReceivePrivateMessageNotification : AbstractGluonMessage
    {
        public ReceivePrivateMessageNotification()
        {

        }



        /// <summary>
        /// The sender of the message; printed through its own ToString.
        /// </summary>
        public PlayerInfo fromPlayerInfo
        {
            get;
            set;
        }

        public string message
        {
            get;
            set;
        }

        /// <summary>
        /// Printed with DateTime's default culture-dependent format; nothing here sets or checks
        /// the value's Kind.
        /// </summary>
        public DateTime timestamp
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "ReceivePrivateMessageNotification: " +
                            "\n  fromPlayerInfo: " + this.fromPlayerInfo +
                            "\n  message: " + this.message +
                            "\n  timestamp: " + this.timestamp;

            return retval;
        }
    }



    /// <summary>
    /// Receive Room Message Notification
    /// </summary>
    public class ReceiveRoomMessageNotification : AbstractGluonMessage
    {
        public ReceiveRoomMessageNotification()
        {

        }



        public PlayerInfo fromPlayerInfo
        {
            get;
            set;
        }

        /// <summary>
        /// The room the message was posted in; the private-message notification has no such field.
        /// </summary>
        public string room
        {
            get;
            set;
        }

        public string message
        {
            get;
            set;
        }

        public DateTime timestamp
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "ReceiveRoomMessageNotification: " +
                            "\n  fromPlayerInfo: " + this.fromPlayerInfo +
                            "\n  room: " + this.room +
                            "\n  message: " + this.message +
                            "\n  timestamp: " + this.timestamp;

            return retval;
        }
    }



    /// <summary>
    /// Send Private Message
    /// </summary>
    public class SendPrivateMessageRequest : AbstractGluonMessage
    {
        /// <summary>
        /// to names the recipient; message is stored as given, with no check here for null or empty
        /// text.
        /// </summary>
        public SendPrivateMessageRequest(string to, string message)
        {
            this.to = to;
            this.message = message;
            passthrough = null;
        }

        public SendPrivateMessageRequest(string to, string message, string passthrough)
        {
            this.to = to;
            this.message = message;
            this.passthrough = passthrough;
        }



        public string to
        {
            get;
            set;
        }

        public string message
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "SendPrivateMessageRequest: " +
                            "\n  to: " + this.to +
                            "\n  message: " + this.message +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }



    /// <summary>
    /// Has no fields of its own, so success or failure is read only from the inherited status,
    /// error type, description and action.
    /// </summary>
    public class SendPrivateMessageResponse : AbstractGluonResponseMessage
    {
        public SendPrivateMessageResponse()
        {
            
        }



        public override string ToString()
        {
            string retval = "SendPrivateMessageResponse: " +
                            "\n  " + StatusToString();

            return retval;
        }
    }



    /// <summary>
    /// Send Room Message
    /// </summary>
    public class SendRoomMessageRequest : AbstractGluonMessage
    {
        /// <summary>
        /// room is the target room; this overload sets passthrough to null.
        /// </summary>
        public SendRoomMessageRequest(string room, string message)
        {
            this.room = room;
            this.message = message;
            passthrough = null;
        }

        public SendRoomMessageRequest(string room, string message, string passthrough)
        {
            this.room = room;
            this.message = message;
            this.passthrough = passthrough;
        }



        public string room
        {
            get;
            set;
        }

        public string message
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "SendRoomMessageRequest: " +
                            "\n  room: " + this.room +
                            "\n  message: " + this.message +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }



    /// <summary>
    /// As with the private-message response, only the inherited status fields carry information.
    /// </summary>
    public class SendRoomMessageResponse : AbstractGluonResponseMessage
    {
        public SendRoomMessageResponse()
        {
            
        }



        public override string ToString()
        {
            string retval = "SendRoomMessageResponse: " +
                            "\n  " + StatusToString();

            return retval;
        }
    }
}
