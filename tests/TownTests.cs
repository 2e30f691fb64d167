using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Town through the start command (the host program, real time), against a server stand-in of its own.
[Collection("server")]
public class TownTests
{
	const string Ui = "/GameLauncher/UIManager/Camera/";

	// A device whose account's warrior has passed the village (made with a first start, then edited in the server's store).
	internal static string ExistingAccount(GameServer.Settings s)
	{
		string device = BootTests.NewDevice(s);
		GameServer.Program server = new GameServer.Program(s);
		BootTests.Run(device, "wait 15", "send /CharacterSelector SelectChar2", "send /CharacterSelector StartGame", "wait 3");
		server.Stop();
		GameServer.Store store = GameServer.Store.Load(s.DataFolder);
		GameServer.Player player = Assert.Single(store.Players);
		JsonObject warrior = (JsonObject)JsonNode.Parse(player.Attrs["warrior_basic"].ToString());
		warrior["_levelState"] = new JsonArray(new JsonArray("village", 2));
		player.Attrs["warrior_basic"] = warrior.ToJsonString();
		store.Save();
		return device;
	}

	// An account whose warrior passed the village enters town: the nickname is asked once, today's bonus is claimed once,
	// a world chat line comes back to the room, and the back key asks to quit.
	[Fact]
	public void AnExistingAccountEntersTownClaimsTheDailyBonusOnceChatsAndIsAskedToQuit()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		s.HttpPort += 9;
		s.EdgePort += 9;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "town-server-" + Guid.NewGuid().ToString("N"));
		string device = ExistingAccount(s);
		string[] enter = { "wait 15", "send /CharacterSelector SelectChar2", "send /CharacterSelector StartGame", "wait 20" };

		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string town = BootTests.Run(device, enter.Concat(new[]
			{
				"type " + Ui + "UIProfileHandler/_nicknameInput Alice", "send " + Ui + "UIProfileHandler OnClickOK", "wait 3",
				"show " + Ui + "UIDailyBonus", "send " + Ui + "UIDailyBonus OnClaimButtonClick", "wait 3",
				"type " + Ui + "UIChatHandler/_inputBox hello town", "wait 3", "show " + Ui,
				"key back", "show /UIMessageBoxManager",
			}).ToArray());
			Assert.Contains(Ui + "UITownHome/_playerNickname  UILabel=\"Player", town);
			Assert.Contains("_rewardLabel  UILabel=\"500 Gold\"", town);
			Assert.Contains("Alice: hello town", town);
			Assert.Contains("_MB_OKCANCEL(Clone)", town);

			string again = BootTests.Run(device, enter.Concat(new[] { "show " + Ui }).ToArray());
			Assert.Contains(Ui + "UITownHome", again);
			Assert.DoesNotContain(Ui + "UIDailyBonus/", again);
		}
		finally { server.Stop(); }
		Assert.Contains("_dailyBonusClaimTime", GameServer.Store.Load(s.DataFolder).Players[0].Attrs["account_server"].ToString());
	}
}
