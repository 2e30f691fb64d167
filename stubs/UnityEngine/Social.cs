// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): no social platform on this device, so authentication fails.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		bool underage { get; }
	}

	internal sealed class LocalUser : ILocalUser
	{
		/// <summary>
		/// Always reports failure; Unity's built-in local platform reports success.
		/// </summary>
		public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		public bool authenticated { get { return false; } }
		public bool underage { get { return false; } }
		public string userName { get { return "Lerpz"; } }
		public string id { get { return "0"; } }
		public bool isFriend { get { return false; } }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static readonly ILocalUser s_User = new LocalUser();
		public static ILocalUser localUser { get { return s_User; } }
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
	}
}
