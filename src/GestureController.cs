/*
 * Turns a touch that moves at least _minimumAmplitude between press and release into a swipe and
 * hands it to the GestureProcessor of its object: first the direction form, and when that does
 * not use it, the data form.
 */
using UnityEngine;

public class GestureController : MonoBehaviour
{
	public float _minimumAmplitude = 40f;

	private Vector2 _start;

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				_start = touch.position;
			}
			else if (touch.phase == TouchPhase.Ended)
			{
				float delta = (touch.position - _start).magnitude;
				GestureProcessor processor = GetComponent<GestureProcessor>();
				if (delta >= _minimumAmplitude && processor != null)
				{
					Gesture.GestureData data = new Gesture.GestureData();
					data.direction = Gesture.GetDirection(_start, touch.position);
					if (!processor.ProcessGesture(data.direction, delta))
					{
						processor.ProcessGesture(data, delta);
					}
				}
			}
		}
	}
}
