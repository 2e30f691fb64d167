using System.Reflection;
using Xunit;

// The device plug-ins as the game reaches them from the start (the host program, real time), against a server stand-in of its own.
[Collection("ngui")]
public class PluginTests
{
	// The server post turns analytics on; choosing a hero is reported through the stats plug-in.
	[Fact]
	public void ChoosingAHeroPrintsAnAnalyticsEvent()
	{
		GameServer.Settings s = NguiTests.NewServer();
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string shown = BootTests.Run(BootTests.NewDevice(s), "wait 15", "send /CharacterSelector SelectChar2", "send /CharacterSelector StartGame", "wait 3");
			Assert.Contains("[Kontagent] evt n=Warrior st1=PROG st2=CHARACTER_CHOSEN", shown);
		}
		finally { server.Stop(); }
	}

	// The gold and coins the server keeps for the account come back into the game's masked values on the next start;
	// in memory the gold's fields never hold the number itself.
	[Fact]
	public void SavedGoldAndCoinsComeBackOnTheNextStart()
	{
		var account = new AccountProfile { HardCurrency = 1234 };
		object gold = account._currentHardCurrency;
		Assert.DoesNotContain(gold.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic), f => f.GetValue(gold).Equals(1234L));

		GameServer.Settings s = NguiTests.NewServer();
		string device = BootTests.NewDevice(s);
		string[] choose = { "wait 15", "send /CharacterSelector SelectChar2", "send /CharacterSelector StartGame", "wait 3" };
		GameServer.Program server = new GameServer.Program(s);
		BootTests.Run(device, choose);
		server.Stop();
		GameServer.Store store = GameServer.Store.Load(s.DataFolder);
		store.Players[0].Attrs["hc_current"] = 1234;
		store.Players[0].Attrs["warrior_sc_current"] = 567;
		store.Save();

		server = new GameServer.Program(s);
		try { Assert.Contains(" hc=1234 sc=567 ", BootTests.Run(device, choose)); }
		finally { server.Stop(); }
	}
}
