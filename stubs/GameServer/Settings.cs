// Stands in for the maker's server configuration: reads the root game.settings (key=value) that the host reads too.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	public class Settings
	{
		public string Host = "127.0.0.1";
		public int HttpPort = 8015, EdgePort = 4024;
		public string DataFolder, AssetsFolder, ContentFolder = Path.Combine(AppContext.BaseDirectory, "content");

		/// <summary>Reads game.settings from the first folder up from the working directory that holds one.</summary>
		public static Settings Load()
		{
			var s = new Settings();
			string dir = Directory.GetCurrentDirectory();
			while (dir != null && !File.Exists(Path.Combine(dir, "game.settings")))
				dir = Path.GetDirectoryName(dir);
			var values = new Dictionary<string, string>();
			if (dir != null)
				foreach (string line in File.ReadAllLines(Path.Combine(dir, "game.settings")))
				{
					int eq = line.IndexOf('=');
					if (eq > 0 && !line.TrimStart().StartsWith("#"))
						values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			string v;
			if (values.TryGetValue("server", out v)) s.Host = v;
			if (values.TryGetValue("http_port", out v)) s.HttpPort = int.Parse(v);
			if (values.TryGetValue("edge_port", out v)) s.EdgePort = int.Parse(v);
			s.AssetsFolder = Path.Combine(dir ?? Directory.GetCurrentDirectory(), values.TryGetValue("assets", out v) ? v : "assets");
			s.DataFolder = Path.Combine(dir ?? Directory.GetCurrentDirectory(), values.TryGetValue("server_data", out v) ? v : ".server");
			return s;
		}
	}
}
