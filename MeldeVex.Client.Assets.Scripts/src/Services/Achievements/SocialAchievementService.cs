/*
 * Holds the client's achievement plugin and forwards calls to it. Init must run first to create
 * and initialise the Google Play plugin. Until then, GetSocialIdKey returns null and
 * UpdateAchievment does nothing.
 */
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Common.Models.Achievements;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Achievements
{
    public class SocialAchievementService : Singleton<SocialAchievementService>
    {
        public SocialAchievementService() { }

        /// <summary>
        /// The public setter can replace or clear the plugin after Init, which the null checks
        /// below cover.
        /// </summary>
        public ISocialAchievementPlugin SocialPlugin { get; set; }
        
        public void Init()
        {
            SocialPlugin = new GooglePlayAchievements();
            if (SocialPlugin != null)
            {
                SocialPlugin.Init();
            }
        }
        
        public string GetSocialIdKey()
        {
            if (SocialPlugin != null)
            {
                return SocialPlugin.SocialAchievementIdKey;
            }
            return null;
        }
        
        public void UpdateAchievment(Achievement achievement)
        {
            if (SocialPlugin != null)
            {
                SocialPlugin.UpdateAchievement(achievement);
            }
        }
    }
}
