/*
 * Shows one attachment: its icon, an "x" count label and a background chosen by rarity.
 */
using UnityEngine;

public class UIMailAttachItem : MonoBehaviour 
{
	public UISprite _bg;
	public UITexture _icon;
	public UILabel _count;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setupItem(string id, int count)
	{
		ItemData item = DataManager.Instance.GetItemData(id);
		_count.text = "x" + count;
		// The item's rarity level is used as the index into the sprite table.
		_bg.spriteName = UIGlobalSettings._colorSprites[item._rareLevel];
		// The old texture is released before loading, so a reused row does not keep the previous
		// one.
		UIUtils.UnloadTexture(_icon);
		UIUtils.LoadTexture(_icon, item);
	}


	void OnDestroy()
	{
		UIUtils.UnloadTexture(_icon);
	}
}
