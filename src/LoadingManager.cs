/*
 * The loading screen between town and levels: background, level name and a tip over the scene
 * load. Once the scene is in it finishes the entry: a battle is set up (LevelManager.InitLevel),
 * the fight begun (so the first tower wave may wake), the battle HUD ("HomeUI") opened and the characters spawned (the HUD
 * follows the hero once it is in); town entry
 * runs LevelManager.EnterTown. The screen goes when the hero is in, or when town is entered.
 */
using System.Collections;
using UnityEngine;
using Zenmetor.AssetBundles;

public class LoadingManager : MonoBehaviour, IRestartable
{
	private static LoadingManager _instance;

	public GameObject _loadingScreen;
	public UITexture _background;
	public UILabel _name;
	public UILabel _tip;

	private AsyncOperation _asyncOp;
	private bool _isLoading;

	public static LoadingManager Instance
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

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public bool IsLoading
	{
		get { return _isLoading; }
	}

	public void SetLoadingScreenActive(bool active)
	{
		_loadingScreen.SetActive(active);
	}

	public void SetLoadingBG(string texturePath)
	{
		_background.mainTexture = AssetBundles.Load(texturePath, typeof(Texture)) as Texture;
	}

	public void SetLoadingAsyncOp(AsyncOperation op)
	{
		_asyncOp = op;
	}

	/// <summary>
	/// Closes every open screen: the loading screen stands alone over the load.
	/// </summary>
	public void ClearScreen()
	{
		while (UIManager.Instance.CurrentUI != string.Empty)
		{
			UIManager.Instance.CloseUI(UIManager.Instance.CurrentUI);
		}
	}

	public void StartEnterBattle()
	{
		_isLoading = true;
		StartCoroutine(EnterBattle());
	}

	public void StartEnterTown()
	{
		_isLoading = true;
		StartCoroutine(EnterTown());
	}

	private IEnumerator EnterBattle()
	{
		yield return _asyncOp;
		yield return StartCoroutine(LevelManager.Singleton.InitLevel());
		LevelManager.Singleton.BeginGame();
		UIManager.Instance.OpenUI("HomeUI", null);
		LevelManager.Singleton.SpawnObjectsAtLevelStart();
		_isLoading = false;
	}

	private IEnumerator EnterTown()
	{
		ClearScreen();
		yield return _asyncOp;
		LevelManager.Singleton.EnterTown();
		UIManager.Instance.OpenUI("TownHome", null);
		_isLoading = false;
	}
}
