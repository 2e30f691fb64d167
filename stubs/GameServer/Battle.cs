// Stands in for the custom game server's battle, tower, energy and detection replies: a battle token per start, the level's or tower wave's enemy stats from the client's AcDataList asset, rewards as sent back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using zenmetor.Telbeto;

namespace GameServer
{
	public class Battle
	{
		static readonly string[] Roles = { "mage", "warrior", "monk" };
		// The level entry's difficulties by index (LevelManager's difficulty level).
		static readonly string[] Difficulties = { "Normal", "Hard" };
		readonly Settings settings;
		readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
		// Each player's battle start (its vp_action and what that counts), until the battle's end.
		readonly Dictionary<string, JsonObject> vpStarts = new Dictionary<string, JsonObject>();

		public Battle(Settings settings)
		{
			this.settings = settings;
		}

		/// <summary>The reply to a battle, tower, energy (tower), detect or heartbeat message, or null when it is none of them.</summary>
		public JsonObject Handle(Player me, JsonObject request, string type, string op)
		{
			switch (type + "/" + op)
			{
			case "battle/battle_enter":
				var costs = new JsonObject { ["level_id"] = (string)request["level_id"] };
				for (int d = 0; d < Difficulties.Length; d++)
					costs[Difficulties[d]] = new JsonObject { ["energyCost"] = LevelCost((string)request["level_id"], d), ["energyType"] = "normal" };
				return costs;
			case "battle/battle_start":
				JsonObject start = Data(request);
				int left = Energy(me) - LevelCost((string)start["level_id"], (int)start["difficulty"]);
				if (left < 0)
					throw new Fail(ErrorType.CGS_ERROR, "Not enough energy", "1001");
				me.Attrs["tower_energy"] = left;
				vpStarts[me.Id] = start;
				return Start(me, new JsonObject { ["enemyData"] = Wave(0, 0, (JsonObject)start["enemyIds"], 0) });
			case "battle/battle_end":
				return End(me, Data(request), (string)Data(request)["level_id"]);
			case "tower/tower_enter":
				return TowerEnter(me);
			case "tower/battle_start":
				return TowerStart(me, Data(request));
			case "tower/battle_end":
				return TowerEnd(me, Data(request));
			case "energy/get_energy_value":
				return new JsonObject { ["energy_value"] = Energy(me), ["max_point"] = TowerInt("max_energy"), ["price"] = TowerInt("energy_price") };
			case "energy/get_info":
				return new JsonObject { ["normal"] = new JsonObject { ["next_point"] = NextPoint(), ["energy_value"] = Energy(me), ["max_point"] = TowerInt("max_energy"), ["one_price"] = TowerInt("energy_price") } };
			case "energy/buy_energy_value":
				return BuyEnergy(me, (int)request["value"]);
			case "energy/consumeEnergyItem":
				return ConsumeEnergyItem(me, (int)request["itemPos"]);
			case "detect/":
				// A binary mark other than the game's own is recorded as the player's cheat flag.
				if ((string)request["detection"]?["hack_13"] != HackValidator.Instance.BinValidtionMark)
					me.Attrs["cheat_flag"] = 1;
				return new JsonObject { ["cheat_record"] = Economy.Int(me, "cheat_flag") };
			case "heartbeat/":
				return new JsonObject();
			}
			return null;
		}

		JsonObject Data(JsonObject request)
		{
			return (JsonObject)JsonNode.Parse(Town.Decrypt((string)request["data"]));
		}

		static string Md5(string text)
		{
			return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
		}

		// The current role's name; a player with no role chosen yet plays none (no equipment, no bag).
		string Role(Player me)
		{
			int r = me.Attrs.TryGetValue("role_current", out object v) && v != null ? Convert.ToInt32(v) : -1;
			return r >= 0 && r < Roles.Length ? Roles[r] : "none";
		}

		JsonObject Inventory(Player me)
		{
			return me.Attrs.TryGetValue(Role(me) + "_inventory", out object s) && s is string text ? (JsonObject)JsonNode.Parse(text)
				: new JsonObject { ["_incrementId"] = 0, ["_inventory"] = new JsonArray() };
		}

		/// <summary>A battle begins: a new token, the equipped items the client checks its own against, and the enemies' stats.</summary>
		JsonObject Start(Player me, JsonObject reply)
		{
			tokens[me.Id] = Guid.NewGuid().ToString("N");
			var items = new JsonArray();
			JsonArray inventory = (JsonArray)Inventory(me)["_inventory"];
			if (me.Attrs.TryGetValue(Role(me) + "_equipment", out object e) && e is string equipped)
				foreach (JsonNode pos in (JsonArray)JsonNode.Parse(equipped))
				{
					JsonNode item = inventory.FirstOrDefault(i => (int)i["_inventoryPos"] == (int)pos);
					if (item != null) items.Add(item.DeepClone());
				}
			reply["items"] = items;
			reply["skill"] = new JsonArray();
			reply["token"] = tokens[me.Id];
			return reply;
		}

		/// <summary>
		/// A wave as the client reads it: [waveIndex, finishTime, enemies, successKillCount(, vp, maxSimultaneous, sequence)]; each enemy is
		/// [id, count, lootXp, lootVp, 15 stats, one loot table per copy] from its AcDataList row.
		/// </summary>
		JsonArray Wave(int waveIndex, int finishTime, JsonObject enemyCounts, int killCount)
		{
			string file = Path.Combine(settings.AssetsFolder, "AcDataList.json");
			JsonArray rows = File.Exists(file) ? (JsonArray)JsonNode.Parse(File.ReadAllText(file))["_dataList"] : new JsonArray();
			var enemies = new JsonArray();
			foreach (var kv in enemyCounts)
			{
				JsonNode row = rows.FirstOrDefault(r => (string)r["_id"] == kv.Key) ?? new JsonObject();
				int count = (int)kv.Value;
				var stats = new JsonArray();
				foreach (string f in new[] { "_speed", "_hitPoint", "_physicalDamage", "_physicalResist", "_iceDamage", "_iceResist", "_fireDamage", "_fireResist",
					"_thunderDamage", "_thunderResist", "_poisonDamage", "_poisonResist", "_critRate", "_critDamage", "_thresholdMax" })
					stats.Add(row[f] == null ? 0.0 : (double)row[f]);
				var loot = new JsonArray();
				for (int i = 0; i < count; i++)
				{
					var table = new JsonObject();
					foreach (JsonNode l in row["_lootItems"] as JsonArray ?? new JsonArray())
						table[(string)l["_lootId"]] = (int)l["_lootCount"];
					loot.Add(table);
				}
				enemies.Add(new JsonArray(kv.Key, count, row["_lootXp"] == null ? 0 : (int)row["_lootXp"], row["_lootVp"] == null ? 0 : (int)row["_lootVp"], stats, loot));
			}
			return new JsonArray(waveIndex, finishTime, enemies, killCount);
		}

		/// <summary>The battle's result: its revives are paid in gems; a signed pass earns the experience, the gold and the loot items.</summary>
		JsonObject End(Player me, JsonObject data, string signed)
		{
			int pass = (int)data["pass"];
			tokens.TryGetValue(me.Id, out string token);
			if ((string)data["sign"] != Md5(signed + pass + token))
				throw new Fail(ErrorType.CGS_ERROR, "Bad battle signature");
			tokens.Remove(me.Id);
			var reply = new JsonObject();
			if (data["revive"] != null)
			{
				Economy.Pay(me, 0, Math.Min(Economy.Int(me, "hc_current"), (int)data["revive"] * ReviveHc(me)));
				reply["hc_current"] = Economy.Int(me, "hc_current");
			}
			Points(me, data);
			if (pass == 0)
				return reply;
			string role = Role(me);
			if (data["items"]?["money"] != null)
				reply["sc_current"] = (int)(me.Attrs[role + "_sc_current"] = Economy.Int(me, role + "_sc_current") + (int)data["items"]["money"]);
			int xp = (me.Attrs.TryGetValue(role + "_xp", out object x) && x != null ? Convert.ToInt32(x) : 0) + (int)data["exp"];
			me.Attrs[role + "_xp"] = xp;
			reply["exp"] = xp;
			var loot = new Dictionary<string, int>();
			foreach (var kv in data["items"] as JsonObject ?? new JsonObject())
				if (kv.Key != "money")
					loot[kv.Key] = (int)kv.Value;
			JsonArray gained = AddItems(me, loot);
			if (gained.Count > 0)
				reply["items"] = gained;
			return reply;
		}

		/// <summary>
		/// The points the battle earns in the running event its start counted for (vp_action, content/tournaments.json), at the role's
		/// factor: when passed, the level's enemies the event lists (`enemys`, at least 1 each as TournamentManager counts them) or
		/// the level itself (FINISH_LEVEL) or the tower wave (its vp); a tower battle's kills (`killed`) at each enemy's _lootVp.
		/// They add up in tournament_vp, the event's id to its points.
		/// </summary>
		void Points(Player me, JsonObject end)
		{
			if (!vpStarts.Remove(me.Id, out JsonObject start) || Boards.Running(settings, (string)start["vp_action"]) is not JsonNode ev)
				return;
			double factor = (double)ev[Role(me) + "Factor"];
			int pass = (int)end["pass"], points = 0;
			switch ((string)start["vp_action"])
			{
			case "KILL_ENEMY":
				foreach (var kv in (JsonObject)start["enemys"])
				{
					JsonNode kill = ((JsonArray)ev["KILL_ENEMY"]).LastOrDefault(k => (string)k["enemyId"] == kv.Key && ((string)k["levelId"] == "all" || (string)k["levelId"] == (string)start["level_id"]));
					points += kill == null ? 0 : pass * (int)kv.Value * Math.Max(1, (int)((int)kill["vpValue"] * factor));
				}
				break;
			case "FINISH_LEVEL":
				JsonNode level = ((JsonArray)ev["FINISH_LEVEL"]).FirstOrDefault(f => (string)f["levelId"] == (string)start["level_id"] && (int)f["difficulty"] == (int)start["difficulty"]);
				points = level == null ? 0 : pass * (int)((int)level["vpValue"] * factor);
				break;
			case "SURVIVAL_KILL":
				JsonArray enemies = Economy.Table(settings, "AcDataList");
				foreach (var kv in end["killed"] as JsonObject ?? new JsonObject())
					points += (int)kv.Value * (int)((int)(enemies.FirstOrDefault(r => (string)r["_id"] == kv.Key)?["_lootVp"] ?? 0) * factor);
				break;
			case "SURVIVAL_WAVE":
				JsonNode wave = ((JsonArray)Towers()["towers"][(string)start["tower_id"]]["waves"]).FirstOrDefault(w => (int)w["waveIndex"] == (int)end["wave_index"]);
				points = pass * (int)((int)(wave?["vp"] ?? 0) * factor);
				break;
			}
			if (points == 0)
				return;
			string id = (string)ev["tournamentId"];
			JsonObject all = me.Attrs.TryGetValue("tournament_vp", out object v) && v is string text ? (JsonObject)JsonNode.Parse(text) : new JsonObject();
			all[id] = (all[id] == null ? 0 : (int)all[id]) + points;
			me.Attrs["tournament_vp"] = all.ToJsonString();
		}

		/// <summary>New items in the current role's bag, one a piece; the new entries are returned.</summary>
		JsonArray AddItems(Player me, Dictionary<string, int> counts)
		{
			JsonObject inventory = Inventory(me);
			JsonArray all = (JsonArray)inventory["_inventory"];
			var gained = new JsonArray();
			foreach (var kv in counts)
				for (int i = 0; i < kv.Value; i++)
				{
					int pos = (int)inventory["_incrementId"];
					inventory["_incrementId"] = pos + 1;
					var item = new JsonObject { ["_inventoryPos"] = pos, ["_itemDataId"] = kv.Key, ["_amount"] = 1, ["_isNew"] = 1,
						["_fusionLevel"] = 0, ["_evolutionLevel"] = 0, ["_fusionXp"] = 0 };
					all.Add(item);
					gained.Add(item.DeepClone());
				}
			me.Attrs[Role(me) + "_inventory"] = inventory.ToJsonString();
			return gained;
		}

		JsonObject Towers()
		{
			string file = Path.Combine(settings.ContentFolder, "towers.json");
			return File.Exists(file) ? (JsonObject)JsonNode.Parse(File.ReadAllText(file)) : new JsonObject { ["towers"] = new JsonObject() };
		}

		/// <summary>A revive's gems at the role's level (PlayerLevelDataList by list position, the level counted from the experience as PlayerProfile.AddXP counts it).</summary>
		int ReviveHc(Player me)
		{
			JsonArray rows = Economy.Table(settings, "PlayerLevelDataList");
			int level = 1, rest = Economy.Int(me, Role(me) + "_xp");
			while (level < rows.Count - 1 && rest >= (int)rows[level]["_xp"])
				rest -= (int)rows[level++]["_xp"];
			return rows.Count > level ? (int)rows[level]["_reviveHc"] : 0;
		}

		/// <summary>A level's energy cost at a difficulty, from content/levels.json (none when the level or difficulty is not listed).</summary>
		int LevelCost(string levelId, int difficulty)
		{
			string file = Path.Combine(settings.ContentFolder, "levels.json");
			JsonNode level = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file))[levelId ?? ""] : null;
			return difficulty < Difficulties.Length && level?[Difficulties[difficulty]] != null ? (int)level[Difficulties[difficulty]] : 0;
		}

		int TowerInt(string key)
		{
			JsonNode v = Towers()[key];
			return v == null ? 0 : (int)v;
		}

		/// <summary>
		/// The player's energy: what is stored, with what the recovery table (the client's EnergyRecoverConfig: UTC minutes after
		/// midnight and the points each gives) adds for each recovery time passed since the stored time, never above the maximum.
		/// </summary>
		int Energy(Player me)
		{
			int max = TowerInt("max_energy"), energy = me.Attrs.TryGetValue("tower_energy", out object v) && v != null ? Convert.ToInt32(v) : max;
			DateTime now = DateTime.UtcNow, since = me.Attrs.TryGetValue("tower_energy_time", out object t) && t != null ? DateTime.Parse(t.ToString()).ToUniversalTime() : now;
			for (DateTime day = since.Date; day <= now; day = day.AddDays(1))
				foreach (JsonNode point in Recovery())
				{
					DateTime at = day.AddMinutes((int)point["recoverTime"]);
					if (at > since && at <= now)
						energy = Math.Max(energy, Math.Min(max, energy + (int)point["recoverCount"]));
				}
			me.Attrs["tower_energy_time"] = now.ToString("o");
			return (int)(me.Attrs["tower_energy"] = energy);
		}

		JsonArray Recovery()
		{
			string file = Path.Combine(settings.AssetsFolder, "EnergyRecoverConfig.json");
			return File.Exists(file) ? (JsonArray)JsonNode.Parse(File.ReadAllText(file))["energyRecoverConfigList"] : new JsonArray();
		}

		/// <summary>Seconds to the next recovery time.</summary>
		int NextPoint()
		{
			DateTime now = DateTime.UtcNow;
			var times = Recovery().Select(p => now.Date.AddMinutes((int)p["recoverTime"])).SelectMany(at => new[] { at, at.AddDays(1) }).Where(at => at > now);
			return times.Any() ? (int)Math.Ceiling((times.Min() - now).TotalSeconds) : 0;
		}

		/// <summary>The tower map: energy, and each tower's cost, intervals, the player's farthest wave and its waves' monsters and rewards.</summary>
		JsonObject TowerEnter(Player me)
		{
			var towers = new JsonObject();
			foreach (var kv in (JsonObject)Towers()["towers"])
			{
				int reached = me.Attrs.TryGetValue("tower_" + kv.Key, out object r) && r != null ? Convert.ToInt32(r) : 0;
				var waves = new JsonArray();
				foreach (JsonNode w in (JsonArray)kv.Value["waves"])
				{
					// Each monster as the event's stage list reads it (icon, isRare); a wave's recommended gear score when it has one.
					var wave = new JsonObject { ["waveIndex"] = (int)w["waveIndex"], ["monsters"] = new JsonArray(((JsonObject)w["enemies"]).Select(e => (JsonNode)new JsonObject { ["icon"] = e.Key, ["isRare"] = false }).ToArray()),
						["rewards"] = w["rewards"] == null ? new JsonArray() : w["rewards"].DeepClone() };
					if (w["recommendedGS"] != null) wave["recommendedGS"] = (int)w["recommendedGS"];
					waves.Add(wave);
				}
				towers[kv.Key] = new JsonObject { ["max_index"] = reached, ["all_role_max_index"] = reached, ["cost"] = (int)kv.Value["cost"],
					["cp_interval"] = (int)kv.Value["cp_interval"], ["st_interval"] = (int)kv.Value["st_interval"], ["waves"] = waves };
			}
			return new JsonObject { ["energy"] = Energy(me), ["max_energy"] = TowerInt("max_energy"), ["energy_price"] = TowerInt("energy_price"),
				["friend_data"] = new JsonObject(), ["towers"] = towers };
		}

		/// <summary>A tower battle from the given wave to the next checkpoint: its cost in energy is taken, and the waves come with it.</summary>
		JsonObject TowerStart(Player me, JsonObject data)
		{
			string towerId = (string)data["tower_id"];
			int wave = (int)data["wave_index"];
			JsonNode tower = Towers()["towers"][towerId] ?? throw new Fail(ErrorType.CGS_ERROR, "No tower " + towerId);
			int energy = Energy(me) - (int)tower["cost"];
			if (energy < 0)
				throw new Fail(ErrorType.CGS_ERROR, "Not enough energy");
			me.Attrs["tower_energy"] = energy;
			me.Attrs["tower_battle"] = towerId;
			vpStarts[me.Id] = data;
			var waves = new JsonArray();
			foreach (JsonNode w in (JsonArray)tower["waves"])
				if ((int)w["waveIndex"] >= wave && (int)w["waveIndex"] < wave + (int)tower["cp_interval"])
				{
					JsonArray one = Wave((int)w["waveIndex"], (int)w["finishTime"], (JsonObject)w["enemies"], (int)w["successKillCount"]);
					one.Add(w["vp"] == null ? 0 : (int)w["vp"]);
					one.Add((int)w["maxSimultaneous"]);
					one.Add(new JsonArray());
					waves.Add(one);
				}
			JsonObject reply = Start(me, new JsonObject { ["wave"] = waves });
			reply["energy"] = energy;
			return reply;
		}

		/// <summary>A tower battle's end: its result as a battle's (battle_rw); a signed pass records the wave reached and gives that wave's rewards (savepoint_rw).</summary>
		JsonObject TowerEnd(Player me, JsonObject data)
		{
			int wave = (int)data["wave_index"];
			var reply = new JsonObject { ["battle_rw"] = End(me, data, wave.ToString()) };
			if ((int)data["pass"] == 1 && me.Attrs.TryGetValue("tower_battle", out object t) && t is string towerId)
			{
				string key = "tower_" + towerId;
				int reached = me.Attrs.TryGetValue(key, out object r) && r != null ? Convert.ToInt32(r) : 0;
				me.Attrs[key] = Math.Max(reached, wave);
				JsonNode w = ((JsonArray)Towers()["towers"][towerId]["waves"]).FirstOrDefault(x => (int)x["waveIndex"] == wave);
				var rewards = new Dictionary<string, int>();
				foreach (JsonNode reward in w?["rewards"] as JsonArray ?? new JsonArray())
					rewards[(string)reward["itemID"]] = (int)reward["count"];
				reply["savepoint_rw"] = new JsonObject { ["items"] = AddItems(me, rewards) };
			}
			return reply;
		}

		/// <summary>Energy bought with gems, at the tower's price a point, never above the maximum.</summary>
		JsonObject BuyEnergy(Player me, int value)
		{
			int hc = Economy.Int(me, "hc_current");
			int points = Math.Min(value, TowerInt("max_energy") - Energy(me));
			int price = points * TowerInt("energy_price");
			if (points <= 0 || price > hc)
				throw new Fail(ErrorType.CGS_ERROR, "Energy cannot be bought");
			Economy.Pay(me, 0, price);
			me.Attrs["tower_energy"] = Energy(me) + points;
			return new JsonObject { ["energy"] = Energy(me), ["hc_current"] = hc - price };
		}

		/// <summary>One energy refill item of the bag used up: the energy rises by its item data's first effect, never above the maximum.</summary>
		JsonObject ConsumeEnergyItem(Player me, int itemPos)
		{
			JsonObject inventory = Inventory(me);
			JsonArray all = (JsonArray)inventory["_inventory"];
			JsonNode item = all.FirstOrDefault(i => (int)i["_inventoryPos"] == itemPos) ?? throw new Fail(ErrorType.CGS_ERROR, "No item at " + itemPos);
			JsonNode data = Economy.Table(settings, "ItemDataList").FirstOrDefault(r => (string)r["_id"] == (string)item["_itemDataId"]);
			if ((string)data?["_type"] != "EnergyRefill")
				throw new Fail(ErrorType.CGS_ERROR, "Not an energy refill: " + (string)item["_itemDataId"]);
			int energy = Math.Min(TowerInt("max_energy"), Energy(me) + (data["_effect1"] == null ? 0 : (int)(double)data["_effect1"]));
			item["_amount"] = (int)item["_amount"] - 1;
			if ((int)item["_amount"] <= 0) all.Remove(item);
			me.Attrs[Role(me) + "_inventory"] = inventory.ToJsonString();
			me.Attrs["tower_energy"] = energy;
			return new JsonObject { ["energy"] = energy };
		}
	}
}
