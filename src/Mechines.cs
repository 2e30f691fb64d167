/*
 * Serializable enemy identity data plus the enemy-group entries configured for a level.
 */
using System;
using UnityEngine;

#region 敌人信息
[Serializable]
public class EnemyInstanceInfo
{
	public string _enemyLabel;
	public string _path;
	public int _grade;
	public BornPoint.EnemyType _enemyType = BornPoint.EnemyType.Normal;
	public int _waveIndex = 0; // 对于URE1关中的精英怪，用waveIndex区别普通怪与精英怪
	
	/// <summary>
	/// Overwrites each field of an existing target; o must be non-null, and nothing new is
	/// allocated.
	/// </summary>
	public void Copy(ref EnemyInstanceInfo o)
	{
		o._enemyLabel = this._enemyLabel;
		o._path = this._path;
		o._grade = this._grade;
		o._enemyType = this._enemyType;
		o._waveIndex = _waveIndex;
	}
}
#endregion

#region  关卡怪物配置
[Serializable]
public class EnemyConfig
{
	public EnemyGroupConfig[] GroupConfigs;
	/// <summary>
	/// Defaults to 1 when not set in the asset.
	/// </summary>
	public int Possibility = 1;
}
	
[Serializable]
public class EnemyGroupConfig
{
    public string GroupName;
    public int DelayTime;
}
#endregion
