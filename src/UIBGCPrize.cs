/*
 * Fills one prize cell from plain values: icon texture, count shown as "x3", role-dependent name
 * coloured by rarity, the matching rarity background, a border set by isSetItem, and the maxgs
 * value formatted and shown only when it is positive.
 */
using UnityEngine;

public class UIBGCPrize : MonoBehaviour {

	public UITexture icon;
	public UILabel countLabel;
	public UILabel descLabel;
	public UISprite[] _backgrounds = new UISprite[5];
	public UISprite _border;
	public GameObject maxGSGroup;
	public UILabel maxGSValue;

	public void Init(string path, int count, string nameIds, int rareLevel, int maxgs, bool isSetItem)
	{
		icon.mainTexture = null;
		UIUtils.LoadTexture(icon, path);
		countLabel.text = "x" + count.ToString();
		descLabel.text = Utils.GetRoleDependentString(nameIds);
		descLabel.color = UIGlobalSettings.Instance.GetColorByEnum(rareLevel);
		// Only the background whose index equals rareLevel is shown; values outside 0..4 leave all
		// five hidden.
		for(int i = 0; i < 5; ++i) {
			_backgrounds[i].gameObject.SetActive(i == rareLevel);
		}
		
		if(maxgs > 0) {
			maxGSGroup.SetActive(true);
			maxGSValue.text = Utils.GetSplitNumberString(maxgs);
		} else {
			maxGSGroup.SetActive(false);
		}
		
		UIUtils.SetBorderNoStars(_border, isSetItem);
	}
}
