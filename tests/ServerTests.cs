/*
 * Drives the client's Gluon singleton against a GameServer.Program on loopback, one service per
 * test. The static constructor moves the ports by 13, picks a fresh data folder, stores a catalog
 * and calendar for the server to start from, points the engine at the server and clears the saved
 * login. Login creates the server and initializes the client on first use and signs in only when
 * no login is active, so the tests share one server, one client and one session. Call sends a
 * request and pumps Think until its callback sets a reply. Because that state is static, a test
 * may see data that another test has already written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;
using zenmetor.Telbeto;

// The client's own GluonImpl against the server stand-in on loopback (the game.settings address), one service per test.
[Collection("backend")]
public class ServerTests
{
	/// <summary>
	/// Shared by every test and the static constructor, which shifts its ports and folder before
	/// any server is created.
	/// </summary>
	static readonly GameServer.Settings settings = GameServer.Settings.Load();
	/// <summary>
	/// Stays null until the first Login; the restart test replaces it.
	/// </summary>
	static GameServer.Program server;

	static ServerTests()
	{
		// A +13 offset keeps this server's ports apart from the other classes here, which add 11,
		// 21, 23 and 25.
		settings.HttpPort += 13;
		settings.EdgePort += 13;
		// A new folder for each run, so the store starts from only what the constructor saves.
		settings.DataFolder = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
		// The catalog and the calendar are the maker's configuration: stored before the server starts.
		var store = GameServer.Store.Load(settings.DataFolder);
		// The shop catalog has two products and the sale catalog one; the catalog test reads all
		// three, two to a page.
		store.Catalog["shop"] = new List<CatalogProduct> { new CatalogProduct("gems", 10, "hc", 9, "hc", null, 2), new CatalogProduct("sword", 5, "sc", 5, "sc", null, 1) };
		store.Catalog["sale"] = new List<CatalogProduct> { new CatalogProduct("axe", 3, "sc", 1, "sc", null, 3) };
		// Unix milliseconds, the same unit as the calendar's start and end times.
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		// "tower" runs from one second ago to an hour ahead, so a query window starting now
		// overlaps it; its single data byte is read back later.
		store.Calendar.Add(new CalendarEventSummary { calendarName = "events", eventName = "tower", startTime = now - 1000, endTime = now + 3600000, data = new byte[] { 7 } });
		// "old" ended an hour ago, so it falls outside any window that starts now.
		store.Calendar.Add(new CalendarEventSummary { calendarName = "events", eventName = "old", startTime = now - 7200000, endTime = now - 3600000 });
		store.Save();
		UnityEngine.EngineSettings.ServerAddress = settings.Host;
		UnityEngine.EngineSettings.HttpPort = settings.HttpPort;
		// A new server knows no earlier run's session or email sign-in: the client starts as a device again.
		UnityEngine.PlayerPrefs.DeleteKey("LastLoginType");
		UnityEngine.PlayerPrefs.DeleteKey("Session");
	}

	/// <summary>
	/// Calls Think up to 1000 times with 10 ms sleeps, about ten seconds in all. It returns quietly
	/// when the limit is reached, so the caller's assertion reports the timeout.
	/// </summary>
	static void Pump(Func<bool> until)
	{
		for (int i = 0; i < 1000 && !until(); i++)
		{
			Gluon.Instance.Think();
			Thread.Sleep(10);
		}
	}

	/// <summary>Sends through the client and waits for the reply.</summary>
	static T Call<T>(Action<Action<T>> send) where T : class
	{
		// null marks "no reply yet", which is why T must be a class. If no reply comes before Pump
		// gives up, null is returned and the caller's member access throws.
		T reply = null;
		send(m => reply = m);
		Pump(() => reply != null);
		return reply;
	}

	static string Login()
	{
		// Only the first Login creates the server and initializes the client. The load-balancer
		// URL is set before InitGluon so that the client reaches the local edgeServer path.
		if (server == null)
		{
			server = new GameServer.Program(settings);
			Gluon.Instance.TestSetLoadBalancerUrl("http://127.0.0.1:" + settings.HttpPort + "/edgeServer");
			Gluon.Instance.InitGluon("com.zenmetor.ralnofen-and", null, null, null, null, Endpoint.PROD, 2, "GOOGLE_PLAY", true, true);
		}
		// Signs in only when no login is active, so later tests reuse the session; after a
		// disconnect the next call signs in again.
		if (Gluon.Instance.loginType == LoginType.NONE)
		{
			bool? ok = null;
			Gluon.Instance.Login(r => ok = r);
			Pump(() => ok != null);
			// ok is still null if Pump timed out, and Assert.True fails on null as well as on
			// false.
			Assert.True(ok);
		}
		return Gluon.Instance.playerInfo.playerId;
	}

	[Fact]
	public void DeviceLoginFindsTheSamePlayerInTheNextServerRun()
	{
		string playerId = Login();
		Assert.False(string.IsNullOrEmpty(playerId));
		// Disconnect is asynchronous, so the wait until loginType is NONE makes the Login below
		// sign in again rather than reuse the old session.
		Gluon.Instance.Disconnect();
		Pump(() => Gluon.Instance.loginType == LoginType.NONE);
		server.Stop();
		// A new server on the same settings and data folder; getting the same player id shows that
		// the device's player was kept on disk.
		server = new GameServer.Program(settings);
		Assert.Equal(playerId, Login());
	}

	[Fact]
	public void AttributesSetAreReadBack()
	{
		string me = Login();
		// The connect's key exchange kept encryption and compression on: the long value goes both ways compressed and encrypted.
		Assert.True(Gluon.Instance.encryption && Gluon.Instance.compression);
		string note = new string('x', 500);
		Call<SetAttributesMessage>(done => Gluon.Instance.SetAttributes(me, new List<PlayerAttribute> { new PlayerAttribute("level", 7), new PlayerAttribute("note", note) }, m => done(m), 5f));
		// "none" is asked for too; the lookups by name below read only the two attributes that
		// were set.
		var got = Call<GetAttributesMessage>(done => Gluon.Instance.GetAttributes(me, new List<string> { "level", "none", "note" }, m => done(m), 5f));
		Assert.Equal(7, Convert.ToInt32(got.response.attributes.Find(a => a.name == "level").value));
		Assert.Equal(note, got.response.attributes.Find(a => a.name == "note").value);
	}

	[Fact]
	public void MailToAnOnlinePlayerIsAnnouncedAndCountedUnread()
	{
		string me = Login();
		MailMessageNotification note = null;
		// The callback is added before sending so the announcement cannot arrive unobserved. The
		// mail goes from the player to itself.
		Gluon.Instance.AddMailMessageCallback(n => note = n);
		Call<SendMailMessage>(done => Gluon.Instance.SendMail(me, me, "hello", "body", null, m => done(m), 5f));
		Pump(() => note != null);
		Assert.Equal("hello", note.message.subject);
		var status = Call<GetInboxStatusMessage>(done => Gluon.Instance.GetInboxStatus(null, m => done(m), 5f));
		// The check is ">= 1" because the shared store may hold unread mail from other runs of
		// this test within the same class.
		Assert.True(status.response.unreadMailCount >= 1);
	}

	[Fact]
	public void RoomMessagesReachTheRoomsMembers()
	{
		Login();
		ReceiveRoomMessageNotification note = null;
		Gluon.Instance.AddReceiveRoomMessageCallback(n => note = n);
		// Sending to a room the player has not joined fails; after JoinRoom the same send succeeds
		// and the notification arrives.
		Assert.True(Call<SendRoomMessageMessage>(done => Gluon.Instance.SendRoomMessage("town", "hi", m => done(m), 5f)).failed);
		Call<JoinRoomMessage>(done => Gluon.Instance.JoinRoom("town", m => done(m), 5f));
		Assert.True(Call<SendRoomMessageMessage>(done => Gluon.Instance.SendRoomMessage("town", "hi", m => done(m), 5f)).succeeded);
		Pump(() => note != null);
		Assert.Equal("hi", note.message);
	}

	[Fact]
	public void LeaderboardRanksEntriesByValue()
	{
		Login();
		Call<SetLeaderboardEntryMessage>(done => Gluon.Instance.SetLeaderboardEntry(new LeaderboardEntry("gs", "a", 10), m => done(m), 5f));
		Call<SetLeaderboardEntryMessage>(done => Gluon.Instance.SetLeaderboardEntry(new LeaderboardEntry("gs", "b", 30), m => done(m), 5f));
		// Ranks 1 to 1 give only the top entry, b with 30 ahead of a with 10, while totalEntries
		// still counts both.
		var got = Call<GetLeaderboardEntriesByRankRangeMessage>(done => Gluon.Instance.GetLeaderboardEntriesByRankRange("gs", 1, 1, EntityType.PLAYER, m => done(m), 5f));
		Assert.Equal("b", Assert.Single(got.response.entries).ownerId);
		Assert.Equal(2, got.response.totalEntries);
	}

	[Fact]
	public void GroupCreatorIsItsMemberAndTheNameIsTaken()
	{
		Login();
		// A fresh name for each run, since the second CreateGroup with this name must fail.
		string name = "guild" + Guid.NewGuid().ToString("N").Substring(0, 6);
		var created = Call<CreateGroupMessage>(done => Gluon.Instance.CreateGroup(name, "clan", new List<GroupAttribute>(), true, CreateGroupRequest.OwnerAbandonBehaviour.PROMOTE_ELDEST, m => done(m), 5f));
		Assert.True(created.succeeded);
		Assert.Contains(Call<GetMyGroupsMessage>(done => Gluon.Instance.GetMyGroups("clan", m => done(m), 5f)).response.groups, g => g.name == name);
		Assert.True(Call<CreateGroupMessage>(done => Gluon.Instance.CreateGroup(name, "clan", new List<GroupAttribute>(), true, CreateGroupRequest.OwnerAbandonBehaviour.PROMOTE_ELDEST, m => done(m), 5f)).failed);
	}

	[Fact]
	public void PurchaseReceiptsAreInvalid()
	{
		Login();
		// The server rejects any receipt, including this made-up one.
		Assert.True(Call<ValidateInAppPurchaseMessage>(done => Gluon.Instance.ValidateInAppPurchase("receipt", m => done(m), 5f)).failed);
	}

	[Fact]
	public void CreateDefaultWritesTheAccountTheClientLoads()
	{
		string me = Login();
		// The CreateDefault reply carries the player's nickname, and afterwards both requested
		// attributes exist, so exactly 2 come back.
		var created = Call<CustomGameServerMessageMessage>(done => Gluon.Instance.CustomGameServerMessage("{\"messageType\":\"account_profile\",\"op_type\":\"CreateDefault\"}", "ralnofen-cgs", m => done(m), 5f));
		Assert.Contains(Gluon.Instance.playerInfo.nickName, created.response.payload.ToString());
		var got = Call<GetAttributesMessage>(done => Gluon.Instance.GetAttributes(me, new List<string> { "save_version", "mage_inventory" }, m => done(m), 5f));
		Assert.Equal(2, got.response.attributes.Count);
	}

	[Fact]
	public void EmailRegisteredToThePlayerSignsItInAgain()
	{
		string me = Login();
		string email = Guid.NewGuid().ToString("N") + "@mail.test";
		bool? ok = null;
		// RegisterEmail returns LOGIN_IN_PROGRESS at once, and the result arrives through the
		// callback. The player id must stay the same while the login type becomes EMAIL.
		Assert.Equal(LoginState.LOGIN_IN_PROGRESS, Gluon.Instance.RegisterEmail(email, "secret", r => ok = r));
		Pump(() => ok != null);
		Assert.True(ok);
		Assert.Equal(me, Gluon.Instance.playerInfo.playerId);
		Assert.Equal(LoginType.EMAIL, Gluon.Instance.loginType);
	}

	[Fact]
	public void MatchesAreOtherPlayersWithinTheScoreRange()
	{
		string me = Login();
		string mm = "arena" + Guid.NewGuid().ToString("N");
		// Scores are 100 for the player, 110 for "near" and 500 for "far". The range 50–150 covers
		// the player and "near", so the single match, which leaves out the player itself, is
		// "near".
		var scores = new List<MatchmakingScore> { new MatchmakingScore(mm, me, 100), new MatchmakingScore(mm, "near", 110), new MatchmakingScore(mm, "far", 500) };
		Call<SetMatchmakingScoresMessage>(done => Gluon.Instance.SetMatchmakingScores(scores, m => done(m), 5f));
		var got = Call<GetMatchesByScoreRangeMessage>(done => Gluon.Instance.GetMatchesByScoreRange(mm, PresenceType.EITHER, me, 50, 150, 5, m => done(m), 5f));
		Assert.Equal("near", Assert.Single(got.response.entries).playerId);
	}

	[Fact]
	public void DocumentSetByIdIsReadBackUntilDeleted()
	{
		Login();
		string id = Guid.NewGuid().ToString("N");
		// The document is stored, read back, deleted, and then a second read must fail.
		Call<SetDocumentByIdMessage>(done => Gluon.Instance.SetDocumentById(new byte[] { 1, 2, 3 }, new List<string> { "save" }, id, m => done(m), 5f));
		var got = Call<GetDocumentByIdMessage>(done => Gluon.Instance.GetDocumentById(id, m => done(m), 5f));
		Assert.Equal(new byte[] { 1, 2, 3 }, got.response.document.data);
		Call<DeleteDocumentByIdMessage>(done => Gluon.Instance.DeleteDocumentById(id, m => done(m), 5f));
		Assert.True(Call<GetDocumentByIdMessage>(done => Gluon.Instance.GetDocumentById(id, m => done(m), 5f)).failed);
	}

	[Fact]
	public void QueuedItemsAreClaimedOnce()
	{
		var me = new EscrowAccount(EscrowAccount.EscrowOwnerType.PLAYER, Login());
		string queue = "gift" + Guid.NewGuid().ToString("N");
		// The item expires a day from now, so it is still queued when read.
		var items = new List<EscrowItem> { new EscrowItem(null, 1, "gift", 10, DateTime.UtcNow.AddDays(1), new List<EscrowAttribute> { new EscrowAttribute("name", "gold") }) };
		Call<AddQueuedItemsMessage>(done => Gluon.Instance.AddQueuedItems(me, me, items, queue, 100, m => done(m), 5f));
		EscrowItem item = Assert.Single(Call<GetQueuedItemsMessage>(done => Gluon.Instance.GetQueuedItems(me, GetQueuedItemsRequest.Filter.ALL, queue, m => done(m), 5f)).response.items);
		Assert.Equal("gold", item.attributes[0].value);
		var ids = new List<string> { item.itemId };
		// The first ClaimQueuedItemsBegin reserves the item, a second one on the same ids fails,
		// and after the commit the queue is empty.
		Assert.True(Call<ClaimQueuedItemsBeginMessage>(done => Gluon.Instance.ClaimQueuedItemsBegin(me, ids, m => done(m), 5f)).succeeded);
		Assert.True(Call<ClaimQueuedItemsBeginMessage>(done => Gluon.Instance.ClaimQueuedItemsBegin(me, ids, m => done(m), 5f)).failed);
		Call<ClaimQueuedItemsCommitMessage>(done => Gluon.Instance.ClaimQueuedItemsCommit(me, ids, m => done(m), 5f));
		Assert.Empty(Call<GetQueuedItemsMessage>(done => Gluon.Instance.GetQueuedItems(me, GetQueuedItemsRequest.Filter.ALL, queue, m => done(m), 5f)).response.items);
	}

	[Fact]
	public void CurrencyDeltaAddsToTheSetValue()
	{
		Login();
		Call<SetCurrenciesMessage>(done => Gluon.Instance.SetCurrencies(new List<Currency> { new Currency(3, 40) }, m => done(m), 5f));
		// Currency type 3 is set to 40, and a delta of -5 gives 35, which GetCurrencies then
		// lists.
		Assert.Equal(35, Call<ApplyCurrencyDeltaMessage>(done => Gluon.Instance.ApplyCurrencyDelta(3, -5, m => done(m), 5f)).response.currency.value);
		Assert.Contains(Call<GetCurrenciesMessage>(done => Gluon.Instance.GetCurrencies(m => done(m), 5f)).response.currencies, c => c.type == 3 && c.value == 35);
	}

	[Fact]
	public void PushTokenRegisteredIsKeptForThePlayer()
	{
		string me = Login();
		Call<RegisterPushNotificationTokenMessage>(done => Gluon.Instance.RegisterPushNotification("token-" + me, null, m => done(m), 10));
		// Reads the server's saved store from disk instead of asking through the client.
		Assert.Equal("token-" + me, GameServer.Store.Load(settings.DataFolder).ById(me).PushToken);
	}

	[Fact]
	public void CalendarGivesTheEventsRunningInTheTimeRange()
	{
		Login();
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		// The window [now, now+1000] overlaps "tower" but not "old", which ended an hour earlier.
		var got = Call<GetCalendarEventsMessage>(done => Gluon.Instance.GetCalendarEvents(new List<string> { "events" }, now, now + 1000, 0, null, new List<CalendarEventState>(), m => done(m), 5f));
		Assert.Equal("tower", Assert.Single(got.response.events).eventName);
		Assert.Equal(new byte[] { 7 }, Call<GetCalendarEventMessage>(done => Gluon.Instance.GetCalendarEvent("events", "tower", 0, m => done(m), 5f)).response.calendarEvent.data);
	}

	[Fact]
	public void CatalogPagesTheBaseAndVariantProductsInTheSortAsked()
	{
		Login();
		// Products from "shop" plus its "sale" variant, sorted by ascending price, from page 0
		// with two per page. The first page holds axe and sword, and three products give two
		// pages.
		var got = Call<GetCatalogMessage>(done => Gluon.Instance.GetCatalog("shop", new List<string> { "sale" }, new List<CatalogSort> { CatalogSort.PRICE_ASC }, 0, 2, m => done(m), 5f));
		Assert.Equal(new[] { "axe", "sword" }, got.response.products.ConvertAll(p => p.name));
		Assert.Equal(2, got.response.totalNumberOfPages);
	}

	[Fact]
	public void GameCgsMessagesReadTheirReplyOrFailWithTheirErrorCode()
	{
		string me = Login();
		// Utils.CustomGameServerMessage sends the version string "cgs-7", which the reply echoes
		// back in cgsVersion.
		var version = Call<CustomGameServerMessageMessage>(done => Utils.CustomGameServerMessage("{\"messageType\":\"check_version\"}", "cgs-7", m => done(m)));
		Assert.Equal("cgs-7", ((System.Collections.Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(version.response.payload.ToString()))["cgsVersion"]);
		var unknown = Call<CustomGameServerMessageMessage>(done => Utils.CustomGameServerMessage("{\"messageType\":\"nothing\"}", "cgs-7", m => done(m)));
		Assert.True(unknown.failed);
		// An unknown messageType fails with error code "103" in the payload.
		Assert.Equal("103", Utils.GetCGSErrorCode(unknown.response.payload));

		// A purchase the full bag refuses says so (the client's code 148) and keeps the gold it would have cost.
		Call<SetAttributesMessage>(done => Gluon.Instance.SetAttributes(me, new List<PlayerAttribute> { new PlayerAttribute("role_current", 0), new PlayerAttribute("bagsize", 0), new PlayerAttribute("mage_sc_current", 100) }, m => done(m), 5f));
		var full = Call<CustomGameServerMessageMessage>(done => Utils.CustomGameServerMessage("{\"messageType\":\"store\",\"op_type\":\"buy\",\"id\":\"energyrefill_1\"}", "cgs-7", m => done(m)));
		Assert.True(full.failed);
		Assert.Equal("148", Utils.GetCGSErrorCode(full.response.payload));
		var gold = Call<GetAttributesMessage>(done => Gluon.Instance.GetAttributes(me, new List<string> { "mage_sc_current" }, m => done(m), 5f));
		// The refused purchase leaves mage_sc_current at the 100 that was set.
		Assert.Equal(100, Convert.ToInt32(gold.response.attributes[0].value));

		// The cheat check: the game's own binary mark passes; another is recorded, and the flag stays.
		Func<string, object> detect = mark => ((System.Collections.Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(Call<CustomGameServerMessageMessage>(done => Utils.CustomGameServerMessage(
			"{\"messageType\":\"detect\",\"detection\":{\"hack_13\":\"" + mark + "\"}}", "cgs-7", m => done(m))).response.payload.ToString()))["cheat_record"];
		// The order matters: the game's own mark gives 0, a different mark is recorded as 1, and
		// after that even the game's mark still reports 1.
		Assert.Equal("0", detect(HackValidator.Instance.BinValidtionMark).ToString());
		Assert.Equal("1", detect("patched").ToString());
		Assert.Equal("1", detect(HackValidator.Instance.BinValidtionMark).ToString());
	}
}
