/*
 * Turns the inventory's hero model as the player drags across the preview.
 */
using UnityEngine;

public class PreviewGestureProcessor : MonoBehaviour
{
	public float _degreesPerPixel = 0.5f;

	Transform _targetTransform;
	public Transform TargetTransform
	{
		get { return _targetTransform; }
		set { _targetTransform = value; }
	}

	void OnDrag(Vector2 delta)
	{
		if (_targetTransform != null)
		{
			Vector3 angles = _targetTransform.localEulerAngles;
			angles.y -= delta.x * _degreesPerPixel;
			_targetTransform.localEulerAngles = angles;
		}
	}
}
