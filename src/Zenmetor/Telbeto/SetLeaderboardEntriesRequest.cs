/*
 * Asks for several leaderboard entries to be set at once, with an optional passthrough string.
 * ToString lists each entry's text.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class SetLeaderboardEntriesRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Sets passthrough to null. The list reference is stored as given.
        /// </summary>
        public SetLeaderboardEntriesRequest( List<LeaderboardEntry> entries )
        {
            this.entries = entries;
            this.passthrough = null;
        }

        public SetLeaderboardEntriesRequest( List<LeaderboardEntry> entries, string passthrough )
        {
            this.entries = entries;
            this.passthrough = passthrough;
        }

        public List<LeaderboardEntry> entries { get; set; }

        override public string ToString()
        {
            string stringOfEntries = string.Empty;
            if( entries != null ) {
                foreach( LeaderboardEntry entry in entries ) {
                    // Entries are separated by two spaces. Each entry's text spans several lines,
                    // so a following entry begins on the same line as the previous entry's last
                    // field.
                    stringOfEntries += entry + "  ";
                }
            }

            string returnString = "SetLeaderboardEntriesRequest: " +
                    "\n  entries: " + stringOfEntries +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
