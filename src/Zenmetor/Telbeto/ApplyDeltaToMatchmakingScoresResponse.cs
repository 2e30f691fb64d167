/*
 * Holds the matchmaking ids returned for a score-delta request, plus the status inherited from the
 * response base class. The empty constructor leaves the list null until its setter is used.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class ApplyDeltaToMatchmakingScoresResponse : AbstractGluonResponseMessage
    {
        public ApplyDeltaToMatchmakingScoresResponse()
        {
        }

        public List<string> matchmakingIds { get; set; }

        override public string ToString()
        {
            string matchmakingIdsStr = string.Empty;
            if( matchmakingIds != null ) {
                foreach( string matchmakingId in matchmakingIds ) {
                    // Writes one id per line, for example "m1\nm2\n". The status text then follows
                    // after two spaces of indent, with no extra newline.
                    matchmakingIdsStr += matchmakingId + "\n";
                }
            }

            string returnString = "ApplyDeltaToMatchmakingScoresResponse: " +
                    "\n  matchmakingIds: \n" + matchmakingIdsStr +
                    "  " + StatusToString();
            return returnString;
        }
    }
}
