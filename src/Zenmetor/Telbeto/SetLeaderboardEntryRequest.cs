/*
 * Asks for one leaderboard entry to be set, with an optional passthrough string. ToString prints
 * the entry's own indented text below the "entry:" label.
 */
namespace zenmetor.Telbeto
{
    public class SetLeaderboardEntryRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Sets passthrough to null.
        /// </summary>
        public SetLeaderboardEntryRequest( LeaderboardEntry entry )
        {
            this.entry = entry;
            this.passthrough = null;
        }

        public SetLeaderboardEntryRequest( LeaderboardEntry entry, string passthrough )
        {
            this.entry = entry;
            this.passthrough = passthrough;
        }

        public LeaderboardEntry entry { get; set; }

        override public string ToString()
        {
            // The "\n" puts the entry's four-space-indented text on its own lines. A null entry
            // leaves a blank line.
            string returnString = "SetLeaderboardEntryRequest: " +
                    "\n  entry: " + "\n" + entry +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
