/*
 * Returns the leaderboard names touched by a batch set, with the base-class status.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    public class SetLeaderboardEntriesResponse : AbstractGluonResponseMessage
    {
        public SetLeaderboardEntriesResponse()
        {
        }

        public List<string> leaderboardNames { get; set; }

        override public string ToString()
        {
            string stringOfLeaderboardNames = string.Empty;
            if( leaderboardNames != null ) {
                foreach( string name in leaderboardNames ) {
                    // One name per line, for example "a\nb\n". The status follows with only its
                    // two-space indent, since the last name already ended the line.
                    stringOfLeaderboardNames += name + "\n";
                }
            }

            string returnString = "SetLeaderboardEntriesResponse: " +
                    "\n  leaderboardNames: \n" + stringOfLeaderboardNames +
                    "  " + StatusToString();
            return returnString;
        }
    }
}
