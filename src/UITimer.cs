/*
 * A countdown label: shows the time left to an end time (server time) and tells its target when
 * it runs out.
 */
using System;
using UnityEngine;

public class UITimer : MonoBehaviour
{
	public interface UITimeUp
	{
		void OnTimeUp();
	}

	public UILabel _timerText;
	public UITimeUp _messageTarget;

	private bool _running = false;
	private DateTime _endTime;

	public void setVisible(bool visible)
	{
		_timerText.gameObject.SetActive(visible);
	}

	public void startTimer(DateTime endTime)
	{
		_endTime = endTime;
		_running = true;
	}

	public void stopTimer()
	{
		_running = false;
	}

	void Update()
	{
		if (!_running)
		{
			return;
		}
		TimeSpan left = _endTime - GluonManager.Instance.serverTime;
		if (left.Ticks <= 0)
		{
			_running = false;
			if (_messageTarget != null)
			{
				_messageTarget.OnTimeUp();
			}
			return;
		}
		_timerText.text = TimeUtils.GetTimeString(left);
	}
}
