using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Xunit;

// The start, as the player runs it: the host's scenes from PreBoot on, against a server stand-in of its own.
[Collection("server")]
public class BootTests
{
	static GameServer.Settings NewServerSettings(string content)
	{
		GameServer.Settings s = GameServer.Settings.Load();
		s.HttpPort += 7;
		s.EdgePort += 7;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "boot-server-" + Guid.NewGuid().ToString("N"));
		if (content != null) s.ContentFolder = content;
		return s;
	}

	static GameHost StartGame(GameServer.Settings s, string prefs)
	{
		return GameHost.Start(null, new Dictionary<string, string>
		{
			{ "prefs", prefs }, { "pace", "0" }, { "http_port", s.HttpPort.ToString() }, { "edge_port", s.EdgePort.ToString() },
		});
	}

	// Runs frames until what "show" prints holds the text (up to a minute of game time).
	static string RunUntilShown(GameHost host, string text)
	{
		string shown = "";
		for (int i = 0; i < 60 && !shown.Contains(text); i++)
		{
			host.Wait(1f);
			shown = host.Execute("show");
		}
		Assert.Contains(text, shown);
		return shown;
	}

	[Fact]
	public void FirstStartCreatesTheAccountAndTheNextStartFindsItAndItsHero()
	{
		GameServer.Settings s = NewServerSettings(null);
		string prefs = Path.Combine(Path.GetTempPath(), "boot-prefs-" + Guid.NewGuid().ToString("N"));
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			GameHost host = StartGame(s, prefs);
			string shown = RunUntilShown(host, "/CharacterSelector/dummies2/monk0");
			Assert.Contains("/CharacterSelector/dummies0/mage0", shown);
			Assert.Contains("/CharacterSelector/dummies1/warrior0", shown);
			host.Execute("send /CharacterSelector SelectChar2");
			host.Execute("send /CharacterSelector StartGame");
			host.Wait(3f);
			host.Quit();

			host = StartGame(s, prefs);
			RunUntilShown(host, "/CharacterSelector/dummies1/warrior0");
			host.Quit();
		}
		finally { server.Stop(); }

		GameServer.Player player = Assert.Single(GameServer.Store.Load(s.DataFolder).Players);
		Assert.Equal(1, Convert.ToInt32(player.Attrs["role_current"].ToString()));
	}

	[Fact]
	public void MaintenanceInTheServerPostShowsTheMaintenanceBoxInsteadOfLoggingIn()
	{
		string content = Path.Combine(Path.GetTempPath(), "boot-content-" + Guid.NewGuid().ToString("N"));
		string original = NewServerSettings(null).ContentFolder;
		foreach (string file in Directory.GetFiles(original, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(content, Path.GetRelativePath(original, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			string text = File.ReadAllText(file);
			File.WriteAllText(copy, Path.GetFileName(file).StartsWith("serverpost") ? text.Replace("\"ServerMaintainEnable\": \"no\"", "\"ServerMaintainEnable\": \"yes\"") : text);
		}
		GameServer.Settings s = NewServerSettings(content);
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			GameHost host = StartGame(s, Path.Combine(Path.GetTempPath(), "boot-prefs-" + Guid.NewGuid().ToString("N")));
			string shown = RunUntilShown(host, "IDS_SERVER_MAINTENANCE");
			Assert.DoesNotContain("/GluonManager", shown);
			host.Quit();
		}
		finally { server.Stop(); }
		Assert.Empty(GameServer.Store.Load(s.DataFolder).Players);
	}
}
