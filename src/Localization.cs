/*
 * The game's text tables: NGUI's Localization as extended for the game. Each language is a text
 * asset of "KEY = text" lines, read from the shipped resources or, once Mode is language_bundle,
 * from the downloaded language bundle. Get gives the key back for a key the table lacks. The
 * dictionary itself is handed out (GetTextDictionary) so live ops can rewrite entries; Reset
 * reloads the current language from its source.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Internal/Localization")]
public class Localization : MonoBehaviour
{
	public enum EnumResourcePath
	{
		resources,
		language_bundle,
	}

	const string ResourcePath = "Localization/";
	const string LanguageBundlePath = "Assets/Localization/";

	static Localization mInstance;

	/// <summary>
	/// The scene's Localization, or a new persistent one when the scene has none.
	/// </summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;

				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	public string startingLanguage = "English";
	public TextAsset[] languages;
	public EnumResourcePath Mode = EnumResourcePath.resources;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	/// <summary>
	/// Setting a language loads its table, remembers it in PlayerPrefs "Language" and tells every
	/// UILocalize (OnLocalize). A language with no table changes nothing.
	/// </summary>
	public string currentLanguage
	{
		get
		{
			return mLanguage;
		}
		set
		{
			if (mLanguage != value && !string.IsNullOrEmpty(value))
			{
				TextAsset asset = LoadLanguage(value);
				if (asset != null) Load(asset);
			}
		}
	}

	void Awake ()
	{
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
			currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);

			if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0)
			{
				currentLanguage = languages[0].name;
			}
		}
		else Destroy(gameObject);
	}

	void OnDestroy ()
	{
		if (mInstance == this) mInstance = null;
	}

	/// <summary>
	/// The language's table: from the language bundle in language_bundle mode, else the languages
	/// the scene lists, else the shipped resources.
	/// </summary>
	TextAsset LoadLanguage (string language)
	{
		if (Mode == EnumResourcePath.language_bundle)
		{
			TextAsset bundled = Zenmetor.AssetBundles.AssetBundles.Load(LanguageBundlePath + language, typeof(TextAsset)) as TextAsset;
			if (bundled != null) return bundled;
		}

		if (languages != null)
		{
			foreach (TextAsset asset in languages)
			{
				if (asset != null && asset.name == language) return asset;
			}
		}
		return Resources.Load(ResourcePath + language, typeof(TextAsset)) as TextAsset;
	}

	/// <summary>
	/// Reads "KEY = text" lines; blank lines and "//" comments are skipped, and "\n" in a text is a
	/// line break.
	/// </summary>
	void Load (TextAsset asset)
	{
		mLanguage = asset.name;
		PlayerPrefs.SetString("Language", mLanguage);
		mDictionary = new Dictionary<string, string>();

		foreach (string line in asset.text.Split('\n'))
		{
			string l = line.Trim();
			int eq = l.IndexOf('=');
			if (l.Length == 0 || l.StartsWith("//") || eq < 0) continue;
			mDictionary[l.Substring(0, eq).Trim()] = l.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}

		foreach (Object obj in Object.FindObjectsOfType(typeof(UILocalize)))
		{
			((UILocalize)obj).SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Reloads the current language from the source Mode names, dropping live-ops edits.
	/// </summary>
	public void Reset ()
	{
		TextAsset asset = LoadLanguage(string.IsNullOrEmpty(mLanguage) ? startingLanguage : mLanguage);
		if (asset != null) Load(asset);
	}

	public Dictionary<string, string> GetTextDictionary ()
	{
		return mDictionary;
	}

	public string Get (string key)
	{
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static string Localize (string key)
	{
		return (instance != null) ? instance.Get(key) : key;
	}
}
