/*
 * Fuser entry: an hc cost paired with a float bonus.
 */
using UnityEngine;

[System.Serializable]
public class FuserData {
	public int _costHc;
	public float _bonus;
}
