// Stands in for the custom game server's offer replies (tapjoy: a watched video offer's reward, video and offer-wall gems).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using zenmetor.Telbeto;

namespace GameServer
{
	public class Events
	{
		readonly Settings settings;
		readonly Economy economy;

		public Events(Settings settings, Economy economy)
		{
			this.settings = settings;
			this.economy = economy;
		}

		/// <summary>The reply to an offer message, or null when it is none of them.</summary>
		public JsonObject Handle(Player me, JsonObject request, string type, string op)
		{
			if (type == "tapjoy" && op == "claim_cva")
				return ClaimOffer(me, request);
			if (type == "tapjoy" && op.StartsWith("claim_"))
			{
				// Gems a video or the offer wall paid (the amount the ad plug-in reported).
				int hc = (me.Attrs.TryGetValue("hc_current", out object v) && v != null ? Convert.ToInt32(v.ToString()) : 0) + int.Parse(Town.Decrypt((string)request["value"]));
				me.Attrs["hc_current"] = hc;
				return new JsonObject { ["hc_current"] = hc };
			}
			return null;
		}

		/// <summary>A video offer's reward: only items the client's offer table (CVAData) lists for that offer, in its counts.</summary>
		JsonObject ClaimOffer(Player me, JsonObject request)
		{
			string id = (string)request["cvaId"];
			string file = Directory.GetFiles(settings.AssetsFolder, "CVAData.asset.json", SearchOption.AllDirectories).FirstOrDefault();
			JsonObject offer = (file == null ? new JsonArray() : (JsonArray)JsonNode.Parse(File.ReadAllText(file))["data"])
				.OfType<JsonObject>().FirstOrDefault(o => (string)o["offerId"] == id) ?? throw new Fail(ErrorType.CGS_ERROR, "No offer " + id);
			var listed = ((JsonArray)offer["offerItemIds"]).Select((item, i) => ((string)item, (int)offer["rewardCounts"][i])).ToList();
			var rewards = (request["props"] as JsonArray ?? new JsonArray()).Select(p => JsonNode.Parse(Town.Decrypt((string)p)))
				.Select(p => ((string)p["prop_id"], int.Parse(p["count"].ToString()))).ToList();
			if (rewards.Count == 0 || rewards.Any(r => !listed.Contains(r)))
				throw new Fail(ErrorType.CGS_ERROR, "Not a reward of offer " + id);
			JsonObject reply = economy.Grant(me, rewards);
			reply["cvaId"] = id;
			return reply;
		}
	}
}
