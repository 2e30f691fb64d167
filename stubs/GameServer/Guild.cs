// Stands in for the custom game server's guild replies: guilds as groups of type "clan" in the store, their members' roles and contributions, applications and invitations by mail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using zenmetor.Telbeto;

namespace GameServer
{
	public class Guilds
	{
		const string Clan = "clan";
		// The member roles, lowest first; the last is the leader's.
		static readonly int[] Ranks = { 0, 800, 900, 1000 };
		readonly Store store;
		readonly Settings settings;
		readonly Economy economy;
		readonly Friends friends;

		public Guilds(Store store, Settings settings, Economy economy, Friends friends)
		{
			this.store = store;
			this.settings = settings;
			this.economy = economy;
			this.friends = friends;
		}

		/// <summary>The reply to a guild message, or null when it is none.</summary>
		public JsonNode Handle(Player me, JsonObject request, string type, string op)
		{
			if (type != "guild") return null;
			Group mine = store.Groups.Find(g => g.Type == Clan && g.Members.ContainsKey(me.Id));
			switch (op)
			{
			case "get_guild":
				return mine == null ? new JsonObject { ["has_guild"] = 0 } : new JsonObject
				{
					["has_guild"] = 1, ["name"] = mine.Name, ["type"] = mine.Type, ["owner_id"] = mine.Owner, ["open"] = mine.Open,
					["gs_r"] = 0, ["gs_v"] = 0, ["c_v"] = 0, ["vp_v"] = 0, ["c_r"] = 0, ["vp_r"] = 0,
					["attributes"] = new JsonObject(mine.Attrs.Select(kv => KeyValuePair.Create(kv.Key, JsonValue.Create(kv.Value) as JsonNode))),
				};
			case "create_guild":
				return Create(me, mine, (string)request["name"], (bool?)request["open"] ?? false);
			case "list_guilds":
			case "find_matching_guilds":
			case "search_guilds":
				return List(me, op, request);
			case "join_guild":
				Join(me, mine, Guild((string)(request["guildName"] ?? request["name"])), 0);
				return new JsonObject();
			case "send_application":
			{
				Group g = Guild((string)request["guildName"]);
				if (mine != null || g.Requests.Any(p => p.From == me.Id)) throw new Fail(ErrorType.CGS_ERROR, "Already in a guild or applied");
				var body = new JsonObject { ["subject"] = "IDS_GUILD_APPLICATION_SUBJECT", ["from"] = me.Nick, ["content"] = "IDS_GUILD_APPLICATION_CONTENT" };
				g.Requests.Add(new Pending { Id = store.NewId(), From = me.Id, To = g.Owner, Created = DateTime.UtcNow });
				friends.Send(me.Id, g.Owner, "GuildApplication", body);
				return new JsonObject();
			}
			case "cancel_application":
			{
				Group g = Guild((string)request["guildName"]);
				g.Requests.RemoveAll(p => p.From == me.Id);
				store.Mails.RemoveAll(m => m.From == me.Id && m.To == g.Owner && m.Tags.Contains("GuildApplication"));
				return new JsonObject();
			}
			case "accept_application":
			case "reject_application":
			{
				Mail m = store.Mails.Find(x => x.Id == (string)request["mail_id"] && x.To == me.Id) ?? throw new Fail(ErrorType.INVALID_MAIL_ID);
				store.Mails.Remove(m);
				Group g = mine ?? throw new Fail(ErrorType.GROUP_DOES_NOT_EXIST);
				bool accept = op == "accept_application";
				g.Requests.RemoveAll(p => p.From == m.From);
				if (accept) Join(store.ById(m.From), null, g, 0);
				friends.Send(me.Id, m.From, accept ? "GuildApplicationAccepted" : "GuildApplicationRejected",
					new JsonObject { ["subject"] = accept ? "IDS_GUILD_APPLICATION_ACCEPTED" : "IDS_GUILD_APPLICATION_REJECTED", ["from"] = g.Name, ["content"] = g.Name });
				return new JsonObject();
			}
			case "guild_invite":
			{
				Group g = mine ?? throw new Fail(ErrorType.GROUP_DOES_NOT_EXIST);
				string who = (string)request["player_id"];
				Player to = store.Players.Find(p => p.Id == who || p.Nick == who) ?? throw new Fail(ErrorType.INVALID_PLAYERID);
				var invite = new Pending { Id = store.NewId(), From = me.Id, To = to.Id, Created = DateTime.UtcNow };
				g.Invites.Add(invite);
				friends.Send(me.Id, to.Id, "g_invite", new JsonObject { ["name"] = g.Name, ["id"] = invite.Id });
				return new JsonObject();
			}
			case "response_guild_invite":
			{
				Group g = Guild((string)request["name"]);
				Pending invite = g.Invites.Find(p => p.Id == (string)request["invite_id"] && p.To == me.Id) ?? throw new Fail(ErrorType.GROUP_ERROR, "No such invitation");
				g.Invites.Remove(invite);
				if ((bool?)request["accept"] ?? false) Join(me, mine, g, 0);
				return new JsonObject();
			}
			case "change_guild_role":
				return ChangeRole(me, Led(mine, me, Ranks[1]), (string)request["player_id"], (bool)request["up"]);
			case "fire_member":
			{
				Group g = Led(mine, me, Ranks[2]);
				string id = (string)request["player_id"];
				if (!g.Members.ContainsKey(id) || Role(g, id) >= Role(g, me.Id)) throw new Fail(ErrorType.GROUP_ERROR, "Cannot fire that member");
				g.Members.Remove(id);
				friends.Send(me.Id, id, "g_fire", new JsonObject { ["from"] = me.Nick, ["guildName"] = g.Name });
				friends.Send(me.Id, id, "system_op", new JsonObject { ["op"] = "leave_guild", ["guildName"] = g.Name });
				return new JsonObject();
			}
			case "leave_guild":
			{
				Group g = mine ?? throw new Fail(ErrorType.GROUP_DOES_NOT_EXIST);
				g.Members.Remove(me.Id);
				if (g.Owner == me.Id) g.Owner = g.Members.OrderByDescending(kv => Role(g, kv.Key)).Select(kv => kv.Key).FirstOrDefault();
				if (g.Owner == null) store.Groups.Remove(g);
				else g.Members[g.Owner]["role"] = Ranks[3];
				return new JsonObject();
			}
			case "setup_guild":
			{
				Group g = Led(mine, me, Ranks[2]);
				g.Attrs["requiredGS"] = int.Parse((string)request["requiredGS"]);
				g.Attrs["appType"] = (string)request["appType"];
				return new JsonObject();
			}
			case "make_contribution":
				return Contribute(me, mine ?? throw new Fail(ErrorType.GROUP_DOES_NOT_EXIST), request);
			}
			return null;
		}

		Group Guild(string name) { return store.FindGroup(name, Clan) ?? throw new Fail(ErrorType.GROUP_DOES_NOT_EXIST); }

		static int Role(Group g, string id) { return g.Members.TryGetValue(id, out var m) && m.TryGetValue("role", out object r) ? Convert.ToInt32(r) : 0; }

		// The player's guild when the player holds at least the given role in it.
		static Group Led(Group mine, Player me, int role)
		{
			if (mine == null || Role(mine, me.Id) < role) throw new Fail(ErrorType.GROUP_ERROR, "Not allowed in the guild");
			return mine;
		}

		void Join(Player p, Group mine, Group g, int role)
		{
			if (mine != null || store.Groups.Any(x => x.Type == Clan && x.Members.ContainsKey(p.Id))) throw new Fail(ErrorType.CGS_ERROR, "Already in a guild");
			if (g.Members.Count >= Convert.ToInt32(g.Attrs["max_size"])) throw new Fail(ErrorType.CANNOT_ADD_MEMBER, "The guild is full");
			g.Members[p.Id] = new Dictionary<string, object> { ["role"] = role, ["contribution"] = 0, ["groupName"] = g.Name };
			g.Updated = DateTime.UtcNow;
			foreach (Group other in store.Groups) other.Requests.RemoveAll(r => r.From == p.Id);
		}

		// A guild of the player's own, paid with the price the client's global config names.
		JsonObject Create(Player me, Group mine, string name, bool open)
		{
			if (mine != null) throw new Fail(ErrorType.CGS_ERROR, "Already in a guild");
			if (string.IsNullOrEmpty(name) || store.FindGroup(name, Clan) != null) throw new Fail(ErrorType.GROUP_ALREADY_EXISTS);
			int sc = (int)Config("guild_limit_sc", 0);
			Economy.Pay(me, sc, sc > 0 ? 0 : (int)Config("guild_limit_hc", 0));
			var g = new Group { Id = store.NewId(), Name = name, Type = Clan, Owner = me.Id, Open = open, Updated = DateTime.UtcNow };
			g.Attrs["level"] = 1;
			g.Attrs["max_size"] = Level(1)?["maxMembers"]?.GetValue<int>() ?? 10;
			g.Attrs["gachaLevel"] = Level(1)?["gachaLevel"]?.GetValue<int>() ?? 1;
			g.Attrs["contributions"] = 0;
			g.Attrs["appType"] = "App";
			g.Attrs["requiredGS"] = 0;
			g.Attrs["allow_application"] = 1;
			g.Members[me.Id] = new Dictionary<string, object> { ["role"] = Ranks[3], ["contribution"] = 0, ["groupName"] = name };
			store.Groups.Add(g);
			return economy.Grant(me, new (string, int)[0]);
		}

		JsonArray List(Player me, string op, JsonObject request)
		{
			var all = store.Groups.Where(g => g.Type == Clan).OrderByDescending(g => Convert.ToInt32(g.Attrs["contributions"])).ToList();
			IEnumerable<Group> found = all;
			if (op == "list_guilds") found = all.Skip(Math.Max(0, (int)request["offset"] - 1)).Take((int)request["limit"]);
			else if (op == "search_guilds") found = all.Where(g => g.Name.IndexOf((string)request["name"], StringComparison.OrdinalIgnoreCase) >= 0);
			else found = all.Where(g => (string)g.Attrs["appType"] != "Closed" && g.Members.Count < Convert.ToInt32(g.Attrs["max_size"]))
				.Skip((int)request["page"] * (int)request["pageSize"]).Take((int)request["pageSize"]);
			return new JsonArray(found.Select(g => (JsonNode)new JsonObject
			{
				["rank"] = all.IndexOf(g) + 1, ["name"] = g.Name, ["level"] = Convert.ToInt32(g.Attrs["level"]), ["vp"] = 0, ["members"] = g.Members.Count,
				["maxMembers"] = Convert.ToInt32(g.Attrs["max_size"]), ["requiredGS"] = Convert.ToInt32(g.Attrs["requiredGS"]),
				["appStatus"] = g.Requests.Any(p => p.From == me.Id).ToString(), ["appType"] = (string)g.Attrs["appType"],
			}).ToArray());
		}

		// One step up or down the ranks; a member raised to leader takes the guild over and the old leader steps down one.
		JsonObject ChangeRole(Player me, Group g, string id, bool up)
		{
			if (!g.Members.ContainsKey(id) || id == me.Id) throw new Fail(ErrorType.GROUP_ERROR, "Not a member");
			int index = Array.IndexOf(Ranks, Role(g, id)) + (up ? 1 : -1);
			if (index < 0 || index >= Ranks.Length || Ranks[index] > Role(g, me.Id) || !up && Role(g, id) >= Role(g, me.Id))
				throw new Fail(ErrorType.GROUP_ERROR, "Cannot change that role");
			g.Members[id]["role"] = Ranks[index];
			if (Ranks[index] == Ranks[3])
			{
				g.Owner = id;
				g.Members[me.Id]["role"] = Ranks[2];
			}
			return new JsonObject { ["manager_role"] = Role(g, me.Id), ["changed_role"] = Ranks[index] };
		}

		// Gold and relics (inventory positions) turn into contribution by the config's weights; the guild rises through the levels the client's GuildsData names.
		JsonObject Contribute(Player me, Group g, JsonObject request)
		{
			int gold = (int?)request["contrib_currency"] ?? 0;
			var relics = (request["contrib_items"] as JsonArray ?? new JsonArray()).Select(p => (int)p).ToList();
			JsonObject reply = economy.Donate(me, gold, relics, out int xp);
			int points = (int)(gold * Config("contributions_sc_weight", 1) + xp * Config("contributions_items_weight", 1));
			g.Members[me.Id]["contribution"] = Convert.ToInt32(g.Members[me.Id]["contribution"]) + points;
			int total = Convert.ToInt32(g.Attrs["contributions"]) + points;
			g.Attrs["contributions"] = total;
			JsonNode next;
			while ((next = Level(Convert.ToInt32(g.Attrs["level"]) + 1)) != null && total >= next["reqContribution"].GetValue<int>())
			{
				g.Attrs["level"] = next["guildLevel"].GetValue<int>();
				g.Attrs["max_size"] = next["maxMembers"].GetValue<int>();
				g.Attrs["gachaLevel"] = next["gachaLevel"].GetValue<int>();
			}
			reply["guildLevel"] = Convert.ToInt32(g.Attrs["level"]);
			reply["guildContribution"] = total;
			reply["playerContribution"] = Convert.ToInt32(g.Members[me.Id]["contribution"]);
			return reply;
		}

		// A number of the client's global config (its int or float lists).
		double Config(string id, double otherwise)
		{
			string file = Path.Combine(settings.AssetsFolder, "GlobalConfig.json");
			JsonObject config = File.Exists(file) ? (JsonObject)JsonNode.Parse(File.ReadAllText(file)) : new JsonObject();
			JsonNode row = new[] { "_intConfigs", "_floatConfigs" }.SelectMany(list => config[list] as JsonArray ?? new JsonArray()).FirstOrDefault(c => (string)c["_id"] == id);
			return row == null ? otherwise : row["_value"].GetValue<double>();
		}

		JsonNode Level(int level)
		{
			string file = Path.Combine(settings.AssetsFolder, "GuildsData.json");
			return File.Exists(file) ? ((JsonArray)JsonNode.Parse(File.ReadAllText(file))["guildLevelsList"]).FirstOrDefault(l => l["guildLevel"].GetValue<int>() == level) : null;
		}
	}
}
