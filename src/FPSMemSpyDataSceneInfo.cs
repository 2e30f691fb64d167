/*
 * Adds the loaded scene's name and the whole seconds spent in it. The timer restarts on the first
 * Fill that sees a new scene name. Because _previousScene starts null, the first Fill reports 0.
 */
using UnityEngine;

public class FPSMemSpyDataSceneInfo : FPSMemSpyDataAbstract
{
    private string _sceneName;
    private string _previousScene = null;
    private float _sceneTime;
    private float _timeStartScene = 0.0f;

    protected override void Fill(FPSMemSpyRecord record)
    {
        // Must be set before _timeInScene is read, because the getter compares it with
        // _previousScene.
        _sceneName = UnityEngine.Application.loadedLevelName;
        record.Add("sceneName", _sceneName);
        record.Add("timeInScene", (int)_timeInScene);
    }

    private float _timeInScene
    {
        get {
            if ( _previousScene != _sceneName )
            {
                _previousScene = _sceneName;
                _timeStartScene = Time.realtimeSinceStartup;
            }

            // Mathf.Round rounds halves to even: 12.6 s gives 13, and 12.5 gives 12.
            _sceneTime = Mathf.Round(Time.realtimeSinceStartup - _timeStartScene) ;  

            return _sceneTime;   
        }

    }

    void Awake()
    {
        _timeStartScene = Time.realtimeSinceStartup;
    }
}
