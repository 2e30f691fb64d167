// The start: plays the Unity player's part. Reads game.settings, holds the scene table, runs the frame loop and carries out the typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
	public sealed class GameHost
	{
		// The scene table: for each scene the code loads, the root behaviours it holds (one object each, named after the type),
		// with the inspector values the scene set where the code needs them (SceneFields).
		// What those build is the game's own code. The first line is the first scene.
		static readonly string[] SceneTable =
		{
			"PreBoot: PreBoot",
			"Boot: GameLauncher, EW3DownloadManager, UIMessageBoxManager, AppLoading, Localization",
			"enterPointScene: CharacterSelector(defaultRoleLabels=mage0|warrior0|monk0; dummies=3; rayDummies=3; uiDummies=3; relativeCameraPositions=3; relativecameraRotations=3)",
			"town: TownPlayerManager, WorldMapController, InputManager",
			"village: TriggerManager, CameraController, InputManager",
			"forest_1: TriggerManager, CameraController, InputManager",
			"tower_0: TriggerManager, CameraController, InputManager",
		};

		/// <summary>
		/// Thirty frames per second, so each Tick advances the engine by about 0.0333 seconds; Wait
		/// and the pacing in RunFrames both count in these steps.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		/// <summary>
		/// Scene name to the raw entries of its table line, each entry a type name with an optional
		/// "(field=value; ...)" part that SceneFields reads.
		/// </summary>
		readonly Dictionary<string, string[]> m_Scenes = new Dictionary<string, string[]>();
		readonly Assembly[] m_Assemblies;
		readonly float m_Pace;
		DateTime m_RealStart;
		/// <summary>
		/// Only BuildScene's messages go here; Execute collects each command's output in its own
		/// StringWriter.
		/// </summary>
		public TextWriter Out { get; set; } = Console.Out;
		public bool Quitting { get; private set; }
		public Dictionary<string, string> Settings { get; }

		GameHost(Dictionary<string, string> settings)
		{
			Settings = settings;
			// Read before the assemblies and scenes, so an override passed to Start already sets
			// the pace; a value that does not parse throws here.
			m_Pace = float.Parse(Get("pace", "1"), CultureInfo.InvariantCulture);
			List<Assembly> asms = new List<Assembly>();
			// A missing Game assembly is only reported, and scenes then resolve types from the
			// UnityEngine assembly alone.
			try { asms.Add(Assembly.Load("Game")); } catch (Exception e) { Console.Error.WriteLine("Game assembly: " + e.Message); }
			asms.Add(typeof(GameObject).Assembly);
			m_Assemblies = asms.ToArray();
			foreach (string line in SceneTable)
			{
				int c = line.IndexOf(':');
				// Entries are split on commas, which is why field lists inside an entry use ';'
				// and '|'; for example "town: A, B" becomes town → [A, B]. Every table line needs
				// a colon.
				m_Scenes[line.Substring(0, c).Trim()] = line.Substring(c + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
			}
		}

		/// <summary>
		/// An empty value counts as unset, so "pace=" in game.settings still gives the default.
		/// </summary>
		string Get(string key, string d) { string v; return Settings.TryGetValue(key, out v) && v.Length > 0 ? v : d; }

		/// <summary>Reads game.settings (found from dir upwards, default the current directory), fills the engine's settings and loads the first scene.</summary>
		public static GameHost Start(string dir = null, IDictionary<string, string> overrides = null)
		{
			string root;
			Dictionary<string, string> s = ReadSettings(dir ?? Directory.GetCurrentDirectory(), out root);
			// Overrides replace file values key by key before the host is built, so they reach
			// every Get below.
			if (overrides != null) foreach (var kv in overrides) s[kv.Key] = kv.Value;
			GameHost host = new GameHost(s);
			EngineLoop.Reset();
			EngineSettings.ServerAddress = host.Get("server", "127.0.0.1");
			EngineSettings.HttpPort = int.Parse(host.Get("http_port", "18080"));
			EngineSettings.EdgePort = int.Parse(host.Get("edge_port", "19933"));
			EngineSettings.PrefsFolder = Path.GetFullPath(Path.Combine(root, host.Get("prefs", ".prefs")));
			EngineSettings.AssetsFolder = Path.GetFullPath(Path.Combine(root, host.Get("assets", "assets")));
			EngineLoop.SceneNames = host.m_Scenes.Keys.ToArray();
			// Set before the first load so that scene is built through BuildScene from the table.
			EngineLoop.SceneBuilder = host.BuildScene;
			// The pacing baseline in RunFrames is taken just before the first scene loads.
			host.m_RealStart = DateTime.UtcNow;
			EngineLoop.LoadFirstScene(EngineLoop.SceneNames[0]);
			return host;
		}

		/// <summary>key=value lines, '#' starts a comment. Paths in it are relative to its folder.</summary>
		public static Dictionary<string, string> ReadSettings(string dir, out string root)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			// Walks up from dir and stops at the nearest folder holding game.settings; files in
			// higher folders are never read.
			for (DirectoryInfo di = new DirectoryInfo(dir); di != null; di = di.Parent)
			{
				string f = Path.Combine(di.FullName, "game.settings");
				if (!File.Exists(f)) continue;
				root = di.FullName;
				foreach (string raw in File.ReadAllLines(f))
				{
					// Text after '#' is dropped first, so "pace=2 # slow" yields "2".
					string line = raw.Split('#')[0].Trim();
					int eq = line.IndexOf('=');
					// Lines without '=' or starting with it are skipped; a later duplicate key
					// overwrites an earlier one.
					if (eq > 0) d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
				return d;
			}
			// With no file found, the settings are empty and relative paths resolve against the
			// starting folder.
			root = dir;
			return d;
		}

		Type Resolve(string name)
		{
			// The first assembly that has the name wins, so a Game type hides a UnityEngine type
			// of the same name.
			foreach (Assembly a in m_Assemblies)
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}

		void BuildScene(string name)
		{
			string[] types;
			if (!m_Scenes.TryGetValue(name, out types)) { Out.WriteLine("scene " + name + ": not in the scene table, loaded empty"); return; }
			foreach (string entry in types)
			{
				string tn = SceneFields.TypeName(entry);
				Type t = Resolve(tn);
				// Unknown types and non-Component types are reported and skipped, so the rest of
				// the scene is still built.
				if (t == null || !typeof(Component).IsAssignableFrom(t)) { Out.WriteLine("scene " + name + ": " + tn + " not built yet"); continue; }
				// One root object per entry, named after the type, with the entry's inspector
				// values applied after AddComponent.
				SceneFields.Apply(new GameObject(t.Name).AddComponent(t), entry);
			}
		}

		// ---------- frames ----------
		/// <summary>Runs n frames; paced to real time times the "pace" setting when pace &gt; 0 (0: as fast as possible).</summary>
		public void RunFrames(int n)
		{
			// Stops early once Quitting is set, either by a command or by the game asking to quit
			// during a tick.
			for (int i = 0; i < n && !Quitting; i++)
			{
				EngineLoop.Tick(FrameTime);
				if (EngineLoop.QuitRequested) Quit();
				if (m_Pace > 0)
				{
					// How far the engine's clock, divided by pace, runs ahead of wall time since
					// Start; with pace 2, an engine clock of 3 s and 1 s of real time, it sleeps
					// 0.5 s. Each sleep is capped at one second.
					double ahead = Time.realtimeSinceStartup / m_Pace - (DateTime.UtcNow - m_RealStart).TotalSeconds;
					if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Math.Min(ahead, 1)));
				}
			}
		}

		/// <summary>
		/// 0.5 s gives 15 frames; any value that rounds to zero frames still runs one.
		/// </summary>
		public void Wait(float seconds) { RunFrames(Math.Max(1, (int)Math.Round(seconds / FrameTime))); }

		public void Quit()
		{
			// Repeated quits do nothing, so the engine is shut down only once.
			if (Quitting) return;
			Quitting = true;
			EngineLoop.Shutdown();
		}

		// ---------- commands ----------
		/// <summary>Carries out one typed command; returns what it prints.</summary>
		public string Execute(string line)
		{
			StringWriter w = new StringWriter();
			List<string> args = Tokens(line);
			// A blank line prints nothing.
			if (args.Count == 0) return "";
			try
			{
				switch (args[0])
				{
					case "show": Show(w, args.Count > 1 ? args[1] : null); break;
					case "click": Click(w, Need(args, 2)); break;
					case "send": Send(w, Need(args, 3), args[2], args.Count > 3 ? args[3] : null); break;
					case "type": TypeText(w, Need(args, 3), args[2]); break;
					case "tap": Tap(float.Parse(Need(args, 3), CultureInfo.InvariantCulture), float.Parse(args[2], CultureInfo.InvariantCulture)); break;
					case "key":
						if (Need(args, 2) != "back") throw new ArgumentException("only 'key back' is known");
						// Escape is held for one frame and released in the next, so the game can
						// see both the press and the release.
						EngineLoop.KeyDown(KeyCode.Escape); RunFrames(1); EngineLoop.KeyUp(KeyCode.Escape); RunFrames(1);
						break;
					case "wait": Wait(float.Parse(Need(args, 2), CultureInfo.InvariantCulture)); break;
					case "quit": Quit(); break;
					default: w.WriteLine("unknown command: " + args[0] + " (show, click, send, type, tap, key back, wait, quit)"); break;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException) { w.WriteLine(e.Message); }
			return w.ToString();
		}

		static string Need(List<string> args, int n)
		{
			if (args.Count < n) throw new ArgumentException("usage: show [path] | click PATH | send PATH METHOD [ARG] | type PATH TEXT | tap X Y | key back | wait SECONDS | quit");
			// Checks only the count and always returns the first argument; callers read later
			// arguments from args themselves.
			return args[1];
		}

		// words split on spaces; "double quotes" hold spaces; the last word of type/send takes the rest of the line
		static List<string> Tokens(string line)
		{
			List<string> l = new List<string>();
			line = line.Trim();
			int i = 0;
			while (i < line.Length)
			{
				if (line[i] == ' ') { i++; continue; }
				// Once type has its path, or send has its method, the rest of the line becomes one
				// word, so "type /Root/Name John Smith" gives the text "John Smith". A quote at
				// that point still ends the text at the closing quote.
				bool rest = l.Count == 2 && l[0] == "type" || l.Count == 3 && l[0] == "send";
				if (line[i] == '"')
				{
					int e = line.IndexOf('"', i + 1);
					// An unclosed quote runs to the end of the line.
					if (e < 0) e = line.Length;
					l.Add(line.Substring(i + 1, e - i - 1));
					i = e + 1;
				}
				else if (rest) { l.Add(line.Substring(i)); break; }
				else
				{
					int e = line.IndexOf(' ', i);
					if (e < 0) e = line.Length;
					l.Add(line.Substring(i, e - i));
					i = e;
				}
			}
			return l;
		}

		public static string PathOf(GameObject g)
		{
			StringBuilder sb = new StringBuilder();
			// Builds the path from the object up to its root, for example "/UIRoot/Panel/Button".
			for (Transform t = g.transform; t != null; t = t.parent) sb.Insert(0, "/" + t.gameObject.name);
			return sb.ToString();
		}

		/// <summary>The object at /Root/Child/... (leading slash optional); active objects first.</summary>
		public static GameObject Find(string path)
		{
			// The first part names a root and the second part, kept whole, is passed to
			// Transform.Find for the nested path.
			string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
			GameObject found = null;
			foreach (GameObject g in EngineLoop.Objects)
			{
				if (g.transform.parent != null || g.name != parts[0]) continue;
				Transform t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
				if (t == null) continue;
				// The first active match is returned at once; otherwise the first inactive match
				// is used, so duplicate roots resolve to a visible one where possible.
				if (t.gameObject.activeInHierarchy) return t.gameObject;
				if (found == null) found = t.gameObject;
			}
			return found;
		}

		GameObject FindOrSay(TextWriter w, string path)
		{
			GameObject g = Find(path);
			if (g == null) w.WriteLine("no object " + path);
			return g;
		}

		// the text of labels and inputs: any component with a public string member "text"
		static IEnumerable<string> Texts(GameObject g)
		{
			foreach (Component c in g.GetComponents<Component>())
			{
				object v = null;
				PropertyInfo p = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
				// A public string property is preferred; if its getter throws, the component is
				// skipped rather than falling back to a field.
				if (p != null && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0) { try { v = p.GetValue(c); } catch (TargetInvocationException) { } }
				else { FieldInfo f = c.GetType().GetField("text", BindingFlags.Public | BindingFlags.Instance); if (f != null && f.FieldType == typeof(string)) v = f.GetValue(c); }
				// Newlines are escaped so each object stays on one output line, for example
				// UILabel="Start\nGame".
				if (v != null) yield return c.GetType().Name + "=\"" + v.ToString().Replace("\n", "\\n") + "\"";
			}
		}

		void Show(TextWriter w, string path)
		{
			IEnumerable<GameObject> roots;
			if (path != null)
			{
				GameObject g = FindOrSay(w, path);
				if (g == null) return;
				// For an inactive target only this header prints, because ShowTree skips inactive
				// objects.
				if (!g.activeInHierarchy) w.WriteLine(PathOf(g) + " (inactive)");
				roots = new[] { g };
			}
			else roots = EngineLoop.Objects.Where(g => g.transform.parent == null).ToList();
			foreach (GameObject g in roots) ShowTree(w, g);
		}

		void ShowTree(TextWriter w, GameObject g)
		{
			// Skips a whole inactive subtree, matching what the player would see.
			if (!g.activeInHierarchy) return;
			string texts = string.Join(" ", Texts(g));
			w.WriteLine(texts.Length > 0 ? PathOf(g) + "  " + texts : PathOf(g));
			foreach (Transform c in g.transform) ShowTree(w, c.gameObject);
		}

		// NGUI's click through UICamera: OnPress(true), OnSelect, OnPress(false), OnClick, then a frame.
		void Click(TextWriter w, string path)
		{
			GameObject g = FindOrSay(w, path);
			if (g == null) return;
			if (!g.activeInHierarchy) { w.WriteLine(path + " is not active"); return; }
			// A false result is reported as the object taking no touch, and no frame is run.
			if (!UICamera.Click(g)) { w.WriteLine(path + " takes no touch (its collider is off)"); return; }
			RunFrames(1);
		}

		void Send(TextWriter w, string path, string method, string arg)
		{
			GameObject g = FindOrSay(w, path);
			if (g == null) return;
			if (!g.activeInHierarchy) { w.WriteLine(path + " is not active (messages reach active objects only)"); return; }
			// Without an argument the message carries no parameter.
			if (arg == null) { g.SendMessage(method, SendMessageOptions.DontRequireReceiver); RunFrames(1); return; }
			object value = arg;
			foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
			{
				// The first behaviour with a one-parameter method of that name decides how the
				// argument is converted; with no such method the raw string is sent.
				MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
				if (m == null) continue;
				Type pt = m.GetParameters()[0].ParameterType;
				// A GameObject parameter gets the object at that path, which can be null; enums
				// parse case-insensitively; "5" for an int parameter becomes 5.
				if (pt == typeof(GameObject)) value = Find(arg);
				else if (pt.IsEnum) value = Enum.Parse(pt, arg, true);
				else if (pt != typeof(string) && pt != typeof(object)) value = Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture);
				break;
			}
			g.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
			RunFrames(1);
		}

		void TypeText(TextWriter w, string path, string text)
		{
			GameObject g = FindOrSay(w, path);
			if (g == null) return;
			// a UIInput is touched and typed into through UICamera, its keyboard's done key submitting
			if (g.GetComponents<UIInput>().Length > 0) { if (!UICamera.Type(g, text)) w.WriteLine(path + " takes no touch"); RunFrames(1); return; }
			// The sort is stable, so components whose type name contains "Input" are tried first
			// and the rest keep their order.
			foreach (Component c in g.GetComponents<Component>().OrderBy(c => c.GetType().Name.Contains("Input") ? 0 : 1))
			{
				PropertyInfo p = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
				// The first writable string property or public string field named text is set, and
				// one frame runs so the game can react.
				if (p != null && p.CanWrite && p.PropertyType == typeof(string)) { p.SetValue(c, text); RunFrames(1); return; }
				FieldInfo f = c.GetType().GetField("text", BindingFlags.Public | BindingFlags.Instance);
				if (f != null && f.FieldType == typeof(string)) { f.SetValue(c, text); RunFrames(1); return; }
			}
			w.WriteLine(path + " has no text to type into");
		}

		void Tap(float x, float y)
		{
			Vector2 p = new Vector2(x, y);
			// Sends the pointer as both a touch and the left mouse button, so code reading either
			// input sees the tap.
			EngineLoop.MouseMove(p);
			EngineLoop.Touch(0, p, TouchPhase.Began);
			EngineLoop.KeyDown(KeyCode.Mouse0);
			// The press and the release land in separate frames.
			RunFrames(1);
			EngineLoop.Touch(0, p, TouchPhase.Ended);
			EngineLoop.KeyUp(KeyCode.Mouse0);
			RunFrames(1);
		}
	}
}
