/*
 * Returns the leaderboard name from a removal, with the base-class status.
 */
namespace zenmetor.Telbeto
{
    public class RemoveLeaderboardEntryResponse : AbstractGluonResponseMessage
    {
        public RemoveLeaderboardEntryResponse()
        {
        }

        /// <summary>
        /// Null until set, which prints as an empty name.
        /// </summary>
        public string leaderboardName { get; set; }

        override public string ToString()
        {
            string returnString = "RemoveLeaderboardEntryResponse: " +
                    "\n  leaderboardName: " + leaderboardName +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
