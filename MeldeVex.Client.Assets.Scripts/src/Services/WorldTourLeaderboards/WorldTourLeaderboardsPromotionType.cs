/*
 * World Tour league movement of None (0), Promotion or Demotion, and unlike the social version it
 * has no Stay.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards {
  public enum WorldTourLeaderboardsPromotionType {
    None = 0,
    Promotion,
    Demotion
  }
}
