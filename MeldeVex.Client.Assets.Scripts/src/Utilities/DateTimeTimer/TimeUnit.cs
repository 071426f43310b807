/*
 * Time units ordered from Day (0) down to Second (3).
 */
namespace MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer {
  public enum TimeUnit {
    Day,
    Hour,
    Minute,
    Second
  }
}
