/*
 * The loading screen shown from the start of the game until character select is ready. A restart
 * goes back to the Boot scene, which brings a new one.
 */
using UnityEngine;

public class AppLoading : MonoBehaviour
{
    public GameObject _loadingScreen;

    private static AppLoading _instance = null;
    public static AppLoading Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        DestroyOnRestart.EnsurePresenceOn(gameObject);
        DontDestroyOnLoad(gameObject);
        _loadingScreen.SetActive(true);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void FinishLoading()
    {
        _loadingScreen.SetActive(false);
    }
}
