/*
 * A group of enemies a level's enemy config can name: the enemies it brings, in order.
 */
using UnityEngine;

public class EnemyGroup : ScriptableObject
{
	public EnemyInstanceInfo[] _enemyInfos = new EnemyInstanceInfo[0];
}
