/*
 * One line of a tower floor's friend ranking: the friend's place, name and farthest wave in the
 * selected tower.
 */
using UnityEngine;

public class UIFriendWaveLeaderBoardItem : MonoBehaviour
{
	public UILabel _rank;
	public UILabel _name;
	public UILabel _wave;

	public void SetData(FriendData data, string towerName, int index)
	{
		_rank.text = (index + 1).ToString();
		_name.text = data.friendName;
		_wave.text = data.towerFarsetPositionForSelectedTower.ToString();
	}
}
