/*
 * Player response to a World Tour notification: Close (0) or Engage (1).
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards {
  public enum WorldTourNotificationAction {
    Close, Engage
  }
}
