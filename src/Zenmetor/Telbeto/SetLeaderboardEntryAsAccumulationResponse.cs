/*
 * Returns the leaderboard name from an accumulation set, with the base-class status.
 */
namespace zenmetor.Telbeto
{
    public class SetLeaderboardEntryAsAccumulationResponse : AbstractGluonResponseMessage
    {
        public SetLeaderboardEntryAsAccumulationResponse()
        {
        }

        /// <summary>
        /// Null until set.
        /// </summary>
        public string leaderboardName { get; set; }

        override public string ToString()
        {
            string returnString = "SetLeaderboardEntryAsAccumulationResponse: " +
                    "\n  leaderboardName: " + leaderboardName +
                    "\n  " + StatusToString();
            return returnString;
        }
    }
}
