/*
 * Asks for one owner's entry to be removed from a named leaderboard, with an optional passthrough
 * string carried in the base class.
 */
namespace zenmetor.Telbeto
{
    public class RemoveLeaderboardEntryRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Sets passthrough to null. Both overloads assign the two names directly.
        /// </summary>
        public RemoveLeaderboardEntryRequest(string leaderboardName, string ownerId)
        {
            this.leaderboardName = leaderboardName;
            this.ownerId = ownerId;
            this.passthrough = null;
        }

        public RemoveLeaderboardEntryRequest(string leaderboardName, string ownerId, string passthrough)
        {
            this.leaderboardName = leaderboardName;
            this.ownerId = ownerId;
            this.passthrough = passthrough;
        }

        public string leaderboardName { get; set; }

        public string ownerId { get; set; }

        override public string ToString()
        {
            // Each field prints on its own line with a two-space indent, matching the other
            // request messages.
            string returnString = "RemoveLeaderboardEntryRequest: " +
                    "\n  leaderboardName: " + leaderboardName +
                    "\n  ownerId: " + ownerId +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
