// Stands in for the maker's Android Java bridge (AJavaTools): build properties, native alerts and strings, device info, APK signature check, web views, relaunch.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace AJavaTools
{
	public static class AJavaTools
	{
		/// <summary>Starts the bridge; native callbacks name their receiving object themselves.</summary>
		public static void Init(GameObject callbackObject)
		{
		}
	}

	/// <summary>The APK's build properties: this is a Google Play build.</summary>
	public static class Properties
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string> { { "BUILD_TYPE", "google" } };

		public static string GetBuildType() { return values["BUILD_TYPE"]; }
		public static bool IsBuildGoogle() { return GetBuildType() == "google"; }
		public static bool IsBuildAmazon() { return GetBuildType() == "amazon"; }
		public static bool IsBuildTStore() { return GetBuildType() == "tstore"; }

		public static bool GetPropertyBool(string name, bool defaultValue)
		{
			string value;
			return values.TryGetValue(name, out value) ? value == "true" : defaultValue;
		}
	}

	public static class UI
	{
		static Dictionary<string, string> strings;

		/// <summary>The app's Android string resources (assets/Plugins/Android/res/values/strings.xml); an unknown key reads as empty.</summary>
		public static string GetString(string key, params string[] args)
		{
			if (strings == null)
			{
				strings = new Dictionary<string, string>();
				string file = Path.Combine(EngineSettings.AssetsFolder, "Plugins/Android/res/values/strings.xml");
				if (File.Exists(file))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(file);
					foreach (XmlElement s in doc.DocumentElement.SelectNodes("string"))
						strings[s.GetAttribute("name")] = s.InnerText;
				}
			}
			string text;
			if (!strings.TryGetValue(key, out text))
				return string.Empty;
			return args != null && args.Length > 0 ? string.Format(text, args) : text;
		}

		/// <summary>A native alert: shown on the console; the chosen button comes back as SendMessage(method) to the named object.</summary>
		public static void ShowAlert(string objectName, string method, string title, string message, string button1, string button2, string button3)
		{
			Debug.Log("[alert] " + title + ": " + message + " [" + string.Join("] [", new[] { button1, button2, button3 }).Replace(" []", "") + "] -> " + objectName + "." + method);
		}
	}

	public static class DeviceInfo
	{
		/// <summary>Free bytes on the volume holding path (the data folder when path is absent).</summary>
		public static float GetFreeSpace(string path)
		{
			string dir = Directory.Exists(path) ? path : Application.persistentDataPath;
			return new DriveInfo(Path.GetFullPath(dir)).AvailableFreeSpace;
		}

		/// <summary>The device's Google account; none is signed in here.</summary>
		public static string GetEmailAccount() { return string.Empty; }
		/// <summary>The host's culture; a host with none set is an English (en_US) device, as the engine reports.</summary>
		static CultureInfo Culture { get { return CultureInfo.CurrentCulture.Name.Length > 0 ? CultureInfo.CurrentCulture : new CultureInfo("en-US"); } }
		public static string GetDeviceLocale() { return Culture.Name.Replace('-', '_'); }
		public static string GetDeviceCountry() { return new RegionInfo(Culture.Name).TwoLetterISORegionName; }
		public static string GetDeviceLanguage() { return Culture.TwoLetterISOLanguageName; }
		public static string GetAndroidID() { return SystemInfo.deviceUniqueIdentifier; }
	}

	public static class Util
	{
		/// <summary>Checks the APK's signing certificate; this build is not signed with the release key, so: not verified.</summary>
		public static bool VerifySignature()
		{
			Debug.Log("[AJavaTools] APK signature: not verified");
			return false;
		}

		/// <summary>Closes the app (its objects end, inactive, as the process does) to be started again after delayMs from the first scene.</summary>
		public static void RelaunchGame(int delayMs)
		{
			Debug.Log("[AJavaTools] relaunch in " + delayMs + " ms");
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.parent == null) { t.gameObject.SetActive(false); UnityEngine.Object.Destroy(t.gameObject); }
			GameObject go = new GameObject("Relaunch");
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<Relaunch>().left = delayMs / 1000f;
		}
	}

	/// <summary>Waits out a relaunch's delay, then starts the game again from its first scene.</summary>
	public class Relaunch : MonoBehaviour
	{
		internal float left;

		void Update()
		{
			left -= Time.unscaledDeltaTime;
			if (left > 0) return;
			Destroy(gameObject);
			Application.LoadLevel(0);
		}
	}

	public static class Internet
	{
		public static WebView CreateWebView() { return new WebView(); }

		/// <summary>Opens the page full screen.</summary>
		public static void LoadWebView(string url, string title)
		{
			Application.OpenURL(url);
		}
	}

	/// <summary>A native web view over part of the screen.</summary>
	public class WebView : IDisposable
	{
		public Rect ViewRect { get; set; }
		public bool Visible { get; set; }
		public string Url { get; private set; }

		public void LoadUrl(string url)
		{
			Url = url;
			Application.OpenURL(url);
		}

		public void Dispose()
		{
			Visible = false;
		}
	}
}
