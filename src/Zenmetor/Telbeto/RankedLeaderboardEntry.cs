/*
 * Adds a long rank to a leaderboard entry. ToString appends the rank line after the base entry's
 * four-space-indented text.
 */
namespace zenmetor.Telbeto
{
    public class RankedLeaderboardEntry : LeaderboardEntry
    {
        public RankedLeaderboardEntry()
        {
        }

        public long entryValueRank { get; set; }

        override public string ToString()
        {
            string returnString = base.ToString()
                    + "\n    entryValueRank: " + entryValueRank;
            return returnString;
        }
    }
}
