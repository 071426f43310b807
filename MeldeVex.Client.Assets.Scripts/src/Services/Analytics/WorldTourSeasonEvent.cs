/*
 * Constant tags for World Tour season analytics, one general and one for notifications.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Analytics {
  public static class WorldTourSeasonEvent {
    public const string WT = "worldtour";
    public const string WTNotif = "worldtour_notif";
  }
}
