/*
 * The credits screen ("Panel(Credits)"), opened from the settings; Close (its button, the back key)
 * returns to the town.
 */
using UnityEngine;

public class UICredits : MonoBehaviour
{
	void Close()
	{
		UIManager.Instance.CloseUI("Panel(Credits)");
	}
}
