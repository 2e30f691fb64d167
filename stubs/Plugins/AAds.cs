// Stands in for the maker's Android ads plug-in (AAds: Tapjoy, PlayHaven, SponsorPay, AdColony, gifting): no ad network is reachable here, so no ad shows and no reward comes.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The ad networks the game calls by name.</summary>
public static class AAds
{
	public static class Tapjoy
	{
		static uint points;

		/// <summary>The balance comes back as onTapjoyPointsReceived(points) to the AndroidPluginsManager object.</summary>
		public static void GetPoints()
		{
			GameObject receiver = GameObject.Find("AndroidPluginsManager");
			if (receiver != null)
				receiver.SendMessage("onTapjoyPointsReceived", points.ToString(), SendMessageOptions.DontRequireReceiver);
		}

		public static void ClearPoints()
		{
			points = 0;
		}
	}

	public static class PlayHaven
	{
		static readonly List<Func<Uri, bool>> handlers = new List<Func<Uri, bool>>();

		/// <summary>Handlers for the custom actions of PlayHaven content (none is shown here).</summary>
		public static void RegisterCustomActionRequestedHandler(Func<Uri, bool> handler)
		{
			handlers.Add(handler);
		}
	}
}

namespace Zenmetor.Plugins.AAds
{
	public static class SponsorPay
	{
		/// <summary>Asks for rewards earned in offers; none is earned here.</summary>
		public static void QueryRewards()
		{
			Debug.Log("[SponsorPay] no rewards");
		}
	}

	public static class Gifting
	{
		public static bool Supported { get { return false; } }
	}
}

/// <summary>The ad networks behind one front: videos, offer walls, placements.</summary>
public class AAds_Wrapper
{
	public static AAds_Wrapper Instance { get; private set; }

	/// <summary>Set when an offer wall should show on the next resume.</summary>
	public bool OfferWall { get; set; }

	public static void Init()
	{
		if (Instance == null)
			Instance = new AAds_Wrapper();
	}

	public void LaunchVideo(string zoneId) { Debug.Log("[ads] no video available in zone '" + zoneId + "'"); }
	public void LaunchFreeCredits() { Debug.Log("[ads] no offers available"); }
	public void ShowPlacementAd(string placement) { Debug.Log("[ads] no content for placement " + placement); }

	/// <summary>The operation type a reward from the given source is claimed under.</summary>
	public static string RewardSourceToOpType(string source)
	{
		return source.ToUpperInvariant();
	}
}
