/*
 * A plain score record naming a leaderboard, an owner, a long value and an optional extra-info
 * string. ToString prints it at a four-space indent so it nests inside the text of the messages
 * that contain it.
 */
namespace zenmetor.Telbeto
{
    public class LeaderboardEntry
    {
        /// <summary>
        /// extraInfo is not among the parameters, so it stays null until set.
        /// </summary>
        public LeaderboardEntry( string leaderboardName, string ownerId, long value )
        {
            this.leaderboardName = leaderboardName;
            this.ownerId = ownerId;
            this.value = value;
        }

        /// <summary>
        /// Leaves every property at its default: null strings and a value of 0.
        /// </summary>
        public LeaderboardEntry()
        {
        }

        public string leaderboardName { get; set; }

        public string ownerId { get; set; }

        public long value { get; set; }

        public string extraInfo { get; set; }

        override public string ToString()
        {
            string returnString = 
                    "    leaderboardName: " + leaderboardName +
                    "\n    ownerId: " + ownerId +
                    "\n    value: " + value +
                    "\n    extraInfo: " + extraInfo;
            return returnString;
        }
    }
}
