// Stand-in for Unity's Application, Time, Screen, SystemInfo, Debug, PlayerPrefs (kept in a file), Resources (read from the assets folder), TextAsset, Caching and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, FlashPlayer = 15, MetroPlayerX86 = 18, WP8Player = 20
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		internal static int s_LoadedLevel;

		/// <summary>
		/// Fixed to Android whatever the host is, as isEditor is always false and isMobilePlatform
		/// always true; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isLoadingLevel { get { return false; } }
		/// <summary>
		/// Always reports a local network; Unity reports the device's current state, including
		/// NotReachable when offline.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static int levelCount { get { return EngineLoop.SceneNames != null ? EngineLoop.SceneNames.Length : 0; } }
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		/// <summary>
		/// Here dataPath and streamingAssetsPath are the same assets folder; in Unity, streaming
		/// assets have their own StreamingAssets location apart from dataPath.
		/// </summary>
		public static string dataPath { get { return EngineSettings.AssetsFolder; } }
		public static string streamingAssetsPath { get { return EngineSettings.AssetsFolder; } }
		public static string unityVersion { get { return "4.6.0f1"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		static string Folder(string name)
		{
			string p = Path.Combine(EngineSettings.PrefsFolder, name);
			Directory.CreateDirectory(p);
			return p;
		}

		public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
		/// <summary>
		/// An index outside SceneNames throws here, as does a null SceneNames; Unity instead logs
		/// an error and loads nothing.
		/// </summary>
		public static void LoadLevel(int index) { LoadLevel(EngineLoop.SceneNames[index]); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevel(name, true); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(EngineLoop.SceneNames[index]); }
		/// <summary>
		/// Only prints the URL; Unity opens it in the browser or a matching app.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { EngineLoop.s_QuitRequested = true; }
		public static void ExternalCall(string functionName, params object[] args) { }
	}

	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

	public static class Time
	{
		internal static float s_LevelLoadTime;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>
		/// Equals unscaledTime, so it stays the same within a frame; Unity's realtimeSinceStartup
		/// reads the clock and advances between calls in the same frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333f;
		/// <summary>
		/// Not smoothed, unlike Unity: it equals deltaTime, and fixedTime is just time because
		/// there is no fixed-step loop here.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedTime { get { return time; } }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		static string s_Id;
		// one id for this install, kept beside the PlayerPrefs
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_Id != null) return s_Id;
				string f = Path.Combine(EngineSettings.PrefsFolder, "device-id");
				if (File.Exists(f)) s_Id = File.ReadAllText(f).Trim();
				if (string.IsNullOrEmpty(s_Id))
				{
					s_Id = Guid.NewGuid().ToString("N");
					Directory.CreateDirectory(EngineSettings.PrefsFolder);
					File.WriteAllText(f, s_Id);
				}
				return s_Id;
			}
		}
		public static string deviceModel { get { return System.Runtime.InteropServices.RuntimeInformation.OSArchitecture + " PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		/// <summary>
		/// Memory the .NET GC reports as available, shifted from bytes to megabytes (8589934592
		/// &gt;&gt; 20 gives 8192); Unity reports the device's RAM.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("[exception] " + e); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
	}

	// Kept in <prefs folder>/playerprefs.json, written by Save() and when the program quits.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static readonly object s_Lock = new object();

		static string FilePath { get { return Path.Combine(EngineSettings.PrefsFolder, "playerprefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var p in JObject.Parse(File.ReadAllText(FilePath)))
					{
						JToken v = p.Value;
						s_Values[p.Key] = v.Type == JTokenType.Integer ? (object)(int)v : v.Type == JTokenType.Float ? (object)(float)v : (string)v;
					}
				return s_Values;
			}
		}

		internal static void Reload() { lock (s_Lock) s_Values = null; }

		public static void SetString(string key, string value) { lock (s_Lock) Values[key] = value ?? ""; }
		public static void SetInt(string key, int value) { lock (s_Lock) Values[key] = value; }
		public static void SetFloat(string key, float value) { lock (s_Lock) Values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; lock (s_Lock) return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; lock (s_Lock) return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; lock (s_Lock) return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }
		public static void DeleteAll() { lock (s_Lock) Values.Clear(); }
		public static void Save()
		{
			lock (s_Lock)
			{
				JObject o = new JObject();
				foreach (var p in Values) o[p.Key] = JToken.FromObject(p.Value);
				Directory.CreateDirectory(EngineSettings.PrefsFolder);
				File.WriteAllText(FilePath, o.ToString());
			}
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() { m_Bytes = new byte[0]; }
		internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	// Reads from the assets folder (a setting): assets/<path>.txt|.json|.bytes|.xml gives a TextAsset, or fills a
	// ScriptableObject type from its JSON; a GameObject with no file is a blank placeholder prefab (not in the scene).
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly string[] s_Exts = { ".txt", ".json", ".bytes", ".xml", ".csv", "" };

		internal static string FindFile(string path)
		{
			foreach (string e in s_Exts)
			{
				string f = Path.Combine(EngineSettings.AssetsFolder, path + e);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string key = path + "|" + type.FullName;
			Object o;
			if (s_Cache.TryGetValue(key, out o) && o) return o;
			string file = FindFile(path);
			string name = Path.GetFileName(path);
			o = null;
			if (file != null && typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
			{
				o = Engine.CreateScriptable(type, File.ReadAllText(file));
				if (o != null) o.m_Name = name;
			}
			else if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
				o = new TextAsset(name, File.ReadAllBytes(file));
			else if (file == null && type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject go = new GameObject(name, true);
				go.m_Placeholder = true;
				o = go;
			}
			if (o != null) s_Cache[key] = o;
			return o;
		}
		/// <summary>
		/// Always empty; Unity returns every asset under the path.
		/// </summary>
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true, m_Progress = 1f }; }

		// The asset standing for an unset ScriptableObject field: assets/<TypeName>.json when there, else an empty instance.
		internal static ScriptableObject ScriptableFor(Type type)
		{
			string key = "<field>|" + type.FullName;
			Object o;
			if (s_Cache.TryGetValue(key, out o) && o) return (ScriptableObject)o;
			string file = FindFile(type.Name);
			ScriptableObject so = Engine.CreateScriptable(type, file != null ? File.ReadAllText(file) : null);
			if (so != null) { so.m_Name = type.Name; s_Cache[key] = so; }
			return so;
		}
	}

	// Unity's cache of downloaded asset bundles (WWW.LoadFromCacheOrDownload): the stand-in keeps none.
	public static class Caching
	{
		public static bool CleanCache() { return true; }
		public static bool enabled { get { return true; } }
	}

	// An uncompressed asset bundle read from a file: the 8-byte header "UnityRaw", then a JSON object naming each asset
	// ({"Assets/.../name": text, or a JSON object for a ScriptableObject's fields or a text asset's JSON}).
	public class AssetBundle : Object
	{
		readonly JObject m_Assets;
		AssetBundle(JObject assets) { m_Assets = assets; }

		/// <summary>The bundle in the file; null when it is missing or not an uncompressed bundle.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			string text = File.ReadAllText(path);
			if (!text.StartsWith("UnityRaw")) return null;
			JObject assets;
			try { assets = JObject.Parse(text.Substring(8)); } catch (Newtonsoft.Json.JsonException) { return null; }
			return new AssetBundle(assets) { m_Name = Path.GetFileName(path) };
		}

		public bool Contains(string name) { return m_Assets != null && m_Assets[name] != null; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			JToken asset = m_Assets != null ? m_Assets[name] : null;
			if (asset == null) return null;
			string text = asset.Type == JTokenType.String ? (string)asset : asset.ToString();
			Object o = null;
			// Only ScriptableObject subclasses and types that a TextAsset fits are built; a
			// GameObject or any other asset type gives null, where Unity would return the stored
			// asset.
			if (type != null && typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
				o = Engine.CreateScriptable(type, text);
			else if (type == null || type.IsAssignableFrom(typeof(TextAsset)))
				o = new TextAsset(null, System.Text.Encoding.UTF8.GetBytes(text));
			if (o != null) o.m_Name = Path.GetFileNameWithoutExtension(name);
			return o;
		}
		/// <summary>
		/// The argument is ignored and objects already loaded keep working; Unity destroys them
		/// when it is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}
}
