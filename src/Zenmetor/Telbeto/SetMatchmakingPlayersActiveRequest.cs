/*
 * Carries the matchmaking ids and player ids to be set active, with an optional passthrough; the
 * constructors differ only in whether passthrough is supplied.
 */
using System.Collections.Generic;
namespace zenmetor.Telbeto
{
	/// <summary>
	/// This object represents the request to set matchmaking players ACTIVE.
	/// </summary>
	public class SetMatchmakingPlayersActiveRequest : AbstractGluonMessage
    {
		/// <summary>
		/// Unlike most requests here, the form that takes passthrough is declared first; both forms
		/// keep the lists by reference.
		/// </summary>
		public SetMatchmakingPlayersActiveRequest(List<string> listMatchmakingIds, List<string> playerIds, string passthrough) {
			this.listMatchmakingIds = listMatchmakingIds;
			this.playerIds = playerIds;
			this.passthrough = passthrough;
		}

		public SetMatchmakingPlayersActiveRequest(List<string> listMatchmakingIds, List<string> playerIds) {
			this.listMatchmakingIds = listMatchmakingIds;
			this.playerIds = playerIds;
			passthrough = null;
		}

        public List<string> listMatchmakingIds { get; set; }
        public List<string> playerIds { get; set; }

		/// <summary>
		/// Matchmaking ids are printed one per line and player ids space-separated on one line. For
		/// example, ids ["m1","m2"] and players ["p1","p2"] give "m1\nm2\n" and then "p1 p2 ". Null
		/// lists print nothing.
		/// </summary>
		public override string ToString ()
		{
			string playerIdsString = string.Empty;
			string listMatchmakingIdsString = string.Empty;

			if (listMatchmakingIds != null)
			{
				foreach (string listMatchmakingId in listMatchmakingIds)
				{
					listMatchmakingIdsString = listMatchmakingIdsString + listMatchmakingId + "\n";
				}
			}

			if (playerIds != null)
			{
				foreach (string playerId in playerIds)
				{
					playerIdsString = playerIdsString + playerId + " ";
				}
			}
			
			string outputString = "SetMatchmakingPlayerActiveRequest: \n" +
								  "  listMatchmakingIds: \n" + listMatchmakingIdsString +
					              "  playerIdsString: " + playerIdsString + "\n" +
					              "  passthrough: " + passthrough;

			return outputString;
		}
    }
}
