// Stand-in for the Unity player's own loop and settings, as the host drives it (not a Unity API): frames, scenes, input, quitting.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Filled by the host from game.settings.
	public static class EngineSettings
	{
		public static string ServerAddress = "127.0.0.1";
		public static int HttpPort = 8080;
		public static int EdgePort = 9933;
		public static string PrefsFolder = ".prefs";
		public static string AssetsFolder = "assets";

		// Every http/https URL goes to the stand-in server: host and port replaced (scheme http), path and query kept.
		public static string RewriteUrl(string url)
		{
			Uri u;
			if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https")) return url;
			UriBuilder b = new UriBuilder(u) { Scheme = "http", Host = ServerAddress, Port = HttpPort };
			return b.Uri.AbsoluteUri;
		}
	}

	public static class EngineLoop
	{
		internal static bool s_QuitRequested;

		/// <summary>Builds the named scene's root objects (the host's scene table). Called after the old scene is destroyed.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Scene names in build order (index = Application.loadedLevel).</summary>
		public static string[] SceneNames;
		public static bool QuitRequested { get { return s_QuitRequested; } }

		/// <summary>Loads the first scene now (no frame needed).</summary>
		public static void LoadFirstScene(string name)
		{
			Engine.LoadLevel(name, false);
			Engine.RunSceneLoad();
		}

		/// <summary>Runs one frame of dt seconds (unscaled).</summary>
		public static void Tick(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Engine.Frame();
			Input.EndFrame();
		}

		/// <summary>Sends OnApplicationQuit and saves PlayerPrefs.</summary>
		public static void Shutdown() { Engine.Quit(); }

		/// <summary>Sends OnApplicationPause(paused) to every live behaviour.</summary>
		public static void ApplicationPause(bool paused) { Engine.SendToAll("OnApplicationPause", paused, true); }

		/// <summary>Forgets every object, the time and the input (a fresh start in the same process).</summary>
		public static void Reset()
		{
			Engine.Reset();
			s_QuitRequested = false;
			KeyTaker = null;
			Time.frameCount = 0; Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f; Time.timeScale = 1f;
			Input.s_Touches.Clear(); Input.s_Held.Clear(); Input.s_Down.Clear(); Input.s_Up.Clear();
			PlayerPrefs.Reload();
			Application.s_LoadedLevelName = "";
		}

		/// <summary>Live scene objects, in creation order.</summary>
		public static IEnumerable<GameObject> Objects { get { return Engine.LiveObjects(); } }

		// ---- input for the next frame ----
		// A plug-in's own screen in front of the game (a video ad's activity) takes the keys while it shows: the game sees none.
		public static Action<KeyCode, bool> KeyTaker;
		public static void KeyDown(KeyCode key) { if (KeyTaker != null) { KeyTaker(key, true); return; } Input.s_Held.Add(key); Input.s_Down.Add(key); }
		public static void KeyUp(KeyCode key) { if (KeyTaker != null) { KeyTaker(key, false); return; } Input.s_Held.Remove(key); Input.s_Up.Add(key); }
		public static void MouseMove(Vector2 position) { Input.s_Mouse = new Vector3(position.x, position.y, 0); }
		public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			int i = Input.s_Touches.FindIndex(t => t.m_FingerId == fingerId);
			Touch tc = i >= 0 ? Input.s_Touches[i] : new Touch { m_FingerId = fingerId, m_TapCount = 1, m_Position = position };
			tc.m_DeltaPosition = position - tc.m_Position;
			tc.m_Position = position;
			tc.m_Phase = phase;
			tc.m_DeltaTime = Time.unscaledDeltaTime;
			if (i >= 0) Input.s_Touches[i] = tc; else Input.s_Touches.Add(tc);
		}
	}
}
