using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// NGUI clicks through the start command (the host program, real time), against a server stand-in of its own.
[Collection("ngui")]
public class NguiTests
{
	const string Ui = "/GameLauncher/UIManager/Camera/";

	internal static GameServer.Settings NewServer()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		s.HttpPort += 11;
		s.EdgePort += 11;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "ngui-server-" + Guid.NewGuid().ToString("N"));
		return s;
	}

	// A player holding a month card bought yesterday finds its button in town (wired by UITownHome itself); a click opens the card.
	[Fact]
	public void TownMonthCardButtonOpensTheMonthCard()
	{
		GameServer.Settings s = NewServer();
		string device = TownTests.ExistingAccounts(s, 1, player =>
		{
			JsonObject account = (JsonObject)JsonNode.Parse(player.Attrs["account_shared"].ToString());
			account["_lastMonthCardTime"] = DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeSeconds();
			player.Attrs["account_shared"] = account.ToJsonString();
		})[0];

		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string town = BootTests.Run(device, TownTests.Enter.Concat(new[]
			{
				"type " + Ui + "First/_nicknameInput Alice", "send " + Ui + "First OnClickOK", "wait 3",
				"click " + Ui + "TownHome/_monthCardButton/_monthCardButton", "wait 1", "show " + Ui + "UIMonthCard",
			}).ToArray());
			Assert.Contains(Ui + "UIMonthCard", town.Split('\n'));
		}
		finally { server.Stop(); }
	}
}
