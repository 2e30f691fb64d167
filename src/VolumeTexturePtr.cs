/*
 * The frames of a flip-book texture, by index.
 */
using UnityEngine;

public class VolumeTexturePtr : ScriptableObject
{
	public Texture2D[] _frames = new Texture2D[0];

	public Texture2D GetTexture(int index)
	{
		return _frames[index];
	}
}
