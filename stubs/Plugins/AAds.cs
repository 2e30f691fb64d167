// Stands in for the maker's Android ads plug-in (AAds: Tapjoy, PlayHaven, SponsorPay, AdColony, gifting): no offer wall or placement content is reachable here; a video plays for its length and rewards only when watched to the end.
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

	/// <summary>A video's start and end, and its reward (success, the zone's currency name, amount) once it has played.</summary>
	public event Action VideoStarted, VideoFinished;
	public event Action<bool, string, int> VideoRewarded;

	/// <summary>Plays a video of the zone (the app's default zone, paying one "Gem", when empty; else one of the currency named as the zone).</summary>
	public void LaunchVideo(string zoneId)
	{
		GameObject go = new GameObject("AdVideo(" + zoneId + ")");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<AdVideo>().Play(this, zoneId);
	}

	internal void Report(string zoneId, bool watched)
	{
		if (VideoFinished != null) VideoFinished();
		if (VideoRewarded != null) VideoRewarded(watched, string.IsNullOrEmpty(zoneId) ? "Gem" : zoneId, 1);
	}

	internal void Start() { if (VideoStarted != null) VideoStarted(); }

	public void LaunchFreeCredits() { Debug.Log("[ads] no offers available"); }
	public void ShowPlacementAd(string placement) { Debug.Log("[ads] no content for placement " + placement); }

	/// <summary>The operation type a reward from the given source is claimed under.</summary>
	public static string RewardSourceToOpType(string source)
	{
		return source.ToUpperInvariant();
	}
}

/// <summary>A video on the screen, in front of the game: the player watches it to its end (Length seconds) or closes it with
/// the back key (on its release, as Android's back), unwatched; the key goes to the video, not to the game.</summary>
public class AdVideo : MonoBehaviour
{
	public const float Length = 5f;
	AAds_Wrapper wrapper;
	string zone;
	float left = Length;
	bool closed;

	internal void Play(AAds_Wrapper wrapper, string zone)
	{
		this.wrapper = wrapper;
		this.zone = zone;
		Debug.Log("[ads] video of zone '" + zone + "' playing");
		EngineLoop.KeyTaker = (key, down) => closed |= key == KeyCode.Escape && !down;
		wrapper.Start();
	}

	void Update()
	{
		left -= Time.unscaledDeltaTime;
		if (!closed && left > 0) return;
		EngineLoop.KeyTaker = null;
		Debug.Log("[ads] video of zone '" + zone + "' " + (closed ? "closed" : "watched"));
		Destroy(gameObject);
		wrapper.Report(zone, !closed);
	}
}
