/*
 * A picture from the content server shown in a UITexture (event, gacha and gift banners): the
 * name is a path under the content folder, "<language>" standing for the system language.
 * ActiveWebTexture downloads it; curState tells when it is in.
 */
using System.Collections;
using UnityEngine;

public class WebTexture : MonoBehaviour
{
	public enum WebTextureState
	{
		WTS_NONE,
		WTS_LOADING,
		WTS_COMPLETE,
		WTS_FAILED,
	}

	public string targetWebTextureName;
	public UITexture targetUITexture;
	public WebTextureState curState = WebTextureState.WTS_NONE;

	public void ActiveWebTexture()
	{
		if (curState == WebTextureState.WTS_LOADING || curState == WebTextureState.WTS_COMPLETE)
		{
			return;
		}
		curState = WebTextureState.WTS_LOADING;
		StartCoroutine(Download());
	}

	public void InactiveWebTexture()
	{
		StopAllCoroutines();
		curState = WebTextureState.WTS_NONE;
	}

	private IEnumerator Download()
	{
		string url = EW3DownloadManager.URL_SERVER_ROOT + "/" + EW3DownloadManager.ServerPlatform + "/" + DynamicContent.Impl.Config + "/"
			+ targetWebTextureName.Replace("<language>", LocalizationContainer.CurSystemLang);
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			targetUITexture.mainTexture = www.texture;
			curState = WebTextureState.WTS_COMPLETE;
		}
		else
		{
			curState = WebTextureState.WTS_FAILED;
		}
	}
}
