using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	/// <summary>
	/// The Gluon response message for SetMatchmakingPlayersInactiveRequest. One can query this response for:
	/// 1. whether any of the set inactive have failed with the corresponding error status codes.
	/// </summary>
    public class SetMatchmakingPlayersInactiveResponse : AbstractGluonResponseMessage
    {
        public SetMatchmakingPlayersInactiveResponse() {}

        public List<PlayerAndStatus> inactivePlayerIds { get; set; }

		public override string ToString ()
		{
			string playerIdsString = string.Empty;
			if (inactivePlayerIds != null)
			{
				foreach (PlayerAndStatus inActiveId in inactivePlayerIds)
				{
					playerIdsString = playerIdsString + inActiveId + " ";
				}
			}

			string outputString = "SetMatchmakingPlayerInactiveResponse: \n" +
					              "  inactivePlayerIds: " + playerIdsString + "\n" +
					              "  " + StatusToString();

			return outputString;
		}
    }
}
