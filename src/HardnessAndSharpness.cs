/*
 * Turns a weapon's sharpness against a target's hardness into animation slow-down values and
 * passes them to an AniSpeedAgent. Each target hit raises the effective sharpness, scaled by
 * dumpReduce, before the difference is normalised to -1..1.
 */
using UnityEngine;

public class HardnessAndSharpness
{
	#region	变量
	protected static float _hitSpeedDown 			= 30f;			//降低速度的最大值
	protected static float _hitSpeedUp	 			= 70f;				//加速速度的最大值
	protected static float _hitSpeedMin 			= 0.02f;
	protected static float _hitSpeedMinTime 		= 0.05f;
	protected static float _hitSpeedMinLastTime 	= 0.05f;
	protected static int _sharpnessIncreaseByHit 	= 80;	//锋利增长系数

	#endregion
	
	public static void SetAniSpeed( int sharpness, int hardness, AniSpeedAgent asa, int hitTargetCount, float dumpReduce )
	{
		if (sharpness == 9999)	//武器传说属性，一切快到不用管
			return;
		// For example, two targets with dumpReduce 0.5 add 80 sharpness.
		sharpness += (int)(hitTargetCount * _sharpnessIncreaseByHit * dumpReduce);
		
		if (hardness <= 0)
			return;
		
		bool hardGender = false;	//被砍物品是否无敌
		
		// Non-positive sharpness becomes 1, so sharpness 0 against hardness 30 gives a value of
		// -0.29.
		if (sharpness <= 0 || sharpness - hardness <= -100)
		{
			sharpness = 1;
		}
		float value = sharpness - hardness;
		value = Mathf.Clamp(value, -100f, 100f);
		value /= 100f;//	-1~1
		
		// A value of 0.2 (sharpness 50, hardness 30) gives 24; any value of 0.5 or more is held at
		// the floor of 15.
		float SlowDownOfSlow = _hitSpeedDown - ( value * _hitSpeedDown );
		if( SlowDownOfSlow < _hitSpeedDown / 2f )// 降低速度的最大值
			SlowDownOfSlow = _hitSpeedDown / 2f;
		

		float SlowDownOfSole = _hitSpeedUp + ( _hitSpeedUp * ( value / 2f ) );
		
		float hitSpeed = _hitSpeedMin;
		if (value > 0)	//	加硬度的影响，极限值正常攻速的10%
		{
			// Only a sharper weapon raises the speed; a value of 0.2 gives 0.04.
			hitSpeed = _hitSpeedMin + ( value / 10f );
		}

		float hitSpeedMinTime = _hitSpeedMinTime - ( value * _hitSpeedMinTime );
		
		float hitSpeedMinLastTime = _hitSpeedMinLastTime - ( value * _hitSpeedMinLastTime );
		
		if (hardGender)
		{
			hitSpeedMinLastTime = 0.1f;
			SlowDownOfSlow = 1000;
			hitSpeed = 0.1f;
			SlowDownOfSole = 1000;
		}
		
		asa.SlowDownAnimation( SlowDownOfSlow, SlowDownOfSole, hitSpeed, hitSpeedMinTime, hitSpeedMinLastTime, dumpReduce );
	}

}
