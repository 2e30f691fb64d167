/*
 * Once Flash(true) is called, the sprite's alpha bounces between _min and _max at _speed per
 * second.
 */
using UnityEngine;

public class UIAlphaFlash : MonoBehaviour {
	UISprite _icon;
	public float _min;
	public float _max = 1f;
	public float _speed = 1f;
	float _alpha;
	bool _beginFlag;

	void Start () {
		_icon = GetComponent<UISprite>();
		if(_icon != null)
		{
			_alpha = _icon.alpha;
		}
	}
	
	public void Flash(bool active)
	{
		// Restarts rising from zero; Flash(false) halts the bounce, leaving the sprite's alpha
		// where it was.
		_alpha = 0f;
		_speed = Mathf.Abs(_speed);
		_beginFlag = active;
	}

	void Update () {
		if(_beginFlag && _icon != null)
		{
			_alpha += Time.deltaTime * _speed;
			// Either bound flips direction and clamps, so alpha ping-pongs without overshooting.
			if(_alpha <= _min)
			{
				_speed *= -1f;
				_alpha = _min;
			}
			if(_alpha >= _max)
			{
				_speed *= -1f;
				_alpha = _max;
			}
			_icon.alpha = _alpha;
		}
	}
}
