// Stands in for the custom game server's part in the gear score and event boards: it keeps each player it serves on them.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Boards
	{
		/// <summary>
		/// The player's entry on the gear score board: the sum of each role's best gear score (the gearscore attribute's
		/// "&lt;role&gt;_max", none yet for a new player), named by the player's nickname; on each event's board its points
		/// (tournament_vp); on the running spender event's the gems the message took added.
		/// </summary>
		public static void Post(Store store, Settings settings, Player me)
		{
			JsonObject gs = me.Attrs.TryGetValue("gearscore", out object v) && v != null ? JsonNode.Parse(v.ToString()) as JsonObject : null;
			long total = new[] { "mage", "warrior", "monk" }.Sum(r => gs?[r + "_max"] is JsonValue n ? (long)n.GetValue<double>() : 0);
			Board(store, "gs")[me.Id] = new Entry { Value = total, Extra = me.Nick };
			if (me.Attrs.TryGetValue("tournament_vp", out object vp) && vp is string points)
				foreach (var kv in (JsonObject)JsonNode.Parse(points))
					Board(store, kv.Key)[me.Id] = new Entry { Value = (int)kv.Value, Extra = me.Nick };
			if (me.Spent > 0 && Running(settings, "TIERED_SPENDER") is JsonNode spender)
			{
				Dictionary<string, Entry> board = Board(store, (string)spender["tournamentId"]);
				board[me.Id] = new Entry { Value = (board.TryGetValue(me.Id, out Entry e) ? e.Value : 0) + me.Spent, Extra = me.Nick };
			}
		}

		static Dictionary<string, Entry> Board(Store store, string id)
		{
			string name = string.Format(EW_CONST.PLAYER_LEADERBOARD_NAME_TEMPLATE, id);
			if (!store.Boards.ContainsKey(name)) store.Boards[name] = new Dictionary<string, Entry>();
			return store.Boards[name];
		}

		/// <summary>The first event of the tournament list (content/tournaments.json) counting the action that runs now on the game's clock, or null.</summary>
		public static JsonNode Running(Settings settings, string action)
		{
			return Town.Tournaments(settings).FirstOrDefault(t => (string)t["vpAction"] == action
				&& TimeUtils.IsBetweenTime(TimeUtils.GetPSTDateTime(), (string)t["beginTime"], (string)t["endTime"]));
		}
	}
}
