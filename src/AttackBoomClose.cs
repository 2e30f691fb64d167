/*
 * Runs a timed self-destruct attack. AttackEnter resets the timer and sets STEP_1. Each update
 * adds frame time and arms the blast sphere once the minimum wait has passed. The attack ends
 * after the maximum wait, or as soon as the trigger sees a living player. AttackQuit disarms the
 * sphere.
 */
using UnityEngine;
using System.Xml.Serialization;

/**
 * @brief 攻击
 */
public class AttackBoomClose : AttackBase
{
	public SphereCollider _boomCollider;

	public float _minSleepTime = 2.0f;
	public float _maxSleepTime = 4.0f;

	protected float _timeCount;

	protected bool _targetInRange = false;

	public AttackBoomClose()
	{
	}

	public override void Init(EWObject owner)
	{
		base.Init(owner);
	}

	protected override void AniOver()
	{
	}

	public override void AttackEnter()
	{
		base.AttackEnter();

		_timeCount = 0.0f;
		_targetInRange = false;
		_currentState = ATTACK_STATE.STEP_1;
	}

	public override void AttackUpdate()
	{
		base.AttackUpdate();

		if(_currentState == ATTACK_STATE.STEP_1)
		{
			_timeCount += Time.deltaTime;
			// The end check runs before arming, so a player in range ends the attack even if the
			// sphere never armed. Example with min 2 and max 4: the sphere arms at 2.0 s, and the
			// attack ends on the first frame past 4.0 s.
			if(_timeCount > _maxSleepTime || _targetInRange)
			{
				AttackEnd();
			}
			else if(_timeCount >= _minSleepTime && !_boomCollider.enabled)
			{
				_boomCollider.enabled = true;
			}
		}
	}

	protected void OnJump(ref Vector3 pos , float process)
	{
		_owner.ACOwner.SelfMoveAgent.SetPosition(pos);
	}
	
	public override void IsHitTarget(ActionController ac, int sharpness)
	{
		base.IsHitTarget(ac, sharpness);
	}

	void OnTriggerEnter(Collider other)
	{
		ActionController ac = ActionControllerManager.Instance.GetACByCollider(other);
		// Dead or non-player controllers, and colliders with no controller, leave the flag
		// unchanged.
		if(ac != null && ac.IsAlived && ac.IsPlayer)
		{
			_targetInRange = true;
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
		// Both flags are set before the base call, so they are already in place while
		// base.AttackEnd runs.
		_attackCanSwitch = true;
		_shouldGotoNextHit = true;
		
		base.AttackEnd();
	}

	public override void AttackQuit()
	{
		base.AttackQuit();
		// Disarming after the quit means the next AttackEnter starts with the sphere off.
		_boomCollider.enabled = false;
	}
}
