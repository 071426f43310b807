/*
 * Easing curves with fixed values 0 to 3, then EaseOutBack at 64 (8 * 8) and EaseInOutElastic at
 * 65.
 */
namespace MeldeVex.Client.Assets.Scripts.Utilities.Animatics.Tweening {
  public enum TransitionType {
    Linear = 0,
    EaseInCubic = 1,
    EaseOutCubic = 2,
    EaseInOutCubic = 3,
    EaseOutBack = (8 * 8),
    EaseInOutElastic = (8 * 8) + 1,
  }
}
