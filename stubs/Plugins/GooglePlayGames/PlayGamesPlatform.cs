// Stand-in for GooglePlayGames.PlayGamesPlatform (the Google Play Games sign-in and achievements plugin).
// Authenticate signs in a local stand-in player at once; achievements unlock in memory for this run.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform sInstance;
		private readonly Dictionary<string, Achievement> mAchievements = new Dictionary<string, Achievement>();
		private readonly PlayGamesLocalUser mLocalUser = new PlayGamesLocalUser();

		/// <summary>Kept for the callers; the stand-in logs nothing.</summary>
		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return sInstance ?? (sInstance = new PlayGamesPlatform()); }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			sInstance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public PlayGamesLocalUser localUser
		{
			get { return mLocalUser; }
		}

		public bool IsAuthenticated()
		{
			return mLocalUser.authenticated;
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			mLocalUser.authenticated = true;
			if (callback != null) callback(true);
		}

		public void SignOut()
		{
			mLocalUser.authenticated = false;
		}

		public Achievement GetAchievement(string achievementId)
		{
			Achievement achievement;
			if (!mAchievements.TryGetValue(achievementId, out achievement)) mAchievements[achievementId] = achievement = new Achievement();
			return achievement;
		}

		/// <summary>100 percent unlocks the achievement; the callback hears whether the player is signed in.</summary>
		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (progress >= 100.0) GetAchievement(achievementId).IsUnlocked = true;
			if (callback != null) callback(mLocalUser.authenticated);
		}
	}

	public class PlayGamesLocalUser
	{
		public bool authenticated { get; internal set; }
	}
}
