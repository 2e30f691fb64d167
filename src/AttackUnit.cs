/*
 * One blow as it lands: the attack numbers it carries and the sharpness of the weapon behind it.
 * Built from the attacker's data when its attack reaches the hit point.
 */
using UnityEngine;
public class AttackUnit
{
	private AttackInfo _attackInfo;
	private int _sharpness;

	public AttackUnit(AttackInfo attackInfo, int sharpness)
	{
		_attackInfo = attackInfo;
		_sharpness = sharpness;
	}

	public AttackInfo GetAttackInfo()
	{
		return _attackInfo;
	}

	public int GetSharpness()
	{
		return _sharpness;
	}

	/// <summary>
	/// The hit points the blow takes from a target with these resists (This_DEFENCE_TYPE order): for
	/// each element, points * damage scale * 100 / (100 + resist); a roll under the critical chance
	/// multiplies the sum by 1 + critical percents. At least 1.
	/// </summary>
	public int GetDamage(float[] resists, float roll)
	{
		float sum = 0f;
		for (int i = 0; i < _attackInfo._attackPoints.Length && i < resists.Length; i++)
		{
			sum += _attackInfo._attackPoints[i] * _attackInfo._damageScale * 100f / (100f + Mathf.Max(0f, resists[i]));
		}
		if (roll < _attackInfo._criticalChance)
		{
			sum *= 1f + _attackInfo._criticalPercents;
		}
		return Mathf.Max(1, Mathf.RoundToInt(sum));
	}
}
