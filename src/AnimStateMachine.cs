/*
 * Switches a character's animation state by setting the Animator's integer "state" parameter. Init
 * must run before Enter or Update, since both use the stored Animator; the move machine offsets
 * its values by 10.
 */
using UnityEngine;

public class AnimStateMachine
{
    protected ActionController _actionCtrl;
    protected Animator _animator;

    public AnimStateMachine()
    {
        
    }
    
    public virtual void Enter(AniSwitch parameter)
    {
        
    }

    public void Update()
    {
        // OnUpdate runs only while base layer 0 is not blending between states.
        if(!_animator.IsInTransition(0))
        {
            OnUpdate();
        }
    }

    protected virtual void OnUpdate()
    {
        
    }
    
    public virtual void Init(ActionController actionCtrl, Animator animator)
    {
        _actionCtrl = actionCtrl;
        _animator = animator;
    }
}

public class NormalAnimStateMachine : AnimStateMachine
{
    public NormalAnimStateMachine()
    {
        
    }

    public override void Enter(AniSwitch parameter)
    {
        _animator.SetInteger("state", parameter._parameter);
    }
}

public class MoveAnimStateMachine : AnimStateMachine
{
    public MoveAnimStateMachine()
    {
        
    }

    public override void Enter(AniSwitch parameter)
    {
        // Move states sit 10 above the given value, so a parameter of 2 sets state 12.
        _animator.SetInteger("state", 10 + parameter._parameter);
    }
}
