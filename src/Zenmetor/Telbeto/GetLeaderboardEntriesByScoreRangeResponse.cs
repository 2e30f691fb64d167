/*
 * Holds one page of ranked leaderboard entries together with paging totals and the base-class
 * status. ToString prints each entry's own multi-line text, then the paging numbers.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class GetLeaderboardEntriesByScoreRangeResponse : AbstractGluonResponseMessage
    {
        public GetLeaderboardEntriesByScoreRangeResponse()
        {
        }

        public string leaderboardName { get; set; }

        public List<RankedLeaderboardEntry> entries { get; set; }

        public int page { get; set; }

        public int pageSize { get; set; }

        public int totalPages { get; set; }

        public long totalEntries { get; set; }

        override public string ToString()
        {
            string entryString = string.Empty;
            if( entries != null ) {
                foreach( RankedLeaderboardEntry entry in entries ) {
                    // Every entry ends with a newline, so the following "  page:" label starts on
                    // a fresh line without a leading "\n".
                    entryString += entry + "\n";
                }
            }

            // totalEntries is a long while the page numbers are ints; all of them default to 0
            // when unset.
            string returnString = "GetLeaderboardEntriesByScoreRangeResponse: " +
                    "\n  leaderboardName: " + leaderboardName  +
                    "\n  entries: \n" + entryString  +
                    "  page: " + page +
                    "\n  pageSize: " + pageSize +
                    "\n  totalPages: " + totalPages  +
                    "\n  totalEntries: " + totalEntries  +
                    "\n  " + StatusToString();
            return returnString;
        }
    }

}
