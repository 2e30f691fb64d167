/*
 * The mind of a character: its state (idle, attacking, dead), the foe it is after and the attacks
 * it can make (the AttackBase components on its object, in order). A hero's AI follows the
 * player's input: each press of an attack key goes for the nearest foe, walking up to it when it
 * is out of reach, and a held key keeps the combo going. Other characters think for themselves
 * (AINormalWarrior). STATE.MAX from a brain means "no change".
 */
using System.Collections.Generic;
using UnityEngine;

public class AIAgent : EWObject
{
	public enum STATE
	{
		IDLE,
		ATTACK,
		DEAD,
		MAX,
	}

	public class StateAgent
	{
		public bool IsLocked;
		public STATE CurrentStateID = STATE.IDLE;
	}

	public class SkillInfo
	{
		public int _skillId;
		public string _skillName;
		public AttackBase _attack;
		public bool IsBoomSkill;
		public bool FinalAttackIsHitTarget;
	}

	/// <summary>
	/// The attacks of a character as skills, found by id (their order) or by name.
	/// </summary>
	public class AttackAgent
	{
		public List<SkillInfo> _skills = new List<SkillInfo>();

		public SkillInfo GetSkill(int skillID)
		{
			return (skillID >= 0 && skillID < _skills.Count) ? _skills[skillID] : null;
		}

		public SkillInfo GetSkillConfig(string skillName)
		{
			return _skills.Find(delegate(SkillInfo s) { return s._skillName == skillName; });
		}
	}

	public float _sightRange = 12f;
	public float _attackInterval = 1.2f;
	public bool enableHandling = true;
	public bool HaveHpBar;
	public bool SlowTimeWhenDead;
	public bool LockByCamera;
	public bool HaveEnergyBar;
	public bool EnableDeadBoom;

	protected StateAgent _stateAgent = new StateAgent();
	protected AttackAgent _attackAgent = new AttackAgent();
	protected SkillInfo _currentSkill;
	protected int _comboIndex;
	protected ActionController _targetAC;
	protected EWJumpAction _jumpAgent;
	protected int _pendingPress;
	protected bool _keyHeld;
	protected float _restTime;

	public StateAgent AIStateAgent
	{
		get { return _stateAgent; }
	}

	public AttackAgent AttackCountAgent
	{
		get { return _attackAgent; }
	}

	public SkillInfo CurrentSkill
	{
		get { return _currentSkill; }
	}

	public AttackBase CurrentAttack
	{
		get { return _currentSkill != null ? _currentSkill._attack : null; }
	}

	public ActionController TargetAC
	{
		get { return _targetAC; }
		set { _targetAC = value; }
	}

	public EWJumpAction JumpAgent
	{
		get { return _jumpAgent; }
	}

	/// <summary>
	/// Called by the character once its data is in: gathers the attacks (a plain one when the
	/// object has none) and the jump agent.
	/// </summary>
	public virtual void InitAI()
	{
		AttackBase[] attacks = GetComponents<AttackBase>();
		if (attacks.Length == 0)
		{
			attacks = new AttackBase[] { gameObject.AddComponent<AttackBase>() };
		}
		_attackAgent._skills.Clear();
		for (int i = 0; i < attacks.Length; i++)
		{
			attacks[i].Init(this);
			attacks[i].IsFinalAttack = i == attacks.Length - 1;
			SkillInfo skill = new SkillInfo();
			skill._skillId = i;
			skill._skillName = attacks[i]._attackBaseInfo._name;
			skill._attack = attacks[i];
			_attackAgent._skills.Add(skill);
		}
		_jumpAgent = GetComponent<EWJumpAction>();
		_currentSkill = null;
		_stateAgent.CurrentStateID = STATE.IDLE;
		_stateAgent.IsLocked = false;
	}

	public void SetNextState(STATE state)
	{
		SetNextState(state, false);
	}

	/// <summary>
	/// Changes state; a locked state changes only when forced. Leaving ATTACK breaks off the attack.
	/// </summary>
	public void SetNextState(STATE state, bool force)
	{
		if (state == STATE.MAX || (_stateAgent.IsLocked && !force))
		{
			return;
		}
		if (state != STATE.ATTACK)
		{
			StopAttack();
		}
		if (state == STATE.IDLE && _stateAgent.CurrentStateID == STATE.DEAD)
		{
			_stateAgent.IsLocked = false;
		}
		_stateAgent.CurrentStateID = state;
		// Sent to DEAD while alive (a self-destruct), the character dies.
		if (state == STATE.DEAD && ACOwner != null && ACOwner.IsAlived)
		{
			ACOwner.ACReduceHP(ACOwner.HitPoint, true);
		}
	}

	public void StopAttack()
	{
		if (_currentSkill != null)
		{
			int skillID = _currentSkill._skillId;
			_currentSkill._attack.AttackQuit();
			_currentSkill = null;
			if (ACOwner != null && ACOwner._onSkillQuit != null)
			{
				ACOwner._onSkillQuit(skillID);
			}
		}
		_comboIndex = 0;
	}

	public bool GoToAttackForce(string skillName, int level)
	{
		SkillInfo skill = _attackAgent.GetSkillConfig(skillName);
		if (skill == null || !ACOwner.IsAlived)
		{
			return false;
		}
		StartAttack(skill);
		return true;
	}

	protected void StartAttack(SkillInfo skill)
	{
		StopAttack();
		ACOwner.SelfMoveAgent.Stop();
		if (_targetAC != null)
		{
			FaceToTarget(_targetAC, true);
		}
		_currentSkill = skill;
		_comboIndex = skill._skillId;
		_stateAgent.CurrentStateID = STATE.ATTACK;
		skill._attack.AttackEnter();
	}

	public void FaceToTarget(ActionController target, bool immediately)
	{
		if (target != null)
		{
			ACOwner.FaceTo(target.ThisTransform.position);
		}
	}

	public bool CanSeekTarget()
	{
		return _targetAC != null && _targetAC.IsAlived && DistanceTo(_targetAC) <= _sightRange;
	}

	protected float DistanceTo(ActionController other)
	{
		Vector3 offset = other.ThisTransform.position - ACOwner.ThisTransform.position;
		offset.y = 0;
		return offset.magnitude;
	}

	protected float AttackRange
	{
		get
		{
			AttackBase first = _attackAgent._skills.Count > 0 ? _attackAgent._skills[0]._attack : null;
			return first != null ? first._attackBaseInfo._attackDistanceMax : ACOwner.Data._attackRange;
		}
	}

	public void HandleInnerCmd(EWCommand.CMD cmd, object param1)
	{
		HandleInnerCmd(cmd, param1, null, null, null);
	}

	/// <summary>
	/// Commands the AI gives itself: MOVE_TO_POINT (the point is the second parameter) and the stops.
	/// </summary>
	public void HandleInnerCmd(EWCommand.CMD cmd, object param1, object param2, object param3, object param4)
	{
		switch (cmd)
		{
			case EWCommand.CMD.MOVE_TO_POINT:
				ACOwner.SelfMoveAgent.MoveTo((Vector3)param2);
				break;
			case EWCommand.CMD.STOP:
			case EWCommand.CMD.STOP_IS_ARRIVE_POINT:
				ACOwner.SelfMoveAgent.Stop();
				break;
		}
	}

	/// <summary>
	/// Commands from outside (the player's input): a key press asks for an attack, a release ends
	/// the combo after the blow under way.
	/// </summary>
	public void HandleCommand(EWCommand cmd)
	{
		switch (cmd._cmd)
		{
			case EWCommand.CMD.INPUT_KEY_PRESS:
				_keyHeld = true;
				_pendingPress++;
				break;
			case EWCommand.CMD.INPUT_KEY_RELEASE:
				_keyHeld = false;
				break;
			case EWCommand.CMD.MOVE_TO_POINT:
				HandleInnerCmd(cmd._cmd, null, cmd._param1, null, null);
				break;
			case EWCommand.CMD.STOP:
				ACOwner.ACStop();
				break;
		}
	}

	protected virtual void Update()
	{
		if (ACOwner == null || ACOwner.Data == null)
		{
			return;
		}
		if (!ACOwner.IsAlived)
		{
			if (_stateAgent.CurrentStateID != STATE.DEAD)
			{
				SetNextState(STATE.DEAD, true);
			}
			return;
		}
		if (_stateAgent.CurrentStateID == STATE.ATTACK)
		{
			UpdateAttack();
		}
		else if (_stateAgent.CurrentStateID == STATE.IDLE && enableHandling)
		{
			Think();
		}
	}

	protected void UpdateAttack()
	{
		AttackBase attack = CurrentAttack;
		if (attack == null)
		{
			_stateAgent.CurrentStateID = STATE.IDLE;
			return;
		}
		attack.AttackUpdate();
		if (attack.IsOver)
		{
			bool goOn = attack.ShouldGotoNextHit && (ACOwner.IsPlayer ? (_keyHeld || _pendingPress > 0) : false);
			SkillInfo next = _attackAgent.GetSkill(_comboIndex + 1);
			_currentSkill = null;
			if (goOn && next != null && _targetAC != null && _targetAC.IsAlived)
			{
				if (_pendingPress > 0)
				{
					_pendingPress--;
				}
				StartAttack(next);
			}
			else
			{
				_comboIndex = 0;
				_restTime = ACOwner.IsPlayer ? 0f : _attackInterval;
				_stateAgent.CurrentStateID = STATE.IDLE;
			}
		}
	}

	/// <summary>
	/// The hero's idle turn: a waiting press goes for the nearest foe.
	/// </summary>
	protected virtual void Think()
	{
		if (_pendingPress <= 0)
		{
			return;
		}
		_targetAC = ActionControllerManager.Instance.GetNearestFoe(ACOwner);
		if (_targetAC == null)
		{
			_pendingPress = 0;
			return;
		}
		if (DistanceTo(_targetAC) <= AttackRange)
		{
			_pendingPress--;
			StartAttack(_attackAgent.GetSkill(0));
		}
		else if (!ACOwner.SelfMoveAgent.IsMoving)
		{
			HandleInnerCmd(EWCommand.CMD.MOVE_TO_POINT, null, _targetAC.ThisTransform.localPosition, null, null);
		}
	}
}
