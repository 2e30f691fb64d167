
/*
 * Asks for up to a given number of matchmaking matches for a player, within a score range,
 * filtered by presence type. An optional passthrough string rides along. ToString prints each
 * field on its own line.
 */
namespace zenmetor.Telbeto
{
    public class GetMatchesByScoreRangeRequest : AbstractGluonMessage
    {
        /// <summary>
        /// The no-passthrough overload, which sets passthrough to null. Both overloads assign every
        /// field directly.
        /// </summary>
        public GetMatchesByScoreRangeRequest( string matchmakingId, PresenceType presenceType, string playerId, long minScore, long maxScore, int numMatches )
        {
            this.matchmakingId = matchmakingId;
            this.presenceType = presenceType;
            this.playerId = playerId;
            this.minScore = minScore;
            this.maxScore = maxScore;
            this.numMatches = numMatches;
            this.passthrough = null;
        }

        public GetMatchesByScoreRangeRequest( string matchmakingId, PresenceType presenceType, string playerId, long minScore, long maxScore, int numMatches, string passthrough )
        {
            this.matchmakingId = matchmakingId;
            this.presenceType = presenceType;
            this.playerId = playerId;
            this.minScore = minScore;
            this.maxScore = maxScore;
            this.numMatches = numMatches;
            this.passthrough = passthrough;
        }

        public string matchmakingId { get; set; }

        public PresenceType presenceType { get; set; }

        public string playerId { get; set; }

        /// <summary>
        /// minScore and maxScore are longs, stored exactly as given; nothing here checks that min
        /// is at most max.
        /// </summary>
        public long minScore { get; set; }

        public long maxScore { get; set; }

        /// <summary>
        /// numMatches is an int, stored without any range check.
        /// </summary>
        public int numMatches { get; set; }

        override public string ToString()
        {
            // Enum values print by name through their ToString. The long and int values are
            // formatted by the concatenation itself.
            string returnString = "GetMatchesByScoreRangeRequest: " +
                    "\n  matchmakingId: " + matchmakingId +
                    "\n  presenceType: " + presenceType +
                    "\n  playerId: " + playerId +
                    "\n  minScore: " + minScore +
                    "\n  maxScore: " + maxScore +
                    "\n  numMatches: " + numMatches +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
