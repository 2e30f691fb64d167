// Stands in for the maker's custom game server (CGS): answers the game's JSON messages from what the store holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using zenmetor.Telbeto;

namespace GameServer
{
	public class Cgs
	{
		static readonly string[] Roles = { "mage", "warrior", "monk" };
		readonly Store store;
		readonly Settings settings;
		readonly Battle battle;
		readonly Economy economy;
		readonly Town town;
		readonly Friends friends;
		readonly Guilds guilds;
		readonly Events events;
		/// <summary>Tells a mail's receiver of it (set by the edge server's services).</summary>
		public Action<Mail> Post = m => { };

		public Cgs(Store store, Settings settings)
		{
			this.store = store;
			this.settings = settings;
			battle = new Battle(settings);
			economy = new Economy(settings);
			town = new Town(settings);
			friends = new Friends(store, economy, m => Post(m));
			guilds = new Guilds(store, settings, economy, friends);
			events = new Events(settings, economy);
		}

		/// <summary>The reply payload (JSON text) to a message; the player's board entries follow what it changed.</summary>
		public string Handle(Player me, string payload, string cgsId)
		{
			me.Spent = 0;
			string reply = Reply(me, payload, cgsId);
			Boards.Post(store, settings, me);
			return reply;
		}

		/// <summary>The reply payload (JSON text) to a message, by its messageType and op_type.</summary>
		string Reply(Player me, string payload, string cgsId)
		{
			JsonObject request = JsonNode.Parse(payload ?? "{}") as JsonObject ?? throw new Fail(ErrorType.CGS_ERROR, "The payload is not a JSON object");
			string type = (string)request["messageType"], op = (string)request["op_type"];
			switch (type + "/" + op)
			{
			case "check_version/":
				return CheckVersion(me, cgsId).ToJsonString();
			case "account_profile/CreateDefault":
				return economy.Outfit(me, CreateDefault(me)).ToJsonString();
			}
			JsonObject reply = battle.Handle(me, request, type, op) ?? economy.Handle(me, request, type, op);
			if (reply != null) return reply.ToJsonString();
			JsonNode townReply = town.Handle(me, request, type, op, cgsId);
			if (townReply != null) return townReply.ToJsonString();
			JsonNode socialReply = friends.Handle(me, request, type, op) ?? guilds.Handle(me, request, type, op);
			if (socialReply != null) return socialReply.ToJsonString();
			if (events.Handle(me, request, type, op) is JsonObject eventsReply) return eventsReply.ToJsonString();
			throw new Fail(ErrorType.CGS_ERROR, "Unknown message " + type + "/" + op);
		}

		/// <summary>The server's versions, and how long the player stays blocked if it is.</summary>
		JsonObject CheckVersion(Player me, string cgsId)
		{
			var reply = new JsonObject { ["cgsVersion"] = cgsId, ["configurationVersion"] = typeof(Cgs).Assembly.GetName().Version.ToString() };
			if (me.BlockedUntil > DateTime.UtcNow)
				reply["blocktime"] = (int)Math.Ceiling((me.BlockedUntil.Value - DateTime.UtcNow).TotalHours);
			return reply;
		}

		/// <summary>
		/// The default account of a new player, written as its attributes: the client's own start data
		/// (the InitInformation asset) names the account template and each role's equipment and bag items; each role's gold is its
		/// profile's there, else a new profile's (PlayerProfile).
		/// The reply names the player.
		/// </summary>
		JsonObject CreateDefault(Player me)
		{
			string file = Directory.Exists(settings.AssetsFolder)
				? Directory.GetFiles(settings.AssetsFolder, "InitInformation.json", SearchOption.AllDirectories).FirstOrDefault() : null;
			JsonObject init = file == null ? new JsonObject() : (JsonObject)JsonNode.Parse(File.ReadAllText(file));
			var attrs = me.Attrs;
			attrs["save_version"] = "2.0.0";
			if (init["_accountProfile"] is JsonObject account)
			{
				var shared = new JsonObject();
				foreach (string key in new[] { "_installVersion", "_saveVersions", "_music", "_sound", "_localNotification", "_haveRate", "_serverAreaId",
					"_serverAreaHaveSelected", "_haveReviveWithFree", "_playTimeStep", "_playTime", "_first_tutorial_start_PH", "_have_chance_change_nickname" })
					if (account[key] != null) shared[key] = account[key].DeepClone();
				attrs["account_shared"] = shared.ToJsonString();
				if (account["_curRole"] != null) attrs["role_current"] = (int)account["_curRole"];
				if (Number(account["_bagSize"]) is int bag) attrs["bagsize"] = bag;
				if (Number(account["_currentHardCurrency"]) is int hc) attrs["hc_current"] = hc;
			}
			foreach (string role in Roles)
			{
				var items = new JsonArray();
				var equipped = new JsonArray();
				foreach (JsonNode id in init["_defaultEquipment_" + role] as JsonArray ?? new JsonArray())
				{
					equipped.Add(items.Count);
					items.Add(Item(items.Count, (string)id, false));
				}
				foreach (JsonNode item in init["_defaultItems_" + role] as JsonArray ?? new JsonArray())
					for (int i = 0; i < (int)item["_count"]; i++)
						items.Add(Item(items.Count, (string)item["_itemId"], true));
				attrs[role + "_equipment"] = equipped.ToJsonString();
				attrs[role + "_inventory"] = new JsonObject { ["_incrementId"] = items.Count, ["_inventory"] = items }.ToJsonString();
				attrs[role + "_xp"] = 0;
				attrs[role + "_sc_current"] = Number(init["_accountProfile"]?["_playerProfiles"]?[Array.IndexOf(Roles, role)]?["_currentSC"]) ?? new PlayerProfile().CurrentSC;
			}
			return new JsonObject { ["name"] = me.Nick };
		}

		static JsonObject Item(int position, string id, bool isNew)
		{
			return new JsonObject { ["_inventoryPos"] = position, ["_itemDataId"] = id, ["_amount"] = 1, ["_isNew"] = isNew ? 1 : 0,
				["_fusionLevel"] = 0, ["_evolutionLevel"] = 0, ["_fusionXp"] = 0 };
		}

		// A number the asset holds either plainly or inside a one-value object (an encrypted field).
		static int? Number(JsonNode node)
		{
			if (node is JsonValue v && v.TryGetValue(out int i)) return i;
			return node is JsonObject o && o.Count == 1 ? Number(o.First().Value) : null;
		}
	}
}
