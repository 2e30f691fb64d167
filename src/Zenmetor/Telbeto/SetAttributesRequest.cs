using System.Collections.Generic;

namespace zenmetor.Telbeto 
{  
    /**
    @class SetAttributesRequest
    @param playerId ID of the player whose attributes are to be set
    @param attributes List of key/(numeric)value pairs of attributes to set
    @param passthrough Developer-specified object that is passed back unchanged in the response from Blackstone.
    */
    public class SetAttributesRequest : AbstractGluonMessage
    {
        public SetAttributesRequest(string playerId, List<PlayerAttribute> attributes)
        {
            this.playerId = playerId;
            this.attributes = attributes;
            this.passthrough = null;
        }
        public SetAttributesRequest(string playerId, List<PlayerAttribute> attributes, string passthrough)
        {
            this.playerId = playerId;
            this.attributes = attributes;
            this.passthrough = passthrough;
        }


        /// <summary>
        /// Guest Account ID to set the attributes. This would be the ID of the Guest player.
        /// </summary>
        public string playerId { get; set; }
        public List<PlayerAttribute> attributes { get; set; }

        public override string ToString()
        {
            string s_attributes = string.Empty;
            if (attributes != null)
            {
                foreach (var p in attributes)
                {
                    s_attributes = s_attributes + p + "\n";
                }
            }
            string s = "SetAttributesRequest: \n" +
            "  playerId: " + playerId + "\n" +
            "  attributes: \n" + s_attributes + "\n" +
            "  passthrough: " + passthrough;
            return s;
        }
    }

    /**
    @class SetAttributesResponse
    @brief Response of the SetAttributes Request
    */
    public class SetAttributesResponse : AbstractGluonResponseMessage
    {
        public SetAttributesResponse() 
        { 
        }

        /// <summary>
        /// Players' names and attributes/currencies
        /// </summary>
        public PlayerInfo playerInfo { get; set; }

        public override string ToString()
        {
            string s = "SetAttributesResponse: \n" +
            "  playerInfo: \n" + playerInfo + "\n" +
            "  " + StatusToString();
            return s;
        }
    }
}
