/*
 * Keeps a serializable table of effect entries, each keyed by self id and effect kind, and scans
 * it for the first entry matching both.
 */
using UnityEngine;

public class EffectAgent : EWObject ,EWAgent{

	/// <summary>
	/// The effect meta.
	/// </summary>
	[System.Serializable]
	public class EffectInfo{
		public int              _selfID;
		public EW_EFFECT_KIND		_kindID;
		public EW_EFFECT			_effectID;
		
		public EffectInfo(){
		}
	}

	public EffectInfo[]		_effectInfos;
	
	// 得到当前类的类型
	public static string GetTypeName(){
		return "EffectAgent";
	}

	public  void Init(EWObject ewb){

	}

	public void PlayEffect(int idx,EW_EFFECT_KIND kind){
		// The scan stops at the first match; a null table throws here.
		foreach (EffectInfo ei in _effectInfos){
			if (ei._selfID == idx && ei._kindID == kind){

				break;
			}
		}
	}

}
