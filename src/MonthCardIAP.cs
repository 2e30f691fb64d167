/*
 * ScriptableObject asset holding an iap id and count; IAPManager matches purchased ids against
 * iap_id.
 */
using UnityEngine;
#region MonthCardIAP
public class MonthCardIAP : ScriptableObject 
{
	public string iap_id = string.Empty;
	public int count = 0;
}
#endregion
