using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	/// <summary>
	/// The Gluon response message for SetMatchmakingPlayersActiveRequest. One can query this response for:
	/// 1. whether any of the set active have failed with the corresponding error status codes.
	/// </summary>
	public class SetMatchmakingPlayersActiveResponse : AbstractGluonResponseMessage
    {
        public SetMatchmakingPlayersActiveResponse() {}

	    public List<PlayerAndStatus> activatedPlayerIds { get; set; }

		public override string ToString ()
		{
			string playerIdsString = string.Empty;
			if (activatedPlayerIds != null)
			{
				foreach (PlayerAndStatus inActiveId in activatedPlayerIds)
				{
					playerIdsString = playerIdsString + inActiveId + " ";
				}
			}

			string outputString = "SetMatchmakingPlayersActiveResponse: \n" +
					              "  activatedPlayerIds: " + playerIdsString + "\n" +
					              "  " + StatusToString();

			return outputString;
		}
    }
}
