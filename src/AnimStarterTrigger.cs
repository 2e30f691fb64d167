/*
 * Plays scene Animations when the local player (MOVE) or an object on layer 10 (ATTACK) enters
 * this trigger. Listed entries each start after their own delay, and both the trigger and each
 * entry can be limited to one firing.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class AnimStarterTrigger : MonoBehaviour
{
	public enum EventType
	{
		MOVE,
		ATTACK
	}

	public EventType eventType;
	public AnimatedObject[] animatedObjects;
	public bool repeatable = true;

	private bool _enabled;

	private void Awake()
	{
		_enabled = true;
		if (animatedObjects != null)
		{
			AnimatedObject[] array = animatedObjects;
			foreach (var animatedObject in array)
			{
				animatedObject.anim.playAutomatically = false;
			}
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (!_enabled)
		{
			return;
		}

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
			// With repeatable off, the first matching entry disarms the trigger.
			_enabled = repeatable;
			if (animatedObjects == null || animatedObjects.Length == 0)
			{
				// With no list, every Animation under this transform plays at once, with no delay.
				var anims = transform.GetComponentsInChildren<Animation>();
				foreach (var ao in anims)
				{
					if (ao != null)
					{
						ao.Play();
					}
				}
			}
			else
			{
				foreach (var ao in animatedObjects)
				{
					StartCoroutine(PlayAnim(ao));
				}
			}
		}
	}

	private IEnumerator PlayAnim(AnimatedObject ao)
	{
		// Nothing in this class clears isPlaying, so a non-repeatable entry plays at most once.
		if (!ao.isPlaying || ao.repeatable)
		{
			ao.isPlaying = true;
			yield return new WaitForSeconds(ao.delay);
			ao.anim.Play();
		}

		yield return null;
	}

	public void OnTriggerExit(Collider other)
	{
	}
}

[System.Serializable]
public class AnimatedObject
{
	public Animation anim;
	public float delay;
	public bool repeatable = true;
	[HideInInspector]
	public bool isPlaying;
}
