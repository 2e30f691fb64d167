/*
 * Asks for the leaderboard entries of the listed owner ids in a named leaderboard, with an
 * EntityType and an optional passthrough string. ToString lists the ids on one line.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetLeaderboardEntriesRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Sets passthrough to null. The owner list reference is stored as given.
        /// </summary>
        public GetLeaderboardEntriesRequest(string leaderboardName, List<string> ownerIds, EntityType type)
        {
            this.leaderboardName = leaderboardName;
            this.ownerIds = ownerIds;
            this.type = type;
            this.passthrough = null;
        }

        /// <summary>
        /// In this overload passthrough comes before type, unlike the order of the properties.
        /// </summary>
        public GetLeaderboardEntriesRequest(string leaderboardName, List<string> ownerIds, string passthrough, EntityType type)
        {
            this.leaderboardName = leaderboardName;
            this.ownerIds = ownerIds;
            this.type = type;
            this.passthrough = passthrough;
        }

        public string leaderboardName { get; set; }

        public List<string> ownerIds { get; set; }

        public EntityType type { get; set; }

        override public string ToString()
        {
            string stringOfOwnerIds = string.Empty;
            if( ownerIds != null ) {
                foreach( string id in ownerIds ) {
                    // Ids are separated by two spaces with a trailing pair. For example, ["a","b"]
                    // prints "a  b  ".
                    stringOfOwnerIds += id + "  ";
                }
            }

            string returnString = "GetLeaderboardEntriesRequest: " +
                    "\n  leaderboardName: " + leaderboardName +
                    "\n  ownerIds: " + stringOfOwnerIds +
                    "\n  type: " + type +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
