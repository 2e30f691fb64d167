/*
 * Serializable equipment stats holding hit parameters, a float attack value, a double sale price,
 * and a quality flag that starts true.
 */
using UnityEngine;

[System.Serializable]
public class EquipAttributes
{
	/// <summary>
	/// 属性
	/// </summary>
	public EW_HIT_PARAMS HitParames;
	/// <summary>
	/// 攻击力
	/// </summary>
	public float HitValues;
	/// <summary>
	/// 出售价
	/// </summary>
	public double GSValues;

	/// <summary>
	/// 品质是否天成
	/// </summary>
	public bool IsNature = true;
}
