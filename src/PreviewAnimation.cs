/*
 * The pose the inventory's preview plays when the character details open (and back when they close).
 */
using UnityEngine;

public class PreviewAnimation : MonoBehaviour
{
	public Animation _animation;
	public string _poseClip = "pose";
	public string _poseOverClip = "pose_over";

	public void PlayPoseAnimation()
	{
		_animation.Play(_poseClip);
	}

	public void PlayPoseOverAnimation()
	{
		_animation.Play(_poseOverClip);
	}
}
