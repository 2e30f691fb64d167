/*
 * Carries the matchmaking ids and the players, each with a time to live, to be set inactive, plus
 * an optional passthrough.
 */
using System.Collections.Generic;
namespace zenmetor.Telbeto
{
	/// <summary>
	/// This object represents the request to set matchmaking players INACTIVE.
	/// </summary>
	public class SetMatchmakingPlayersInactiveRequest : AbstractGluonMessage
    {
		/// <summary>
		/// Both lists are stored by reference, and passthrough is null.
		/// </summary>
		public SetMatchmakingPlayersInactiveRequest(List<string> listMatchmakingIds, List<PlayerAndTTL> listPlayersAndTTLs)
		{
			this.listMatchmakingIds = listMatchmakingIds;
			this.listPlayersAndTTLs = listPlayersAndTTLs;
			passthrough = null;
		}

		public SetMatchmakingPlayersInactiveRequest(List<string> listMatchmakingIds, List<PlayerAndTTL> listPlayersAndTTLs, string passthrough)
		{
			this.listMatchmakingIds = listMatchmakingIds;
			this.listPlayersAndTTLs = listPlayersAndTTLs;
			this.passthrough = passthrough;
		}
       
        public List<string> listMatchmakingIds { get; set; }
        public List<PlayerAndTTL> listPlayersAndTTLs { get; set; }

		/// <summary>
		/// Ids are printed one per line; each PlayerAndTTL already ends with a newline and gets one
		/// more, so entries are separated by blank lines.
		/// </summary>
		public override string ToString ()
		{
			string listPlayersAndTTLsString = string.Empty;
			string listMatchmakingIdsString = string.Empty;
			
			if (listMatchmakingIds != null)
			{
				foreach (string listMatchmakingId in listMatchmakingIds)
				{
					listMatchmakingIdsString = listMatchmakingIdsString + listMatchmakingId + "\n";
				}
			}
			
			if (listPlayersAndTTLs != null)
			{
				foreach (PlayerAndTTL playersAndTTL in listPlayersAndTTLs)
				{
					listPlayersAndTTLsString = listPlayersAndTTLsString + playersAndTTL + "\n";
				}
			}

			string outputString = "SetMatchmakingPlayersInactiveRequest: \n"
			                     	+ "  listMatchmakingIds: \n" + listMatchmakingIdsString
			                     	+ "  listPlayersAndTTLs: \n" + listPlayersAndTTLsString
			                           + "  passthrough: " + passthrough;

			return outputString;
		}

    }
}
