/*
 * Unlocks a game achievement on Google Play Games. UpdateAchievement reads the achievement's
 * Google Play id from its metadata under GooglePlayKey and, when the player is signed in and the
 * id is non-empty, passes it to CompleteGooglePlayAchievement. That method looks the achievement
 * up, logs and skips unknown or already unlocked ones, and otherwise reports full progress.
 */
using GooglePlayGames;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Common.Models.Achievements;

namespace MeldeVex.Client.Assets.Scripts.Services.Achievements
{ 
    public class GooglePlayAchievements : ISocialAchievementPlugin
    {
        /// <summary>
        /// Metadata key under which an achievement stores its Google Play id, and the value
        /// returned by SocialAchievementIdKey.
        /// </summary>
        private const string GooglePlayAchievementIdKey = "GooglePlayKey";
        
        public GooglePlayAchievements() { }

        public virtual string SocialAchievementIdKey 
        { 
            get { return GooglePlayAchievementIdKey; } 
        }
        
        public virtual void Init()
        {
        }
        
        /// <summary>
        /// UpdateAchievement ignores null or empty results, so achievements without a Google Play
        /// id are never reported.
        /// </summary>
        private string SocialAchievementId(Achievement achievement)
        {
            return achievement.GetMetadataItem(GooglePlayAchievementIdKey);
        }
        
        public virtual void UpdateAchievement(Achievement achievement)
        { 
            // Returns without logging when not signed in, while CompleteGooglePlayAchievement logs
            // the same case as an error.
            if (!MeldeVex.Client.Assets.Scripts.Managers.DeviceManagement.Instance.IsGooglePlayAuthenticated)
            {
                return;
            }   
            
            string id = SocialAchievementId(achievement);
            if (!string.IsNullOrEmpty(id))
            {
                CompleteGooglePlayAchievement(id);
            }       
        }
             
        private void CompleteGooglePlayAchievement(string playAchievementId)
        {
            if (!MeldeVex.Client.Assets.Scripts.Managers.DeviceManagement.Instance.IsGooglePlayAuthenticated)
            {
                WoFDebug.LogError("Not authenticated for google play games", null);
                return;
            }

            GooglePlayGames.BasicApi.Achievement apiAchievement = PlayGamesPlatform.Instance.GetAchievement(playAchievementId);

            if (apiAchievement == null)
            {
                WoFDebug.LogError("Google Play achievement not found: " + playAchievementId, null);
                return;
            }

            if(apiAchievement.IsUnlocked)
            {
                WoFDebug.LogError("Google Play achievement is already unlocked: " + playAchievementId, null);
                return;
            }

            // Progress is a percentage, so 100.0 unlocks the achievement in one report. The
            // callback only logs a failure.
            PlayGamesPlatform.Instance.ReportProgress(playAchievementId, 100.0, delegate(bool success)
            {
                if (!success)
                {
                    WoFDebug.LogError("Error incrementing Google Play achievement: " + playAchievementId, null);
                }
            });
        }
    } 
}
