/*
 * A prize icon of the gacha choice panel.
 */
using UnityEngine;

public class UIGachaItemHandle : MonoBehaviour
{
	public UITexture _icon;
}
