namespace zenmetor.Telbeto
{
	/// <summary>
	/// This object contains the player id and the error status of a call to
	/// SetMatchmakingPlayersActiveResponse or 
	/// SetMatchmakingPlayersInactiveResponse
	/// </summary>
	public class PlayerAndStatus
    {
        public PlayerAndStatus(string playerId, MatchmakingErrorType errorStatus)
        {
        	this.playerId = playerId;
        	this.errorStatus = errorStatus;
        }

        public PlayerAndStatus() {}

        public string playerId { get; set; }
        public MatchmakingErrorType errorStatus { get; set; } 

		public override string ToString ()
		{
			string outputString = "    playerId: " + playerId + "\n" +
					              "    errorStatus: " + errorStatus + "\n";

			return outputString;
		}
    }
}
