/*
 * Loops _mat's texture through _array every _frameTime seconds. index is advanced before use, so
 * the sequence runs 1, 2, 0 for three textures.
 */
using UnityEngine;

public class testFrameAnimation : MonoBehaviour {
	
	public Texture2D[] _array;
	public Material _mat;
	private int index = 0;
	public float _frameTime;
	private float _timer;
	
	private void Update()
	{
		_timer -= Time.deltaTime;
		if(_timer <= 0)
		{
			index = (index +1) % _array.Length;
			_mat.mainTexture = _array[index];
			_timer = _frameTime;
		}
	}
}
