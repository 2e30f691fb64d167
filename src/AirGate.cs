/*
 * A gate that closes a way in a level: it puts its gate model up when it wakes and takes it down
 * on Deactive. The gate model is named by _gateForGame.
 */
using UnityEngine;

public class AirGate : MonoBehaviour
{
	public string _gateForGame;

	protected virtual void Awake()
	{
		CreateGates();
	}

	protected virtual void CreateGates()
	{
	}

	public virtual void Deactive()
	{
		gameObject.SetActive(false);
	}
}
