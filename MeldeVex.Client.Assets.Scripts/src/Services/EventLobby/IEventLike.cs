/*
 * Contract for event-lobby entries that report their tile type and deeplink URL, and answer
 * boolean checks for which mode they belong to.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.EventLobby {
  public interface IEventlike {
    string TileType();
    string DeeplinkUrl();
    bool IsWorldTour();
    bool IsWorldTourLeaderboards();
    bool IsTournament();
    bool IsPremiumTournament();
    bool IsFastPlayTournament();
    bool IsSocial();
  }
}
