/*
 * Social challenge leaderboard outcome of promotion, demotion or stay, with None fixed at 0 as the
 * default.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Social {
  public enum SocialChallengeLeaderboardsPromotionType {
    None = 0,
    Promotion,
    Demotion,
    Stay,
  }
}
