/*
 * A tab of a tabbed panel: switching to it checks its checkbox (the group unchecks the others).
 */
using UnityEngine;

public class TabButton : MonoBehaviour
{
	public void onSwitch()
	{
		GetComponent<UICheckbox>().isChecked = true;
	}
}
