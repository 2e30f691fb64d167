/*
 * Cycles a label through a fixed list of option strings with left and right arrows, tracking the
 * current index and greying the arrow at each end. Stepping stops at the ends instead of wrapping
 * around. SetData must run before either click method, because both read _options.
 */
using UnityEngine;

public class UISwitch : MonoBehaviour {

	public UISprite leftArrowColored;
	
	public UISprite leftArrowGreyed;
	
	public UISprite rightArrowColored;
	
	public UISprite rightArrowGreyed;
	
	public GameObject leftArrowSwitch;
	
	public GameObject rightArrowSwitch;
	
	public UILabel optionName;

	protected string[] _options;

	protected int _curOptionIndex;

	/// <summary>
	/// curOptionIndex must be a valid index into options. When showSwitchButtons is false, both
	/// arrow roots are hidden. A click that changes the index shows them again through
	/// SetButtonColors.
	/// </summary>
	public virtual void SetData(string[] options, int curOptionIndex, bool showSwitchButtons = true)
	{
		_options =options;
		_curOptionIndex = curOptionIndex;
		optionName.text = _options[curOptionIndex];

		if (showSwitchButtons)
		{
			SetButtonColors();
		}
		else
		{
			// Hide buttons
			HideButtons();
		}
	}

	public virtual void OnLeftClicked()
	{
		if (_curOptionIndex == 0)
			return;

		_curOptionIndex --;
		optionName.text =_options[_curOptionIndex];

		SetButtonColors();
	}

	public virtual void OnRightClicked()
	{
		if (_curOptionIndex == _options.Length - 1)
			return;
		
		_curOptionIndex ++;
		optionName.text = _options[_curOptionIndex];
		
		SetButtonColors();
	}

	protected virtual void SetButtonColors()
	{
		leftArrowSwitch.SetActive(true);
		rightArrowSwitch.SetActive(true);
		
		if (_curOptionIndex <= 0)
		{
			leftArrowGreyed.gameObject.SetActive(true);
			leftArrowColored.gameObject.SetActive(false);
		}
		else
		{
			leftArrowGreyed.gameObject.SetActive(false);
			leftArrowColored.gameObject.SetActive(true);
		}
		
		// With a single option, both arrows show greyed because index 0 is also the last index.
		if (_curOptionIndex == _options.Length - 1)
		{
			rightArrowGreyed.gameObject.SetActive(true);
			rightArrowColored.gameObject.SetActive(false);
		}
		else
		{
			rightArrowGreyed.gameObject.SetActive(false);
			rightArrowColored.gameObject.SetActive(true);
		}
	}

	void HideButtons()
	{
		leftArrowSwitch.SetActive(false);
		rightArrowSwitch.SetActive(false);
	}

	public virtual int GetCurrentSwitchIndex()
	{
		return _curOptionIndex;
	}

	public virtual string GetCurrentSwichValue()
	{
		return _options[_curOptionIndex];
	}
}
