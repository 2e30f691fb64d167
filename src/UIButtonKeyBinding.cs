/*
 * Turns a key into press and click messages on this object. Key down sends a press, and key up
 * sends a release followed by a click, only while no input field has focus.
 */
using UnityEngine;

/// <summary>
/// Similar to UIButtonMessage, but triggers when a key is pressed.
/// </summary>

[AddComponentMenu("Game/UI/Button Key Binding")]
public class UIButtonKeyBinding : MonoBehaviour
{
	/// <summary>
	/// Key that will trigger the action.
	/// </summary>

	public KeyCode keyCode;

	void Update ()
	{
		if (!UICamera.inputHasFocus)
		{
			if (keyCode == KeyCode.None) return;
			if (Input.GetKeyDown(keyCode)) SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (Input.GetKeyUp(keyCode))
			{
				SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
