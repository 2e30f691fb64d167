/*
 * VIP bonus entry holding a rate and a bonus value.
 */
using UnityEngine;


[System.Serializable]
public class VipBonus {
	public float _rate;
	public float _bonus;
}
