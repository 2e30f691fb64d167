/*
 * Holds the serializable settings of one attack: its distance range, energy cost and first-move
 * flag, plus an enabled switch and a hash code that the class stores without checking.
 */
using System;

/**
 * @brief 战斗信息
 */
[Serializable]
public class AttackBaseInfo
{
	protected bool	_enabled;			// 是否开启

	public string	_name;				// 名称
	public float	_attackDistanceMin;	// 攻击距离最小值
	public float	_attackDistanceMax;	// 攻击距离最大值
	public int		_energyCost;		// 能量消耗
	public bool		_isFirstAttack;		// 是否可以首先行动
	
	/// <summary>
	/// Starts at -1 until something sets it through AttackHashCode.
	/// </summary>
	protected int	_attackHashCode = -1;	// 攻击HashCode，这个作为是否被允许出手的标志，真正为状态机的HashCode

	public AttackBaseInfo()
	{
	}
	
	public bool Enabled
	{
		get
		{
			return _enabled;
		}
		
		set
		{
			_enabled = value;
		}
	}
	
	public int AttackHashCode
	{
		get
		{
			return _attackHashCode;
		}
		
		set
		{
			_attackHashCode = value;
		}
	}
}
