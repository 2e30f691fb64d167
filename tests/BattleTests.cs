using System;
using System.IO;
using System.Linq;
using Xunit;

// Battles through the start command (the host program, real time), against a server stand-in of its own; and the combat rules.
[Collection("battle")]
public class BattleTests
{
	const string Ui = "/GameLauncher/UIManager/Camera/";
	static readonly string[] Enter = { "wait 15", "send /CharacterSelector SelectChar2", "send /CharacterSelector StartGame" };
	static readonly string[] Attack = Enumerable.Repeat(new[] { "tap 100 100", "wait 1" }, 12).SelectMany(c => c).ToArray();
	// The summary is tapped away, the rewards screen's Continue leads back to town.
	static readonly string[] Leave = { "wait 3", "show " + Ui, "send " + Ui + "BattleSummary OnTapToContinue", "show " + Ui,
		"send " + Ui + "BattleRewardsUI OnClickContinue", "wait 10", "show" };

	static GameServer.Settings NewServer()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		s.HttpPort += 19;
		s.EdgePort += 19;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "battle-server-" + Guid.NewGuid().ToString("N"));
		return s;
	}

	static GameServer.Player Player(GameServer.Settings s)
	{
		return Assert.Single(GameServer.Store.Load(s.DataFolder).Players);
	}

	// A new warrior plays the village first: the skeleton takes blows until it dies, the summary and the loot follow,
	// then the town; the server has the kill's experience and the pass is saved.
	[Fact]
	public void ANewAccountPlaysTheVillageFirstThenEntersTown()
	{
		GameServer.Settings s = NewServer();
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string shown = BootTests.Run(BootTests.NewDevice(s), Enter.Concat(new[] { "wait 12", "tap 100 100", "wait 1", "show /Characters" })
				.Concat(Attack.Take(10)).Concat(new[] { "show /Characters" }).Concat(Leave).ToArray());
			int hit = shown.IndexOf("/Characters/skeleton_a");
			Assert.True(hit >= 0);
			Assert.DoesNotContain("/Characters/skeleton_a", shown.Substring(hit + 1));
			Assert.Contains(Ui + "BattleSummary/_completeTime  UILabel=\"00:", shown);
			Assert.Contains("_rewardsLabel  UILabel=\"money x20", shown);
			Assert.Contains("/TownPlayerManager/warrior0", shown);
			Assert.DoesNotContain("[exception]", shown);
		}
		finally { server.Stop(); }
		Assert.Equal("10", Player(s).Attrs["warrior_xp"].ToString());
		Assert.Contains("[\"village\",", Player(s).Attrs["warrior_basic"].ToString().Replace(" ", ""));
	}

	// From town the world map leads to the forest level's entry screen (its energy cost, 2 of the player's 5, its countdown to the next
	// point running; the hard shield shows hard's cost, 4); its start asks the server for the battle (battle_start), the three enemies
	// fall to the hero's blows, and the summary and rewards lead back to town with the gold loot. A second, slower battle's summary shows
	// its own time. The energy left, 1, is short: the entry's start is refused with the error box, its counter opens the energy box. No
	// entry leaves its waiting box open.
	[Fact]
	public void AStoryLevelFromTownIsPlayedToItsEndAndBackToTown()
	{
		GameServer.Settings s = NewServer();
		string device = TownTests.ExistingAccounts(s, 1, p => { p.Attrs["warrior_sc_current"] = 100; p.Attrs["tower_energy"] = 5; })[0];
		string[] entry = { "send " + Ui + "TownHome OnStartBattle", "send /WorldMapController OnSelectLevel forest_1", "wait 2", "show " + Ui + "EnterLevel", "send " + Ui + "EnterLevel OnStart" };
		GameServer.Program server = new GameServer.Program(s);
		string shown;
		try
		{
			shown = BootTests.Run(device, Enter.Concat(new[] { "wait 15" }).Concat(entry.Take(4)).Concat(new[] { "wait 5", "show " + Ui + "EnterLevel/_energyCounterParent",
				"send " + Ui + "EnterLevel OnShieldClick1", "show " + Ui + "EnterLevel/_energyNeeded", "send " + Ui + "EnterLevel OnShieldClick0" })
				.Concat(entry.Skip(4)).Concat(new[] { "wait 10", "show /Characters" }).Concat(Attack).Concat(Leave).Concat(entry).Concat(new[] { "wait 15" }).Concat(Attack).Concat(Leave)
				.Concat(entry).Concat(new[] { "wait 3", "send " + Ui + "EnterLevel OnBuyEnergy", "show /UIMessageBoxManager" }).ToArray());
			Assert.Contains("_name  UILabel=\"Forest I (level 2 suggested)\"", shown);
			Assert.Contains("_energyNeeded  UILabel=\"X4\"", shown);
			Assert.Contains("/Characters/skeleton_b", shown);
			string[] times = System.Text.RegularExpressions.Regex.Matches(shown, "BattleSummary/_completeTime  UILabel=\"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
			Assert.Equal(2, times.Distinct().Count());
			int[] countdown = System.Text.RegularExpressions.Regex.Matches(shown, "/Timer  UILabel=\"(\\d+):(\\d+)\"").Take(2).Select(m => int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value)).ToArray();
			Assert.InRange(countdown[0] - countdown[1], 4, 6);
			Assert.Contains("/TownPlayerManager/warrior0", shown);
			Assert.DoesNotContain("[exception]", shown);
			Assert.Equal(new[] { "5", "3", "1" }, System.Text.RegularExpressions.Regex.Matches(shown, "_energyNeeded  UILabel=\"X2\"\n.*\n.*\n.*/Count  UILabel=\"(\\d+)\"").Select(m => m.Groups[1].Value));
			Assert.Contains("_text  UILabel=\"1001 : Not enough energy.\"", shown);
			Assert.Contains("Messagebox(TowerBuyEnergy)(Clone)", shown);
			Assert.DoesNotContain("_MB_Waiting(Clone)", shown);
		}
		finally { server.Stop(); }
		Assert.Equal((2 * (10 + 12 + 40)).ToString(), Player(s).Attrs["warrior_xp"].ToString());
		Assert.Equal("1", Player(s).Attrs["tower_energy"].ToString());
		int gold = System.Text.RegularExpressions.Regex.Matches(shown, "_rewardsLabel  UILabel=\"[^\"]*money x(\\d+)").Sum(m => int.Parse(m.Groups[1].Value));
		Assert.Equal((100 + gold).ToString(), Player(s).Attrs["warrior_sc_current"].ToString());
	}

	// From town the survival tower map opens (tower_enter) with its energy count and the chosen tower's name; past the tower tutorial the
	// first floor's wave battle starts (the tower's battle_start), both waves fall, the savepoint's and the battle's rewards follow; back in
	// town a point of tower energy is bought.
	[Fact]
	public void TheTowerMapOpensAWaveBattleIsWonAndTowerEnergyIsBought()
	{
		GameServer.Settings s = NewServer();
		string device = TownTests.ExistingAccounts(s, 1)[0];
		string floor = Ui + "UISurvivalMode/_panels1/_mapParentNode/_mapParentNode/SurvivalMap.prefab(Clone)", box = "/UIMessageBoxManager/MessageBoxCamera/_uiCamera/";
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string shown = BootTests.Run(device, Enter.Concat(new[] { "wait 15", "send /GameLauncher/LevelManager OpenSurvivalMode", "wait 2",
				"send " + Ui + "UISurvivalMode/_grid/_towerTemplete0 OnTowerSelected", "wait 2", "show " + Ui + "UISurvivalMode/_energyUIParents0", "show " + Ui + "UISurvivalMode/_towerName", "show " + Ui + "UISurvivalMode/_grid/_towerTemplete0", "show \"" + floor + "\"", "send \"" + floor + "\" OnClickEnterLevel",
				"send " + box + "_MB_TowerTutorial(Clone) OnClickOK", "wait 10" }).Concat(Attack).Concat(Attack.Take(8))
				.Concat(new[] { "wait 2", "send " + Ui + "BattleSummary OnTapToContinue", "wait 2" }).Concat(Leave.Skip(1))
				.Concat(new[] { "send /GameLauncher/LevelManager OpenSurvivalMode", "wait 2", "send " + Ui + "UISurvivalMode OnBuyEnergy",
					"send " + box + "Messagebox(TowerBuyEnergy)(Clone) OnClickBuyOne", "send " + box + "Messagebox(OKCancel)(Clone) OnClickOK", "wait 2" }).ToArray());
			Assert.Contains(floor + "/_energyCost  UILabel=\"x2\"", shown);
			Assert.Contains("_energyUIParents0/EnergyUI.prefab(Clone)/Count  UILabel=\"10\"", shown);
			Assert.Contains(Ui + "UISurvivalMode/_towerName  UILabel=\"Tower I\"", shown);
			Assert.Contains("_towerTemplete0/_towerName  UILabel=\"Tower I\"", shown);
			Assert.Contains("_towerTemplete0/_towerDesc  UILabel=\"Climb", shown);
			Assert.DoesNotContain("[exception]", shown);
			Assert.Contains("CheckpointPanel/labelCheckpoint  UILabel=\"2\"", shown);
			Assert.Matches("_rewardsLabel  UILabel=\".*potion_hp x1", shown);
			Assert.Contains("/TownPlayerManager/warrior0", shown);
		}
		finally { server.Stop(); }
		GameServer.Player me = Player(s);
		Assert.Equal("2", me.Attrs["tower_tower_0"].ToString());
		Assert.Equal("9", me.Attrs["tower_energy"].ToString());
		Assert.Equal("95", me.Attrs["hc_current"].ToString());
	}

	// The village's skeleton, made deadly and frail by the server (its battle_start sends the enemies' stats), fells the idle hero:
	// the revive screen opens; the revive (its gems) brings the hero back with full hit points, whose next blows win the level.
	[Fact]
	public void AFallenHeroRevivesAndWinsTheLevel()
	{
		GameServer.Settings s = NewServer();
		string device = BootTests.NewDevice(s);
		string assets = s.AssetsFolder;
		s.AssetsFolder = Path.Combine(Path.GetTempPath(), "battle-assets-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(s.AssetsFolder, Path.GetRelativePath(assets, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		string acData = Path.Combine(s.AssetsFolder, "AcDataList.json");
		File.WriteAllText(acData, File.ReadAllText(acData).Replace("60, \"_speed\": 3, \"_attackRange\": 2, \"_physicalDamage\": 8,", "10, \"_speed\": 3, \"_attackRange\": 2, \"_physicalDamage\": 250,"));
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string shown = BootTests.Run(device, Enter.Concat(new[] { "wait 20", "show " + Ui, "send " + Ui + "BattleReviveUI OnClickRevive",
				"show " + Ui }).Concat(Attack.Take(6)).Concat(new[] { "wait 3", "show " + Ui }).ToArray());
			int revive = shown.IndexOf(Ui + "BattleReviveUI/_reviveButton  UILabel=\"Revive for 3\"");
			int back = shown.IndexOf(Ui + "HomeUI", revive);
			Assert.True(revive >= 0 && back > revive);
			Assert.Matches(@"^[^\n]*\n[^\n]*_hpLabel  UILabel=""(\d+)/\1""", shown.Substring(back));
			Assert.Contains(Ui + "BattleSummary/_completeTime", shown.Substring(back));
			Assert.DoesNotContain("[exception]", shown);
		}
		finally { server.Stop(); }
		Assert.Equal("97", Player(s).Attrs["hc_current"].ToString());
	}

    // A sharp blow into a hard target stops the attacker's animation for a moment (hit-stop); a legendary edge, however many it hits, or a soft target does not.
    [Fact]
    public void HardTargetSlowsTheBlowBriefly()
    {
        var agent = new AniSpeedAgent();
        HardnessAndSharpness.SetAniSpeed(50, 30, agent, 0, 1f);
        Assert.Equal(0.04f, agent.Speed, 3);
        agent.Update(0.05f);
        Assert.Equal(0.04f, agent.Speed, 3);
        agent.Update(0.05f);
        Assert.Equal(1f, agent.Speed);

        HardnessAndSharpness.SetAniSpeed(9999, 30, agent, 2, 1f);
        HardnessAndSharpness.SetAniSpeed(50, 0, agent, 0, 1f);
        Assert.Equal(1f, agent.Speed);
    }

    // A blow's damage: each element cut by the target's resist of that element, a critical roll raising the sum, never less than 1.
    [Fact]
    public void BlowDamageFollowsResistsAndCriticals()
    {
        var info = new AttackInfo { _attackPoints = new float[] { 30f, 0f, 0f, 10f, 0f }, _criticalChance = 0.1f, _criticalPercents = 1f };
        var blow = new AttackUnit(info, 50);
        float[] resists = { 5f, 0f, 0f, 100f, 0f };
        Assert.Equal(34, blow.GetDamage(resists, 0.5f));
        Assert.Equal(67, blow.GetDamage(resists, 0.05f));
        Assert.Equal(1, new AttackUnit(new AttackInfo { _attackPoints = new float[5] }, 0).GetDamage(resists, 0.5f));
    }
}
