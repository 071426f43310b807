/*
 * Leaderboard filter options, with Any as the zero default and All as a separate choice.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Leaderboards {
  public enum AllowedLeaderboards {
    Any,
    WheelChampionship,
    HeadToHead,
    All
  }
}
