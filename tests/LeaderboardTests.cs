using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The leaderboard screen from town, two players on one server stand-in of its own.
[Collection("board")]
public class LeaderboardTests
{
	const string Ui = "/GameLauncher/UIManager/Camera/";

	// Two players in town at once each open the leaderboard: its gear score list ranks both (the game server keeps them on it);
	// each other tab (tournament, arena, hall of fame) lists its players' and guilds' boards.
	[Fact]
	public void TheLeaderboardListsBothPlayers()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		s.HttpPort += 25;
		s.EdgePort += 25;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "board-server-" + Guid.NewGuid().ToString("N"));
		string[] devices = TownTests.ExistingAccounts(s, 2);
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string[] open = TownTests.EnterTown.Concat(new[] { "wait 2", "send " + Ui + "TownHome OnOpenLeaderboard",
				"send " + Ui + "ScoreBoard OnGSTab true", "wait 3", "show " + Ui + "ScoreBoard" }).Concat(new[] { "OnTournamentTab", "OnTopGuildsTap",
				"OnArenaTab", "OnTopGuildsTap", "OnFameTab", "OnTopGuildsTap" }.SelectMany(m => new[] { "send " + Ui + "ScoreBoard " + m + " true", "wait 2" }))
				.Concat(new[] { "show " + Ui + "ScoreBoard/_defaultLeaderboard" }).ToArray();
			foreach (string seen in TownTests.RunAll(new[] { open, open }, devices))
			{
				Assert.Contains("_rankLbl  UILabel=\"#2\"", seen);
				Assert.Equal(2, Regex.Matches(seen, "_nameLbl  UILabel=\"(Player\\d+X)\"").Select(m => m.Groups[1].Value).Distinct().Count());
				Assert.Contains("_titleAnchor/_listData._titlesPrefab7(Clone)", seen);
				Assert.DoesNotContain("[exception]", seen);
			}
		}
		finally { server.Stop(); }
	}
}
