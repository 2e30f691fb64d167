/*
 * Follows the background downloads the player waits for: each world (a set of bundles, or an
 * event's bundles under its id) registered here stays until all its bundles are in. The progress
 * shows on the bundle download screen ("UIBundleDownload") when asked for.
 */
using System.Collections.Generic;
using UnityEngine;

public class EW3DownloadManagerView : MonoBehaviour, IRestartable
{
	private List<WorldBundlesData> _worlds = new List<WorldBundlesData>();
	private bool _showProgress = false;

	private static EW3DownloadManagerView _instance = null;
	public static EW3DownloadManagerView Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		RestartManager.Instance.RegisterRestartable(this);
	}

	public void Restart()
	{
		_instance = null;
	}

	public void RegisterDownloadEvent(WorldBundlesData world)
	{
		if (!_worlds.Exists(registered => registered._worldName == world._worldName))
		{
			_worlds.Add(world);
		}
	}

	public bool IsBundleDownloading()
	{
		return _worlds.Count > 0;
	}

	/// <summary>
	/// The world downloading first, or null.
	/// </summary>
	public WorldBundlesData CurrentWorld
	{
		get { return _worlds.Count > 0 ? _worlds[0] : null; }
	}

	/// <summary>
	/// How far the first world's bundles are, from 0 to 1.
	/// </summary>
	public float CurrentProgress
	{
		get { return _worlds.Count > 0 ? EW3DownloadManager.Instance.UpdateDownloadingProgress(_worlds[0]._bundles, false) : 1f; }
	}

	public bool IsShowingProgress
	{
		get { return _showProgress && _worlds.Count > 0; }
	}

	public void ShowDownloadProgress(bool show)
	{
		_showProgress = show;
		if (show && UIManager.Instance != null)
		{
			UIManager.Instance.OpenUI("UIBundleDownload");
		}
	}

	void Update()
	{
		_worlds.RemoveAll(world => System.Array.TrueForAll(world._bundles, bundle => EW3DownloadManager.Instance.IsIndexDownloaded(bundle)));
	}
}
