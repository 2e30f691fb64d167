// Stands in for the maker's edge services: answers each request of the client's protocol with its typed response, computed from the request and the store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using zenmetor.Telbeto;

namespace GameServer
{
	/// <summary>A request the server refuses: the response goes back with FAILURE and this error type (a game server reply's payload names its code).</summary>
	public class Fail : Exception
	{
		public readonly ErrorType Type;
		// A custom game server refusal's error code, which the client reads from the reply payload ({"error_code": ...}).
		public readonly string Code;
		public Fail(ErrorType type, string description = null, string code = null) : base(description ?? type.ToString()) { Type = type; Code = code; }
	}

	public partial class Services
	{
		readonly Store store;
		readonly Cgs cgs;
		readonly Dictionary<string, Conn> online = new Dictionary<string, Conn>();
		readonly Dictionary<string, HashSet<string>> rooms = new Dictionary<string, HashSet<string>>();

		public Services(Store store, Settings settings)
		{
			this.store = store;
			cgs = new Cgs(store, settings);
			cgs.Post = m => Push(m.To, new MailMessageNotification { message = Message(m) });
		}

		/// <summary>
		/// The typed response of a request: fields of the same name are echoed (passthrough, groupName,
		/// leaderboardName...), the rest are filled by the request's handler.
		/// </summary>
		public object Handle(Conn c, object q)
		{
			string name = q.GetType().Name;
			Console.WriteLine("[edge] " + (c.PlayerId ?? "-") + " " + EdgeMessageTypes.GetCodeByType(q.GetType()) + " " + name);
			if (!name.EndsWith("Request")) return null;
			Type type = q.GetType().Assembly.GetType(q.GetType().Namespace + "." + name.Substring(0, name.Length - 7) + "Response");
			var r = (AbstractGluonResponseMessage)Activator.CreateInstance(type);
			foreach (PropertyInfo p in type.GetProperties())
			{
				PropertyInfo from = q.GetType().GetProperty(p.Name);
				if (from != null && p.CanWrite && from.PropertyType == p.PropertyType)
					p.SetValue(r, from.GetValue(q));
			}
			lock (store)
			{
				// A refused request changes nothing stored: the player's attributes go back to what they were.
				Player me = Me(c);
				var kept = me == null ? null : new Dictionary<string, object>(me.Attrs);
				try
				{
					if (c.PlayerId == null && !(q is GetPublicKeyRequest || q is NewSessionRequest || q is GetCurrentUTCTimeRequest
						|| q is CheckNickNameRequest || q is ForgotEmailPasswordRequest || q is UpdateEmailPasswordRequest || q is CreatePlayerRequest
						|| name.StartsWith("Authenticate") || name.StartsWith("Associate") || name.EndsWith("PlayerRequest")))
						throw new Fail(ErrorType.NOT_LOGGED_IN);
					Fill(c, q, r);
					if (type.GetProperty("playerInfo") != null && type.GetProperty("playerInfo").GetValue(r) == null)
						Set(r, "playerInfo", store.Info(c.PlayerId));
				}
				catch (Exception e)
				{
					if (me != null) me.Attrs = kept;
					r.status = GluonResponseStatus.FAILURE;
					r.errorType = e is Fail f ? f.Type : ErrorType.INVALID_REQUEST_PARAMETERS;
					r.description = e.Message;
					if (r is CustomGameServerMessageResponse cgsReply)
						cgsReply.payload = new System.Text.Json.Nodes.JsonObject { ["error_code"] = e is Fail { Code: not null } coded ? coded.Code : ((int)r.errorType).ToString() }.ToJsonString();
				}
				if (!(q is GetCurrentUTCTimeRequest)) store.Save();
			}
			return r;
		}

		/// <summary>The connection has closed: the player is offline and out of its rooms.</summary>
		public void Gone(Conn c)
		{
			lock (store)
			{
				foreach (string room in c.Rooms) rooms[room].Remove(c.PlayerId);
				Conn now;
				if (c.PlayerId != null && online.TryGetValue(c.PlayerId, out now) && now == c) online.Remove(c.PlayerId);
			}
		}

		void Push(string playerId, object notification)
		{
			Conn c;
			if (playerId != null && online.TryGetValue(playerId, out c)) c.Send(notification);
		}

		static void Set(object o, string property, object value)
		{
			PropertyInfo p = o.GetType().GetProperty(property);
			if (p != null) p.SetValue(o, value);
		}

		Player Me(Conn c) { return store.ById(c.PlayerId); }

		Player Target(Conn c, string playerId)
		{
			return store.ById(string.IsNullOrEmpty(playerId) ? c.PlayerId : playerId) ?? throw new Fail(ErrorType.INVALID_PLAYERID);
		}

		static bool Tagged(List<string> have, List<string> wanted)
		{
			return wanted == null || wanted.Count == 0 || wanted.Any(t => have.Contains(t));
		}

		static List<T> Page<T>(IEnumerable<T> all, int page, int size)
		{
			return size <= 0 ? all.ToList() : all.Skip(page * size).Take(size).ToList();
		}

		static int Pages(int count, int size) { return size <= 0 ? 1 : (count + size - 1) / size; }

		void Fill(Conn c, object q, AbstractGluonResponseMessage r)
		{
			switch (q)
			{
			// Connection and time
			case GetPublicKeyRequest _:
				Set(r, "p", Conn.PublicKey);
				break;
			case NewSessionRequest a:
				// The session key opens protocol 2 on this connection, encryption and compression allowed.
				c.SessionKey = Conn.OpenSessionKey(a.s);
				Set(r, "t", DateTime.UtcNow);
				Set(r, "e", true);
				Set(r, "c", true);
				break;
			case GetCurrentUTCTimeRequest _:
				Set(r, "time", DateTime.UtcNow);
				break;

			// Sign-in
			case AuthenticatePlayerRequest a:
			{
				Player p = store.Players.Find(x => x.LoginIds.Contains(a.loginId)) ?? throw new Fail(ErrorType.PLAYER_NOT_FOUND);
				if (p.Password != a.password) throw new Fail(ErrorType.AUTHENTICATION_FAILURE);
				Login(c, p, r);
				break;
			}
			case CreatePlayerRequest a:
				if (store.Players.Exists(x => x.LoginIds.Contains(a.loginId))) throw new Fail(ErrorType.PLAYER_ALREADY_EXISTS);
				Login(c, store.NewPlayer(a.loginId, a.password), r);
				break;
			case AuthenticateSessionRequest a:
				Login(c, store.Players.Find(x => x.Session != null && x.Session == a.sessionId) ?? throw new Fail(ErrorType.INVALID_SESSION), r);
				break;
			case AuthenticateEmailPlayerRequest a:
			{
				Player p = store.Players.Find(x => x.Email == a.email) ?? throw new Fail(ErrorType.CREDENTIAL_NOT_FOUND);
				if (p.EmailPassword != a.password) throw new Fail(ErrorType.AUTHENTICATION_FAILURE);
				Login(c, p, r);
				break;
			}
			case RegisterEmailPlayerRequest a:
			{
				if (store.Players.Exists(x => x.Email == a.email)) throw new Fail(ErrorType.EMAIL_ALREADY_REGISTERED);
				Player p = store.Players.Find(x => x.LoginIds.Contains(a.loginId)) ?? throw new Fail(ErrorType.PLAYER_NOT_FOUND);
				if (p.Email != null) throw new Fail(ErrorType.PLAYER_ALREADY_REGISTERED);
				p.Email = a.email;
				p.EmailPassword = a.password;
				Login(c, p, r);
				break;
			}
			case AssociateEmailToAdditionalPlayerRequest a:
			{
				if (store.Players.Exists(x => x.Email == a.email)) throw new Fail(ErrorType.EMAIL_ALREADY_REGISTERED);
				Player p = store.NewPlayer(null, null);
				p.Email = a.email;
				p.EmailPassword = a.password;
				Login(c, p, r);
				break;
			}
			case AuthenticateFacebookPlayerRequest a:
				Login(c, store.Players.Find(x => x.FacebookId == a.clientId) ?? throw new Fail(ErrorType.CREDENTIAL_NOT_FOUND), r);
				break;
			case RegisterFacebookPlayerRequest a:
			{
				if (store.Players.Exists(x => x.FacebookId == a.clientId)) throw new Fail(ErrorType.FACEBOOK_ALREADY_REGISTERED);
				Player p = store.Players.Find(x => x.LoginIds.Contains(a.loginId)) ?? throw new Fail(ErrorType.PLAYER_NOT_FOUND);
				if (p.FacebookId != null) throw new Fail(ErrorType.PLAYER_ALREADY_REGISTERED);
				p.FacebookId = a.clientId;
				Login(c, p, r);
				break;
			}
			case AssociateFacebookToAdditionalPlayerRequest a:
			{
				if (store.Players.Exists(x => x.FacebookId == a.clientId)) throw new Fail(ErrorType.FACEBOOK_ALREADY_REGISTERED);
				Player p = store.NewPlayer(null, null);
				p.FacebookId = a.clientId;
				Login(c, p, r);
				break;
			}
			case ForgotEmailPasswordRequest a:
				if (!store.Players.Exists(x => x.Email == a.email)) throw new Fail(ErrorType.INVALID_EMAIL);
				break;
			case UpdateEmailPasswordRequest a:
			{
				Player p = store.Players.Find(x => x.Email == a.email) ?? throw new Fail(ErrorType.INVALID_EMAIL);
				if (p.EmailPassword != a.oldPassword) throw new Fail(ErrorType.INVALID_PASSWORD);
				p.EmailPassword = a.newPassword;
				break;
			}
			case CheckNickNameRequest a:
				if (store.Players.Exists(x => x.Nick == a.nickName)) throw new Fail(ErrorType.PLAYER_ALREADY_EXISTS);
				break;
			case ChangeNickNameRequest a:
				if (store.Players.Exists(x => x.Nick == a.proposedName && x.Id != c.PlayerId))
				{
					((ChangeNickNameResponse)r).suggestedNames = Enumerable.Range(1, 20).Select(i => a.proposedName + i)
						.Where(n => !store.Players.Exists(x => x.Nick == n)).Take(3).ToList();
					throw new Fail(ErrorType.PLAYER_ALREADY_EXISTS);
				}
				Me(c).Nick = a.proposedName;
				break;

			// Attributes
			case SetAttributesRequest a:
			{
				Player p = Target(c, a.playerId);
				foreach (PlayerAttribute at in a.attributes) p.Attrs[at.name] = at.value;
				((SetAttributesResponse)r).playerInfo = store.Info(p.Id);
				break;
			}
			case SetAttributesForPlayersRequest a:
				foreach (PlayerAndAttributes pa in a.playerAndAttributes)
				{
					Player p = Target(c, pa.playerInfo.playerId);
					foreach (PlayerAttribute at in pa.attributes) p.Attrs[at.name] = at.value;
				}
				break;
			case SetAttributesAndUnlockRequest a:
				foreach (PlayerAndAttributes pa in a.playerAndAttributes)
				{
					Player p = Target(c, pa.playerInfo.playerId);
					foreach (PlayerAttribute at in pa.attributes) p.Attrs[at.name] = at.value;
				}
				break;
			case GetAttributesRequest a:
			{
				Player p = Target(c, a.playerId);
				((GetAttributesResponse)r).playerInfo = store.Info(p.Id);
				((GetAttributesResponse)r).attributes = Attributes(p, a.attributeNames);
				break;
			}
			case GetAllAttributesRequest a:
			{
				Player p = Target(c, a.playerId);
				((GetAllAttributesResponse)r).playerInfo = store.Info(p.Id);
				((GetAllAttributesResponse)r).attributes = Attributes(p, null);
				break;
			}
			case GetAttributesForPlayersRequest a:
				((GetAttributesForPlayersResponse)r).playerAndAttributesList = PlayersAttributes(a.playerIds, a.attributeNames);
				break;
			case LockAndGetAttributesRequest a:
				((LockAndGetAttributesResponse)r).playerAndAttributes = PlayersAttributes(a.playerIds, a.attributeNames);
				break;
			case GetPlayersWhoLockedMeRequest _:
				((GetPlayersWhoLockedMeResponse)r).lockDetails = new List<LockDetail>();
				break;
			case DeleteAllAttributesRequest a:
			{
				Player p = Target(c, a.playerId);
				p.Attrs.Clear();
				((DeleteAllAttributesResponse)r).playerInfo = store.Info(p.Id);
				break;
			}
			case DeleteAttributesRequest a:
			{
				Player p = Target(c, a.playerId);
				foreach (string n in a.attributeNames) p.Attrs.Remove(n);
				((DeleteAttributesResponse)r).playerInfo = store.Info(p.Id);
				break;
			}

			// Players
			case SearchForPlayersRequest a:
				((SearchForPlayersResponse)r).players = store.Players.Where(p => a.identifiers.Contains(
					a.playerCredentialType == PlayerCredentialType.EMAIL ? p.Email
					: a.playerCredentialType == PlayerCredentialType.FACEBOOK ? p.FacebookId
					: a.playerCredentialType == PlayerCredentialType.NICKNAME ? p.Nick
					: p.LoginIds.FirstOrDefault()))
					.Take(a.maxPlayersToReturn > 0 ? a.maxPlayersToReturn : int.MaxValue)
					.Select(p => new DetailedPlayerInfo { playerId = p.Id, nickName = p.Nick, credentials = Credentials(p) }).ToList();
				break;
			case GetPlayersOnlineRequest a:
				((GetPlayersOnlineResponse)r).players = a.playerIds.Where(online.ContainsKey).Select(store.Info).ToList();
				break;

			// Currencies and purchases
			case SetCurrenciesRequest a:
				foreach (Currency cu in a.currencies) Me(c).Currencies[cu.type] = cu.value;
				break;
			case GetCurrenciesRequest _:
				((GetCurrenciesResponse)r).currencies = Me(c).Currencies.Select(kv => new Currency(kv.Key, kv.Value)).ToList();
				break;
			case ApplyCurrencyDeltaRequest a:
			{
				Player p = Me(c);
				p.Currencies.TryGetValue(a.currencyType, out long v);
				p.Currencies[a.currencyType] = v + a.delta;
				((ApplyCurrencyDeltaResponse)r).currency = new Currency(a.currencyType, v + a.delta);
				break;
			}
			case CreateWalletReceiptRequest a:
				((CreateWalletReceiptResponse)r).receiptId = store.NewId();
				Me(c).Receipts.Add(a.receiptData);
				break;
			case ValidateInAppPurchaseRequest _:
				// No store can vouch for a receipt here: every receipt is invalid.
				((ValidateInAppPurchaseResponse)r).valid = false;
				throw new Fail(ErrorType.IAP_INVALID);
			case ConsumeInAppPurchaseRequest _:
				((ConsumeInAppPurchaseResponse)r).consumed = false;
				throw new Fail(ErrorType.RECEIPT_NOT_FOUND);

			// Push notifications: tokens are kept, there is no device to push to.
			case RegisterPushNotificationTokenRequest a:
				Me(c).PushToken = a.pushNotificationDeviceToken;
				break;
			case SendPlayerPushNotificationRequest _:
			case SendIOSPlayerPushNotificationRequest _:
			case SendAndroidPlayerPushNotificationRequest _:
			case SendGroupPushNotificationRequest _:
				break;

			// Custom game server
			case CustomGameServerMessageRequest a:
				((CustomGameServerMessageResponse)r).payload = cgs.Handle(Me(c), a.payload as string, a.cgsId);
				break;

			default:
				if (!FillMail(c, q, r) && !FillChat(c, q, r) && !FillBoards(c, q, r) && !FillGroups(c, q, r) && !FillOther(c, q, r))
					throw new Fail(ErrorType.CANNOT_PROCESS_REQUEST);
				break;
			}
		}

		void Login(Conn c, Player p, AbstractGluonResponseMessage r)
		{
			if (p.Banned) throw new Fail(ErrorType.DEVICE_BANNED);
			c.PlayerId = p.Id;
			online[p.Id] = c;
			p.Session = store.NewId();
			p.Attrs["loginTime"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Set(r, "playerInfo", store.Info(p.Id));
			Set(r, "session", p.Session);
			Set(r, "zenmetorId", p.Id);
			Set(r, "loginId", (string)r.GetType().GetProperty("loginId")?.GetValue(r) ?? p.LoginIds.FirstOrDefault());
			Set(r, "expireTime", DateTime.UtcNow.AddDays(30));
		}

		static List<ExternalCredential> Credentials(Player p)
		{
			var list = p.LoginIds.Select(id => new ExternalCredential { credentialType = PlayerCredentialType.LOCAL, credentialId = id }).ToList();
			if (p.Email != null) list.Add(new ExternalCredential { credentialType = PlayerCredentialType.EMAIL, credentialId = p.Email });
			if (p.FacebookId != null) list.Add(new ExternalCredential { credentialType = PlayerCredentialType.FACEBOOK, credentialId = p.FacebookId });
			return list;
		}

		static List<PlayerAttribute> Attributes(Player p, List<string> names)
		{
			return p.Attrs.Where(kv => names == null || names.Count == 0 || names.Contains(kv.Key))
				.Select(kv => new PlayerAttribute(kv.Key, kv.Value)).ToList();
		}

		List<PlayerAndAttributes> PlayersAttributes(List<string> ids, List<string> names)
		{
			return ids.Select(store.ById).Where(p => p != null)
				.Select(p => new PlayerAndAttributes(store.Info(p.Id)) { attributes = Attributes(p, names) }).ToList();
		}
	}
}
