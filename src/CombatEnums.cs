/*
 * Enums of the combat layer: character effects, animation ids, the attack and defence element
 * slots (the order of AttackInfo._attackPoints and DefenseInfo), and the role numbers.
 */
public enum EW_CHARACTER_EFFECT
{
	INVALID = -1,
	FIRE_ATTACK = 0,
	DAMAGE_POISON = 1,
	DAMAGE_ICE = 2,
	DAMAGE_THUNDER = 3,
	MAX = 4,
}

public enum EW_All_ANI_ENUM
{
	none = -1,
}

public enum This_ATTACK_TYPE
{
	NORMAL = 0,
	COLD = 1,
	THUNDER = 2,
	FIRE = 3,
	POISON = 4,
}

public enum This_DEFENCE_TYPE
{
	PASSIVE = 0,
	COLD = 1,
	THUNDER = 2,
	FIRE = 3,
	POISON = 4,
}
