using System;
using System.IO;
using System.Linq;
using Xunit;

// Offers, tournaments and events, leaderboards through the start command, against a server stand-in of their own.
[Collection("social2")]
public class SocialEventsTests
{
	const string Ui = "/GameLauncher/UIManager/Camera/";

	static GameServer.Settings NewServer()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		s.HttpPort += 23;
		s.EdgePort += 23;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "social2-server-" + Guid.NewGuid().ToString("N"));
		return s;
	}

	static int Gold(GameServer.Settings s) { return Convert.ToInt32(GameServer.Store.Load(s.DataFolder).Players[0].Attrs["warrior_sc_current"].ToString()); }

	// The settings' video offer pays its gold once the video has played to its end, and nothing when the player leaves it sooner
	// with the back key, which the game never sees (no quit prompt); the back key also closes the settings' Yes/No box.
	[Fact]
	public void AVideoOfferPaysItsGoldOnlyOnceWatched()
	{
		GameServer.Settings s = NewServer();
		string device = TownTests.ExistingAccounts(s, 1)[0];
		string boxes = "show /UIMessageBoxManager/MessageBoxCamera";
		string[] offer = { "send /GameLauncher/UIManager OpenUI UIGameSettings", "wait 1", "send " + Ui + "UIGameSettings OnClickMoreGames", "wait 1",
			"show " + Ui + "CVA", "send " + Ui + "CVA OnWatchVideo", "wait 2", "show /AdVideo(more_gold)" };
		GameServer.Program server = new GameServer.Program(s);
		string left = BootTests.Run(device, TownTests.EnterTown.Concat(new[] { "send /GameLauncher/UIManager OpenUI UIGameSettings",
			"send " + Ui + "UIGameSettings OnClickChangeServer", boxes, "key back" }).Concat(offer).Concat(new[] { "key back", "wait 1", boxes }).ToArray());
		server.Stop();
		Assert.Contains("Free gold", left);
		Assert.Contains("/AdVideo(more_gold)", left);
		Assert.Contains("[ads] video of zone 'more_gold' closed", left);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(left, "Change server and restart"));
		Assert.DoesNotContain("(OKCancel)(Clone)", left);
		Assert.DoesNotContain("[exception]", left);
		int gold = Gold(s);
		server = new GameServer.Program(s);
		try
		{
			string watched = BootTests.Run(device, TownTests.Enter.Concat(offer).Concat(new[] { "wait 5", "show /UIMessageBoxManager" }).ToArray());
			Assert.Contains("Thanks for watching!", watched);
		}
		finally { server.Stop(); }
		Assert.Equal(gold + 500, Gold(s));
	}

	// Back in town, the event HUD shows the tournament the server lists; it opens the event screen, its stages, prizes and milestones;
	// its first stage is entered and played to its summary. The kills earn the event's points: on the next start the HUD and the event
	// screen show them and its leaderboard lists the player with them.
	[Fact]
	public void TheTournamentShowsInTownAndItsEventScreenOpensStagesPrizesAndMilestones()
	{
		GameServer.Settings s = NewServer();
		string device = TownTests.ExistingAccounts(s, 1)[0];
		string ev = Ui + "UIEventScreen";
		string[] eventScreen = { "send /GameLauncher/UIManager OpenUI UIGameSettings", "send " + Ui + "UIGameSettings OnClickBackToTown",
			"wait 2", "show " + Ui + "UIHUDEvent", "click " + Ui + "UIHUDEvent/openEventCheckbox", "send " + Ui + "UIHUDEvent ShowEventScreen", "wait 3" };
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string shown = BootTests.Run(device, TownTests.EnterTown.Concat(eventScreen).Concat(new[] {
				"send " + ev + " OnJoin", "wait 2", "send " + ev + " OnPrizesTab true", "send " + ev + " OnMilestonesTab true", "wait 1", "show " + ev,
				"send " + ev + " OnJoin", "send " + ev + "/stageSelectGroup/stageSelectGroup OnStartStageBattle", "wait 12" })
				.Concat(Enumerable.Repeat(new[] { "tap 100 100", "wait 1" }, 20).SelectMany(c => c)).Concat(new[] { "wait 3", "show " + Ui + "BattleSummary" }).ToArray());
			Assert.Contains("UIHUDEvent/title  UILabel=\"Slayer\"", shown);
			Assert.Contains("UIEventScreen/eventName  UILabel=\"SLAYER\"", shown);
			Assert.Contains("stageSelectGroup/_stagesGrid/stageNamePrefab(Clone)/stageName  UILabel=\"Stage II\"", shown);
			Assert.Contains("prizesScreen/stagesGrid/stageNamePrefab(Clone)/stageName  UILabel=\"2 - 10\"", shown);
			Assert.Contains("milestonesScreen/stagesGrid/stageNamePrefab(Clone)/stageName  UILabel=\"500\"", shown);
			Assert.DoesNotContain("[exception]", shown);
			Assert.Contains(Ui + "BattleSummary/_completeTime  UILabel=\"00:", shown);
			string points = System.Text.Json.Nodes.JsonNode.Parse(GameServer.Store.Load(s.DataFolder).Players[0].Attrs["tournament_vp"].ToString())["slayer_1"].ToString();
			Assert.NotEqual("0", points);
			shown = BootTests.Run(device, TownTests.Enter.Concat(eventScreen).Concat(new[] { "send " + ev + " OnLBTab true", "wait 2", "show " + ev }).ToArray());
			Assert.Contains("UIHUDEvent/vpValue  UILabel=\"" + points + "\"", shown);
			Assert.Contains("UIEventScreen/playerPoints  UILabel=\"Points " + points + "\"", shown);
			Assert.Matches("entryGrid/ +1/score  UILabel=\"" + points + "\"\n.*/tagName  UILabel=\"You\"", shown);
		}
		finally { server.Stop(); }
	}
}
