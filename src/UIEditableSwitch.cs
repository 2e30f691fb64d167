/*
 * Numeric option switch whose label can also hold a typed value. Every option must parse as an
 * int, and the last one is treated as the maximum. validateInput turns the input box text into
 * _customValue. The arrows then snap from that value to the nearest option below or above.
 * OnSubmit and OnSelectedInputbox either select an exactly matching option or keep the typed
 * value, for which GetCurrentSwitchIndex returns -1.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class UIEditableSwitch : UISwitch {

    public UIInput customInput;
    /// <summary>
    /// Typed value that matches no option; null or empty means the switch is on _curOptionIndex.
    /// </summary>
    private string _customValue;

    public override void SetData(string[] options, int curOptionIndex, bool showSwitchButtons = true)
    {
        base.SetData(options, curOptionIndex, showSwitchButtons);

        if (!showSwitchButtons)
        {
            customInput.gameObject.SetActive(false);
        }
        else
        {
            customInput.gameObject.SetActive(true);
        }
    }

    public override void OnLeftClicked()
    {
        validateInput();
        if (string.IsNullOrEmpty(_customValue))
        {
            base.OnLeftClicked();
            return;
        }

        // Snaps down from the typed value and drops it; with options 1, 5 and 10, typing 7 selects
        // 5.
        _curOptionIndex = FindHighestLowerNumber();
        optionName.text = _options[_curOptionIndex];
        _customValue = null;  

    }

    public override void OnRightClicked()
    {
        validateInput();
        if(string.IsNullOrEmpty(_customValue)){
            base.OnRightClicked();
            return;
        }

        _curOptionIndex = FindLowestHigherNum();
        optionName.text = _options[_curOptionIndex];
        _customValue = null;
    }

    private void validateInput()
    {
        // An empty box leaves _customValue as it was, so a value typed earlier still counts.
        if (string.IsNullOrEmpty(customInput.text))
        {
            return;
        }

        _customValue = customInput.text;


        int modValue = -1;
        // Non-numbers and negatives are discarded; values above the last option are clamped to it,
        // and the rest are normalized, so "007" becomes "7".
        if ((!int.TryParse(_customValue, out modValue)) || modValue < 0)
        {
            _customValue = null;
        }
        else if(modValue > int.Parse(_options[_options.Length - 1]))
        {
            _customValue = _options[_options.Length - 1];
        }
        else
        {
            _customValue = modValue.ToString();           
        }
        customInput.text = null;
    }
     

    //finds lowest item near to the given item
    private int FindLowestHigherNum()
    {
        // Keeps the smallest option above the value, starting from the last index; an exact match
        // wins at once. With 1, 5, 10 and 7, only 10 is above, so index 2 stays.
        int lastIndex = _options.Length - 1;

        for (int i = 0; i < _options.Length; i++)
        {
            int currentItem = int.Parse(_options[i]);
            if (currentItem == int.Parse(_customValue))
            {
                lastIndex = i;
                break;
            }
            if(currentItem > int.Parse(_customValue) && currentItem < int.Parse(_options[lastIndex]))
            {
                lastIndex = i;
            }
        }
        return lastIndex;
    }

    //checkes and returns the highest value that is lower than the given value
    private int FindHighestLowerNumber()
    {
        // Mirror of the search above starting at index 0; if no option is below the value, index 0
        // is returned even when that option is larger.
        int lastIndex = 0;

        for (int i = 0; i < _options.Length; i++)
        {
            int currentItem = int.Parse(_options[i]);
            if (currentItem == int.Parse(_customValue))
            {
                lastIndex = i;
                break;
            }
            if (currentItem < int.Parse(_customValue) && currentItem > int.Parse(_options[lastIndex]))
            {
                lastIndex = i;
            }
        }
        return lastIndex;
    }

    public void OnSubmit()
    {
        validateInput();

        // Invalid input restores the label of the current option and drops the typed value.
        if (string.IsNullOrEmpty(_customValue) || !Regex.IsMatch(_customValue, @"^[0-9]+$"))
        {
            optionName.text = _options[_curOptionIndex];
            _customValue = null;
            return;
        }

        for (int i = 0; i < _options.Length; i++)
        {
            int item = int.Parse(_options[i]);
            if (item == int.Parse(_customValue))
            {
                _curOptionIndex = i;
                optionName.text = _options[i];
                _customValue = customInput.text = null;
                SetButtonColors();
                return;
            }
        }
        // No option matched, so the label shows the typed value and _curOptionIndex is left
        // unchanged.
        optionName.text = _customValue;
        SetButtonColors();
        
    }

    public void OnSelectedInputbox()
    {
        if (UICamera.inputHasFocus)
        {
            validateInput();
            if (string.IsNullOrEmpty(_customValue))
            {
                optionName.text = _options[_curOptionIndex];
                _customValue = null;
                return;
            }

            for (int i = 0; i < _options.Length; i++)
            {
                int item = int.Parse(_options[i]);
                if (item == int.Parse(_customValue))
                {
                    _curOptionIndex = i;
                    optionName.text = _options[i];
                    _customValue = customInput.text = null;
                    SetButtonColors();
                    return;
                }
            }
            optionName.text = _customValue;
            SetButtonColors();
        }
        else
        {
            // Without focus the label is blanked and any typed value is dropped.
            optionName.text = null;
            _customValue = customInput.text = null;
        }
    }

    protected override void SetButtonColors()
    {
        if (string.IsNullOrEmpty(_customValue))
        {
            base.SetButtonColors();
            return;
        }

        // Each search returns an exact match's index when one exists, so an arrow greys only when
        // the typed value equals an option string; with 1, 5, 10 and typed 7 both arrows stay
        // coloured.
        if (_options[FindHighestLowerNumber()] == _customValue)
        {
            leftArrowGreyed.gameObject.SetActive(true);
            leftArrowColored.gameObject.SetActive(false);
        }
        else
        {
            leftArrowGreyed.gameObject.SetActive(false);
            leftArrowColored.gameObject.SetActive(true);
        }
        if (_options[FindLowestHigherNum()] == _customValue)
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

    public override int GetCurrentSwitchIndex()
    {
        if (!string.IsNullOrEmpty(_customValue))
        {
            return -1;
        }
        return _curOptionIndex;
    }

    public override string GetCurrentSwichValue()
    {
        if (!string.IsNullOrEmpty(_customValue))
        {
            return _customValue;
        }
        return _options[_curOptionIndex];
    }
}
