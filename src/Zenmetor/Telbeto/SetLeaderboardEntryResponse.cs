/*
 * Returns the leaderboard name from a single-entry set, with the base-class status.
 */
namespace zenmetor.Telbeto
{
    public class SetLeaderboardEntryResponse : AbstractGluonResponseMessage
    {
        public SetLeaderboardEntryResponse()
        {
        }

        /// <summary>
        /// Null until set.
        /// </summary>
        public string leaderboardName { get; set; }

        override public string ToString()
        {
            string returnString = "SetLeaderboardEntryResponse: " +
                    "\n  leaderboardName: " + leaderboardName +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
