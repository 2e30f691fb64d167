/*
 * Pairs a player id with a time to live in seconds, and prints both as indented lines.
 */
namespace zenmetor.Telbeto
{
	public class PlayerAndTTL
    {
        public PlayerAndTTL(string playerId, long timeToLiveInSeconds)
        {
        	this.playerId = playerId;
        	this.timeToLiveInSeconds = timeToLiveInSeconds;
        }

        public PlayerAndTTL() {}

        public string playerId { get; set; }
        public long timeToLiveInSeconds { get; set; } 

		/// <summary>
		/// Ends with a newline, so a caller that adds its own "\n" gets a blank line after each
		/// entry.
		/// </summary>
		public override string ToString ()
		{
			string outputString = "    playerId: " + playerId + "\n" +
					              "    timeToLiveInSeconds: " + timeToLiveInSeconds + "\n";

			return outputString;
		}
    }
}
