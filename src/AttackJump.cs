/*
 * Runs a jump attack as one step of an attack state machine. AttackEnter clears the flags and
 * turns off navigation. AttackUpdate hides the mesh and starts the jump once the animation passes
 * _percentForHide. It ends the jump once the jump agent has called back and the minimum time has
 * passed. AniOver then ends the attack, but only after the jump is over.
 */
using UnityEngine;

public class AttackJump : AttackBase
{
    ///////////////////////
    /// 基本变量设置
    /// /////////////////////
    private float _lifeTime; //跳跃持续时间
    /// //////////////////////
    /// 动作过程变量
    /// /////////////////////
    public EWJumpAction.JumpType _jumpType; //跳跃类型
    public EW_All_ANI_ENUM _onGroundAni = EW_All_ANI_ENUM.none;
    private bool _hideFlag; //该角色是否处于隐藏状态
    public float _percentForHide = 0.1f; //隐身前等待动作进度 0-1
    public float _percentForShow = 0.5f; //显形后动作进度 0-1
    public float _timeMinForJump = 0.5f; //最小跳跃时间 
    private bool _jumpOver; //跳跃结束标志
    /// <summary>
    /// Set only by the OnJumpEnd callback; EndJump still waits for _timeMinForJump.
    /// </summary>
    private bool _jumpCanBeOver; //跳跃可能结束标志

    public AttackJump():base()
    {

    }

    public override void Init(EWObject owner)
    {
        base.Init(owner);
    }

    protected override void AniOver()
    {
        // If the animation finishes while still jumping, nothing happens here; the attack ends on
        // a later AniOver.
        if(_jumpOver)//跳跃结束后动作播完才结束攻击
        {
            _attackCanSwitch = true;
            if (!_isFinalAttack)
            {
                _shouldGotoNextHit = true;
            }
            AttackEnd();   
        }
    }

    

    private void Hide()
    {
        _owner.ACOwner._avatarController.ChangeMeshRenderers(false);
        _hideFlag = true;
    }

    private void Show()
    {
        _owner.ACOwner._avatarController.ChangeMeshRenderers(true);
        _hideFlag = false;
    }
    
    /// <summary>
    /// True hides the mesh and starts the agent's jump with both callbacks; false shows the mesh,
    /// faces the target and stops the agent.
    /// </summary>
    private void Jump(bool toJump)
    {
        if (toJump)
        {
            Hide();
            _owner.JumpAgent.TryToJump(OnJumpEnd, OnJump, _jumpType);
            
        }
        else
        {
            Show();
            _owner.FaceToTarget(_owner.TargetAC,true);
            _jumpOver = true;
            _owner.JumpAgent.StopJump();
        }
    }

    public override void AttackEnter()
    {
        base.AttackEnter();

        _currentState = ATTACK_STATE.STEP_1;
        
        _owner.ACOwner.SelfMoveAgent.DisableNavAgent(true);
        _hideFlag = false;
        _jumpOver = false;
        _jumpCanBeOver = false;
        // _lifeTime is reset again when the jump starts, so the minimum is timed from takeoff.
        _lifeTime = 0;
        
        if(_owner.CurrentSkill != null)
        {
            _owner.CurrentSkill.FinalAttackIsHitTarget = false;
        }
        
    }

    public override void AttackUpdate()
    {
        base.AttackUpdate();
        if (_currentState == ATTACK_STATE.STEP_1)
        {
            _lifeTime += Time.deltaTime;
            // The two flags make sure this fires only once per attack.
            if(!_hideFlag && !_jumpOver && _owner.ACOwner.AniGetAnimationNormalizedTime() >= _percentForHide)
            {
                Jump(true);
                _lifeTime = 0f;
            }
            
            // Example: if OnJumpEnd fires 0.3s after takeoff and _timeMinForJump is 0.5, EndJump
            // waits until _lifeTime exceeds 0.5.
            if(_jumpCanBeOver && !_jumpOver && _lifeTime > _timeMinForJump)
            {
                EndJump();   
            }
        }
    }

    protected void OnJump(ref Vector3 pos, float process)
    {
        _owner.ACOwner.SelfMoveAgent.SetPosition(pos);
    }

    private void EndJump()
    {
        _owner.ACOwner.SelfMoveAgent.DisableNavAgent(false);
        // Skips the animation ahead to _percentForShow (default 0.5), so the landing part plays on
        // reappearing.
        _owner.ACOwner._avatarController.SetAnimationAtPercent(_percentForShow);
        Jump(false);
        
        if(_mmEffectMap != null)
        {
            _mmEffectMap.PlayEffect(EW_EFFECT_EVENT_POS.AT_JUMP_END,_owner.ACOwner, null);
        }
    }

    protected void OnJumpEnd()
    {
        _jumpCanBeOver = true;
    }

    public override void IsHitTarget(ActionController ac, int sharpness)
    {
        base.IsHitTarget(ac, sharpness);
        // Only the final hit records a hit on the skill.
        if(_owner.CurrentSkill != null && _isFinalAttack)
        {
            _owner.CurrentSkill.FinalAttackIsHitTarget = true;
        }
    }

    protected override bool AKEvent(EW_KEY_BIND ekb, bool isPress)
    {
        return true;
    }

    public override void AniBulletIsFire()
    {
        base.AniBulletIsFire();
    }

    public override void AttackEnd()
    {
        Show();
        base.AttackEnd();
    }

    public override void AttackQuit()
    {
        // Undoes everything AttackEnter and Jump may have set up, so an interrupted jump leaves
        // the character visible and able to move.
        _owner.ACOwner.SelfMoveAgent.DisableNavAgent(false);
        _owner.JumpAgent.StopJump();
        Show();
        base.AttackQuit();
    }
}
