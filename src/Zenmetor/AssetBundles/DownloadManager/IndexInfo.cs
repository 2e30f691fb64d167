/*
 * An asset-bundle index as the content host lists it, and the download state of each bundle in it.
 */
using System.Collections;

namespace Zenmetor.AssetBundles.DownloadManager
{
	public class IndexInfo
	{
		public AssetBundleInfo[] assetBundleInfo;

		/// <summary>Reads {"assetBundles":[{"name":..., "size":...}, ...]}.</summary>
		public IndexInfo(Hashtable index)
		{
			ArrayList bundles = (index != null ? index["assetBundles"] as ArrayList : null) ?? new ArrayList();
			assetBundleInfo = new AssetBundleInfo[bundles.Count];
			for (int i = 0; i < bundles.Count; i++)
			{
				Hashtable bundle = (Hashtable)bundles[i];
				assetBundleInfo[i] = new AssetBundleInfo();
				assetBundleInfo[i].name = bundle["name"] as string;
				assetBundleInfo[i].Size = bundle["size"] is double ? (float)(double)bundle["size"] : 0f;
			}
		}
	}

	public class AssetBundleInfo
	{
		public string name;
		/// <summary>Bytes.</summary>
		public float Size;
		public Info downloadInfo = new Info();
	}

	public class Info
	{
		public enum State { Waiting, Receiving, Done, Failed }
		public State state = State.Waiting;
		/// <summary>0 to 1.</summary>
		public float ReceivingProgress;
		public Download.DownloadSource CurDownloadSource = Download.DownloadSource.Online;
	}

	public class Download
	{
		public enum DownloadSource { Cache, Online }
	}
}
