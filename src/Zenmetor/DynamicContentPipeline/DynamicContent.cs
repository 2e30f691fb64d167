/*
 * Content updates from the content host: StartContentUpdate fetches one asset-bundle index named in
 * the content info ({"assetBundles":[{"name", "size"}]}) and then each bundle it lists (beside the
 * index) into a PrefetchedFile kept on the device (a kept copy is not fetched again), loads it into
 * AssetBundles, reports progress in AssetBundlesIndexInfo, and ends with OnSuccess or OnFail. Also
 * holds the build's content settings (Impl) and the A/B test resolution in force.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenmetor.ABTesting;
using Zenmetor.AssetBundles.DownloadManager;
using Zenmetor.AssetBundles.Internal;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.UnityBuildSystem;
using Zenmetor.Utils;

namespace Zenmetor.DynamicContentPipeline
{
	public static class DynamicContent
	{
		/// <summary>The build's content settings: configuration folder and build tags.</summary>
		public class Impl
		{
			public static string Config = "Release";
			public static string BuildTag = BuildInfo.buildTag;
			public static string AssetBundleUploadTag = BuildInfo.buildTag;
		}

		/// <summary>Silence after which a bundle download gives up.</summary>
		private const int BundleTimeoutMs = 30000;

		public static Action OnSuccess;
		public static Action OnFail;
		/// <summary>The index being downloaded; null when none is.</summary>
		public static IndexInfo AssetBundlesIndexInfo { get; private set; }
		public static ABTestingResolution ABTestingResolution { get; set; }

		private static string[] _roots;

		/// <summary>roots: the content hosts; the content info names each index under them.</summary>
		public static void Init(string[] roots)
		{
			_roots = roots;
			AssetBundlesIndexInfo = null;
		}

		public static void StartContentUpdate(DynamicContentParam param)
		{
			new CoroutineStarter().StartCoroutine(DoContentUpdate(param));
		}

		private static IEnumerator DoContentUpdate(DynamicContentParam param)
		{
			string entry = Array.Find(param.DCInfoCache.AssetBundleList, e => e.Substring(e.LastIndexOf('/') + 1) == param.SpecialIndexName);
			string indexUrl = entry != null ? param.DCInfoCache.UrlOf(entry) : null;
			if (indexUrl == null || _roots == null)
			{
				Fail();
				yield break;
			}
			WWW indexWWW = new WWW(indexUrl);
			yield return indexWWW;
			Hashtable index = string.IsNullOrEmpty(indexWWW.error) ? EW3Json.jsonDecode(indexWWW.text) as Hashtable : null;
			if (index == null)
			{
				Fail();
				yield break;
			}
			IndexInfo info = new IndexInfo(index);
			AssetBundlesIndexInfo = info;
			if (param.TargetIndexDownloadInfo != null)
				param.TargetIndexDownloadInfo.IndexDownloadInfo = info;
			string folder = indexUrl.Substring(0, indexUrl.LastIndexOf('/') + 1);
			foreach (AssetBundleInfo bundle in info.assetBundleInfo)
			{
				PrefetchedFile file = new PrefetchedFile(EngineSettings.RewriteUrl(folder + bundle.name), BundleTimeoutMs, null);
				file.Prefetch();
				bundle.downloadInfo.CurDownloadSource = file.result == PrefetchedFile.Result.Ready ? Download.DownloadSource.Cache : Download.DownloadSource.Online;
				bundle.downloadInfo.state = Info.State.Receiving;
				while (file.result == PrefetchedFile.Result.Prefetching || file.result == PrefetchedFile.Result.Checking)
				{
					bundle.downloadInfo.ReceivingProgress = file.progress;
					yield return null;
				}
				bool kept = file.result == PrefetchedFile.Result.Ready && file.Persist() && AssetBundles.AssetBundles.Add(file.localPersistedFilename);
				file.Dismiss();
				if (!kept)
				{
					bundle.downloadInfo.state = Info.State.Failed;
					Fail();
					yield break;
				}
				bundle.downloadInfo.ReceivingProgress = 1f;
				bundle.downloadInfo.state = Info.State.Done;
			}
			AssetBundlesIndexInfo = null;
			if (OnSuccess != null)
				OnSuccess();
		}

		private static void Fail()
		{
			AssetBundlesIndexInfo = null;
			if (OnFail != null)
				OnFail();
		}
	}
}
