/*
 * An enemy's AI: while idle it looks for the local hero and lets its brain (a Brain_normalMelee
 * unless the object carries another BrainAgent) pick the next state: attack when the hero is in
 * reach, walk toward it while it is in sight, else stand. Between attacks it rests _attackInterval.
 */
using UnityEngine;

public class AINormalWarrior : AIAgent
{
	protected BrainAgent _brain;

	public override void InitAI()
	{
		base.InitAI();
		_brain = GetComponent<BrainAgent>();
		if (_brain == null)
		{
			_brain = gameObject.AddComponent<Brain_normalMelee>();
		}
		_brain.Init(this);
		SetNextState(_brain.GetNextStateByBorn());
	}

	protected override void Think()
	{
		if (_restTime > 0f)
		{
			_restTime -= Time.deltaTime;
			return;
		}
		_targetAC = ObjectManager.Instance.GetMyActionController();
		bool inFinding = CanSeekTarget();
		bool findedTarget = inFinding && DistanceTo(_targetAC) <= AttackRange;
		if (_targetAC == null)
		{
			return;
		}
		STATE next = _brain.GetNextStateByRun(findedTarget, inFinding);
		if (next == STATE.ATTACK)
		{
			StartAttack(_attackAgent.GetSkill(0));
		}
		else
		{
			SetNextState(next);
		}
	}
}
