/*
 * Runs the host program end to end against an in-process game server. NewServer gives each server
 * its own ports and empty data folder, and NewDevice writes a device folder whose game.settings
 * points at that server. Run starts the host as a child process in that folder, types the commands
 * on standard input and returns everything it printed. Each test stops its server in finally, then
 * reads the server's store to check which players were saved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Host;
using Xunit;

// The start command as the player runs it (the host program, real time), against a server stand-in of its own.
[Collection("server")]
public class BootTests
{
	static GameServer.Settings NewServer(string content)
	{
		GameServer.Settings s = GameServer.Settings.Load();
		// Shifting both ports by 7 keeps this server off the loaded ports; the items tests use an
		// offset of 17.
		s.HttpPort += 7;
		s.EdgePort += 7;
		// A new GUID folder per call means the server's store starts with no players.
		s.DataFolder = Path.Combine(Path.GetTempPath(), "boot-server-" + Guid.NewGuid().ToString("N"));
		// Null keeps the loaded content folder; the maintenance test passes a modified copy.
		if (content != null) s.ContentFolder = content;
		return s;
	}

	// A folder of its own for the player's device: its game.settings points at the test's server, PlayerPrefs start empty.
	internal static string NewDevice(GameServer.Settings s)
	{
		string dir = Path.Combine(Path.GetTempPath(), "boot-device-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllLines(Path.Combine(dir, "game.settings"), new[]
		{
			"server=" + s.Host, "http_port=" + s.HttpPort, "edge_port=" + s.EdgePort, "prefs=.prefs", "assets=" + s.AssetsFolder, "pace=1",
		});
		return dir;
	}

	// Runs the host program in the device folder with the typed commands; returns what it printed.
	internal static string Run(string device, params string[] commands)
	{
		// Starts the built GameHost assembly through dotnet; the path is quoted in case it
		// contains spaces.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(GameHost).Assembly.Location + "\"")
		{
			WorkingDirectory = device, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		using (Process host = Process.Start(start))
		{
			// Standard error is drained asynchronously while standard output is read
			// synchronously, so neither full pipe can stall the child.
			System.Threading.Tasks.Task<string> log = host.StandardError.ReadToEndAsync();
			// The trailing quit makes the host exit, which lets ReadToEnd on standard output
			// return.
			foreach (string command in commands.Concat(new[] { "quit" }))
				host.StandardInput.WriteLine(command);
			string output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
			// Error output goes after standard output so assertions search both.
			return output + log.Result;
		}
	}

	// The content host publishes a bundle whose English text table changes the character select's prompt: the first start
	// downloads it, the next start (the bundle gone from the host) uses the kept copy.
	[Fact]
	public void FirstStartCreatesTheAccountAndTheNextStartFindsItAndItsHero()
	{
		GameServer.Settings s = NewServer(null);
		string bundles = Path.Combine(TownTests.CopyContent(s), "ralnofen", "None", "Release", "bundles", "200", "AssetBundles", "200");
		// (?m) makes ^ and $ match at each line, so only the prompt's line in the English table is
		// rewritten.
		string table = Regex.Replace(File.ReadAllText(Path.Combine(s.AssetsFolder, "Localization", "English.txt")), "(?m)^IDS_TEXT_PLEASE_CHOOSE =.*$", "IDS_TEXT_PLEASE_CHOOSE = Pick a hero");
		// The bundle is "UnityRaw" followed by JSON that maps the asset path to the edited table.
		File.WriteAllText(Path.Combine(bundles, "extra_text.bundle"), "UnityRaw" + JsonSerializer.Serialize(new Dictionary<string, string> { { "Assets/Localization/English", table } }));
		// The index names the bundle so that the first start downloads it.
		File.WriteAllText(Path.Combine(bundles, "index.version"), "{\"assetBundles\": [{\"name\": \"extra_text.bundle\", \"size\": 1}]}");
		GameServer.Program server = new GameServer.Program(s);
		string device = NewDevice(s);
		try
		{
			string first = Run(device, "wait 15", "show", "send /CharacterSelector SelectChar2", "send /CharacterSelector StartGame", "wait 3");
			Assert.Contains("/CharacterSelector/dummies0/mage0", first);
			Assert.Contains("/CharacterSelector/dummies1/warrior0", first);
			Assert.Contains("/CharacterSelector/dummies2/monk0", first);
			Assert.Contains("/CharacterSelection", first);
			Assert.Contains("stage3NickName  UILabel=\"Pick a hero\"", first);

			// With the bundle gone, the prompt can only come from the copy kept on the device.
			File.Delete(Path.Combine(bundles, "extra_text.bundle"));
			string next = Run(device, "wait 15", "show");
			Assert.Contains("/CharacterSelection", next);
			Assert.Contains("stage3NickName  UILabel=\"Pick a hero\"", next);
		}
		finally { server.Stop(); }

		// Exactly one stored player shows the second start found the existing account and did not
		// create another.
		GameServer.Player player = Assert.Single(GameServer.Store.Load(s.DataFolder).Players);
		Assert.Equal("1", player.Attrs["role_current"].ToString());
	}

	[Fact]
	public void MaintenanceInTheServerPostShowsTheMaintenanceBoxInsteadOfLoggingIn()
	{
		string original = NewServer(null).ContentFolder;
		string content = Path.Combine(Path.GetTempPath(), "boot-content-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(original, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(content, Path.GetRelativePath(original, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			string text = File.ReadAllText(file);
			// Only files named serverpost* are edited, and the replacement needs the exact spacing
			// shown; otherwise the text is copied unchanged.
			if (Path.GetFileName(file).StartsWith("serverpost"))
				text = text.Replace("\"ServerMaintainEnable\": \"no\"", "\"ServerMaintainEnable\": \"yes\"");
			File.WriteAllText(copy, text);
		}
		GameServer.Settings s = NewServer(content);
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			string shown = Run(NewDevice(s), "wait 8", "show");
			Assert.Contains("The server is under maintenance", shown);
			// No GluonManager in the output means login did not go ahead.
			Assert.DoesNotContain("/GluonManager", shown);
		}
		finally { server.Stop(); }
		// The maintenance box stops account creation, so the store stays empty.
		Assert.Empty(GameServer.Store.Load(s.DataFolder).Players);
	}
}
