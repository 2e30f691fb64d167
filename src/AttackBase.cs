/*
 * One attack of a character, run as a small state machine by its AI: AttackEnter, AttackUpdate
 * every frame, AniOver once the attack's animation has played, AttackEnd when it is done, or
 * AttackQuit when it is broken off. The animation is timed, not played: it lasts _aniLength
 * seconds at the speed the attacker's hit-stop allows. At _hitPercent of it the blow lands on
 * every living foe within _attackBaseInfo's distance range in front of the attacker.
 */
using System.Collections.Generic;
using UnityEngine;

public enum ATTACK_STATE
{
	STEP_0,
	STEP_1,
	STEP_2,
	STEP_3,
	END,
}

public class AttackBase : MonoBehaviour
{
	public AttackBaseInfo _attackBaseInfo = new AttackBaseInfo();
	public MMediaEffectInfoMap _mmEffectMap;
	public float _aniLength = 0.8f;
	public float _hitPercent = 0.5f;
	public float _damageScale = 1f;
	public int _sharpness = 50;
	public EW_DAMAGE_TYPE _damageType = EW_DAMAGE_TYPE.NONE;
	public bool _hitGainEnergy = true;
	public bool _isFromSkill;

	protected AIAgent _owner;
	protected ATTACK_STATE _currentState = ATTACK_STATE.END;
	protected bool _attackCanSwitch;
	protected bool _shouldGotoNextHit;
	protected bool _isFinalAttack;
	protected float _aniTime;
	protected bool _hitDone;
	protected bool _isOver = true;

	public AttackBase()
	{
	}

	public virtual void Init(EWObject owner)
	{
		_owner = owner as AIAgent;
		if (_attackBaseInfo._attackDistanceMax <= 0f)
		{
			_attackBaseInfo._attackDistanceMax = _owner.ACOwner.Data._attackRange;
		}
	}

	public float NormalizedTime
	{
		get { return _aniLength > 0f ? _aniTime / _aniLength : 1f; }
	}

	public bool IsOver
	{
		get { return _isOver; }
	}

	public bool AttackCanSwitch
	{
		get { return _attackCanSwitch; }
	}

	public bool ShouldGotoNextHit
	{
		get { return _shouldGotoNextHit; }
	}

	public bool IsFinalAttack
	{
		get { return _isFinalAttack; }
		set { _isFinalAttack = value; }
	}

	public virtual void AttackEnter()
	{
		_aniTime = 0f;
		_hitDone = false;
		_isOver = false;
		_attackCanSwitch = false;
		_shouldGotoNextHit = false;
		_currentState = ATTACK_STATE.STEP_0;
		if (_mmEffectMap != null)
		{
			_mmEffectMap.PlayEffect(EW_EFFECT_EVENT_POS.AT_ATTACK_START, _owner.ACOwner, null);
		}
	}

	public virtual void AttackUpdate()
	{
		if (_isOver)
		{
			return;
		}
		_aniTime += Time.deltaTime * _owner.ACOwner.AniSpeed.Speed;
		if (!_hitDone && NormalizedTime >= _hitPercent)
		{
			_hitDone = true;
			DoHit();
		}
		if (NormalizedTime >= 1f)
		{
			AniOver();
		}
	}

	protected virtual void AniOver()
	{
		_attackCanSwitch = true;
		if (!_isFinalAttack)
		{
			_shouldGotoNextHit = true;
		}
		AttackEnd();
	}

	public virtual void AttackEnd()
	{
		_isOver = true;
		_currentState = ATTACK_STATE.END;
	}

	public virtual void AttackQuit()
	{
		_isOver = true;
		_currentState = ATTACK_STATE.END;
	}

	public virtual void IsHitTarget(ActionController ac, int sharpness)
	{
		if (_mmEffectMap != null)
		{
			_mmEffectMap.PlayEffect(EW_EFFECT_EVENT_POS.AT_HIT_TARGET, _owner.ACOwner, null);
		}
	}

	protected virtual bool AKEvent(EW_KEY_BIND ekb, bool isPress)
	{
		return false;
	}

	public bool HandleKey(EW_KEY_BIND ekb, bool isPress)
	{
		return AKEvent(ekb, isPress);
	}

	public virtual void AniBulletIsFire()
	{
		if (_mmEffectMap != null)
		{
			_mmEffectMap.PlayEffect(EW_EFFECT_EVENT_POS.AT_FIREBULLET, _owner.ACOwner, string.Empty);
		}
	}

	/// <summary>
	/// The attack numbers of the attacker's data: its element damage, critical chance and damage,
	/// scaled by the attack (and, for event enemies, by their event damage factor).
	/// </summary>
	protected AttackUnit MakeUnit(ActionController owner)
	{
		AttackInfo info = new AttackInfo();
		info._attackPoints = owner.Data.GetAttackPoints();
		info._damageScale = _damageScale * owner.Data.eventDamageFactor;
		info._criticalChance = owner.Data._critRate;
		info._criticalPercents = owner.Data._critDamage;
		info._damageType = _damageType;
		info._isFromSkill = _isFromSkill;
		info._bufferData = owner.Data.BufferData;
		return new AttackUnit(info, _sharpness);
	}

	/// <summary>
	/// Lands the blow on each foe in range: the foe is hurt, the hit is shown, and a hard foe
	/// slows the attacker's animation.
	/// </summary>
	protected virtual void DoHit()
	{
		ActionController self = _owner.ACOwner;
		List<ActionController> targets = ActionControllerManager.Instance.GetFoesInRange(self, _attackBaseInfo._attackDistanceMin, _attackBaseInfo._attackDistanceMax);
		int hitCount = 0;
		foreach (ActionController target in targets)
		{
			AttackUnit unit = MakeUnit(self);
			target.ACHurt(self, unit);
			HandleHitTarget.HandleHit(self, unit, EW_DAMAGE_TYPE.PHYSICAL, target);
			HardnessAndSharpness.SetAniSpeed(_sharpness, target.Data._hardness, self.AniSpeed, hitCount, 1f);
			hitCount++;
		}
	}
}
