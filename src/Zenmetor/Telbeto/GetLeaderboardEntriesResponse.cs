/*
 * Holds the ranked entries found for a leaderboard name, plus the base-class status. ToString
 * stacks each entry's text under an "entries:" heading.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetLeaderboardEntriesResponse : AbstractGluonResponseMessage
    {
        public GetLeaderboardEntriesResponse()
        {
        }

        public string leaderboardName { get; set; }

        public List<RankedLeaderboardEntry> entries { get; set; }

        override public string ToString()
        {
            string entryString = string.Empty;
            if( entries != null ) {
                foreach( RankedLeaderboardEntry entry in entries ) {
                    // Each entry's own text is followed by a newline, so the status line that
                    // comes after needs only its two-space indent.
                    entryString += entry + "\n";
                }
            }

            string returnString = "GetLeaderboardEntriesResponse: " +
                    "\n  leaderboardName: " + leaderboardName  +
                    "\n  entries: \n" + entryString  +
                    "  " + StatusToString();
            return returnString;
        }
    }
}
