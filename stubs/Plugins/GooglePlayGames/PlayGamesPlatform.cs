// Stand-in for GooglePlayGames.PlayGamesPlatform (the Google Play Games sign-in and achievements plugin).
// Authenticate signs in a local stand-in player; achievements are kept in memory for this run.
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

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (sInstance == null)
				{
					InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
				}
				return sInstance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			sInstance = new PlayGamesPlatform();
		}

		/// <summary>Makes this the active social platform; nothing else needs it here.</summary>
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

		/// <summary>Signs in the local stand-in player, silently or not, and reports success.</summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			mLocalUser.authenticated = true;
			if (DebugLogEnabled)
			{
				Debug.Log("PlayGamesPlatform: signed in stand-in player " + mLocalUser.id);
			}
			if (callback != null)
			{
				callback(true);
			}
		}

		public void SignOut()
		{
			mLocalUser.authenticated = false;
		}

		public Achievement GetAchievement(string achievementId)
		{
			Achievement achievement;
			if (!mAchievements.TryGetValue(achievementId, out achievement))
			{
				achievement = new Achievement { Id = achievementId };
				mAchievements[achievementId] = achievement;
			}
			return achievement;
		}

		/// <summary>Records the progress; 100 percent or more unlocks the achievement.</summary>
		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			var achievement = GetAchievement(achievementId);
			if (progress >= 100.0)
			{
				achievement.IsUnlocked = true;
			}
			if (callback != null)
			{
				callback(mLocalUser.authenticated);
			}
		}
	}

	public class PlayGamesLocalUser
	{
		public bool authenticated { get; internal set; }

		public string id
		{
			get { return "g-standin-player"; }
		}
	}
}
