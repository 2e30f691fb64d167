/*
 * Plays the button sound, opens the start screen and closes the Facebook panel when continue is
 * clicked.
 */
using zenmetor.Telbeto;
using UnityEngine;

public class FacebookGamestartHandler : MonoBehaviour {
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnContinueClick()
	{
		SoundManager.Instance.PlaySoundEffect("button_normal");
		UIManager.Instance.OpenUI("GameStart", null);
		UIManager.Instance.CloseUI("FacebookPanel");		
	}

}
