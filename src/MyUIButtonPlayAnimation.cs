/*
 * Plays a button's animation clip forward or back when asked (the town menu's slide).
 */
using UnityEngine;

public class MyUIButtonPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;

	public void Play(bool forward)
	{
		AnimationState state = target[clipName];
		state.speed = forward ? 1f : -1f;
		target.Play(clipName);
	}
}
