// Stands in for the maker's Android stats plug-in (AStats: Kontagent and Flurry sessions, AdX and Nanigans tracking): events go to the log.
using UnityEngine;

namespace Zenmetor.Plugins.AStats
{
	public static class AStats
	{
		public static bool Initialized { get; private set; }

		public static void Init()
		{
			Initialized = true;
		}

		public static class Kontagent
		{
			public static bool Initialized { get; private set; }

			public static void StartSession()
			{
				Initialized = AStats.Initialized;
				Debug.Log("[AStats] Kontagent session " + (Initialized ? "started" : "not started: AStats not initialised"));
			}
		}

		public static class Flurry
		{
			public static void StartSession()
			{
				Debug.Log("[AStats] Flurry session started");
			}
		}
	}

	public static class AdX
	{
		public static void Init() { Debug.Log("[AdX] started"); }
		public static void LogEvent(string name) { Debug.Log("[AdX] event " + name); }
		public static void TrackRevenueInUsd(decimal amount) { Debug.Log("[AdX] revenue $" + amount); }
	}

	public static class Nanigans
	{
		static string userId;

		public static void Init(string user)
		{
			userId = user;
		}

		public static void TrackRevenue(string sku, decimal revenue)
		{
			Debug.Log("[Nanigans] " + userId + " " + sku + " " + revenue);
		}
	}
}
