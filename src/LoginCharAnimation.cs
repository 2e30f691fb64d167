/*
 * A hero's animation on the character select screen: the idle pose while it is the selected hero
 * (the component is enabled), and the startup animation when the game starts with it.
 */
using UnityEngine;

public class LoginCharAnimation : MonoBehaviour
{
    public string _idleAnimation = "login_idle";
    public string _startupAnimation = "login_start";

    void OnEnable()
    {
        Play(_idleAnimation);
    }

    public void PlayStartupAnimation()
    {
        Play(_startupAnimation);
    }

    private void Play(string clip)
    {
        Animation anim = GetComponent<Animation>();
        if (anim != null)
        {
            anim.Play(clip);
        }
    }
}
