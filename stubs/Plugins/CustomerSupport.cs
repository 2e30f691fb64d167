// Stands in for the maker's Android customer support plug-in (ACustomerSupport over Helpshift): the support screen, user data and the count of unread replies.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.Plugins.ACustomerSupport
{
	public class NotificationReceivedEventArgs : EventArgs
	{
		public int NotificationCount;
	}

	public static class CustomerSupport
	{
		public static event EventHandler<NotificationReceivedEventArgs> NotificationReceived;
		public static readonly Dictionary<string, string> UserData = new Dictionary<string, string>();
		/// <summary>Replies from support not yet read.</summary>
		public static int NotificationCount { get; private set; }

		static string userId;

		public static void Init() { }

		public static void SetUserId(string id)
		{
			userId = id;
		}

		/// <summary>Opens the support screen, which marks the replies read.</summary>
		public static void Launch()
		{
			Debug.Log("[support] conversation screen for " + userId + " (" + string.Join(", ", UserData) + ")");
			NotificationCount = 0;
		}

		/// <summary>Asks for the unread count; the answer comes as NotificationReceived.</summary>
		public static void QueryNotifications()
		{
			if (NotificationReceived != null)
				NotificationReceived(null, new NotificationReceivedEventArgs { NotificationCount = NotificationCount });
		}
	}
}
