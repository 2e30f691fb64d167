// Stands in for the maker's Android social plug-in (ASocial: Google Play Game Services, Amazon GameCircle); no game service account is signed in here, so sign-in fails.
using System;
using UnityEngine;

namespace Zenmetor.Plugins.ASocial
{
	public static class PlayGameServices
	{
		public static event EventHandler<EventArgs> onConnectedToPGSHandler;
		public static event EventHandler<EventArgs> onConnectionToPGSFailed;

		public static bool IsSignedIn { get; private set; }

		/// <summary>No Google Play services on this device.</summary>
		public static bool IsPlayServicesSupportedOnDevice() { return false; }

		/// <summary>Tries to sign in; the result comes through the two events.</summary>
		public static void Init(bool silent, bool enableDebugLog, int retries)
		{
			IsSignedIn = false;
			if (onConnectionToPGSFailed != null)
				onConnectionToPGSFailed(null, EventArgs.Empty);
		}

		public static void ShowAchievements()
		{
			Debug.Log("[PGS] not signed in; no achievements screen");
		}

		public static void UpdateProgress(string achievementId, float progress)
		{
			if (IsSignedIn)
				Debug.Log("[PGS] achievement " + achievementId + " " + progress + "%");
		}

		public static void SubmitScore(string leaderboardId, long score)
		{
			if (IsSignedIn)
				Debug.Log("[PGS] score " + score + " to " + leaderboardId);
		}
	}

	public static class Amazon
	{
		[Flags]
		public enum GameCircleFeatures { Achievements = 1, AchievementsGrid = 2, Leaderboards = 4 }

		static bool signedIn;

		public static void Init(GameCircleFeatures features, float forceSignInTimeout)
		{
			signedIn = false;
			Debug.Log("[GameCircle] no Amazon account; not signed in");
		}

		public static bool IsSignedIn() { return signedIn; }

		public static void SubmitScore(string leaderboardId, long score)
		{
			if (signedIn)
				Debug.Log("[GameCircle] score " + score + " to " + leaderboardId);
		}

		public static void UpdateProgress(string achievementId, float progress)
		{
			if (signedIn)
				Debug.Log("[GameCircle] achievement " + achievementId + " " + progress + "%");
		}
	}
}
