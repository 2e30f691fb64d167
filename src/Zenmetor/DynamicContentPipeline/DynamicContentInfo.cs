/*
 * The content host's DynamicContentInfo.json for this build: the asset-bundle tag and the indices
 * it offers ({"AssetBundleTag": "...", "AssetBundleList": ["AssetBundles/<tag>/index.version", ...]},
 * paths relative to the folder of the file).
 */
using System;
using System.Collections;
using UnityEngine;
using Zenmetor.Utils;

namespace Zenmetor.DynamicContentPipeline
{
	public class DynamicContentInfo
	{
		public string Url { get; private set; }
		public bool Ready { get; private set; }
		public string AssetBundleTag { get; private set; }
		public string[] AssetBundleList { get; private set; }
		public Action OnDCInfoFailed;

		public DynamicContentInfo(string url)
		{
			Url = url;
			AssetBundleList = new string[0];
		}

		public IEnumerator StartDownloadContent()
		{
			WWW www = new WWW(Url);
			yield return www;
			Hashtable info = string.IsNullOrEmpty(www.error) ? EW3Json.jsonDecode(www.text) as Hashtable : null;
			if (info == null)
			{
				if (OnDCInfoFailed != null)
					OnDCInfoFailed();
				yield break;
			}
			AssetBundleTag = info["AssetBundleTag"] as string;
			ArrayList list = info["AssetBundleList"] as ArrayList ?? new ArrayList();
			AssetBundleList = new string[list.Count];
			for (int i = 0; i < list.Count; i++)
				AssetBundleList[i] = (string)list[i];
			Ready = true;
		}

		/// <summary>The address of an entry of AssetBundleList.</summary>
		public string UrlOf(string entry)
		{
			string folder = Url.Contains("?") ? Url.Remove(Url.IndexOf('?')) : Url;
			return folder.Substring(0, folder.LastIndexOf('/') + 1) + entry;
		}
	}
}
