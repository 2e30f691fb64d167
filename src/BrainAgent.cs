/*
 * Default enemy brain whose two decision methods both return STATE.MAX; subclasses override them
 * to choose a real next state.
 */
using UnityEngine;

[AddComponentMenu("EW3/Logic/EWObject/PlayAndEnemy/Agent/AI/BrainAgent")]
public class BrainAgent : MonoBehaviour,EWAgent {

	public BrainAgent(){
	}

	//进行初始化
	public virtual void Init(EWObject owner){
		
	}

	public virtual AIAgent.STATE GetNextStateByRun(bool findedTarget,bool inFinding){
		return AIAgent.STATE.MAX;
	}

	public virtual AIAgent.STATE GetNextStateByBorn(){
		return AIAgent.STATE.MAX;
	}
}
