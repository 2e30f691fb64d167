/*
 * The device's internet connection, by kind.
 */
using UnityEngine;

namespace Zenmetor.Platform
{
	public static class Networking
	{
		public enum InternetConnectionStatus { NotReachable, WiFi, WWAN }

		public static InternetConnectionStatus connectionStatus
		{
			get
			{
				// Only these two engine values count as connected. Local-area access is reported
				// as WiFi and carrier data as WWAN, and every other value, NotReachable included,
				// falls to the default.
				switch (Application.internetReachability)
				{
				case NetworkReachability.ReachableViaLocalAreaNetwork: return InternetConnectionStatus.WiFi;
				case NetworkReachability.ReachableViaCarrierDataNetwork: return InternetConnectionStatus.WWAN;
				default: return InternetConnectionStatus.NotReachable;
				}
			}
		}
	}
}
