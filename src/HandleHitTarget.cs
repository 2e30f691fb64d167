/*
 * Plays what a landed hit looks like. The attacker is told about the hit first, then the damage
 * type is settled and effects are played on the target. The type is picked in order: the attack's
 * own _damageType, then the type passed in, then a coin-flip elemental pick when the result is
 * NONE or PHYSICAL. A trigger component keeps acting on living characters while their colliders
 * stay inside it.
 */
using UnityEngine;

public class HandleHitTarget
{
    public HandleHitTarget()
    {

    }

    /// <summary>
    /// The owner is notified before the type is chosen, and only while the owner is alive. The
    /// effects below play whether or not the owner lives.
    /// </summary>
    public static void HandleHit(ActionController owner, AttackUnit attackUnit, EW_DAMAGE_TYPE damageType, ActionController target)
    {
        // 如果owner没有死亡，攻击完判断buffer影响
        if (owner.IsAlived)
        {
            if (owner.ACGetCurrentAttack() != null)
            {
                owner.ACIsHitTarget(target, attackUnit.GetSharpness(), owner.ACGetCurrentAttack()._hitGainEnergy, attackUnit.GetAttackInfo()._isFromSkill);
            }
            else
            {
                // With no current attack, the call passes zero sharpness and no energy gain, but
                // the skill flag still comes from the attack unit.
                owner.ACIsHitTarget(target, 0, false, attackUnit.GetAttackInfo()._isFromSkill);
            }
        }

		//面板指定伤害优先级大于内元素大于普通互动
        if (attackUnit.GetAttackInfo()._damageType != EW_DAMAGE_TYPE.NONE)
        {
            damageType = attackUnit.GetAttackInfo()._damageType;
        }
		
		if(damageType == EW_DAMAGE_TYPE.NONE || damageType == EW_DAMAGE_TYPE.PHYSICAL)
		{
            // 计算是否会产生元素伤害，50%的概率会激发
            int op = UnityEngine.Random.Range(0, 100);
            // Range(0, 100) returns 0 to 99, so rolls 0 to 49 pass, a 50 in 100 chance. If the
            // roll passes but the attack has no element points, the type stays as it was.
            if (op < 50)
            {
                EW_DAMAGE_TYPE elementTypeChecke = attackUnit.GetAttackInfo().GetElementDamageType();
                if (elementTypeChecke != EW_DAMAGE_TYPE.NONE)
                {
                    damageType = elementTypeChecke;
                }
            }
		}

        if (damageType != EW_DAMAGE_TYPE.NONE)
        {
            // When the target's active armour is 2 and it absorbs more than 0.99 at level 2,
            // nothing is played: no ground blood and no element effect.
            if (target.SuperArmorSelf.ActiveArmor() == 2 &&
                target.SuperArmorSelf.DamageAbsorb(2) > 0.99f)
            {
                //G级弹开
            }
            else
            {
                //检测头部位置
                Vector3 headPosition = target.ACGetTransformByName(EnumEquipSlot.head_point).position;
                // Gives the ground stain a random facing of 0 to 359 degrees about the vertical
                // axis.
                int randomRotate = UnityEngine.Random.Range(0, 360);
                Quaternion quaRotate = Quaternion.Euler(0.0f, randomRotate, 0.0f);

                //播放地上的血迹
                Vector3 footPosition = target.ACGetTransformByName(EnumEquipSlot.foot_point).position;
                // Subtracting the fly height lowers the stain to ground level beneath an airborne
                // target.
                footPosition.y -= target.SelfMoveAgent.GetFlyHeight();
                GlobalEffectManager.Instance.PlayEffect(EW_GLOBAL_EFFECT.BLOOD_GROUND, footPosition, quaRotate);

                // 根据攻击类型，分别执行表现
                switch (damageType)
                {
                    case EW_DAMAGE_TYPE.PHYSICAL:
                        // Physical hits play effects only on targets flagged for blood. Element
                        // hits attach their effect to the avatar's head slot with no such check.
                        if (target.HasBloodEffect)
                        {
                            GlobalEffectManager.Instance.PlayEffect(EW_GLOBAL_EFFECT.ATTACK_PHYSICAL, headPosition);
                            GlobalEffectManager.Instance.PlayEffect(EW_GLOBAL_EFFECT.BLOOD, headPosition);
                        }
                        break;
                    case EW_DAMAGE_TYPE.FIRE:
                        CharacterEffectManager.Instance.PlayEffect(EW_CHARACTER_EFFECT.FIRE_ATTACK, target._avatarController, -1f, false, EnumEquipSlot.head);
                        break;
                    case EW_DAMAGE_TYPE.POISON:
                        CharacterEffectManager.Instance.PlayEffect(EW_CHARACTER_EFFECT.DAMAGE_POISON, target._avatarController, -1f, false, EnumEquipSlot.head);
                        break;
                    case EW_DAMAGE_TYPE.ICE:
                        CharacterEffectManager.Instance.PlayEffect(EW_CHARACTER_EFFECT.DAMAGE_ICE, target._avatarController, -1f, false, EnumEquipSlot.head);
                        break;
                    case EW_DAMAGE_TYPE.THUNDER:
                        CharacterEffectManager.Instance.PlayEffect(EW_CHARACTER_EFFECT.DAMAGE_THUNDER, target._avatarController, -1f, false, EnumEquipSlot.head);
                        break;
                    // Any other type gets the ground stain but no further effect.
                    default:
                        break;
                }
            }
        }
    }
}


public class BossMessageReciever : MonoBehaviour
{
    public ActionController _parent;
    public bool _beActive;
    protected EWCommand _fastCommand;

    private void Awake()
    {
        _fastCommand = new EWCommand();
        _fastCommand.Set(EWCommand.CMD.STOP, null, EWCommand.STATE.RIGHTNOW, true);
    }

    /// <summary>
    /// Runs on each physics step while a collider stays in the trigger, so the gravity call repeats
    /// for as long as a character remains inside.
    /// </summary>
    void OnTriggerStay(Collider collisionInfo)
    {
        if (_parent == null)
        {
            // When _parent is unset, it is looked up on first contact. _beActive must also be true
            // for anything to happen.
            _parent = this.GetComponent<ActionController>();
        }

        if (_parent.enabled && _beActive)
        {
            ActionController ac = ActionControllerManager.Instance.GetACByCollider(collisionInfo);
            // Colliders without a registered controller are ignored, and so are dead characters.
            if (ac != null && ac.IsAlived)
            {
                ac.ACEffectByGravity(-10.0f, this.transform, Vector3.up, 0.01f, true, false);
            }
        }
    }
}
