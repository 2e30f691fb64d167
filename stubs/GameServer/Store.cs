// Stands in for the maker's server storage: players, attributes, mail, groups, leaderboards and the rest, kept in one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using zenmetor.Telbeto;

namespace GameServer
{
	public class Player
	{
		public string Id, Nick, Password, Email, EmailPassword, FacebookId, Session, PushToken;
		public bool Banned;
		public DateTime? BlockedUntil;
		public List<string> LoginIds = new List<string>();
		public Dictionary<string, object> Attrs = new Dictionary<string, object>();
		public Dictionary<int, long> Currencies = new Dictionary<int, long>();
		public List<string> Receipts = new List<string>();
		/// <summary>Gems taken while the current custom game server message is answered (not stored).</summary>
		[System.Text.Json.Serialization.JsonIgnore] public int Spent;
	}

	public class Mail
	{
		public string Id, From, To, Subject, Body;
		public bool Read;
		public DateTime Created;
		public DateTime? Expiry;
		public List<string> Tags = new List<string>();
	}

	public class Group
	{
		public string Id, Name, Type, Owner;
		public bool Open;
		public DateTime Updated;
		public Dictionary<string, object> Attrs = new Dictionary<string, object>();
		public Dictionary<string, Dictionary<string, object>> Members = new Dictionary<string, Dictionary<string, object>>();
		public List<Pending> Requests = new List<Pending>(), Invites = new List<Pending>();
	}

	/// <summary>A join request (From asks) or an invitation (From invites To) waiting on a group.</summary>
	public class Pending
	{
		public string Id, From, To;
		public DateTime Created;
	}

	public class Entry { public long Value; public string Extra; }

	public class Doc
	{
		public string Id, OwnerId;
		public DocumentOwnerType OwnerType;
		public byte[] Data;
		public List<string> Tags = new List<string>();
	}

	public class Queued
	{
		public string Id, Owner, Target, Queue, Type;
		public bool Claiming;
		public int Quantity, Weight;
		public DateTime Expiry;
		public Dictionary<string, object> Attrs = new Dictionary<string, object>();
	}

	/// <summary>Everything the server remembers; one lock guards it, each change is written back to the file.</summary>
	public class Store
	{
		public List<Player> Players = new List<Player>();
		public List<Mail> Mails = new List<Mail>();
		public List<Group> Groups = new List<Group>();
		public Dictionary<string, Dictionary<string, Entry>> Boards = new Dictionary<string, Dictionary<string, Entry>>();
		public Dictionary<string, Dictionary<string, long>> Matchmaking = new Dictionary<string, Dictionary<string, long>>();
		public List<Doc> Docs = new List<Doc>();
		public List<Queued> Queue = new List<Queued>();
		public Dictionary<string, List<CatalogProduct>> Catalog = new Dictionary<string, List<CatalogProduct>>();
		public List<CalendarEventSummary> Calendar = new List<CalendarEventSummary>();
		public long NextId = 1;

		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
		string path;

		public static Store Load(string folder)
		{
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, "store.json");
			Store s = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), Options) : new Store();
			s.path = file;
			foreach (Player p in s.Players) Plain(p.Attrs);
			foreach (Queued q in s.Queue) Plain(q.Attrs);
			foreach (Group g in s.Groups)
			{
				Plain(g.Attrs);
				foreach (var m in g.Members.Values) Plain(m);
			}
			return s;
		}

		public void Save()
		{
			File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(this, Options));
			File.Move(path + ".tmp", path, true);
		}

		public string NewId() { return (NextId++).ToString("x8") + Guid.NewGuid().ToString("N").Substring(0, 16); }

		public Player ById(string id) { return Players.Find(p => p.Id == id); }

		public PlayerInfo Info(string id)
		{
			Player p = ById(id);
			return new PlayerInfo(id, p == null ? null : p.Nick);
		}

		public Player NewPlayer(string loginId, string password)
		{
			var p = new Player { Id = NewId(), Password = password };
			p.Nick = "Player" + p.Id.Substring(0, 8);
			if (loginId != null) p.LoginIds.Add(loginId);
			Players.Add(p);
			return p;
		}

		public Group FindGroup(string name, string type) { return Groups.Find(g => g.Name == name && g.Type == type); }

		// A value read back from the file is a JsonElement: turn it into the plain value the client sent.
		static void Plain(Dictionary<string, object> d)
		{
			foreach (string k in d.Keys.ToList())
				if (d[k] is JsonElement e)
					d[k] = e.ValueKind switch
					{
						JsonValueKind.String => e.GetString(),
						JsonValueKind.True => true,
						JsonValueKind.False => false,
						JsonValueKind.Number => e.TryGetInt32(out int i) ? i : e.TryGetInt64(out long l) ? l : (object)e.GetDouble(),
						JsonValueKind.Null => null,
						_ => e.GetRawText(),
					};
		}
	}
}
