/*
 * One rune's attribute, upgrade costs and outcomes, plus its socketing and removal prices.
 */
using UnityEngine;

[System.Serializable]
public class RuneData {
	public const int SocketTypeMax	=	8;
	public string _id;
	public bool _isCanUpgrade;
	public EW_HIT_PARAMS _attributeType;
	public float _attributeValue;
	public int _upgradeCount;
	public int _costHc;
	public int _costSc;
	public float _scSuccessRate;
	public string _successItemId;
	public int _successItemCount;
	public string _failItemId;
	public int _failItemCount;
	
	public int _socketingSc;
	public int _removeHc;
	public int _removeSc;
	public float _scRemoveSuccessRate;
	/// <summary>
	/// One flag per socket type index, 0 to 7, sized by SocketTypeMax.
	/// </summary>
	public bool[] _socketingType = new bool[SocketTypeMax];
}
