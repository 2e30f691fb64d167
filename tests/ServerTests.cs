using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;
using zenmetor.Telbeto;

// The client's own GluonImpl against the server stand-in on loopback (the game.settings address), one service per test.
[Collection("server")]
public class ServerTests
{
	static readonly GameServer.Settings settings = GameServer.Settings.Load();
	static GameServer.Program server;

	static ServerTests()
	{
		settings.DataFolder = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
		UnityEngine.EngineSettings.ServerAddress = settings.Host;
		UnityEngine.EngineSettings.HttpPort = settings.HttpPort;
	}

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
		T reply = null;
		send(m => reply = m);
		Pump(() => reply != null);
		return reply;
	}

	static string Login()
	{
		if (server == null)
		{
			server = new GameServer.Program(settings);
			GluonClient.Instance.allowEncryption = false;
			Gluon.Instance.TestSetLoadBalancerUrl("http://127.0.0.1:" + settings.HttpPort + "/edgeServer");
			Gluon.Instance.InitGluon("com.zenmetor.ralnofen-and", null, null, null, null, Endpoint.PROD, 2, "GOOGLE_PLAY", true, true);
		}
		if (Gluon.Instance.loginType == LoginType.NONE)
		{
			bool? ok = null;
			Gluon.Instance.Login(r => ok = r);
			Pump(() => ok != null);
			Assert.True(ok);
		}
		return Gluon.Instance.playerInfo.playerId;
	}

	[Fact]
	public void DeviceLoginFindsTheSamePlayerInTheNextServerRun()
	{
		string playerId = Login();
		Assert.False(string.IsNullOrEmpty(playerId));
		Gluon.Instance.Disconnect();
		Pump(() => Gluon.Instance.loginType == LoginType.NONE);
		server.Stop();
		server = new GameServer.Program(settings);
		Assert.Equal(playerId, Login());
	}

	[Fact]
	public void AttributesSetAreReadBack()
	{
		string me = Login();
		Call<SetAttributesMessage>(done => Gluon.Instance.SetAttributes(me, new List<PlayerAttribute> { new PlayerAttribute("level", 7) }, m => done(m), 5f));
		var got = Call<GetAttributesMessage>(done => Gluon.Instance.GetAttributes(me, new List<string> { "level", "none" }, m => done(m), 5f));
		Assert.Equal(7, Convert.ToInt32(Assert.Single(got.response.attributes).value));
	}

	[Fact]
	public void MailToAnOnlinePlayerIsAnnouncedAndCountedUnread()
	{
		string me = Login();
		MailMessageNotification note = null;
		Gluon.Instance.AddMailMessageCallback(n => note = n);
		Call<SendMailMessage>(done => Gluon.Instance.SendMail(me, me, "hello", "body", null, m => done(m), 5f));
		Pump(() => note != null);
		Assert.Equal("hello", note.message.subject);
		var status = Call<GetInboxStatusMessage>(done => Gluon.Instance.GetInboxStatus(null, m => done(m), 5f));
		Assert.True(status.response.unreadMailCount >= 1);
	}

	[Fact]
	public void RoomMessagesReachTheRoomsMembers()
	{
		Login();
		ReceiveRoomMessageNotification note = null;
		Gluon.Instance.AddReceiveRoomMessageCallback(n => note = n);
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
		var got = Call<GetLeaderboardEntriesByRankRangeMessage>(done => Gluon.Instance.GetLeaderboardEntriesByRankRange("gs", 1, 1, EntityType.PLAYER, m => done(m), 5f));
		Assert.Equal("b", Assert.Single(got.response.entries).ownerId);
		Assert.Equal(2, got.response.totalEntries);
	}

	[Fact]
	public void GroupCreatorIsItsMemberAndTheNameIsTaken()
	{
		Login();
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
		Assert.True(Call<ValidateInAppPurchaseMessage>(done => Gluon.Instance.ValidateInAppPurchase("receipt", m => done(m), 5f)).failed);
	}

	[Fact]
	public void CreateDefaultWritesTheAccountTheClientLoads()
	{
		string me = Login();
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
		Assert.Equal(LoginState.LOGIN_IN_PROGRESS, Gluon.Instance.RegisterEmail(email, "secret", r => ok = r));
		Pump(() => ok != null);
		Assert.True(ok);
		Assert.Equal(me, Gluon.Instance.playerInfo.playerId);
		Assert.Equal(LoginType.EMAIL, Gluon.Instance.loginType);
	}
}
