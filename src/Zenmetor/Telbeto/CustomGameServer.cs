/*
 * Describes the messages exchanged with a custom game server. CGSHeader carries a timestamp, a
 * message id, player and game ids and a message type. The request wraps an arbitrary payload
 * object with a target cgsId and an optional passthrough. The response and the notification each
 * carry a payload plus the inherited status fields.
 */
using System;
using zenmetor.json;
using zenmetor.Telbeto;

namespace zenmetor.Telbeto
{
    public class CGSHeader
    {
        public CGSHeader(long utc_timestamp,
                         string messageId,
                         string playerId,
                         string gameId,
                         string messageType)
        {
            this.utc_timestamp = utc_timestamp;
            this.messageId = messageId;
            this.playerId = playerId;
            this.gameId = gameId;
            this.messageType = messageType;
        }

        /// <summary>
        /// Stamps the current UTC time and reads the player and game ids from Gluon.Instance, so
        /// Gluon.Instance and its playerInfo must be non-null when this runs, or a
        /// NullReferenceException is thrown; messageId and messageType stay null until set.
        /// </summary>
        public CGSHeader()
        {
            // DateTime ticks are 100-nanosecond intervals from the start of DateTime's range, not
            // the millisecond timestamps the calendar event types document, so one second is
            // 10,000,000 ticks.
            this.utc_timestamp = DateTime.UtcNow.Ticks;
            this.messageId = null;
            this.playerId = Gluon.Instance.playerInfo.playerId;
            this.gameId = Gluon.Instance.gameId;
            this.messageType = null;
        }


        //UTC time in Ticks
        public long utc_timestamp
        {
            get;
            set;
        }

        //unique id for the message
        public string messageId
        {
            get;
            set;
        }

        //unique id for the originator's player
        public string playerId
        {
            get;
            set;
        }

        //unique id for the game
        public string gameId
        {
            get;
            set;
        }

        //type of the message payload
        public string messageType
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "        CGSHeader: \n" +
                            "          utc_timestamp: " + this.utc_timestamp +
                            "\n          messageId: " + this.messageId +
                            "\n          playerId: " + this.playerId +
                            "\n          gameId: " + this.gameId +
                            "\n          messageType: " + this.messageType;

            return retval;
        }
    }



    public class CustomGameServerMessageRequest : AbstractGluonMessage
    {
        /// <summary>
        /// payload is kept as an object reference with no type check, so its own ToString text is
        /// what appears in logs; passthrough stays null in this overload.
        /// </summary>
        public CustomGameServerMessageRequest(object payload, string cgsId)
        {
            this.payload = payload;
            this.cgsId = cgsId;
            this.passthrough = null;
        }

        public CustomGameServerMessageRequest(object payload, string cgsId, string passthrough)
        {
            this.payload = payload;
            this.cgsId = cgsId;
            this.passthrough = passthrough;
        }

        public object payload
        {
            get;
            set;
        }

        public string cgsId
        {
            get;
            set;
        }



        public override string ToString()
        {
            // The payload starts on its own line after its label.
            string retval = "CustomGameServerMessageRequest: " +
                            "\n  payload: \n" + this.payload +
                            "\n  cgsId: " + this.cgsId +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }



    public class CustomGameServerMessageResponse : AbstractGluonResponseMessage
    {
        public CustomGameServerMessageResponse() : base()
        {
        }



        public object payload
        {
            get;
            set;
        }

        public override string ToString()
        {
            string retval = "CustomGameServerMessageResponse: " +
                            "\n  payload: \n" + this.payload +
                            "\n  " + StatusToString();

            return retval;
        }
    }



    public class CustomGameServerNotification : AbstractGluonResponseMessage
    {
        public CustomGameServerNotification() : base()
        {

        }



        public object payload
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Unlike the response, the notification prints the payload on the same line as its
            // label.
            string retval = "CustomGameServerNotification: " +
                            "\n  payload: " + this.payload +
                            "\n  " + StatusToString();

            return retval;
        }
    }
}
