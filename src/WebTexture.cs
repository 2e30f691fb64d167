/*
 * A banner picture kept on the content server (EW3DownloadManager.ServerWebTextureAddress) and
 * shown in a UITexture once downloaded. "<language>" in the name is replaced by the current
 * language; Inactive drops the picture.
 */
using UnityEngine;
using System.Collections;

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
		StopAllCoroutines();
		StartCoroutine(Download());
	}

	public void InactiveWebTexture()
	{
		StopAllCoroutines();
		targetUITexture.mainTexture = null;
		curState = WebTextureState.WTS_NONE;
	}

	IEnumerator Download()
	{
		curState = WebTextureState.WTS_LOADING;
		string name = targetWebTextureName.Replace("<language>", Localization.instance.currentLanguage);
		WWW www = new WWW(EW3DownloadManager.ServerWebTextureAddress + "/" + name);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && www.texture != null)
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
