/*
 * Lazily created singleton that restarts the app. Objects register as IRestartable, and Restart
 * runs a coroutine that waits, calls each one's Restart, unloads all asset bundles and reloads the
 * Boot scene. IsRestarting stays true until FinishRestarting is called, and IsSecondStart stays
 * true once any restart has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.AssetBundles;

public class RestartManager {
	private static RestartManager _instance;
	
	public static readonly string RESTART_LEVEL = "Boot";
	
	private bool _isRestarting = false;
	private bool _hasRestarted = false;
	
	private List<IRestartable> _restartables = new List<IRestartable>();
	
	public bool IsRestarting {
		get{ return _isRestarting; }
	}
	
	public bool IsSecondStart{
		get{ return _hasRestarted; }
	}
	
	public static RestartManager Instance {
		get {
			if (_instance == null) {
				_instance = new RestartManager();
			}
			return _instance;
		}
	}
	
	public void Restart(float delay = 0f) {
		if (IsRestarting){
			return;
		}
		
		_isRestarting = true;
		CoroutineStarter starter = new CoroutineStarter();
		starter.StartCoroutine(DoRestart(delay));
	}
	
	private IEnumerator DoRestart(float delay) {
		if (delay > 0f) {
			yield return new WaitForSeconds(delay);
		}
		
		// The end-of-frame wait lets the current frame finish before objects are torn down.
		yield return new WaitForEndOfFrame();

		_hasRestarted = true;
		_isRestarting = true;
		for (int i = 0; i < _restartables.Count; i++){
			// The Equals(null) check catches destroyed Unity objects that a plain reference test
			// would still see as alive.
			if (!_restartables[i].Equals(null) && (_restartables[i] != null)){
				if (_restartables[i] is MonoBehaviour) {
					(_restartables[i] as MonoBehaviour).StopAllCoroutines();
				}
				_restartables[i].Restart();
			}
		}
		// Clearing the list means objects must register again after the reload.
		_restartables.Clear();
		
		AssetBundles.UnloadAll(true);
		
		Application.LoadLevel(RESTART_LEVEL);
	}
	
	public void RegisterRestartable(IRestartable restartable) {
		_restartables.Add(restartable);
	}
	
	public void FinishRestarting() {
		_isRestarting = false;
	}
	
	private class Logger : LoggerSingleton<RestartManager.Logger> {
		public Logger() : base() {
			SetLoggerName("App.RestartManager");
		}
	}
}
