/*
 * Holds a list of player-and-attribute entries for the SetAttributesForPlayers call, plus an
 * optional passthrough string. The paired response carries such a list back along with the status.
 * Both ToString methods build a multi-line text dump with one entry per line.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto 
{  
    /**
    @class SetAttributesForPlayersRequest 
    @param playerAndAttributes A list of PlayerAndAttributes objects
    */
    public class SetAttributesForPlayersRequest : AbstractGluonMessage
    {
        /// <summary>
        /// The short form leaves passthrough null.
        /// </summary>
        public SetAttributesForPlayersRequest(List<PlayerAndAttributes> playerAndAttributes)
        {
            this.playerAndAttributes = playerAndAttributes;
            this.passthrough = null;
        }

        public SetAttributesForPlayersRequest(List<PlayerAndAttributes> playerAndAttributes, string passthrough)
        {
            this.playerAndAttributes = playerAndAttributes;
            this.passthrough = passthrough;
        }

        /// <summary>
        /// A list of PlayerAndAttributes objects
        /// </summary>
        public List<PlayerAndAttributes> playerAndAttributes { get; set; }
        
        public override string ToString()
        {            
            string s_playerAndAttributes = string.Empty;
            // A null list gives an empty section instead of an exception. Each entry is printed
            // through its own ToString.
            if (playerAndAttributes != null)
            {
                foreach (var p in playerAndAttributes)
                {
                    // Two entries A and B give "A\nB\n", and the "\n" that follows then leaves a
                    // blank line before passthrough.
                    s_playerAndAttributes = s_playerAndAttributes + p + "\n";
                }
            }
            string s = "SetAttributesForPlayersRequest: \n" +
            "  playerAndAttributes: \n" + s_playerAndAttributes + "\n" +
            "  passthrough: " + passthrough;
            return s;
        }
    } 

    /**
    @class SetAttributesForPlayersResponse
    @brief A list of PlayerAndAttributes objects
    */
    public class SetAttributesForPlayersResponse : AbstractGluonResponseMessage
    {
        public SetAttributesForPlayersResponse() 
        { 
        }

        public List<PlayerAndAttributes> playerAndAttributes { get; set; }

        public override string ToString()
        {
            string s_playerAndAttributes = string.Empty;
            // Null handling matches the request, and the StatusToString line comes last.
            if (playerAndAttributes != null)
            {
                foreach (var p in playerAndAttributes)
                {
                    s_playerAndAttributes = s_playerAndAttributes + p + "\n";
                }
            }
            string s = "SetAttributesForPlayersResponse: \n" +
            "  playerAndAttributes: \n" + s_playerAndAttributes + "\n" +
            "  " + StatusToString();
            return s;
        }
    }
}
