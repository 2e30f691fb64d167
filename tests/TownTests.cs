using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// Town through the start command (the host program, real time), against a server stand-in of its own.
[Collection("town")]
public class TownTests
{
	const string Ui = "/GameLauncher/UIManager/Camera/";
	internal static readonly string[] Enter = { "wait 15", "send /CharacterSelector SelectChar2", "send /CharacterSelector StartGame", "wait 20" };
	// Into town, past the first nickname and today's bonus.
	internal static readonly string[] EnterTown = Enter.Concat(new[] { "type " + Ui + "First/_nicknameInput X", "send " + Ui + "First OnClickOK",
		"wait 3", "send \"" + Ui + "Daily Bonus\" OnClaimButtonClick", "wait 2" }).ToArray();

	static GameServer.Settings NewServer()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		s.HttpPort += 15;
		s.EdgePort += 15;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "town-server-" + Guid.NewGuid().ToString("N"));
		return s;
	}

	// The stored player's warrior has passed the village (rank 2), as after a first battle.
	internal static void PassVillage(GameServer.Player player)
	{
		JsonObject warrior = (JsonObject)JsonNode.Parse(player.Attrs["warrior_basic"].ToString());
		warrior["_levelState"] = new JsonArray(new JsonArray("village", 2));
		player.Attrs["warrior_basic"] = warrior.ToJsonString();
	}

	// Devices of existing accounts (each made by a first start, all at once) whose warriors passed the village, friends of each other.
	internal static string[] ExistingAccounts(GameServer.Settings s, int count, Action<GameServer.Player> edit = null)
	{
		string[] devices = Enumerable.Range(0, count).Select(i => BootTests.NewDevice(s)).ToArray();
		GameServer.Program server = new GameServer.Program(s);
		RunAll(devices.Select(d => Enter.Take(3).Concat(new[] { "wait 3" }).ToArray()).ToArray(), devices);
		server.Stop();
		GameServer.Store store = GameServer.Store.Load(s.DataFolder);
		foreach (GameServer.Player player in store.Players)
		{
			PassVillage(player);
			player.Attrs["FriendList"] = new JsonArray(store.Players.Where(p => p != player).Select(p => (JsonNode)p.Id).ToArray()).ToJsonString();
			edit?.Invoke(player);
		}
		store.Save();
		return devices;
	}

	// A copy of the stand-in's content folder for the server to serve.
	internal static string CopyContent(GameServer.Settings s)
	{
		string content = Path.Combine(Path.GetTempPath(), "town-content-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(s.ContentFolder, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(content, Path.GetRelativePath(s.ContentFolder, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		return s.ContentFolder = content;
	}

	// Live-ops version 1.0.1: its modification renames the gold in the text table.
	static void PublishPatch(string content)
	{
		File.WriteAllText(Path.Combine(content, "ralnofen", "None", "live", "ops", "1.0", "1.0.1"),
			"{\"coins\": {\"conditions\": {\"priority\": 1}, \"data\": {\"Language\": [{\"IDS\": \"IDS_ITEM_MONEY\", \"English\": \"Coins\"}]}}}");
	}

	// The host programs of several devices at once; what each printed.
	internal static string[] RunAll(string[][] commands, string[] devices)
	{
		return Task.WhenAll(devices.Select((d, i) => Task.Run(() => BootTests.Run(d, commands[i])))).Result;
	}

	// An account whose warrior passed the village enters town: the nickname is asked once, today's bonus is claimed once (its gold on top of
	// the 100 the account started with), a world chat line comes back to the room, the back key asks to quit, and leaving schedules the idle reminder.
	[Fact]
	public void AnExistingAccountEntersTownClaimsTheDailyBonusOnceChatsAndIsAskedToQuit()
	{
		GameServer.Settings s = NewServer();
		string device = ExistingAccounts(s, 1)[0];
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string town = BootTests.Run(device, Enter.Concat(new[]
			{
				"type " + Ui + "First/_nicknameInput Alice", "send " + Ui + "First OnClickOK", "wait 3",
				"show \"" + Ui + "Daily Bonus\"", "send \"" + Ui + "Daily Bonus\" OnClaimButtonClick", "wait 3",
				"type " + Ui + "UITownChat/_inputBox hello town", "wait 3", "show " + Ui,
				"key back", "show /UIMessageBoxManager",
			}).ToArray());
			Assert.Contains(Ui + "TownHome/_playerNickname  UILabel=\"Player", town);
			Assert.Contains("_rewardLabel  UILabel=\"500 Gold\"", town);
			Assert.Contains("Alice: hello town", town);
			Assert.Contains("Messagebox(OKCancel)(Clone)", town);
			Assert.Contains("in 172800 s: Your hero is waiting for you.", town);

			string again = BootTests.Run(device, Enter.Concat(new[] { "show " + Ui }).ToArray());
			Assert.Contains(Ui + "TownHome", again);
			Assert.DoesNotContain(Ui + "Daily Bonus/", again);
		}
		finally { server.Stop(); }
		GameServer.Player player = GameServer.Store.Load(s.DataFolder).Players[0];
		Assert.Contains("_dailyBonusClaimTime", player.Attrs["account_server"].ToString());
		Assert.Equal("600", player.Attrs["warrior_sc_current"].ToString());
	}

	// The town hub's buttons open their screens: month card, gift, daily bonus, tournament, quests (the hero's, with their progress);
	// the back key closes the quests back to the hub, and so does the gift's close.
	[Fact]
	public void TheTownHubsButtonsOpenTheirScreens()
	{
		GameServer.Settings s = NewServer();
		string device = ExistingAccounts(s, 1)[0];
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string town = BootTests.Run(device, EnterTown.Concat(new[] { "OnMonthCard", "OnGift", "OnOpenDailyBonus", "OnOpenTournament", "OnQuestButtonClick" }
				.Select(m => "send " + Ui + "TownHome " + m)).Concat(new[] { "wait 1", "show " + Ui, "key back", "send " + Ui + "UIGift OnClose", "wait 1", "show " + Ui }).ToArray());
			foreach (string screen in new[] { "UIMonthCard", "UIGift/_giftTime", "Daily Bonus/_rewardLabel", "UITournament/_time", "Quest/_questGrid/Quest1/_progress  UILabel=\"0/3\"" })
				Assert.Contains(Ui + screen, town);
			string back = town.Substring(town.LastIndexOf(Ui + "TownHome\n"));
			Assert.DoesNotContain(Ui + "Quest", back);
			Assert.DoesNotContain(Ui + "UIGift", back);
			Assert.DoesNotContain("[exception]", town);
		}
		finally { server.Stop(); }
	}

	// Two players in town at once read each other's world chat lines; one whispers to the other from the friends screen.
	[Fact]
	public void TwoPlayersInTownChatInTheWorldRoomAndWhisper()
	{
		GameServer.Settings s = NewServer();
		string[] devices = ExistingAccounts(s, 2);
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string[] shown = RunAll(new[]
			{
				EnterTown.Concat(new[] { "type " + Ui + "UITownChat/_inputBox hello from A", "wait 6", "show " + Ui + "UITownChat",
					"send " + Ui + "TownHome OnClickOpenSocial", "wait 4", "show " + Ui + "SocialFriend/_friendsGrid", "click " + Ui + "SocialFriend/_friendsGrid/_friendPrefab(Clone)",
					"send " + Ui + "SocialFriend OnClickChatWithFriend", "type " + Ui + "UITownChat/_inputBox psst", "wait 3" }).ToArray(),
				EnterTown.Concat(new[] { "type " + Ui + "UITownChat/_inputBox hi from B", "wait 20", "show " + Ui + "UITownChat", "send " + Ui + "UITownChat OnPrivateChannel",
					"show " + Ui + "UITownChat" }).ToArray(),
			}, devices);
			Assert.Contains("X: hi from B", shown[0]);
			Assert.Contains("X: hello from A", shown[1]);
			Assert.Contains("X: psst", shown[1]);
			Assert.Matches("_friendPrefab\\(Clone\\)/labelNickname  UILabel=\"Player\\d+X\"", shown[0]);
			Assert.Contains("_friendPrefab(Clone)/friendCellInfos.labelLevel2  UILabel=\"1\"", shown[0]);
		}
		finally { server.Stop(); }
	}

	// The live-ops version the server names on entering town is downloaded and its text shows on the daily bonus.
	[Fact]
	public void ALiveOpsPatchFromTheServerChangesTheDailyBonusRewardText()
	{
		GameServer.Settings s = NewServer();
		string device = ExistingAccounts(s, 1)[0];
		PublishPatch(CopyContent(s));
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string town = BootTests.Run(device, Enter.Concat(new[] { "type " + Ui + "First/_nicknameInput X",
				"send " + Ui + "First OnClickOK", "wait 3", "show \"" + Ui + "Daily Bonus\"" }).ToArray());
			Assert.Contains("_rewardLabel  UILabel=\"500 Coins\"", town);
		}
		finally { server.Stop(); }
	}

	// A new live-ops version published while in town asks, on the town hub's next opening, to restart; the restart goes
	// through Boot to the character select and on into town.
	[Fact]
	public void ANewLiveOpsVersionAsksToRestartAndTheRestartReturnsThroughBootToTown()
	{
		GameServer.Settings s = NewServer();
		string device = ExistingAccounts(s, 1)[0];
		string content = CopyContent(s);
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			Task<string> run = Task.Run(() => BootTests.Run(device, EnterTown.Concat(new[] { "wait 25", "send " + Ui + "TownHome OnOpenMailbox",
				"wait 2", "key back", "wait 4", "show /UIMessageBoxManager", "send /UIMessageBoxManager/MessageBoxCamera/_uiCamera/MessageBox(OK)(Clone) OnClickOK",
				"wait 20", "show", "send /CharacterSelector StartGame", "wait 20", "show " + Ui }).ToArray()));
			Thread.Sleep(55000);
			PublishPatch(content);
			string shown = run.Result;
			int asked = shown.IndexOf("Please restart the game.");
			Assert.True(asked > 0);
			Assert.Contains("/CharacterSelector/buttonStart", shown.Substring(asked));
			Assert.Contains(Ui + "TownHome/_playerNickname", shown.Substring(asked));
		}
		finally { server.Stop(); }
	}

	// Settings opened in town switch music and sound off (the next start keeps them off), open customer support and the
	// credits (its achievement counted, unsent: no game service signed in; the back key closes them), and change the hero: the monk
	// enters town. The next start renames the player from the settings (the hub shows the new name; the back key closes the
	// nickname screen); yes to changing the server relaunches the game through Boot to the character select.
	[Fact]
	public void SettingsSwitchMusicAndSoundOffAndTheNextStartKeepsThem()
	{
		GameServer.Settings s = NewServer();
		string device = ExistingAccounts(s, 1, p => p.Attrs["monk_basic"] = p.Attrs["warrior_basic"])[0];
		string[] open = { "send /GameLauncher/UIManager OpenUI UIGameSettings", "wait 1" };
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string first = BootTests.Run(device, EnterTown.Concat(open).Concat(new[] { "send " + Ui + "UIGameSettings OnClickMusic",
				"send " + Ui + "UIGameSettings OnClickSoundFX", "show " + Ui + "UIGameSettings", "send " + Ui + "UIGameSettings OnClickHelpShift",
				"send " + Ui + "UIGameSettings OnClickCredits", "show " + Ui, "key back", "wait 1", "show " + Ui }).Concat(open).Concat(new[] { "send " + Ui + "UIGameSettings OnClickChangeCharacter",
				"wait 15", "send /CharacterSelector SelectChar3", "send /CharacterSelector StartGame", "wait 20", "show" }).ToArray());
			Assert.Contains("_labelMusic  UILabel=\"Music: Off\"", first);
			Assert.Contains("[support] conversation screen for ", first);
			Assert.Single(first.Split('\n'), l => l == Ui + "Panel(Credits)");
			Assert.Contains("/TownPlayerManager/monk0", first);
			string[] rename = { "send " + Ui + "UIGameSettings OnClickAccountSetting", "type " + Ui + "Nickname/_nicknameInput Y", "send " + Ui + "Nickname OnClickOK", "wait 3" };
			string next = BootTests.Run(device, Enter.Concat(open).Concat(rename).Concat(open).Concat(new[] { "send " + Ui + "UIGameSettings OnClickAccountSetting", "key back",
				"wait 1", "show " + Ui }).Concat(open).Concat(new[] { "show " + Ui + "UIGameSettings", "send " + Ui + "UIGameSettings OnClickChangeServer",
				"send /UIMessageBoxManager/MessageBoxCamera/_uiCamera/Messagebox(YesNo)(Clone) OnClickYes", "wait 20", "show " + Ui }).ToArray());
			Assert.Contains("_labelMusic  UILabel=\"Music: Off\"", next);
			Assert.Contains("_labelSoundFX  UILabel=\"Sound: Off\"", next);
			Assert.Matches("_playerNickname  UILabel=\"Player\\d+XY\"", next);
			Assert.DoesNotContain(Ui + "Nickname", next);
			Assert.Contains(Ui + "CharacterSelection", next.Substring(next.IndexOf("[AJavaTools] relaunch in 2000 ms")));
		}
		finally { server.Stop(); }
	}

	// Maintenance set on the server while in town counts down (each text fades and goes), then closes the game.
	[Fact]
	public void MaintenanceCountsDownInTownAndThenClosesTheGame()
	{
		GameServer.Settings s = NewServer();
		string device = ExistingAccounts(s, 1)[0];
		File.WriteAllText(Path.Combine(CopyContent(s), "ralnofen", "None", "live", "status.json"),
			"{\"maintain_at\": \"" + DateTime.UtcNow.AddSeconds(75).ToString("yyyy-MM-ddTHH:mm:ssZ") + "\"}");
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string[] watch = Enumerable.Repeat(new[] { "wait 1", "show /UIMessageBoxManager/MessageBoxCamera" }, 20).SelectMany(c => c).ToArray();
			string town = BootTests.Run(device, EnterTown.Concat(new[] { "wait 6" }).Concat(watch).Concat(new[] { "wait 14", "show /UIMessageBoxManager",
				"send /UIMessageBoxManager/MessageBoxCamera/_uiCamera/MessageBox(OK)(Clone) OnClickOK", "wait 2", "show /AppLoading" }).ToArray());
			Assert.Contains("The server goes down for maintenance in 20 seconds.", town);
			Assert.DoesNotContain("maintenance in 20 seconds.", town.Substring(town.LastIndexOf("/UIMessageBoxManager\n")));
			Assert.Contains("The server is down for maintenance. The game will close.", town);
			Assert.DoesNotContain("/AppLoading", town);
		}
		finally { server.Stop(); }
	}

	// A player the server flagged as a cheater, and one it blocked for hours, get their box at login; its OK quits.
	[Fact]
	public void ACheaterAndABlockedPlayerGetTheirBoxAtLoginWhichQuits()
	{
		GameServer.Settings s = NewServer();
		int n = 0;
		string[] devices = ExistingAccounts(s, 2, p => { if (n++ == 0) p.Attrs["cheat_flag"] = 1; else p.BlockedUntil = DateTime.UtcNow.AddHours(4.5); });
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string[] login = { "wait 15", "show /UIMessageBoxManager", "send /UIMessageBoxManager/MessageBoxCamera/_uiCamera/MessageBox(OK)(Clone) OnClickOK",
				"wait 2", "show /AppLoading" };
			string shown = string.Join("\n", RunAll(new[] { login, login }, devices));
			Assert.Contains("Unusual activity was found on your account.", shown);
			Assert.Contains("/html/cheater/cheater_", shown);
			Assert.Contains("Your account is blocked for 5.", shown);
			Assert.DoesNotContain("/AppLoading", shown);
		}
		finally { server.Stop(); }
	}
}
