// Stands in for the custom game server's friend and mail replies: friend requests by nickname and their mails, the friend lists, gift mail attachments.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using zenmetor.Telbeto;

namespace GameServer
{
	public class Friends
	{
		readonly Store store;
		readonly Economy economy;
		readonly Action<Mail> post;

		public Friends(Store store, Economy economy, Action<Mail> post)
		{
			this.store = store;
			this.economy = economy;
			this.post = post;
		}

		/// <summary>The reply to a friend or mail message, or null when it is none of them.</summary>
		public JsonObject Handle(Player me, JsonObject request, string type, string op)
		{
			switch (type + "/" + op)
			{
			case "mail/receive_gift":
				return ReceiveGift(me, (string)request["mail_id"]);
			case "friend/SendFriendRequest":
				Player to = store.Players.Find(p => p.Nick == (string)request["nickname"] && p != me) ?? throw new Fail(ErrorType.CGS_ERROR, "No player of that nickname");
				Send(me.Id, to.Id, "Friend", new JsonObject { ["op"] = "FriendRequest", ["from"] = me.Id, ["name"] = me.Nick });
				return new JsonObject { ["nickname"] = to.Nick };
			case "friend/AcceptFriendRequest":
			case "friend/AcceptAndAddFriendRequest":
				Player from = store.ById((string)request["playerid"]) ?? throw new Fail(ErrorType.INVALID_PLAYERID);
				Befriend(me, from.Id, true);
				Befriend(from, me.Id, true);
				Send(me.Id, from.Id, "Friend", new JsonObject { ["op"] = "FriendAccept", ["from"] = me.Id, ["name"] = me.Nick });
				return new JsonObject { ["playerid"] = from.Id };
			case "friend/DeleteFriendRequest":
				string id = (string)request["playerid"];
				Befriend(me, id, false);
				if (store.ById(id) is Player other) Befriend(other, me.Id, false);
				return new JsonObject { ["playerid"] = id };
			}
			return null;
		}

		/// <summary>Posts a mail (its body JSON) and tells the receiver if online.</summary>
		public void Send(string from, string to, string tag, JsonObject body)
		{
			var m = new Mail { Id = store.NewId(), From = from, To = to, Subject = tag, Body = body.ToJsonString(), Created = DateTime.UtcNow };
			m.Tags.Add(tag);
			store.Mails.Add(m);
			post(m);
		}

		// The FriendList attribute: a JSON array of player ids.
		static void Befriend(Player p, string id, bool add)
		{
			JsonArray list = p.Attrs.TryGetValue("FriendList", out object v) && v is string s ? (JsonArray)JsonNode.Parse(s) : new JsonArray();
			var ids = list.Select(n => (string)n).Where(i => i != id).ToList();
			if (add) ids.Add(id);
			p.Attrs["FriendList"] = new JsonArray(ids.Select(i => (JsonNode)i).ToArray()).ToJsonString();
		}

		// A gift mail's attachments ([{prop_id, count}] in its body) go to the player, and the mail goes.
		JsonObject ReceiveGift(Player me, string mailId)
		{
			Mail m = store.Mails.Find(x => x.Id == mailId && x.To == me.Id) ?? throw new Fail(ErrorType.INVALID_MAIL_ID);
			JsonArray attachments = JsonNode.Parse(m.Body)["attachments"] as JsonArray ?? new JsonArray();
			JsonObject reply = economy.Grant(me, attachments.Select(a => ((string)a["prop_id"], (int)(double)a["count"])));
			store.Mails.Remove(m);
			return reply;
		}
	}
}
