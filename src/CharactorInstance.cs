/*
 * Enemy and hero character instances that activate at a position. When an enemy activates, it
 * copies the HP-bar, death-slow-time and camera-lock flags from its EnemySpot into the AI before
 * placing itself at the spot.
 */
using UnityEngine;

[System.Serializable]
public class EnemyInstance : CharacterInstance
{	
	public EnemyInstanceInfo _abilities;
	
	public bool _actived;
	public bool _dead;

	private EnemySpot _enemySpot;
	
	/// <summary>
	/// 激活
	/// </summary>
	public void Active(EnemySpot spot, float rotationY = 0)
	{
		// The spot must be non-null, because its fields and transform are read at once.
		_enemySpot = spot;
		_actionController.AIUse.HaveHpBar = _enemySpot.needHPBar;
		_actionController.AIUse.SlowTimeWhenDead = _enemySpot.needDeathCameraEffect;
		_actionController.AIUse.LockByCamera = _enemySpot.needCameraLock;
		_actionController.AIUse.HaveEnergyBar = false;
		base.Active(spot.transform.position, rotationY);
		// _actived is set only after base activation has placed the enemy.
		_actived = true;
	}
}

[System.Serializable]
public class HeroInstance : CharacterInstance
{
	public string _instLabel;

	/// <summary>
	/// 激活
	/// </summary>
	public override void Active(Vector3 pos, float rotationY = 0)
	{
		base.Active(pos, rotationY);
	}	
}
