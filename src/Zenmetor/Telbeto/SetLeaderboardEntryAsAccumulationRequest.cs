/*
 * Asks for a target owner's entry in a target leaderboard to be set from the source owners'
 * entries in a source leaderboard. An optional passthrough string is carried in the base class.
 * ToString prints the source and target sides in order.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    /**
     * The following message will SET a leaderboard entry in the target leaderboard
     * with the accumulation of the source owners' entries in the source leaderboard.
     */
    public class SetLeaderboardEntryAsAccumulationRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Sets passthrough to null. Both overloads assign all four fields directly, so a new field
        /// has to be added to each.
        /// </summary>
        public SetLeaderboardEntryAsAccumulationRequest( string sourceLeaderboardName, List<string> sourceOwnerIds, string targetLeaderboardName, string targetOwnerId )
        {
            this.sourceLeaderboardName = sourceLeaderboardName;
            this.sourceOwnerIds = sourceOwnerIds;
            this.targetLeaderboardName = targetLeaderboardName;
            this.targetOwnerId = targetOwnerId;
            this.passthrough = null;
        }

        /// <summary>
        /// Same as the four-argument form, with passthrough taken from the caller.
        /// </summary>
        public SetLeaderboardEntryAsAccumulationRequest( string sourceLeaderboardName, List<string> sourceOwnerIds, string targetLeaderboardName, string targetOwnerId, string passthrough )
        {
            this.sourceLeaderboardName = sourceLeaderboardName;
            this.sourceOwnerIds = sourceOwnerIds;
            this.targetLeaderboardName = targetLeaderboardName;
            this.targetOwnerId = targetOwnerId;
            this.passthrough = passthrough;
        }

        public string sourceLeaderboardName { get; set; }

        /// <summary>
        /// The list reference is kept as given. A null list prints an empty owner line.
        /// </summary>
        public List<string> sourceOwnerIds { get; set; }

        public string targetLeaderboardName { get; set; }

        public string targetOwnerId { get; set; }

        override public string ToString()
        {
            string stringOfOwnerIds = string.Empty;
            if( sourceOwnerIds != null ) {
                foreach( string ownerId in sourceOwnerIds ) {
                    // Owner ids are separated by two spaces with a trailing pair, so ["a","b"]
                    // prints "a  b  ".
                    stringOfOwnerIds += ownerId + "  ";
                }
            }

            string returnString = "SetLeaderboardEntryAsAccumulationRequest: " +
                    "\n  sourceLeaderboardName: " + sourceLeaderboardName  +
                    "\n  sourceOwnerIds: " + stringOfOwnerIds +
                    "\n  targetLeaderboardName: " + targetLeaderboardName  +
                    "\n  targetOwnerId: " + targetOwnerId  +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
