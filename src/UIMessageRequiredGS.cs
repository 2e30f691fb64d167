/*
 * Shows a performance warning dialog in one of two modes, either below required or below
 * recommended, and runs the player's chosen action. SetData fills the four labels with localized
 * text for the mode and lays out the buttons. Each click handler calls its optional callback,
 * which the caller assigns, and then closes the dialog by name.
 */
using UnityEngine;

public class UIMessageRequiredGS : MonoBehaviour {
	public UILabel textTitle;
	public UILabel textMessage1;
	public UILabel textMessage2;
	public UILabel textMessage3;

	public Transform button1;
	public Transform button2;
	public Transform button3;

	public System.Action onStart;
	public System.Action onGear;
	public System.Action onUpgrade;

	bool _required;

	public void SetData(bool required)
	{
		_required = required;

		Vector3 pos = Vector3.zero;
		// Required mode hides button3 and places button1 and button2 symmetrically at x = -130 and
		// 130. Only x changes, so y and z keep their values.
		if (_required) {
			textTitle.text = Localization.instance.Get ("IDS_GS_BELOW_REQUIRED_TITLE");
			textMessage1.text = Localization.instance.Get ("IDS_GS_BELOW_REQUIRED_MES1");
			textMessage2.text = Localization.instance.Get ("IDS_GS_BELOW_REQUIRED_MES2");
			textMessage3.text = Localization.instance.Get ("IDS_GS_BELOW_REQUIRED_MES3");
			button3.gameObject.SetActive (false);

			pos = button1.transform.localPosition;
			pos.x = -130;
			button1.transform.localPosition = pos;

			pos = button2.transform.localPosition;
			pos.x = 130;
			button2.transform.localPosition = pos;
		} else {
			textTitle.text = Localization.instance.Get ("IDS_GS_BELOW_RECOMMENDED_TITLE");
			textMessage1.text = Localization.instance.Get ("IDS_GS_BELOW_RECOMMENDED_MES1");
			textMessage2.text = Localization.instance.Get ("IDS_GS_BELOW_RECOMMENDED_MES2");
			textMessage3.text = Localization.instance.Get ("IDS_GS_BELOW_RECOMMENDED_MES3");
			// Recommended mode shows all three buttons, with button1 at x = -207 and button2
			// centred at 0.
			button3.gameObject.SetActive (true);

			pos = button1.transform.localPosition;
			pos.x = -207;
			button1.transform.localPosition = pos;

			pos = button2.transform.localPosition;
			pos.x = 0;
			button2.transform.localPosition = pos;
		}
	}

	void OnClickStart()
	{
		if(onStart != null) {
			onStart();
		}
		// The dialog closes even when no callback is set, so a tap always dismisses it.
		UIManager.Instance.CloseUI("UIMessageRequiredGS");
	}

	void OnClickGear()
	{
		if(onGear != null) {
			onGear();
		}
		UIManager.Instance.CloseUI("UIMessageRequiredGS");
	}

	void OnClickUpgrade()
	{
		if(onUpgrade != null) {
			onUpgrade();
		}
		UIManager.Instance.CloseUI("UIMessageRequiredGS");
	}

	/// <summary>
	/// Closing invokes none of the callbacks.
	/// </summary>
	void OnClickClose()
	{
		UIManager.Instance.CloseUI("UIMessageRequiredGS");
	}

}
