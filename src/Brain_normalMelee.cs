/*
 * Melee brain that turns the owner's life, target and search status into the next AI state, and
 * sends move or stop commands while searching. Init must run first: it stores the owner cast to
 * AIAgent, and a non-AIAgent owner leaves it null.
 */
using UnityEngine;

[AddComponentMenu("EW3/Logic/EWObject/PlayAndEnemy/Agent/AI/BrainAgent/Brain_normalMelee")]
public class Brain_normalMelee : BrainAgent {

	protected AIAgent	_owner;
	
	public override void Init(EWObject owner){
		_owner 	= owner as AIAgent;
	}

	public override AIAgent.STATE GetNextStateByRun(bool findedTarget,bool inFinding){
		AIAgent.STATE ns = AIAgent.STATE.MAX;

		if(_owner.ACOwner.IsAlived){
			if(findedTarget && _owner.TargetAC!=null && _owner.TargetAC.IsAlived){
				ns = AIAgent.STATE.ATTACK;
			}else if(!inFinding){
				ns = AIAgent.STATE.IDLE;
			}else if(inFinding){
				// While the chase can go on, the result stays STATE.MAX; only a failed seek stops
				// the agent and falls back to IDLE.
				if(_owner.CanSeekTarget()){
					_owner.HandleInnerCmd(EWCommand.CMD.MOVE_TO_POINT,null,_owner.TargetAC.ThisTransform.localPosition,null,null);
				}else{
					_owner.HandleInnerCmd(EWCommand.CMD.STOP_IS_ARRIVE_POINT,null);
					ns = AIAgent.STATE.IDLE;
				}
			}else{
				ns = AIAgent.STATE.IDLE;
			}
			
		}else{
			ns = AIAgent.STATE.DEAD;
		}

		return ns;
	}


	public override AIAgent.STATE GetNextStateByBorn(){
		AIAgent.STATE ns = AIAgent.STATE.MAX;

		ns = AIAgent.STATE.IDLE;

		return ns;
	}

}
