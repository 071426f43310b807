/*
 * Departure methods for the event lobby, with Unknown as the zero default and FastPlay as the only
 * specific one.
 */
using MeldeVex.Client.Assets.Scripts.Services.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Services.EventLobby {
  public enum DepartureMethod {
    Unknown,
    FastPlay
  }
}
