/*
 * One blow as it lands: the attack numbers it carries and the sharpness of the weapon behind it.
 * Built from the attacker's data when its attack reaches the hit point.
 */
public class AttackUnit
{
	private AttackInfo _attackInfo;
	private int _sharpness;

	public AttackUnit(AttackInfo attackInfo, int sharpness)
	{
		_attackInfo = attackInfo;
		_sharpness = sharpness;
	}

	/// <summary>
	/// The attack numbers of the attacker's data: its element damage, critical chance and damage,
	/// scaled by the attack (and, for event enemies, by their event damage factor).
	/// </summary>
	public static AttackUnit Create(ActionController owner, float damageScale, EW_DAMAGE_TYPE damageType, int sharpness, bool isFromSkill)
	{
		AttackInfo info = new AttackInfo();
		info._attackPoints = owner.Data.GetAttackPoints();
		info._damageScale = damageScale * owner.Data.eventDamageFactor;
		info._criticalChance = owner.Data._critRate;
		info._criticalPercents = owner.Data._critDamage;
		info._damageType = damageType;
		info._isFromSkill = isFromSkill;
		info._bufferData = owner.Data.BufferData;
		return new AttackUnit(info, sharpness);
	}

	public AttackInfo GetAttackInfo()
	{
		return _attackInfo;
	}

	public int GetSharpness()
	{
		return _sharpness;
	}
}
