/*
 * Holds a player's absolute score for one matchmaking id and prints it indented to sit under a
 * parent message's fields.
 */
namespace zenmetor.Telbeto
{
	public class MatchmakingScore
    {
        /// <summary>
        /// Stores the three values as given; score is a 64-bit signed value.
        /// </summary>
        public MatchmakingScore(string matchmakingId, string playerId, long score)
        {
        	this.matchmakingId = matchmakingId;
        	this.playerId = playerId;
			this.score = score;
        }

        public MatchmakingScore() {}

        public string matchmakingId { get; set; }
        public string playerId { get; set; }
        public long score { get; set; } 

		/// <summary>
		/// Four-space indent nests under a request's two-space labels; there is no trailing
		/// newline, so callers add their own.
		/// </summary>
		public override string ToString ()
		{
			string outputString = "    matchmakingId: " + matchmakingId + "\n" +
			                      "    playerId: " + playerId + "\n" +
					              "    score: " + score;

			return outputString;
		}
    }
}
