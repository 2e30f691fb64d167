/*
 * Shakes one grass tuft for SHAKE_DURATION seconds along an AnimationCurve, either offsetting it
 * from its start position or tilting it. The component stays disabled while idle, so Update runs
 * only during a shake.
 */
using UnityEngine;

public class GrassTuft : MonoBehaviour {
    private float SHAKE_DURATION = 1.5f;
    float _time;
    AnimationCurve _animCurve;
	Vector3 _direction;
	bool _isCut;
	SHAKE_TYPE _shakeType;
	float _shakeAmplitude = 10f;
	Vector3 _originPos;

    public void Init(AnimationCurve animCurve)
    {
        _animCurve = animCurve;
        enabled = false;
		_isCut = false;
		_originPos = transform.position;
    }

	public void ShakeGrass (SHAKE_TYPE shakeType, Vector3 direction, float distanceSqr, float shakeAmplitude) 
    {
		// A running shake restarts only after a third of its duration has passed.
		if (!enabled || _time * 3f > SHAKE_DURATION)
		{
            enabled = true;
			_shakeType = shakeType;
            // Nearer objects push harder, and the 0.2 avoids division by zero; at squared distance
            // 0.3 the direction is doubled.
            _direction = direction / (distanceSqr + 0.2f);
			_shakeAmplitude = shakeAmplitude;
            _time = 0f;
		}
    }

	public void CutGrass()
	{
		if (!_isCut)
		{
			// Sets the y scale to half the x scale, once.
			transform.localScale = new Vector3(transform.localScale.x, transform.localScale.x * 0.5f, transform.localScale.z);
			_isCut = true;
		}
	}
	
	void Update()
    {
        float t = _time / SHAKE_DURATION;
        float val = _animCurve.Evaluate(t) * _shakeAmplitude;

        switch (_shakeType)
		{
			case SHAKE_TYPE.MOVE:
	            {
	                transform.position = _originPos + val * _direction;
					break;
	            }
            default:
                {
		            Vector3 euler = transform.eulerAngles;
		            euler.x = -val * _direction.x;
		            euler.z = -val * _direction.z;
		            transform.eulerAngles = euler;
					break;
                }
        }
		_time += Time.deltaTime;
        if (_time >= SHAKE_DURATION)
		{
            enabled = false;
        }
	}
}
