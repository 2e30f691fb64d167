/*
 * One medallion's attribute grant plus its upgrade rules: costs, sc success rate, and the items
 * given on success or failure.
 */
using UnityEngine;

[System.Serializable]
public class MedallionData {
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
}
