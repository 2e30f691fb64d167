/*
 * Passive enemy skill that ends its unit in a blast. OnInit flags the configured skill as the boom
 * skill, subscribes to HP-change and skill-quit events, and starts the STATE coroutine. Once hit
 * points fall to the threshold, the skill is forced as an attack, and when a boom skill quits the
 * AI goes to DEAD. The coroutine counts time while a boom is in process and sets _canBoom after
 * the minimum delay. With no boom skill enabled, it kills the unit itself.
 */
using UnityEngine;
using System.Collections;

public class PassiveBoom : PassiveSkillBase
{
    protected bool Canboom
    {
        get
        {
            return this._canBoom;
        }
    }
    public void HpIsChanged(float hpPercents)
    {
        if (this._enableBoomSkill)
        {
            float num = this._owner.ACOwner.HitPointPercents;
            // The _boomInProcess flag lets this fire only once. The owner's current
            // HitPointPercents is compared, not the passed argument: with the default 0.5, HP at
            // 0.4 triggers.
            if (this._owner._beActive && !this._boomInProcess && this._owner.ACOwner.IsAlived && num <= this._damageValueToBoom)
            {
                this._boomInProcess = true;
                // The AI state is locked only when GoToAttackForce returns true.
                if (this._enableBoomSkill && this._owner.ACOwner.AIUse.GoToAttackForce(this._skillForBoom, 0))
                {
                    this._owner.ACOwner.AIUse.AIStateAgent.IsLocked = true;
                }
            }
        }
    }
    public void OnSkillQuit(int skillID)
    {
        if (this._owner.ACOwner.AIUse.AttackCountAgent.GetSkill(skillID).IsBoomSkill)
        {
            this._owner.ACOwner.AIUse.SetNextState(AIAgent.STATE.DEAD, true);
        }
    }
    protected override void OnInit()
    {
        this._inState = false;
        if (this._enableBoomSkill)
        {
            this._owner.ACOwner.ACGetAttackAgent().GetSkillConfig(this._skillForBoom).IsBoomSkill = true;
        }
        this._owner.ACOwner._hpChangeMessage += new ActionController.HpChangeMessage(this.HpIsChanged);
        this._owner.ACOwner._onSkillQuit += new ActionController.FUNCTION_INT(this.OnSkillQuit);
        if (this._enableDeadBoom)
        {
            this._owner.ACOwner.AIUse.EnableDeadBoom = true;
        }
        // A threshold of 0.99 or more starts the countdown at once, without waiting for HP to
        // drop.
        if (this._damageValueToBoom >= 0.99f)
        {
            this._boomInProcess = true;
        }
        base.StartCoroutine(this.STATE());
    }
    private IEnumerator STATE()
    {
        this._inState = true;
        while (this._inState)
        {
            if (this._boomInProcess)
            {
                this._boomTimeCount += Time.deltaTime;
                // With _minTimeBeforeBoom at 2, this runs on the first frame where the summed
                // deltaTime passes 2 seconds, then the loop ends.
                if (this._boomTimeCount > this._minTimeBeforeBoom && !this._canBoom)
                {
                    this._canBoom = true;
                    if (!this._enableBoomSkill)
                    {
                        this._owner.ACOwner.AIUse.EnableDeadBoom = true;
                        this._owner.ACOwner.AIUse.SetNextState(AIAgent.STATE.DEAD, true);
                    }
                    this._inState = false;
                }
            }
            yield return null;
        }
        yield break;
    }
    public bool _enableDeadBoom;
    public bool _enableBoomSkill;
    public string _skillForBoom;
    public float _damageValueToBoom = 0.5f;
    protected bool _boomInProcess;
    public float _minTimeBeforeBoom = 2f;
    public float _maxTimeBeforeBoom = 5f;
    protected float _boomTimeCount;
    protected bool _inState;
    protected bool _canBoom;
}
