/*
 * Polls the help-desk notification count on a timer and shows a badge with that count while it is
 * above zero, hiding the badge otherwise.
 */
using UnityEngine;

public class HelpShiftBadgeUpdater : MonoBehaviour {

	public GameObject badge;
	public UILabel label;
	public float updatePeriodSeconds = 60;

	private int _count = 0;
	private float _lastUpdateTime = 0;

	// Update is called once per frame
	void Update () {
		// A zero start time forces a check on the first frame, and real time keeps polling going
		// even when the time scale is paused.
		if (_lastUpdateTime == 0 || (Time.realtimeSinceStartup - _lastUpdateTime) > updatePeriodSeconds) {
			_lastUpdateTime = Time.realtimeSinceStartup;
			if (Zenmetor.HelpShift.NotificationCount > 0) {
				badge.SetActive (true);
				if (Zenmetor.HelpShift.NotificationCount != _count) {
					_count = Zenmetor.HelpShift.NotificationCount;
					label.text = _count.ToString ();
				}
			} else {
				badge.SetActive (false);
			}
		}
	}
}
