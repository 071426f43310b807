// Stand-in for GooglePlayGames.PlayGamesPlatform (the Google Play Games sign-in and achievements plugin).
// The phone's Play Games player is the one the GOOGLE_PLAY_PLAYER setting names (unset: the phone has none, and no
// one signs in). Authenticate signs that player in at once, showing no sign-in screen; a silent sign-in signs in only a
// player who has signed in on this phone before (kept in its PlayerPrefs until sign-out), as Play Games asks a player
// once. Achievements unlock in memory for this run.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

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
			var player = Environment.GetEnvironmentVariable("GOOGLE_PLAY_PLAYER");
			mLocalUser.authenticated = !string.IsNullOrEmpty(player) && (!silent || PlayerPrefs.GetString(SignedInKey) == player);
			mLocalUser.id = mLocalUser.authenticated ? player : null;
			if (mLocalUser.authenticated) PlayerPrefs.SetString(SignedInKey, player);
			if (callback != null) callback(mLocalUser.authenticated);
		}

		public void SignOut()
		{
			mLocalUser.authenticated = false;
			mLocalUser.id = null;
			PlayerPrefs.DeleteKey(SignedInKey);
		}

		private const string SignedInKey = "GooglePlayGames.StandIn.SignedIn";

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

		/// <summary>The signed-in player's id (null when no one is signed in).</summary>
		public string id { get; internal set; }
	}
}
