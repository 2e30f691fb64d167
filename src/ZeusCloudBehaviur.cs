/*
 * Bobs the object vertically around its starting local position on a sine wave, while keeping its
 * rotation at the value captured in Start.
 */
using UnityEngine;

public class ZeusCloudBehaviur : MonoBehaviour {
	
	private Quaternion _originRotation;
	private Vector3 _originPosition;

	public float pitchAmplitude = 1.0f;
	public float pitchSpeed = 1.0f;
	public float yawAmplitude = 1.0f;
	public float yawSpeed = 1.0f;


	// Use this for initialization
	void Start () {
		_originRotation = transform.rotation;
		_originPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		Quaternion yawDelta = Quaternion.AngleAxis(yawAmplitude * Mathf.Sin(Time.time * yawAmplitude) , Vector3.up);
		transform.rotation = _originRotation;

		Vector3 pos = _originPosition;
		// With amplitude 1 and speed 1, the offset swings between -1 and +1 every 6.28 seconds.
		pos.y += pitchAmplitude * Mathf.Sin(Time.time * pitchSpeed);
		transform.localPosition = pos;
	}
}
