/*
 * Drives the Facebook login panel, whose guest and continue buttons both play a sound, show the
 * entry UI, close the panel and ask whether the tutorial should start. A completed login result
 * switches the panel's state. Success swaps the login and guest buttons for the continue button
 * and sets localized text. Failure only changes the content label.
 */
using System.Collections.Generic;
using UnityEngine;
using zenmetor.Telbeto;

public class FacebookUIHandler : MonoBehaviour 
{
    public GameObject _buttonFacebookLogin; 
    public GameObject _buttonGuestLogin; 
    public GameObject _buttonContinue; 
    
    public UILabel  _facebookLabel;
    public UILabel  _facebookCaption;
    

    void Start()
    {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnGuestClick()
    {
        SoundManager.Instance.PlaySoundEffect("button_normal");

        UIManager.Instance._entryUI.SetActive(true);
        UIManager.Instance.CloseUI("Facebook");     
        TutorialTownManager.Instance.CheckIfStartTutorial();
    }
    
#pragma warning disable 0414
    void OnFacebookClick()
    {
        SoundManager.Instance.PlaySoundEffect("button_normal");
    }

    /// <summary>
    /// Runs exactly the same steps as OnGuestClick.
    /// </summary>
    void OnContinueClick()
    {
        SoundManager.Instance.PlaySoundEffect("button_normal");
        
        UIManager.Instance._entryUI.SetActive(true);
        UIManager.Instance.CloseUI("Facebook");
        TutorialTownManager.Instance.CheckIfStartTutorial();
    }
#pragma warning restore 0414

    /// <summary>
    /// On failure the login and guest buttons stay visible and the caption keeps its current text,
    /// so the player can retry or choose guest.
    /// </summary>
    void OnFacebookLoginComplete(bool success)
    {
        if (success)
        {
            NGUITools.SetActive(_buttonFacebookLogin, false);
            NGUITools.SetActive(_buttonGuestLogin, false);
            NGUITools.SetActive(_buttonContinue, true);
            _facebookLabel.text = Localization.instance.Get("IDS_LOGIN_FACEBOOK_SUCCESS_CONTENT");
            _facebookCaption.text = Localization.instance.Get("IDS_LOGIN_FACEBOOK_SUCCESS_WELCOME");
        }
        else
        {
            _facebookLabel.text = Localization.instance.Get("IDS_LOGIN_FACEBOOK_FAIL_CONTENT");
        }
    }

    void OnFacebookLoginConflict(List<PlayerAndAttributes> playerAttributesList)
    {
    }

}
