/*
 * Contract for an achievement plugin that is initialized, then receives Achievement updates, and
 * exposes a SocialAchievementIdKey string.
 */
using MeldeVex.Common.Models.Achievements;

namespace MeldeVex.Client.Assets.Scripts.Services.Achievements {
  public interface ISocialAchievementPlugin {
    void Init();
    void UpdateAchievement(Achievement achievment);
    string SocialAchievementIdKey { get; }
  }
}
