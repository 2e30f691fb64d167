/*
 * A passive skill of a character (self-destruct and the like): set up with the character's AI as
 * an agent, then left to its OnInit.
 */
using UnityEngine;

public class PassiveSkillBase : MonoBehaviour, EWAgent
{
	protected EWObject _owner;

	public void Init(EWObject owner)
	{
		_owner = owner;
		OnInit();
	}

	protected virtual void OnInit()
	{
	}
}
