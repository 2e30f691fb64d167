// Stands in for NGUI's event camera and inputs (UICamera, UIAnchor, UIStretch, UIInput, UIPopupList, UILocalize).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delivers touches to objects as NGUI does, by messages: OnPress, OnSelect, OnClick, OnInput.
/// The host names the touched object (there is no raycast in a headless run).
/// </summary>
public class UICamera : MonoBehaviour
{
	static GameObject mSel;
	static bool mInputFocus = false;

	/// <summary>A touch; current is the object under it.</summary>
	public class MouseOrTouch
	{
		public GameObject current;
	}

	/// <summary>The touch whose events are being sent, null between touches.</summary>
	public static MouseOrTouch currentTouch = null;

	/// <summary>True while the selected object is a text input (it takes the keys).</summary>
	public static bool inputHasFocus { get { return mInputFocus && mSel != null; } }

	/// <summary>Changing the selection tells the old object OnSelect(false) and the new one OnSelect(true).</summary>
	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			if (mSel != null) Notify(mSel, "OnSelect", false);
			mSel = value;
			mInputFocus = mSel != null && mSel.GetComponents<UIInput>().Length > 0;
			if (mSel != null) Notify(mSel, "OnSelect", true);
		}
	}

	public static void Notify (GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A touch on go: press, selection, release, click. An inactive object, or one whose collider
	/// is off (a disabled button), takes no touch. Returns whether the touch landed.
	/// </summary>
	public static bool Click (GameObject go)
	{
		if (!NGUITools.GetActive(go)) return false;
		Collider[] cols = go.GetComponents<Collider>();
		if (cols.Length > 0 && !cols[0].enabled) return false;

		// the press is a touch of the engine's (Input.touches) from OnPress(true) to its release
		Vector2 at = new Vector2(go.transform.position.x, go.transform.position.y);
		currentTouch = new MouseOrTouch { current = go };
		EngineLoop.Touch(0, at, TouchPhase.Began);
		Notify(go, "OnPress", true);
		selectedObject = go;
		EngineLoop.Touch(0, at, TouchPhase.Ended);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		currentTouch = null;
		return true;
	}

	/// <summary>Touches the input and types text on the keyboard, then its done key (a new line).</summary>
	public static bool Type (GameObject go, string text)
	{
		if (!Click(go)) return false;
		Notify(go, "OnInput", text);
		Notify(go, "OnInput", "\n");
		return true;
	}
}

/// <summary>Holds the camera and side it anchors to; a headless run has no screen to lay out against.</summary>
public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

/// <summary>Holds the camera and the way it stretches; a headless run has no screen to lay out against.</summary>
public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight }

	public Camera uiCamera;
	public Style style = Style.None;
}

/// <summary>
/// A text field: typed characters (OnInput) go into text, up to maxChars; a new line submits,
/// calling functionName on eventReceiver (its own object when none is set) with the text.
/// The label shows the text, or defaultText while the field is empty and not selected.
/// </summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public int maxChars = 0;
	public Color activeColor = Color.white;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	string mText = "";
	string mDefaultText = "";
	bool mDoInit = true;

	void Init ()
	{
		mDoInit = false;
		if (label != null) mDefaultText = label.text;
	}

	public bool selected { get { return UICamera.selectedObject == gameObject; } }

	public string defaultText
	{
		get { if (mDoInit) Init(); return mDefaultText; }
		set { if (mDoInit) Init(); mDefaultText = value; UpdateLabel(); }
	}

	public string text
	{
		get { if (mDoInit) Init(); return mText; }
		set { if (mDoInit) Init(); mText = value ?? ""; UpdateLabel(); }
	}

	void UpdateLabel ()
	{
		if (label == null) return;
		label.text = (string.IsNullOrEmpty(mText) && !selected) ? mDefaultText : mText;
		if (!string.IsNullOrEmpty(mText) || selected) label.color = activeColor;
	}

	/// <summary>Selecting a field that shows its default text empties it for typing.</summary>
	void OnSelect (bool isSelected)
	{
		if (mDoInit) Init();
		if (isSelected && mText == mDefaultText) mText = "";
		UpdateLabel();
	}

	void OnInput (string input)
	{
		if (!enabled || !selected) return;
		foreach (char c in input)
		{
			if (c == '\b')
			{
				if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1);
			}
			else if (c == '\r' || c == '\n')
			{
				current = this;
				GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
				receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
				current = null;
				UICamera.selectedObject = null;
				return;
			}
			else if (c >= ' ' && (maxChars <= 0 || mText.Length < maxChars))
			{
				mText += c;
			}
			UpdateLabel();
			SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>A choice among items; choosing one calls functionName on eventReceiver with it.</summary>
[AddComponentMenu("NGUI/Interaction/Popup List")]
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	string mSelection;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, mSelection, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Start ()
	{
		if (string.IsNullOrEmpty(mSelection) && items.Count > 0) selection = items[0];
	}
}

/// <summary>
/// Puts the text of key (in the current language) on its label, or makes it the sprite's name; it
/// follows language changes (OnLocalize). Without a key, the label's own text is the key.
/// </summary>
public class UILocalize : MonoBehaviour
{
	public string key;
	string mLanguage;
	bool mStarted = false;

	void OnLocalize (Localization loc)
	{
		if (mLanguage != loc.currentLanguage) Localize();
	}

	void OnEnable ()
	{
		if (mStarted && Localization.instance != null) Localize();
	}

	void Start ()
	{
		mStarted = true;
		if (Localization.instance != null) Localize();
	}

	public void Localize ()
	{
		Localization loc = Localization.instance;
		UILabel lbl = GetComponent<UILabel>();
		UISprite sp = lbl != null ? null : GetComponent<UISprite>();

		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;
		string val = string.IsNullOrEmpty(key) ? "" : loc.Get(key);

		if (lbl != null) lbl.text = val;
		else if (sp != null) sp.spriteName = val;
		mLanguage = loc.currentLanguage;
	}
}
