/*
 * Another player's card ("TownPlayer"): name, guild, level and gear score of the class shown,
 * opened from the friend list, a mail or a guild member. Its statics say whom to show and from
 * where it was opened.
 */
using UnityEngine;

public class UITownPlayer : MonoBehaviour
{
	public static EWPlayerInfo _activePlayerInfo = null;
	public static int _openShowPlayerClass = -1;
	public static bool _openFromFriendList = false;
	public static bool _openFromMail = false;

	public UILabel _nickname;
	public UILabel _guildName;
	public UILabel _level;
	public UILabel _gearScore;

	void OnInitialize()
	{
		EWPlayerInfo info = _activePlayerInfo;
		if (info == null)
		{
			return;
		}
		if (_openShowPlayerClass >= 0)
		{
			info._selectedClass = _openShowPlayerClass;
		}
		_nickname.text = info.Nickname;
		_guildName.text = info._guildName;
		_level.text = info._level.ToString();
		_gearScore.text = info.GetGearScore(info._selectedClass).ToString();
	}

	void OnClose()
	{
		UIManager.Instance.CloseUI("TownPlayer");
		if (_openFromFriendList)
		{
			UIManager.Instance.CloseUI("TownHome");
			UIManager.Instance.OpenUI("SocialFriend");
		}
		else if (_openFromMail)
		{
			UIManager.Instance.CloseUI("TownHome");
			UIManager.Instance.OpenUI("Mailbox");
		}
		_activePlayerInfo = null;
		_openShowPlayerClass = -1;
		_openFromFriendList = false;
		_openFromMail = false;
	}
}
