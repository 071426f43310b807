/*
 * Possible results of checking a player's World Tour season standing, including network error and
 * waiting states.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards {
  public enum PlayerStatusInWTSeason {
    SeasonEnded,
    NetworkError,
    Qualified,
    NotQualified,
    LowLevel,
    WaitingUpdate
  }
}
