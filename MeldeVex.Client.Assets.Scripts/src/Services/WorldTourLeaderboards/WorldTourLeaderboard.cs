/*
 * Two World Tour leaderboard kinds: Global (0) and Level (1).
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards {
  public enum WorldTourLeaderboard {
    Global, Level
  }
}
