/*
 * The UI's rarity palette: per rarity level (white, green, blue, purple, orange) the colour of
 * item names and the background sprite of item icons.
 */
using UnityEngine;

public class UIGlobalSettings : MonoBehaviour
{
	public static string[] _colorSprites = new string[] { "rare_bg_white", "rare_bg_green", "rare_bg_blue", "rare_bg_purple", "rare_bg_orange" };

	public Color[] _colors = new Color[] {
		new Color(1f, 1f, 1f), new Color(0.12f, 1f, 0f), new Color(0f, 0.44f, 0.87f), new Color(0.64f, 0.21f, 0.93f), new Color(1f, 0.5f, 0f) };

	static UIGlobalSettings _instance = null;
	public static UIGlobalSettings Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("UIGlobalSettings").AddComponent<UIGlobalSettings>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public Color GetColorByEnum(int rareLevel)
	{
		return _colors[Mathf.Clamp(rareLevel, 0, _colors.Length - 1)];
	}
}
