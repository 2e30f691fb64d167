/*
 * Gives game code a static entry point for custom events and loading times. Each one is forwarded
 * to the sibling FPSMemSpyCollector under a prefixed key, such as cust_ plus the key or time_ plus
 * a scene name.
 */
using UnityEngine;

public class FPSMemSpyDataCustom : MonoBehaviour
{
    private static FPSMemSpyDataCustom _instance;
    public static FPSMemSpyDataCustom instance   
    {
        get {
             // Logs an error but still returns null when no instance has awoken, so callers can
             // test Exists first.
             if (null == _instance)
                 Debug.LogError("FPSMemSpyDataCustom.instance is null");
            
            return _instance;
        }
    }
    
    public static bool Exists
    {
        get {
        
            return (null != _instance);
        }
    }

    public void SendEvent(string key, object value){
        _collector.CustomCollect("cust_" + key, value);
    }
    
    public void SendTimeLoadingGame(float time_s){
        // Seconds become whole milliseconds by truncation: 2.5 s gives 2500.
        _collector.CustomCollect("time_LoadingGame", (int)(time_s * 1000));
    }

    public void SendTimeLoadingScene(string nameScene, float time_s){
        _collector.CustomCollect("time_"+nameScene, (int)(time_s * 1000));
    }
    
    private FPSMemSpyCollector _collector;
    
    void Awake(){

        // The most recently awoken instance replaces any earlier one.
        _instance = this;

        _collector = GetComponent<FPSMemSpyCollector>();

        if ( null == _collector )
            Debug.LogError("FPSMemSpyDataCustom requires FPSMemSpyCollector component on same GameObject");
    }
}
