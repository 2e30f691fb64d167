/*
 * Counts the frames drawn since it was last reset (the frame rate of a battle leaves out loading).
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
	private int _frames;
	private float _since;

	void Update()
	{
		_frames++;
	}

	public void Reset()
	{
		_frames = 0;
		_since = Time.realtimeSinceStartup;
	}
}
