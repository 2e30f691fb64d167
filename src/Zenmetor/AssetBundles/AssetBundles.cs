/*
 * The game's asset loader, keyed by project paths ("Assets/.../CVAData.asset"). Assets come from
 * the downloaded content bundles (Add) that name the path, else from the assets folder the engine
 * reads (the path with .json and the like added); an untyped load
 * takes the type from the path: .asset files name their class in "m_Script", .prefab gives a
 * GameObject, image files a Texture2D, anything else a TextAsset. Missing art is a blank texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zenmetor.Utils;
using Object = UnityEngine.Object;

namespace Zenmetor.AssetBundles
{
	public static class AssetBundles
	{
		private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".exr" };
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		private static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

		/// <summary>Loads a downloaded bundle file, whose assets then come before the shipped ones; false if it is no bundle.</summary>
		public static bool Add(string file)
		{
			AssetBundle bundle;
			if (bundles.TryGetValue(file, out bundle))
				return true;
			bundle = AssetBundle.CreateFromFile(file);
			if (bundle == null)
				return false;
			bundles[file] = bundle;
			loaded.Clear();
			return true;
		}

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			string key = path + "|" + (type != null ? type.FullName : "");
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset)
				return asset;
			if (type == null)
				type = TypeOf(path);
			AssetBundle bundle = BundleOf(path);
			if (bundle != null)
				asset = bundle.Load(path, type);
			else if (typeof(Texture).IsAssignableFrom(type))
				asset = new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(path) };
			else
				asset = Resources.Load(path, type);
			if (asset != null)
				loaded[key] = asset;
			return asset;
		}

		/// <summary>Unloads the bundles and forgets the loaded assets; with unloadAllLoadedObjects they are destroyed too.</summary>
		public static void UnloadAll(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in loaded.Values)
					if (asset)
						Object.Destroy(asset);
			loaded.Clear();
			foreach (AssetBundle bundle in bundles.Values)
				bundle.Unload(unloadAllLoadedObjects);
			bundles.Clear();
		}

		private static AssetBundle BundleOf(string path)
		{
			foreach (AssetBundle bundle in bundles.Values)
				if (bundle.Contains(path))
					return bundle;
			return null;
		}

		private static Type TypeOf(string path)
		{
			string extension = Path.GetExtension(path).ToLowerInvariant();
			if (extension == ".prefab")
				return typeof(GameObject);
			if (Array.IndexOf(imageExtensions, extension) >= 0)
				return typeof(Texture2D);
			if (extension == ".asset")
			{
				string file = Path.Combine(EngineSettings.AssetsFolder, path + ".json");
				AssetBundle bundle = BundleOf(path);
				string text = bundle != null ? ((TextAsset)bundle.Load(path, typeof(TextAsset))).text : File.Exists(file) ? File.ReadAllText(file) : null;
				Hashtable json = text != null ? EW3Json.jsonDecode(text) as Hashtable : null;
				Type script = json != null && json["m_Script"] is string ? typeof(AssetBundles).Assembly.GetType((string)json["m_Script"]) : null;
				if (script != null)
					return script;
			}
			return typeof(TextAsset);
		}
	}
}
