/*
 * A cell holding one skill (of the skill list or of an equipped slot): its icon, name and rank.
 * A touch on a list cell selects its skill on the skills screen.
 */
using UnityEngine;
using Zenmetor.AssetBundles;

public class UISkillCell : MonoBehaviour
{
	public UITexture _icon;
	public UILabel _name;
	public UILabel _level;

	SkillData _skill;
	public SkillData Skill
	{
		get { return _skill; }
		set
		{
			_skill = value;
			Refresh();
		}
	}

	public void Refresh()
	{
		_icon.mainTexture = _skill != null ? AssetBundles.Load(_skill._iconPath1) as Texture2D : null;
		_name.text = _skill != null ? Localization.instance.Get(_skill._nameIds) : string.Empty;
		_level.text = _skill != null ? PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetSkillLevel(_skill._skillId).ToString() : string.Empty;
	}

	void OnClick()
	{
		UISkillsHandler handler = NGUITools.FindInParents<UISkillsHandler>(gameObject);
		if (handler != null && _skill != null)
		{
			handler.SelectSkill(_skill);
		}
	}
}
