/*
 * On OnClickButton, shows the Google Play Games achievements screen, but only in the town step and
 * when the Android plugins manager exists and reports itself initialized; otherwise the click does
 * nothing.
 */
using UnityEngine;
using AJavaTools;
using Zenmetor.Plugins.ASocial;

public class AndroidGPGSAchievementsButton : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnClickButton()
    {
        if (GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_TOWN
            && AndroidPluginsManager.Instance && AndroidPluginsManager.Instance.Initialized)
        {
            PlayGameServices.ShowAchievements();
        }
    }
}
