/*
 * The game's asset loader, keyed by project paths ("Assets/.../CVAData.asset"). Assets come from
 * the assets folder the engine reads (the path with .json and the like added); an untyped load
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
			if (typeof(Texture).IsAssignableFrom(type))
				asset = new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(path) };
			else
				asset = Resources.Load(path, type);
			if (asset != null)
				loaded[key] = asset;
			return asset;
		}

		/// <summary>Forgets the loaded assets; with unloadAllLoadedObjects they are destroyed too.</summary>
		public static void UnloadAll(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in loaded.Values)
					if (asset)
						Object.Destroy(asset);
			loaded.Clear();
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
				Hashtable json = File.Exists(file) ? EW3Json.jsonDecode(File.ReadAllText(file)) as Hashtable : null;
				Type script = json != null && json["m_Script"] is string ? typeof(AssetBundles).Assembly.GetType((string)json["m_Script"]) : null;
				if (script != null)
					return script;
			}
			return typeof(TextAsset);
		}
	}
}
