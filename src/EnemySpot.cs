/*
 * Scene marker holding an enemy type plus the flags that EnemyInstance.Active copies.
 */
using UnityEngine;

public class EnemySpot : MonoBehaviour 
{
	public BornPoint.EnemyType _enemyType = BornPoint.EnemyType.Normal;
	public bool needHPBar;
	public bool needDeathCameraEffect = false;
	public bool needCameraLock = false;
}
