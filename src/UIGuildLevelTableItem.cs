/*
 * Fills one row of the guild level table with the level, required donations, member cap and
 * tribute level. The row matching the guild's current level is enlarged and whitened, and
 * alternating rows get a translucent background.
 */
using UnityEngine;

public class UIGuildLevelTableItem : MonoBehaviour 
{
	public UILabel guildlevel;
	public UILabel donationsreq;
	public UILabel maxMembers;
	public UILabel tributeLevel;
	public UISprite background;
	private float alfa = 0.3f;

	/// <summary>
	/// When isSelected is true, curLevelSizeDelta is added to each label's x and y scale, so a
	/// scale of 20 becomes 28 with the default of 8. Because the change adds to the current scale,
	/// calling Init again grows the labels further.
	/// </summary>
	public void Init (int level, int donreq, int maxmem, int tributelvl, bool isSelected, bool showBG)
	{
		guildlevel.text = level.ToString();
		donationsreq.text = Utils.GetSplitNumberString(donreq);
		maxMembers.text = maxmem.ToString();
		tributeLevel.text = tributelvl.ToString();

		if (isSelected)
		{
			guildlevel.color = Color.white;
			Vector3 s = guildlevel.gameObject.transform.localScale;
			guildlevel.gameObject.transform.localScale = new Vector3(s.x+curLevelSizeDelta, s.y+curLevelSizeDelta, s.z);
			donationsreq.color = Color.white;
			s = donationsreq.gameObject.transform.localScale;
			donationsreq.gameObject.transform.localScale = new Vector3(s.x+curLevelSizeDelta, s.y+curLevelSizeDelta, s.z);
			maxMembers.color = Color.white;
			s = maxMembers.gameObject.transform.localScale;
			maxMembers.gameObject.transform.localScale = new Vector3(s.x+curLevelSizeDelta, s.y+curLevelSizeDelta, s.z);
			tributeLevel.color = Color.white;
			s = tributeLevel.gameObject.transform.localScale;
			tributeLevel.gameObject.transform.localScale = new Vector3(s.x+curLevelSizeDelta, s.y+curLevelSizeDelta, s.z);
		}
		// With showBG, the background keeps its RGB and takes alfa (0.3) as alpha; without it, the
		// background becomes fully transparent black.
		if (showBG)
		{
			Color bgColor = background.color;
			background.color = new Color(bgColor.r, bgColor.g, bgColor.b, alfa);
		}
		else
		{
			background.color = new Color(0,0,0,0);
		}
	}

	/// <summary>
	/// This value is added to the scale, not multiplied by it.
	/// </summary>
	public int curLevelSizeDelta = 8;
}
