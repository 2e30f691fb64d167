using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// The leaderboard screen from town, two players on one server stand-in of its own.
[Collection("board")]
public class LeaderboardTests
{
	const string Ui = "/GameLauncher/UIManager/Camera/";

	// Two players in town at once each open the leaderboard: its gear score list ranks both (the game server keeps them on it) by the
	// gear scores the server counts from their equipment: the one who first equips the better sword ranks first;
	// each other tab (tournament, arena, hall of fame) lists its players' and guilds' boards.
	[Fact]
	public void TheLeaderboardListsBothPlayers()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		s.HttpPort += 25;
		s.EdgePort += 25;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "board-server-" + Guid.NewGuid().ToString("N"));
		string[] devices = TownTests.ExistingAccounts(s, 2);
		string inv = Ui + "Inventory/";
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string[] open = new[] { "send " + Ui + "TownHome OnOpenLeaderboard", "send " + Ui + "ScoreBoard OnGSTab true", "wait 3", "show " + Ui + "ScoreBoard" }
				.Concat(new[] { "OnTournamentTab", "OnTopGuildsTap", "OnArenaTab", "OnTopGuildsTap", "OnFameTab", "OnTopGuildsTap" }
				.SelectMany(m => new[] { "send " + Ui + "ScoreBoard " + m + " true", "wait 2" })).Concat(new[] { "show " + Ui + "ScoreBoard/_defaultLeaderboard" }).ToArray();
			string[] equip = TownTests.EnterTown.Concat(new[] { "wait 2", "send " + Ui + "TownHome OnInventoryButton", "wait 3", "send " + inv + "_grid/_grid/Item1 OnSelectItem",
				"click " + inv + "_equipButton/_equipButton", "wait 1", "click " + inv + "_backButton/_backButton", "wait 3" }).Concat(open).ToArray();
			string[] seen = TownTests.RunAll(new[] { equip, TownTests.EnterTown.Concat(new[] { "wait 14" }).Concat(open).ToArray() }, devices);
			// Each player's total is the sum of each role's best gear score the server keeps; the equipper's is higher and ranks first.
			var totals = GameServer.Store.Load(s.DataFolder).Players.ToDictionary(p => p.Nick, p => JsonNode.Parse(p.Attrs["gearscore"].ToString()).AsObject().Where(kv => kv.Key.EndsWith("_max")).Sum(kv => (int)kv.Value));
			var top = totals.OrderByDescending(kv => kv.Value).First();
			Assert.True(top.Value > totals.Values.Min());
			foreach (string shown in seen)
			{
				Assert.Contains("_rankLbl  UILabel=\"#2\"", shown);
				Assert.Equal(2, Regex.Matches(shown, "_nameLbl  UILabel=\"(Player\\d+X)\"").Select(m => m.Groups[1].Value).Distinct().Count());
				Assert.Contains(" 1/_nameLbl  UILabel=\"" + top.Key + "\"", shown);
				Assert.Contains(" 1/_totalLbl  UILabel=\"" + top.Value + "\"", shown);
				Assert.Contains(" 2/_totalLbl  UILabel=\"" + totals.Values.Min() + "\"", shown);
				Assert.Contains("_titleAnchor/_listData._titlesPrefab7(Clone)", shown);
				Assert.DoesNotContain("[exception]", shown);
			}
		}
		finally { server.Stop(); }
	}
}
