// Stands in for the custom game server's store (gifts too), sell, fusion, evolution, rune socket, medallion, skill rank and gacha replies: prices and tables from the client's own assets, the player's currencies and bag from its attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using zenmetor.Telbeto;

namespace GameServer
{
	public class Economy
	{
		static readonly string[] Roles = { "mage", "warrior", "monk" };
		// The item types whose items stack in one bag slot (PlayerInventory.IsCanDuplicate).
		static readonly string[] Stackable = { "Gem", "Drug", "Element", "Drill", "Rune", "MedallionDamage", "MedallionChance", "EnergyRefill" };
		readonly Settings settings;
		readonly Random random = new Random();

		public Economy(Settings settings)
		{
			this.settings = settings;
		}

		/// <summary>The reply to an economy message, or null when it is none.</summary>
		public JsonObject Handle(Player me, JsonObject request, string type, string op)
		{
			switch (type + "/" + op)
			{
			case "store/buy":
				return Buy(me, request);
			case "store/buy_gift":
				JsonObject gift = Row("GiftDataList", r => (string)r["_id"] == (string)request["id"]) ?? throw new Fail(ErrorType.CGS_ERROR, "Unknown gift " + (string)request["id"]);
				Pay(me, Num(gift["_priceSc"]), Num(gift["_priceHc"]));
				return Reply(me, null);
			case "skill/upgrade_skill":
				return UpgradeSkill(me, (string)request["skill_id"]);
			case "store/sell":
				return Sell(me, request);
			case "fusion/do_fusion":
				return Fuse(me, (int)request["FusionItemPos"], ((JsonArray)request["MaterialItemPosList"]).Select(p => (int)p).ToList());
			case "evolution/do_evolution":
				return Evolve(me, (int)request["evolution_item_pos"]);
			case "rune_socket/drill":
				return Drill(me, (int)request["inventoryPos"]);
			case "rune_socket/socket":
				return Socket(me, (int)request["inventoryPos"], (string)request["itemId"]);
			case "rune_socket/rune_remove":
				return RemoveRune(me, (int)request["inventoryPos"]);
			case "rune_socket/rune_upgrade":
				return Combine(me, (int)request["inventoryPos"], (string)request["costType"], "RuneDataList");
			case "medallion/medallion_upgrade":
				JsonObject reply = Combine(me, (int)request["inventoryPos"], (string)request["costType"], "MedallionDataList");
				reply["equipment"] = JsonNode.Parse(Attr(me, Role(me) + "_equipment") as string ?? "[]");
				return reply;
			case "gacha/gacha":
				return Gacha(me, (int)request["count"], (int)request["cost_type"], (string)request["id"]);
			}
			return null;
		}

		// ---------- the player's attributes ----------

		static object Attr(Player me, string key) { return me.Attrs.TryGetValue(key, out object v) ? v : null; }
		internal static int Int(Player me, string key) { object v = Attr(me, key); return v == null ? 0 : Convert.ToInt32(v.ToString()); }
		static string Role(Player me) { return Roles[Int(me, "role_current")]; }
		static string ScKey(Player me) { return Role(me) + "_sc_current"; }

		static JsonObject Inventory(Player me)
		{
			return Attr(me, Role(me) + "_inventory") is string text ? (JsonObject)JsonNode.Parse(text) : new JsonObject { ["_incrementId"] = 0, ["_inventory"] = new JsonArray() };
		}

		static JsonObject Tokens(Player me)
		{
			return Attr(me, Role(me) + "_token") is string text ? (JsonObject)JsonNode.Parse(text) : new JsonObject();
		}

		// Takes the price, or refuses when the player is short of either currency.
		internal static void Pay(Player me, int sc, int hc)
		{
			if (sc > Int(me, ScKey(me)) || hc > Int(me, "hc_current"))
				throw new Fail(ErrorType.CGS_ERROR, "Not enough currency");
			me.Attrs[ScKey(me)] = Int(me, ScKey(me)) - sc;
			me.Attrs["hc_current"] = Int(me, "hc_current") - hc;
			me.Spent += hc;
		}

		// What the client reads back: both currencies, and the bag positions that changed (amount 0 when gone).
		JsonObject Reply(Player me, Bag bag)
		{
			var reply = new JsonObject { ["sc_current"] = Int(me, ScKey(me)), ["hc_current"] = Int(me, "hc_current"), ["bag_size"] = Int(me, "bagsize"), ["token"] = Tokens(me) };
			if (bag != null)
			{
				me.Attrs[Role(me) + "_inventory"] = bag.Inventory.ToJsonString();
				reply["items"] = new JsonArray(bag.Changed.Select(i => i.DeepClone()).ToArray());
			}
			reply["gs"] = GearScores(me);
			return reply;
		}

		/// <summary>
		/// Each role's gear score as the client counts it (UIInventory.RecalculateGearScore, ItemInventory.GetScore): for each equipped item
		/// (whole points), each attribute raised by the item's fusion and evolution effects, times its weight (UpgradeConfigData), at least 1,
		/// and a socketed rune's; then the item sets' bonuses. Kept in the gearscore attribute with each role's best; gives the current role's.
		/// </summary>
		public int GearScores(Player me)
		{
			JsonObject gs = Attr(me, "gearscore") is string text ? (JsonObject)JsonNode.Parse(text) : new JsonObject();
			JsonArray weights = (JsonArray)JsonNode.Parse(File.ReadAllText(Path.Combine(settings.AssetsFolder, "UpgradeConfigData.json")))["_attributeDataList"]["_dataList"];
			Func<string, double, double> score = (type, value) => value <= 0 ? 0 : Math.Max(1, value * (weights.FirstOrDefault(w => (string)w["_type"] == type)?["_value"] is JsonNode weight ? Real(weight) : 1));
			foreach (string role in Roles)
			{
				JsonArray bag = Attr(me, role + "_inventory") is string b ? (JsonArray)JsonNode.Parse(b)["_inventory"] : new JsonArray();
				List<JsonNode> equipped = ((JsonArray)JsonNode.Parse(Attr(me, role + "_equipment") as string ?? "[]")).Select(p => bag.FirstOrDefault(i => (int)i["_inventoryPos"] == (int)p)).Where(i => i != null).ToList();
				double total = 0;
				foreach (JsonNode item in equipped)
				{
					JsonObject data = ItemData((string)item["_itemDataId"]);
					int level = Num(data["_level"]), rare = Num(data["_rareLevel"]), evolution = Num(item["_evolutionLevel"]), fusion = Num(item["_fusionLevel"]);
					List<JsonObject> effects = Table("FusionDataList").OfType<JsonObject>().Where(r => Num(r["_level"]) == level && Num(r["_rareLevel"]) == rare && Num(r["_fusionLevel"]) > 0
						&& (Num(r["_evolutionLevel"]) < evolution || Num(r["_evolutionLevel"]) == evolution && Num(r["_fusionLevel"]) <= fusion))
						.Concat(Table("EvolutionDataList").OfType<JsonObject>().Where(r => Num(r["_level"]) == level && Num(r["_rareLevel"]) == rare && Num(r["_evolutionLevel"]) >= 1 && Num(r["_evolutionLevel"]) <= evolution)).ToList();
					double itemScore = 0;
					foreach (JsonNode att in item["_equipAttList"]?["_list"] as JsonArray ?? new JsonArray())
					{
						double value = Real(att["value"]);
						if (Num(att["nature"]) == 1)
							value = (string)att["type"] == "CRITICAL_STRIKE_CHANCE" ? value + effects.Sum(r => Real(r["_crit_damage"])) : value * (1 + effects.Sum(r => Real(r["_outputEffect"])));
						itemScore += score((string)att["type"], value);
					}
					if (Num(item["_socketState"]) == 2 && Row("RuneDataList", r => (string)r["_id"] == (string)item["_runeItemId"]) is JsonObject rune)
						itemScore += score((string)rune["_attributeType"], Real(rune["_attributeValue"]));
					total += (int)itemScore;
				}
				foreach (JsonObject set in Table("ItemSetsData").OfType<JsonObject>())
				{
					int pieces = ((JsonArray)set["_itemsIDs"]).Count(id => equipped.Any(i => (string)i["_itemDataId"] == (string)id));
					total += ((JsonArray)set["_bonuses"]).TakeWhile(bonus => pieces >= Num(bonus["bonusReq"])).Sum(bonus => Real(bonus["bonusGS"]));
				}
				gs[role] = (int)total;
				gs[role + "_max"] = Math.Max(Num(gs[role + "_max"]), (int)total);
			}
			me.Attrs["gearscore"] = gs.ToJsonString();
			return (int)gs[Role(me)];
		}

		class Bag
		{
			public JsonObject Inventory;
			public JsonArray Items { get { return (JsonArray)Inventory["_inventory"]; } }
			public List<JsonObject> Changed = new List<JsonObject>();

			public JsonObject At(int position)
			{
				return Items.OfType<JsonObject>().FirstOrDefault(i => (int)i["_inventoryPos"] == position) ?? throw new Fail(ErrorType.CGS_ERROR, "No item at " + position);
			}

			public void Touch(JsonObject item)
			{
				if (!Changed.Contains(item)) Changed.Add(item);
			}

			// Takes count of the item at a position; a stack that runs out leaves the bag.
			public void Take(JsonObject item, int count)
			{
				int left = (int)item["_amount"] - count;
				if (left < 0) throw new Fail(ErrorType.CGS_ERROR, "Not enough " + (string)item["_itemDataId"]);
				item["_amount"] = left;
				if (left == 0) Items.Remove(item);
				Touch(item);
			}

			public void Take(string itemId, int count)
			{
				Take(Items.OfType<JsonObject>().FirstOrDefault(i => (string)i["_itemDataId"] == itemId) ?? throw new Fail(ErrorType.CGS_ERROR, "No " + itemId), count);
			}
		}

		/// <summary>Gives the player each (item, count) of a list, as a reward reply (mail attachments, offers).</summary>
		public JsonObject Grant(Player me, IEnumerable<(string Id, int Count)> rewards)
		{
			var bag = new Bag { Inventory = Inventory(me) };
			foreach (var r in rewards) Give(me, bag, r.Id, r.Count);
			return Reply(me, bag);
		}

		/// <summary>Takes a guild donation: the gold, and one of each relic at the positions; xp is the relics' fusion worth.</summary>
		public JsonObject Donate(Player me, int gold, List<int> positions, out int xp)
		{
			Pay(me, gold, 0);
			var bag = new Bag { Inventory = Inventory(me) };
			xp = 0;
			foreach (int position in positions)
			{
				JsonObject item = bag.At(position);
				xp += Num(FusionRow(ItemData((string)item["_itemDataId"]), item, (int)item["_fusionLevel"])?["_outputXp"]);
				bag.Take(item, 1);
			}
			return Reply(me, bag);
		}

		// ---------- the client's tables ----------

		JsonArray Table(string asset)
		{
			return Table(settings, asset);
		}

		internal static JsonArray Table(Settings settings, string asset)
		{
			string file = Path.Combine(settings.AssetsFolder, asset + ".json");
			return File.Exists(file) ? (JsonArray)JsonNode.Parse(File.ReadAllText(file))["_dataList"] : new JsonArray();
		}

		JsonObject Row(string asset, Func<JsonObject, bool> match)
		{
			return Table(asset).OfType<JsonObject>().FirstOrDefault(match);
		}

		JsonObject ItemData(string id)
		{
			return Row("ItemDataList", r => (string)r["_id"] == id) ?? throw new Fail(ErrorType.CGS_ERROR, "Unknown item " + id);
		}

		static int Num(JsonNode n) { return n == null ? 0 : (int)Math.Floor(n.GetValue<double>()); }
		static double Real(JsonNode n) { return n == null ? 0 : n.GetValue<double>(); }

		// Puts items in the bag: a stackable one on its stack, others one to a position.
		void Give(Player me, Bag bag, string itemId, int count)
		{
			if (itemId == "money") { me.Attrs[ScKey(me)] = Int(me, ScKey(me)) + count; return; }
			if (itemId == "hard_currency") { me.Attrs["hc_current"] = Int(me, "hc_current") + count; return; }
			if (itemId.StartsWith("token_"))
			{
				JsonObject tokens = Tokens(me);
				tokens[itemId] = Num(tokens[itemId]) + count;
				me.Attrs[Role(me) + "_token"] = tokens.ToJsonString();
				return;
			}
			bool stacks = Stackable.Contains((string)ItemData(itemId)["_type"]);
			JsonObject stack = stacks ? bag.Items.OfType<JsonObject>().FirstOrDefault(i => (string)i["_itemDataId"] == itemId) : null;
			for (int n = 0; n < (stacks ? 1 : count); n++)
			{
				if (stack == null)
				{
					if (bag.Items.Count >= Int(me, "bagsize")) throw new Fail(ErrorType.CGS_ERROR, "The bag is full", "148");
					int position = (int)bag.Inventory["_incrementId"];
					bag.Inventory["_incrementId"] = position + 1;
					stack = new JsonObject { ["_inventoryPos"] = position, ["_itemDataId"] = itemId, ["_amount"] = 0, ["_isNew"] = 1,
						["_fusionLevel"] = 0, ["_evolutionLevel"] = 0, ["_fusionXp"] = 0, ["_socketState"] = 0, ["_runeItemId"] = "", ["_equipAttList"] = Attributes(ItemData(itemId)) };
					bag.Items.Add(stack);
				}
				stack["_amount"] = (int)stack["_amount"] + (stacks ? count : 1);
				bag.Touch(stack);
				if (!stacks) stack = null;
			}
		}

		// A new item's attributes, rolled in the item table's ranges ("_equipAttList", as the client saves it).
		JsonObject Attributes(JsonObject data)
		{
			var list = new JsonArray();
			for (int i = 0; i < 3; i++)
				if (Real(data["_attrMin" + i]) > 0)
					list.Add(new JsonObject { ["type"] = (string)data["_attrId" + i], ["nature"] = 1,
						["value"] = Real(data["_attrMin" + i]) + random.NextDouble() * (Real(data["_attrMax" + i]) - Real(data["_attrMin" + i])) });
			return new JsonObject { ["_list"] = list };
		}

		/// <summary>
		/// A new player's bags as the item table has them: equipment with its attributes, the items of a stackable kind in one stack.
		/// </summary>
		public JsonObject Outfit(Player me, JsonObject reply)
		{
			foreach (string role in Roles)
			{
				if (!(Attr(me, role + "_inventory") is string text)) continue;
				var bag = new Bag { Inventory = (JsonObject)JsonNode.Parse(text) };
				foreach (JsonObject item in bag.Items.OfType<JsonObject>().ToList())
				{
					JsonObject data = ItemData((string)item["_itemDataId"]);
					JsonObject stack = bag.Items.OfType<JsonObject>().First(i => (string)i["_itemDataId"] == (string)item["_itemDataId"]);
					if (Stackable.Contains((string)data["_type"]) && stack != item)
					{
						stack["_amount"] = (int)stack["_amount"] + (int)item["_amount"];
						bag.Items.Remove(item);
					}
					else if (item["_equipAttList"] == null)
						item["_equipAttList"] = Attributes(data);
				}
				me.Attrs[role + "_inventory"] = bag.Inventory.ToJsonString();
			}
			GearScores(me);
			return reply;
		}

		// ---------- store ----------

		JsonObject Buy(Player me, JsonObject request)
		{
			var bag = new Bag { Inventory = Inventory(me) };
			var order = request["item_list"] is JsonObject list ? list.ToDictionary(p => p.Key, p => (int)p.Value) : new Dictionary<string, int> { [(string)request["id"]] = (int?)request["amount"] ?? 1 };
			foreach (var line in order)
			{
				JsonObject entry = Row("StoreDataList", r => (string)r["_id"] == line.Key) ?? throw new Fail(ErrorType.CGS_ERROR, "Unknown store item " + line.Key);
				JsonObject price = (JsonObject)entry["_normalInfo"];
				Pay(me, Num(price["_softCurrency"]) * line.Value, Num(price["_hardCurrency"]) * line.Value);
				if ((string)entry["_storeType"] == "GRID")
					me.Attrs["bagsize"] = Int(me, "bagsize") + Num(price["_count"]) * line.Value;
				else
					Give(me, bag, (string)price["_itemID"], Num(price["_count"]) * line.Value);
			}
			return Reply(me, bag);
		}

		// The client has already taken the items out and counted the coins; the server does the same on its copy.
		JsonObject Sell(Player me, JsonObject request)
		{
			var bag = new Bag { Inventory = Inventory(me) };
			foreach (JsonNode position in (JsonArray)request["sell_position_list"])
			{
				JsonObject item = bag.At((int)position);
				JsonObject data = ItemData((string)item["_itemDataId"]);
				me.Attrs[ScKey(me)] = Int(me, ScKey(me)) + (int)Math.Round(Real(data["_lootScore"]) * Real(data["_sellFactor"]) * (int)item["_amount"], MidpointRounding.AwayFromZero);
				bag.Items.Remove(item);
			}
			me.Attrs[Role(me) + "_inventory"] = bag.Inventory.ToJsonString();
			if (request["equipment_position_list"] is JsonArray equipped) me.Attrs[Role(me) + "_equipment"] = equipped.ToJsonString();
			return Reply(me, null);
		}

		// ---------- upgrades ----------

		// The role's skill takes its next rank (<role>_skill, as the client reads it: [[id, rank]...]) for that rank's price in the client's table.
		JsonObject UpgradeSkill(Player me, string id)
		{
			JsonArray skills = (JsonArray)JsonNode.Parse(Attr(me, Role(me) + "_skill") as string ?? "[]");
			JsonArray skill = skills.OfType<JsonArray>().FirstOrDefault(e => (string)e[0] == id);
			int rank = skill == null ? 0 : Num(skill[1]);
			JsonArray ranks = (JsonArray)Row("SkillUpgradeDataList", r => (string)r["_skillId"] == id && ((string)r["_enemyId"]).StartsWith(Role(me)))?["_upgradeDataList"]
				?? throw new Fail(ErrorType.CGS_ERROR, "Unknown skill " + id);
			if (rank + 1 >= ranks.Count) throw new Fail(ErrorType.CGS_ERROR, "The skill is at its top rank");
			Pay(me, Num(ranks[rank + 1]["_costSc"]), Num(ranks[rank + 1]["_costHc"]));
			if (skill == null) skills.Add(skill = new JsonArray(id, 0));
			skill[1] = rank + 1;
			me.Attrs[Role(me) + "_skill"] = skills.ToJsonString();
			return Reply(me, null);
		}

		JsonObject FusionRow(JsonObject data, JsonObject item, int fusionLevel)
		{
			return Row("FusionDataList", r => Num(r["_level"]) == Num(data["_level"]) && Num(r["_rareLevel"]) == Num(data["_rareLevel"])
				&& Num(r["_evolutionLevel"]) == (int)item["_evolutionLevel"] && Num(r["_fusionLevel"]) == fusionLevel);
		}

		JsonObject EvolutionRow(JsonObject data, int evolutionLevel)
		{
			return Row("EvolutionDataList", r => Num(r["_level"]) == Num(data["_level"]) && Num(r["_rareLevel"]) == Num(data["_rareLevel"]) && Num(r["_evolutionLevel"]) == evolutionLevel)
				?? throw new Fail(ErrorType.CGS_ERROR, "No evolution row");
		}

		// The materials' XP goes into the item, which levels up while a next fusion level takes it; coins are XP x the item's rate x its part's factor.
		JsonObject Fuse(Player me, int target, List<int> materials)
		{
			var bag = new Bag { Inventory = Inventory(me) };
			JsonObject item = bag.At(target);
			JsonObject data = ItemData((string)item["_itemDataId"]);
			int xp = 0;
			foreach (int position in materials)
			{
				JsonObject material = bag.At(position);
				xp += Num(FusionRow(ItemData((string)material["_itemDataId"]), material, (int)material["_fusionLevel"])?["_outputXp"]);
				bag.Take(material, (int)material["_amount"]);
			}
			JsonObject factor = ((JsonArray)JsonNode.Parse(File.Exists(Path.Combine(settings.AssetsFolder, "UpgradeConfigData.json")) ? File.ReadAllText(Path.Combine(settings.AssetsFolder, "UpgradeConfigData.json")) : "{}")?["_fusionConfigList"] ?? new JsonArray())
				.OfType<JsonObject>().FirstOrDefault(f => (string)f["_part"] == (string)data["_part"]);
			Pay(me, (int)(xp * Real(FusionRow(data, item, (int)item["_fusionLevel"])?["_needSc"]) * (factor == null ? 1 : Real(factor["_factor"]))), 0);
			int itemXp = (int)item["_fusionXp"] + xp;
			for (JsonObject row = FusionRow(data, item, (int)item["_fusionLevel"]); row != null && FusionRow(data, item, (int)item["_fusionLevel"] + 1) != null && itemXp >= Num(row["_needXp"]); row = FusionRow(data, item, (int)item["_fusionLevel"]))
			{
				itemXp -= Num(row["_needXp"]);
				item["_fusionLevel"] = (int)item["_fusionLevel"] + 1;
			}
			item["_fusionXp"] = itemXp;
			bag.Changed.Clear();
			bag.Touch(item);
			JsonObject reply = Reply(me, bag);
			reply["xp_sum"] = xp;
			return reply;
		}

		// The stage reached takes the materials and coins the client showed (its row); fusion starts again from 0.
		JsonObject Evolve(Player me, int position)
		{
			var bag = new Bag { Inventory = Inventory(me) };
			JsonObject item = bag.At(position);
			JsonObject row = EvolutionRow(ItemData((string)item["_itemDataId"]), (int)item["_evolutionLevel"]);
			foreach (JsonObject need in ((JsonArray)row["_needList"]).OfType<JsonObject>())
				bag.Take((string)need["_itemId"], Num(need["_count"]));
			Pay(me, Num(row["_costSc"]), 0);
			item["_evolutionLevel"] = (int)item["_evolutionLevel"] + 1;
			item["_fusionLevel"] = 0;
			item["_fusionXp"] = 0;
			bag.Touch(item);
			return Reply(me, bag);
		}

		// A socket is drilled with drill items when the player holds enough, else for gems.
		JsonObject Drill(Player me, int position)
		{
			var bag = new Bag { Inventory = Inventory(me) };
			JsonObject item = bag.At(position);
			JsonObject row = EvolutionRow(ItemData((string)item["_itemDataId"]), (int)item["_evolutionLevel"]);
			int held = bag.Items.OfType<JsonObject>().Where(i => (string)i["_itemDataId"] == (string)row["_drillItemId"]).Sum(i => (int)i["_amount"]);
			if (Num(row["_drillItemCount"]) > 0 && held >= Num(row["_drillItemCount"]))
				bag.Take((string)row["_drillItemId"], Num(row["_drillItemCount"]));
			else
				Pay(me, 0, Num(row["_drillHc"]));
			item["_socketState"] = 1;
			bag.Touch(item);
			return Reply(me, bag);
		}

		JsonObject Socket(Player me, int position, string runeId)
		{
			var bag = new Bag { Inventory = Inventory(me) };
			JsonObject item = bag.At(position);
			JsonObject rune = Row("RuneDataList", r => (string)r["_id"] == runeId) ?? throw new Fail(ErrorType.CGS_ERROR, "Unknown rune " + runeId);
			if ((int)item["_socketState"] != 1) throw new Fail(ErrorType.CGS_ERROR, "No empty socket");
			Pay(me, (int)Math.Floor(Real(EvolutionRow(ItemData((string)item["_itemDataId"]), (int)item["_evolutionLevel"])["_socketingSc"]) * Num(rune["_socketingSc"])), 0);
			bag.Take(runeId, 1);
			item["_socketState"] = 2;
			item["_runeItemId"] = runeId;
			bag.Touch(item);
			return Reply(me, bag);
		}

		// The rune comes out of the socket, for gems, back into the bag.
		JsonObject RemoveRune(Player me, int position)
		{
			var bag = new Bag { Inventory = Inventory(me) };
			JsonObject item = bag.At(position);
			string runeId = (string)item["_runeItemId"];
			JsonObject rune = Row("RuneDataList", r => (string)r["_id"] == runeId) ?? throw new Fail(ErrorType.CGS_ERROR, "No rune in the socket");
			Pay(me, 0, Num(EvolutionRow(ItemData((string)item["_itemDataId"]), (int)item["_evolutionLevel"])["_removeHc"]) * Num(rune["_removeHc"]));
			item["_socketState"] = 1;
			item["_runeItemId"] = "";
			bag.Touch(item);
			Give(me, bag, runeId, 1);
			return Reply(me, bag);
		}

		// Runes or medallions of a kind combine into the next: for gems always, for coins at the row's chance; a failure leaves its consolation items.
		JsonObject Combine(Player me, int position, string costType, string table)
		{
			var bag = new Bag { Inventory = Inventory(me) };
			JsonObject stack = bag.At(position);
			JsonObject row = Row(table, r => (string)r["_id"] == (string)stack["_itemDataId"]);
			if (row == null || !(bool)row["_isCanUpgrade"]) throw new Fail(ErrorType.CGS_ERROR, "It does not combine");
			bool hc = costType == "hc";
			Pay(me, hc ? 0 : Num(row["_costSc"]), hc ? Num(row["_costHc"]) : 0);
			bag.Take(stack, Num(row["_upgradeCount"]));
			bool success = hc || random.NextDouble() < Real(row["_scSuccessRate"]);
			string gain = success ? (string)row["_successItemId"] : (string)row["_failItemId"];
			if (!string.IsNullOrEmpty(gain))
				Give(me, bag, gain, Num(row[success ? "_successItemCount" : "_failItemCount"]));
			JsonObject reply = Reply(me, bag);
			reply["is_success"] = success ? "1" : "0";
			return reply;
		}

		// ---------- gacha ----------

		// cost_type: 2 tokens, 3 coins, 4 gems; count -1 draws as many as the tokens, the bag and ten allow.
		// The player's gacha_info (as the client reads it) keeps its discount list and each role's draws of each gacha (current_times).
		JsonObject Gacha(Player me, int count, int costType, string id)
		{
			JsonObject gacha = Row("GachaItemList", r => (string)r["_id"] == id) ?? throw new Fail(ErrorType.CGS_ERROR, "Unknown gacha " + id);
			var bag = new Bag { Inventory = Inventory(me) };
			string draws = count == 10 ? "10" : "1";
			if (costType == 2)
			{
				string token = (string)gacha["_cost_" + draws + "_itemId"];
				JsonObject tokens = Tokens(me);
				if (count < 0) count = Math.Min(10, Math.Min(Num(tokens[token]), Int(me, "bagsize") - bag.Items.Count));
				int price = Num(gacha["_cost_" + draws + "_itemCount"]) == 0 ? count : Num(gacha["_cost_" + draws + "_itemCount"]);
				if (price <= 0 || Num(tokens[token]) < price) throw new Fail(ErrorType.CGS_ERROR, "Not enough " + token);
				tokens[token] = Num(tokens[token]) - price;
				me.Attrs[Role(me) + "_token"] = tokens.ToJsonString();
			}
			else
				Pay(me, costType == 3 ? Num(gacha["_cost_" + draws + "_sc"]) : 0, costType == 4 ? Num(gacha["_cost_" + draws + "_hc"]) : 0);
			JsonArray loot = (JsonArray)Row("GachaGroupList", g => (string)g["_groupId"] == (string)gacha["_chase_group"])?["_lootList"] ?? throw new Fail(ErrorType.CGS_ERROR, "No loot");
			var result = new JsonArray();
			for (int n = 0; n < count; n++)
			{
				int roll = random.Next(loot.Sum(l => Num(l["_weight"])));
				JsonObject won = loot.OfType<JsonObject>().First(l => (roll -= Num(l["_weight"])) < 0);
				Give(me, bag, (string)won["_itemId"], Math.Max(1, Num(won["_count"])));
				result.Add(new JsonObject { ["prop_id"] = (string)won["_itemId"], ["count"] = Math.Max(1, Num(won["_count"])) });
			}
			JsonObject info = Attr(me, "gacha_info") is string text ? (JsonObject)JsonNode.Parse(text) : new JsonObject { ["discount"] = new JsonArray() };
			JsonObject times = info[Role(me)] as JsonObject ?? (JsonObject)(info[Role(me)] = new JsonObject());
			int drawn = Num(times[id]) + count;
			times[id] = drawn;
			me.Attrs["gacha_info"] = info.ToJsonString();
			JsonObject reply = Reply(me, bag);
			reply["result"] = result;
			reply["gacha_info"] = info;
			reply["current_times"] = drawn;
			return reply;
		}
	}
}
