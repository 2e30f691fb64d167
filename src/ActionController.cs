/*
 * One character in a battle (hero or enemy). It holds the character's combat data (a copy of its
 * AcData), its current hit points, its AI and its avatar. Damage comes in through ACHurt, as
 * the blow's AttackUnit works it out against the character's resists. At zero hit points the character dies: an enemy is handed back to LevelManager (loot, kill
 * counts, triggers), the local hero opens the revive screen. Movement has no physics: the move
 * agent walks the transform straight to its point.
 */
using UnityEngine;

public class ActionController : EWObject
{
	public delegate void HpChangeMessage(float hpPercents);
	public delegate void FUNCTION_INT(int value);

	/// <summary>
	/// Walks the character straight to a point at its data's speed; no nav mesh.
	/// </summary>
	public class MoveAgent
	{
		private ActionController _owner;
		private bool _navDisabled;
		private bool _moving;
		private Vector3 _target;
		public float _flyHeight;

		public MoveAgent(ActionController owner)
		{
			_owner = owner;
		}

		public bool IsMoving
		{
			get { return _moving; }
		}

		public void SetPosition(Vector3 pos)
		{
			_owner.ThisTransform.localPosition = pos;
		}

		public void DisableNavAgent(bool disable)
		{
			_navDisabled = disable;
		}

		public float GetFlyHeight()
		{
			return _flyHeight;
		}

		public void MoveTo(Vector3 point)
		{
			_target = point;
			_moving = true;
		}

		public void Stop()
		{
			_moving = false;
		}

		/// <summary>
		/// Steps toward the point; stops once it is reached. Returns whether it is still moving.
		/// </summary>
		public bool Update(float deltaTime)
		{
			if (!_moving || _navDisabled)
			{
				return _moving;
			}
			Vector3 pos = _owner.ThisTransform.localPosition;
			Vector3 offset = _target - pos;
			offset.y = 0;
			float step = _owner.Data._speed * deltaTime;
			if (offset.magnitude <= step)
			{
				pos.x = _target.x;
				pos.z = _target.z;
				_moving = false;
			}
			else
			{
				pos += offset.normalized * step;
			}
			_owner.ThisTransform.localPosition = pos;
			return _moving;
		}
	}

	/// <summary>
	/// Armour that absorbs part of the hurt while a level of it is active (bosses, skills).
	/// </summary>
	public class SuperArmor
	{
		public int _activeArmor;
		public float[] _absorb = new float[3];

		public int ActiveArmor()
		{
			return _activeArmor;
		}

		public float DamageAbsorb(int level)
		{
			return _absorb[level];
		}
	}

	public AcData Data;
	[System.NonSerialized] public AvatarController _avatarController;
	public bool HasBloodEffect = true;
	public HpChangeMessage _hpChangeMessage;
	public FUNCTION_INT _onSkillQuit;

	private Transform _thisTransform;
	private AIAgent _aiAgent;
	private MoveAgent _moveAgent;
	private SuperArmor _superArmor = new SuperArmor();
	private AniSpeedAgent _aniSpeedAgent = new AniSpeedAgent();
	private bool _isPlayer;
	private bool _isPlayerSelf;
	private int _hp;
	private int _hitTargetCount;
	public int _characterIndex = -1;

	protected override void Awake()
	{
		base.Awake();
		_acOwner = this;
		_thisTransform = transform;
		_moveAgent = new MoveAgent(this);
	}

	/// <summary>
	/// Sets the character up with its data; the AI and every agent on the object are set up with it.
	/// </summary>
	public void Init(AcData data, bool isPlayer)
	{
		Data = data;
		_isPlayer = isPlayer;
		_hp = data.TotalHp;
		_avatarController = GetComponent<AvatarController>();
		_aiAgent = GetComponent<AIAgent>();
		if (_aiAgent != null)
		{
			_aiAgent.ACOwner = this;
			_aiAgent.InitAI();
		}
		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
		{
			EWAgent agent = behaviour as EWAgent;
			if (agent != null)
			{
				agent.Init(_aiAgent != null ? (EWObject)_aiAgent : this);
			}
		}
		ActionControllerManager.Instance.Add(this);
	}

	protected override void OnDestroy()
	{
		ActionControllerManager.Instance.Remove(this);
		base.OnDestroy();
	}

	public Transform ThisTransform
	{
		get { return _thisTransform; }
	}

	public AIAgent AIUse
	{
		get { return _aiAgent; }
	}

	public MoveAgent SelfMoveAgent
	{
		get { return _moveAgent; }
	}

	public SuperArmor SuperArmorSelf
	{
		get { return _superArmor; }
	}

	public AniSpeedAgent AniSpeed
	{
		get { return _aniSpeedAgent; }
	}

	public bool IsPlayer
	{
		get { return _isPlayer; }
	}

	public bool IsPlayerSelf
	{
		get { return _isPlayerSelf; }
		set { _isPlayerSelf = value; }
	}

	public bool IsAlived
	{
		get { return _hp > 0; }
	}

	public int HitPoint
	{
		get { return _hp; }
	}

	public float HitPointPercents
	{
		get { return Data.TotalHp > 0 ? (float)_hp / Data.TotalHp : 0f; }
	}

	public int HitTargetCount
	{
		get { return _hitTargetCount; }
	}

	void Update()
	{
		_aniSpeedAgent.Update(Time.deltaTime);
		_moveAgent.Update(Time.deltaTime);
	}

	public override void HandleCommand(EWCommand cmd)
	{
		switch (cmd._cmd)
		{
			case EWCommand.CMD.REVIVE:
				ACRevive();
				break;
			default:
				if (_aiAgent != null)
				{
					_aiAgent.HandleCommand(cmd);
				}
				break;
		}
	}

	public AttackBase ACGetCurrentAttack()
	{
		return _aiAgent != null ? _aiAgent.CurrentAttack : null;
	}

	public AIAgent.AttackAgent ACGetAttackAgent()
	{
		return _aiAgent.AttackCountAgent;
	}

	public float AniGetAnimationNormalizedTime()
	{
		AttackBase attack = ACGetCurrentAttack();
		return attack != null ? attack.NormalizedTime : 0f;
	}

	/// <summary>
	/// The attacker's side of a landed blow: its current attack hears of it and the hit is counted.
	/// </summary>
	public void ACIsHitTarget(ActionController target, int sharpness, bool hitGainEnergy, bool isFromSkill)
	{
		_hitTargetCount++;
		AttackBase attack = ACGetCurrentAttack();
		if (attack != null)
		{
			attack.IsHitTarget(target, sharpness);
		}
	}

	/// <summary>
	/// Takes a blow. Returns the hit points taken.
	/// </summary>
	public int ACHurt(ActionController attacker, AttackUnit unit)
	{
		if (!IsAlived)
		{
			return 0;
		}
		int damage = unit.GetDamage(Data.GetResists(), Random.Range(0f, 1f));
		if (_superArmor.ActiveArmor() > 0)
		{
			damage = Mathf.RoundToInt(damage * (1f - _superArmor.DamageAbsorb(_superArmor.ActiveArmor())));
		}
		if (IsPlayerSelf && LevelManager.Singleton != null && LevelManager.Singleton.TotalCounter != null)
		{
			LevelManager.Singleton.TotalCounter[(int)LevelManager.VarNeedCount.HIT_PLAYER]++;
		}
		ACReduceHP(damage, false);
		return damage;
	}

	public void ACReduceHP(int hp, bool isTrueDamage)
	{
		if (!IsAlived)
		{
			return;
		}
		_hp = Mathf.Max(0, _hp - hp);
		if (_hpChangeMessage != null)
		{
			_hpChangeMessage(HitPointPercents);
		}
		if (_hp == 0)
		{
			OnDead();
		}
	}

	public void ACAddHP(int hp)
	{
		if (IsAlived)
		{
			_hp = Mathf.Min(Data.TotalHp, _hp + hp);
			if (_hpChangeMessage != null)
			{
				_hpChangeMessage(HitPointPercents);
			}
		}
	}

	private void OnDead()
	{
		ACStop();
		if (_aiAgent != null)
		{
			_aiAgent.SetNextState(AIAgent.STATE.DEAD, true);
		}
		EndlessLevel.DeadPerson(this);
		if (!_isPlayer)
		{
			BattleSummary.Instance.OnEnemyKilled(this);
			LootManager.Instance.DropLoot(Data._lootItems, ThisTransform.position);
			LevelManager.Singleton.AddEnemyToEnemyKilledList(_characterIndex);
			LevelManager.Singleton.DeadEnemy(_characterIndex, true);
		}
		else if (_isPlayerSelf)
		{
			UIManager.Instance.CloseUI("HomeUI");
			UIManager.Instance.OpenUI("BattleReviveUI", null);
		}
	}

	/// <summary>
	/// Back on its feet with full hit points; a tower wave that ran out gets its revive time.
	/// </summary>
	private void ACRevive()
	{
		_hp = Data.TotalHp;
		if (_hpChangeMessage != null)
		{
			_hpChangeMessage(HitPointPercents);
		}
		if (_aiAgent != null)
		{
			_aiAgent.SetNextState(AIAgent.STATE.IDLE, true);
		}
		if (EndlessLevel._isEndlessLevel && EndlessLevel._isTimeout)
		{
			EndlessLevel._isTimeout = false;
			EndlessLevel.ReviveAddTime();
		}
	}

	public void ACStop()
	{
		_moveAgent.Stop();
		if (_aiAgent != null)
		{
			_aiAgent.StopAttack();
		}
	}

	/// <summary>
	/// The hero's stats grow with the level: they are read again and hit points are full.
	/// </summary>
	public void OnLevelUp(int level)
	{
		CharacterFactory.ReadHeroData(Data);
		_hp = Data.TotalHp;
	}

	public Transform ACGetTransformByName(EnumEquipSlot slot)
	{
		Transform point = ThisTransform.Find(slot.ToString());
		return point != null ? point : ThisTransform;
	}

	/// <summary>
	/// A pull toward a point (black holes, boss winds); physics is not simulated, so it moves nothing.
	/// </summary>
	public void ACEffectByGravity(float strength, Transform center, Vector3 axis, float time, bool lockMove, bool lockRotate)
	{
	}

	public void FaceTo(Vector3 point)
	{
		Vector3 dir = point - ThisTransform.position;
		dir.y = 0;
		if (dir.sqrMagnitude > 0.0001f)
		{
			ThisTransform.rotation = Quaternion.LookRotation(dir);
		}
	}
}
