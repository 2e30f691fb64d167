/*
 * Holds a signed change to a player's score for one matchmaking id and prints it indented to sit
 * under a parent message.
 */
namespace zenmetor.Telbeto
{
	public class MatchmakingScoreDelta
    {
        /// <summary>
        /// delta is a long and can be negative; nothing here limits its range.
        /// </summary>
        public MatchmakingScoreDelta(string matchmakingId, string playerId, long delta)
        {
        	this.matchmakingId = matchmakingId;
        	this.playerId = playerId;
			this.delta = delta;
        }

        public MatchmakingScoreDelta() {}

        public string matchmakingId { get; set; }
        public string playerId { get; set; }
        public long delta { get; set; } 

		/// <summary>
		/// Three indented lines with no trailing newline, so the enclosing message supplies the
		/// separator.
		/// </summary>
		public override string ToString ()
		{
			string outputString = "    matchmakingId: " + matchmakingId + "\n" +
			                      "    playerId: " + playerId + "\n" +
					              "    delta: " + delta;

			return outputString;
		}
    }
}
