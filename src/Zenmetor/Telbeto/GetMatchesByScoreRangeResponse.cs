/*
 * Returns the ranked matchmaking scores found for a matchmaking id, with the base-class status.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetMatchesByScoreRangeResponse : AbstractGluonResponseMessage
    {
        public GetMatchesByScoreRangeResponse()
        {
        }

        public string matchmakingId { get; set; }

        public List<RankedMatchmakingScore> entries { get; set; }

        override public string ToString()
        {
            string entryString = string.Empty;
            if( entries != null ) {
                foreach( RankedMatchmakingScore score in entries ) {
                    // Each score's text is followed by a newline.
                    entryString += score + "\n";
                }
            }

            // The entries start straight after "entries: " on the same line. The last newline of
            // the entries plus the "\n" before the status leaves a blank line.
            string returnString = "GetMatchesByScoreRangeResponse: " +
                    "\n  matchmakingId: " + matchmakingId  +
                    "\n  entries: " + entryString  +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
