/*
 * Plays the first Animation on this object or its children each time the local player (MOVE) or an
 * object on layer 10 (ATTACK) enters, with no delay and no once-only limit.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class AnimTrigger : MonoBehaviour
{
	public enum EventType
	{
		MOVE,
		ATTACK
	}

	public EventType eventType;

	public void OnTriggerEnter(Collider other)
	{
		var ac = other.gameObject.GetComponent<ActionController>();
		var triggered = false;
		switch (eventType)
		{
			case EventType.MOVE:
				triggered = ac != null && ac.IsPlayerSelf;
				break;
			case EventType.ATTACK:
				triggered = other.gameObject.layer == EW_CONST.LAYER_NEUTRAL_WEAPON_DAMAGE_1;
				break;
		}

		if (triggered)
		{
			var anim = transform.GetComponentInChildren<Animation>();
			if (anim != null)
			{
				anim.Play();
			}
		}
	}

	public void OnTriggerExit(Collider other)
	{
	}
}
