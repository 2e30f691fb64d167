/*
 * Follow camera that stays _distance behind and _birdView degrees above its target, lifted by
 * heightOffset.
 */
using UnityEngine;

public class KCCamera : EWCamera
{
	public float _distance = 10f;
	public float _birdView = 45f;
	public Vector3 defaultTarget2Position;

	void Awake()
	{
		KCCameraOverrider overrider = FindObjectOfType<KCCameraOverrider>();
		if (overrider != null)
		{
			overrider.Override(this);
		}
	}

	public override void UpdatePosAndRotation(Transform target, Transform target2, bool enableClamp, ref Vector3 pos, ref Vector3 lookat)
	{
		lookat = target.position + Vector3.up * heightOffset;
		pos = lookat + Quaternion.Euler(_birdView, 0f, 0f) * (Vector3.back * _distance);
	}
}
