/*
 * Holds a player's score, rank and nickname for one matchmaking id, and prints them indented to
 * sit under a parent message.
 */
namespace zenmetor.Telbeto
{
	public class RankedMatchmakingScore
    {
        /// <summary>
        /// The fifth parameter, mickname, is stored into the nickname property.
        /// </summary>
        public RankedMatchmakingScore(string matchmakingId, string playerId, long score, long rank, string mickname)
        {
        	this.matchmakingId = matchmakingId;
        	this.playerId = playerId;
			this.score = score;
			this.rank = rank;
			nickname = mickname;
        }

        public RankedMatchmakingScore() {}

        public string matchmakingId { get; set; }
        public string playerId { get; set; }
        public long score { get; set; } 
        public long rank { get; set; }
        public string nickname { get; set; }

		/// <summary>
		/// Five indented lines, the last with no trailing newline; a null nickname prints empty.
		/// </summary>
		public override string ToString ()
		{
			string outputString = "    matchmakingId: " + matchmakingId + "\n" +
			                      "    playerId: " + playerId + "\n" +
					              "    score: " + score + "\n" +
					              "    rank: " + rank + "\n" +
					              "    nickname: " + nickname;

			return outputString;
		}
    }
}
