/*
 * The character details panel of the inventory: the local hero's stats (from its equipment, level
 * and passive skills), one line each.
 */
using UnityEngine;

public class UIInventoryPlayerInfo : MonoBehaviour
{
	public UILabel[] _lines;

	public void UpdatePlayerInfoLocal()
	{
		EWPlayerInfo info = PlayerInfoManager.Singleton.LocalPlayerInfo;
		info.UpdateTableInfo();
		UIUtils.DrawTextChangeLine(_lines, info._playerInformations);
	}
}
