/*
 * Holds the inputs and results of one damage calculation, from attacker and bullet names through
 * attack, defense, critical and absorb values to final damage and the target's remaining state. An
 * instance can be reused with Clear, cloned with the copy constructor, or dumped field by field to
 * the Unity console with OutputToConsole. A new field must be added to all three, or copies,
 * resets and logs will miss it.
 */
using UnityEngine;

/// <summary>
/// 计算伤害值的相关信息
/// </summary>

public class OneHitInfo {
	public 	string	_target;
	public 	string	_attackName;
	public	string	_bulletName;

	public	float	_attackpoint;
	public	float	_defensepoint;
	public	bool	_beCriticalHit;
	public	float	_criticalScale;	//暴击比例系数
	public	float	_damageScale;
	public 	int		_damageReal;	//一次命中的基本伤害，每一个子弹命中为一次，攻击刀光等认为是一次
	public	bool	_canHit;
	public 	bool	_beBlock;
	public	bool	_inSuperMode;
	public	int		_damageAbsorb;	//吸收的伤害
	public 	int 	_dotDamage;		//持续对伤害
	public	float	_parryAbsorb;
	public	int		_finalDamage;
	public	int		_targetHp;
	public	bool	_targetIsDead;
	public	bool	_finishOneCount;


	/// <summary>
	/// Copies every field one by one. The strings are immutable, so later edits to either object
	/// never affect the other.
	/// </summary>
	public OneHitInfo(OneHitInfo oht){
		_target			= oht._target;
		_attackName		= oht._attackName;
		_bulletName		= oht._bulletName;
		_attackpoint	= oht._attackpoint;
		_defensepoint	= oht._defensepoint;
		_beCriticalHit	= oht._beCriticalHit;
		_criticalScale	= oht._criticalScale;
		_damageScale	= oht._damageScale;
		_damageReal		= oht._damageReal;
		_canHit			= oht._canHit;
		_beBlock		= oht._beBlock;
		_inSuperMode	= oht._inSuperMode;
		_damageAbsorb	= oht._damageAbsorb;
		_dotDamage		= oht._dotDamage;
		_parryAbsorb	= oht._parryAbsorb;
		_finalDamage	= oht._finalDamage;
		_targetIsDead	= oht._targetIsDead;
		_finishOneCount = oht._finishOneCount;
		_targetHp		= oht._targetHp;

	}

	/// <summary>
	/// Starts from the same blank state that Clear produces: empty strings, zero numbers and false
	/// flags.
	/// </summary>
	public OneHitInfo(){
		Clear();
	}

	/// <summary>
	/// Resets every field so one instance can be reused for the next hit. The critical and damage
	/// scales become 0, not 1, so any product using them stays 0 until they are set again.
	/// </summary>
	public void Clear(){
		_target 		= string.Empty;
		_attackName 	= string.Empty;
		_bulletName		= string.Empty;

		_attackpoint 	= 0f;
		_defensepoint	= 0f;
		_beCriticalHit	= false;
		_criticalScale	= 0f;
		_damageScale	= 0f;
		_damageReal		= 0;
		_canHit			= false;
		_beBlock		= false;
		_inSuperMode	= false;
		_damageAbsorb	= 0;
		_dotDamage		= 0;
		_parryAbsorb 	= 0f;
		_finalDamage   	= 0;
		_targetIsDead	= false;
		_finishOneCount = false;
		_targetHp		=0;

	}

	/// <summary>
	/// Writes one Debug.Log line per field, so a full dump takes nineteen console lines.
	/// </summary>
	public void OutputToConsole(){
		Debug.Log ("_target = "+_target);
		Debug.Log ("_attackName = "+_attackName);
		Debug.Log ("_bulletName = "+_bulletName);
		Debug.Log ("_attackpoint = "+_attackpoint);
		Debug.Log ("_defensepoint = "+_defensepoint);
		Debug.Log ("_beCriticalHit = "+_beCriticalHit);
		Debug.Log ("_criticalScale = "+_criticalScale);
		Debug.Log ("_damageScale = "+_damageScale);
		Debug.Log ("_damageReal = "+_damageReal);
		Debug.Log ("_canHit = "+_canHit);
		Debug.Log ("_beBlock = "+_beBlock);
		Debug.Log ("_inSuperMode = "+_inSuperMode);
		Debug.Log ("_damageAbsorb = "+_damageAbsorb);
		Debug.Log ("_dotDamage = "+_dotDamage);
		Debug.Log ("_parryAbsorb = "+_parryAbsorb);
		Debug.Log ("_finalDamage = "+_finalDamage);
		Debug.Log ("_targetIsDead = "+_targetIsDead);
		Debug.Log ("_finishOneCount = "+_finishOneCount);
		Debug.Log ("_targetHp = "+_targetHp);
	}
}
