// Stands in for the custom game server's town replies: the tournament list, gift mail, the config version, the live-ops version and maintenance (get_cgs_name), the daily bonus.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using zenmetor.Telbeto;

namespace GameServer
{
	public class Town
	{
		static readonly string[] Roles = { "mage", "warrior", "monk" };
		readonly Settings settings;

		public Town(Settings settings)
		{
			this.settings = settings;
		}

		/// <summary>The tournaments running, as the content folder's tournaments.json lists them.</summary>
		internal static JsonArray Tournaments(Settings settings)
		{
			string file = Path.Combine(settings.ContentFolder, "tournaments.json");
			return File.Exists(file) ? (JsonArray)JsonNode.Parse(File.ReadAllText(file)) : new JsonArray();
		}

		/// <summary>The reply to a town message, or null when it is none of them.</summary>
		public JsonNode Handle(Player me, JsonObject request, string type, string op, string cgsId)
		{
			switch (type + "/" + op)
			{
			case "tournament/get_tournament_list":
				return Tournaments(settings);
			case "gift/refresh_gift_mail":
				return new JsonObject();
			case "status/configVersion":
				return new JsonObject { ["uuid"] = LiveOpsVersion() };
			case "get_cgs_name/":
				return CgsName(cgsId);
			case "daily_bonus/claim":
				return ClaimDailyBonus(me, request);
			}
			return null;
		}

		/// <summary>Live-ops files lie under &lt;content&gt;/ralnofen/None/live/ops/&lt;folder&gt;/&lt;version&gt;; the highest version is current.</summary>
		string LiveOpsVersion()
		{
			string root = Path.Combine(settings.ContentFolder, "ralnofen", "None", "live", "ops");
			return Directory.Exists(root)
				? Directory.GetFiles(root, "*", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(v => Version.Parse(v)).LastOrDefault() ?? "" : "";
		}

		/// <summary>
		/// The live-ops version, its modification of highest priority (mid), the CGS to use, and the maintenance state:
		/// live/status.json may set "maintain_at" (UTC time, the countdown runs to it; none once it has passed) and "closed_service".
		/// </summary>
		JsonObject CgsName(string cgsId)
		{
			string version = LiveOpsVersion();
			string mid = "";
			if (version.Length > 0)
			{
				string path = Path.Combine(settings.ContentFolder, "ralnofen", "None", "live", "ops", version.Substring(0, version.LastIndexOf('.')), version);
				mid = ((JsonObject)JsonNode.Parse(File.ReadAllText(path))).OrderByDescending(m => (int?)m.Value["conditions"]?["priority"] ?? 0).Select(m => m.Key).FirstOrDefault() ?? "";
			}
			string statusFile = Path.Combine(settings.ContentFolder, "ralnofen", "None", "live", "status.json");
			JsonObject status = File.Exists(statusFile) ? (JsonObject)JsonNode.Parse(File.ReadAllText(statusFile)) : new JsonObject();
			int remain = status["maintain_at"] == null ? -1
				: Math.Max(-1, (int)(DateTime.Parse((string)status["maintain_at"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal) - DateTime.UtcNow).TotalSeconds);
			return new JsonObject
			{
				["version"] = version, ["mid"] = mid, ["cgs_id"] = cgsId, ["remain_maintain_time"] = remain,
				["closed_service"] = status["closed_service"]?.DeepClone() ?? new JsonArray(),
			};
		}

		/// <summary>
		/// Once a UTC day: records the claim in the account's server part (account_server) and grants the reward the client names,
		/// soft currency to the current role, hard currency to the account.
		/// </summary>
		JsonObject ClaimDailyBonus(Player me, JsonObject request)
		{
			JsonObject account = me.Attrs.TryGetValue("account_server", out object a) && a != null ? (JsonObject)JsonNode.Parse(a.ToString()) : new JsonObject();
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			long last = account["_dailyBonusClaimTime"] != null ? (long)(double)account["_dailyBonusClaimTime"] : 0;
			if (DateTimeOffset.FromUnixTimeSeconds(last).UtcDateTime.Date >= DateTime.UtcNow.Date)
				throw new Fail(ErrorType.CGS_ERROR, "The daily bonus is claimed already");
			foreach (string key in new[] { "_activeDays", "_vipLevel", "_vipTime", "_totalIAPTimes" })
				if (account[key] == null) account[key] = 0.0;
			account["_activeDays"] = (double)account["_activeDays"] + 1;
			account["_dailyBonusClaimTime"] = (double)now;
			me.Attrs["account_server"] = account.ToJsonString();
			var reply = new JsonObject { ["_dailyBonusClaimTime"] = now, ["_activeDays"] = (double)account["_activeDays"] };
			int amount = int.Parse(Decrypt((string)request["value"]));
			string item = (string)request["item_id"];
			if (item == "hard_currency")
				reply["hc_current"] = (int)(me.Attrs["hc_current"] = Convert.ToInt32(me.Attrs.TryGetValue("hc_current", out object hc) ? hc ?? 0 : 0) + amount);
			else if (item == "money")
			{
				string key = Roles[Convert.ToInt32(me.Attrs.TryGetValue("role_current", out object r) ? r ?? 0 : 0)] + "_sc_current";
				reply["sc_current"] = (int)(me.Attrs[key] = Convert.ToInt32(me.Attrs.TryGetValue(key, out object sc) ? sc ?? 0 : 0) + amount);
			}
			return reply;
		}

		/// <summary>A value the client encrypted with its protocol key (Utils.DesEncrypt).</summary>
		internal static string Decrypt(string text)
		{
			byte[] key = Encoding.ASCII.GetBytes("KEY_PLAC"), cipher = Convert.FromBase64String(text);
			using (DES des = DES.Create())
				return Encoding.UTF8.GetString(des.CreateDecryptor(key, key).TransformFinalBlock(cipher, 0, cipher.Length));
		}
	}
}
