/*
 * Fills a dialog prefab with caption and body text and reports which button closed it. Each button
 * handler calls the stored callback with its ID_BUTTON value (the input variant also passes the
 * typed text), then asks UIMessageBoxManager to remove the box from its stack and destroy it.
 * Because the callback runs first, the box is still the manager's current box while the callback
 * executes.
 */
using UnityEngine;

public class UIMessageBox : MonoBehaviour
{
	public delegate void OnClickCallback(ID_BUTTON buttonID);
	public delegate void OnInputCallback(ID_BUTTON buttonID, string inputText);
	
	public UIStretch _bgStretch;

	public UILabel _caption;
	public UILabel _text;
	
	public UIInput _input;

	private OnClickCallback	_buttonClicked;
	private OnInputCallback _inputClicked;
	private const int MAX_NAME_LENGTH = 12;
	
	void Start()
	{
		// Binds the background stretch to the same camera the manager parents every box under.
		_bgStretch.uiCamera = MessageBoxCamera.Instance._uiCamera;
	}
	
	public void SetParams(string text, string caption, OnClickCallback callback, bool beCenter = true)
	{
		_caption.text = caption;
		_text.text = text;
		if(beCenter)
		{
			_text.pivot = UIWidget.Pivot.Center;
		}
		else
		{
			_text.pivot = UIWidget.Pivot.Left;
		}
		// Only the click callback is set here, so an input handler on a box set up this way finds
		// its callback null and just closes.
		_buttonClicked = callback;
	}

	public void SetParams(string text,  string caption, OnInputCallback callback)
	{
		_caption.text = caption;
		_text.text = text;
		
		// The prompt is written into the field itself, so an untouched field returns this
		// localized text as the input.
		_input.text = Localization.instance.Get("IDS_INPUT_HERE");
		_input.maxChars = MAX_NAME_LENGTH;
		
		_inputClicked = callback;
	}
	void Clean()
	{
		UIMessageBoxManager.Instance.CloseMessageBox(gameObject);
	}
	
	void OnClickOK()
	{
		if(_buttonClicked != null)
		{
			_buttonClicked(ID_BUTTON.ID_OK);
		}
		
		Clean();
	}
	
	void OnClickCancel()
	{
		if(_buttonClicked != null)
		{
			_buttonClicked(ID_BUTTON.ID_CANCEL);
		}
		
		Clean();
	}
	
	void OnClickYes()
	{
		if(_buttonClicked != null)
		{
			_buttonClicked(ID_BUTTON.ID_YES);
		}
		
		Clean();
	}
	
	void OnClickNo()
	{
		if(_buttonClicked != null)
		{
			_buttonClicked(ID_BUTTON.ID_NO);
		}


		Clean();
	}
	
	void OnInputOK()
	{
		if(_inputClicked != null)
		{
			_inputClicked(ID_BUTTON.ID_OK, _input.text);
		}
		
		Clean();
	}
	
	void OnInputCancel()
	{
		if(_inputClicked != null)
		{
			_inputClicked(ID_BUTTON.ID_CANCEL, _input.text);
		}
		
		Clean();
	}
}
