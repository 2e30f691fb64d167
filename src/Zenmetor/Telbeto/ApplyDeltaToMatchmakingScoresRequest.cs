/*
 * Wraps a list of matchmaking score deltas in a request message that can carry an optional
 * passthrough string, which is a member of the base class. ToString renders the request as
 * indented text.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class ApplyDeltaToMatchmakingScoresRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Leaves passthrough null. The overloads assign the fields themselves rather than calling
        /// each other, so a new field has to be set in both.
        /// </summary>
        public ApplyDeltaToMatchmakingScoresRequest( List<MatchmakingScoreDelta> matchmakingScores )
        {
            this.matchmakingScores = matchmakingScores;
            this.passthrough = null;
        }

        public ApplyDeltaToMatchmakingScoresRequest( List<MatchmakingScoreDelta> matchmakingScores, string passthrough )
        {
            this.matchmakingScores = matchmakingScores;
            this.passthrough = passthrough;
        }

        public List<MatchmakingScoreDelta> matchmakingScores { get; set; }

        override public string ToString()
        {
            string matchmakingScoresStr = string.Empty;
            if( matchmakingScores != null ) {
                // Each delta's own ToString is appended, then a newline, so two deltas give two
                // lines under the heading. A null list adds nothing.
                foreach( MatchmakingScoreDelta scoreDelta in matchmakingScores ) {
                    matchmakingScoresStr += scoreDelta + "\n";
                }
            }

            string returnString = "ApplyDeltaToMatchmakingScoresRequest: " +
                    "\n  matchmakingScores: \n" + matchmakingScoresStr +
                    "  passthrough: " + passthrough;
            return returnString;
        }
    }
}
