// Stands in for the maker's Android notification plug-in (ANotificationManager: local notifications, GCM push registration); registration answers at once with a token made from the device id, as the push service would hand one out.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.Plugins.ANotificationManager
{
	public class RegisteredEventArgs : EventArgs
	{
		public string Token;
	}

	public static class ANotificationManager
	{
		public static event EventHandler<RegisteredEventArgs> RegisteredWithGcm;

		static bool enabled;
		static readonly List<KeyValuePair<DateTime, string>> scheduled = new List<KeyValuePair<DateTime, string>>();

		public static void Init() { }

		public static void SetEnabled(bool on)
		{
			enabled = on;
		}

		public static void RegisterWithGcm()
		{
			if (RegisteredWithGcm != null)
				RegisteredWithGcm(null, new RegisteredEventArgs { Token = "gcm-" + SystemInfo.deviceUniqueIdentifier });
		}

		public static void ScheduleNotificationSecFromNow(int seconds, string text, string sound)
		{
			if (!enabled)
				return;
			scheduled.Add(new KeyValuePair<DateTime, string>(DateTime.Now.AddSeconds(seconds), text));
			Debug.Log("[notifications] in " + seconds + " s: " + text);
		}

		public static void ClearScheduledNotifications()
		{
			scheduled.Clear();
		}

		/// <summary>Removes the notifications shown in the status bar (none is shown here).</summary>
		public static void ClearActiveNotifications() { }
	}
}
