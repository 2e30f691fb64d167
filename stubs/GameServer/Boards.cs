// Stands in for the custom game server's part in the gear score board: it keeps each player it serves on it.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Boards
	{
		/// <summary>
		/// The player's entry on the gear score board: the sum of each role's best gear score (the gearscore attribute's
		/// "&lt;role&gt;_max", none yet for a new player), named by the player's nickname.
		/// </summary>
		public static void Post(Store store, Player me)
		{
			JsonObject gs = me.Attrs.TryGetValue("gearscore", out object v) && v != null ? JsonNode.Parse(v.ToString()) as JsonObject : null;
			long total = new[] { "mage", "warrior", "monk" }.Sum(r => gs?[r + "_max"] is JsonValue n ? (long)n.GetValue<double>() : 0);
			if (!store.Boards.ContainsKey("player_gs_leaderboard")) store.Boards["player_gs_leaderboard"] = new System.Collections.Generic.Dictionary<string, Entry>();
			store.Boards["player_gs_leaderboard"][me.Id] = new Entry { Value = total, Extra = me.Nick };
		}
	}
}
