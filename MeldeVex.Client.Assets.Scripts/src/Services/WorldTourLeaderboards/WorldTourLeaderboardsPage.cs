/*
 * String identifiers for World Tour leaderboard pages, covering level, global and friends boards
 * plus rewards; Friends has no matching WorldTourLeaderboard member.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards {
  public static class WorldTourLeaderboardsPage {
    public const string Level = "level_leaderboard";
    public const string Global = "global_leaderboard";
    public const string Friends = "friends_leaderboard";
    public const string Rewards = "rewards";
  }
}
