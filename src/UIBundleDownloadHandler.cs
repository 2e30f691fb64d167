/*
 * The bundle download screen ("UIBundleDownload"), open over the town: a small icon while bundles
 * the player waits for are downloading, and their progress in a dialog when it is asked for
 * (OnBundleDownloadDialogUp tells the screens that must give way to it).
 */
using UnityEngine;

public class UIBundleDownloadHandler : MonoBehaviour
{
	public delegate void BundleDownloadDialogUp();
	public event BundleDownloadDialogUp OnBundleDownloadDialogUp;

	public GameObject _icon;
	public GameObject _dialog;
	public UILabel _tip;
	public UISlider _progress;

	private bool _iconHidden = false;

	void OnInitialize()
	{
		_dialog.SetActive(false);
		TryShowIcon();
	}

	public void TryShowIcon()
	{
		_iconHidden = false;
		_icon.SetActive(EW3DownloadManagerView.Instance.IsBundleDownloading());
	}

	public void HideIcon()
	{
		_iconHidden = true;
		_icon.SetActive(false);
	}

	void OnClickIcon()
	{
		EW3DownloadManagerView.Instance.ShowDownloadProgress(true);
	}

	void OnCloseDialog()
	{
		EW3DownloadManagerView.Instance.ShowDownloadProgress(false);
	}

	void Update()
	{
		EW3DownloadManagerView view = EW3DownloadManagerView.Instance;
		if (!_iconHidden)
		{
			_icon.SetActive(view.IsBundleDownloading());
		}
		bool showDialog = view.IsShowingProgress;
		if (showDialog && !_dialog.activeSelf && OnBundleDownloadDialogUp != null)
		{
			OnBundleDownloadDialogUp();
		}
		_dialog.SetActive(showDialog);
		if (showDialog)
		{
			_tip.text = Localization.instance.Get(view.CurrentWorld._downloadTipsIDS);
			_progress.sliderValue = view.CurrentProgress;
		}
	}
}
