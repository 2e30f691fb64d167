/*
 * Cycles _mat's main texture through _texture's frames, one every step seconds. Because counter
 * starts at zero, frame 0 appears on the first Update, and Reset returns there.
 */
using UnityEngine;

public class FrameAnimationUpdate : MonoBehaviour {
	
	public float step;
	public VolumeTexturePtr _texture;
	public Material _mat;
	private int index;
	private float counter;
	
	public void Reset()
	{
		index = 0;
		counter = 0;
	}
	
	private void Update()
	{
		if(_mat != null)
		{
			counter -= Time.deltaTime;
			if(counter <= 0)
			{
				_mat.mainTexture = _texture.GetTexture(index);
				index ++;
				counter = step;
			}
		}
		
	}
}
