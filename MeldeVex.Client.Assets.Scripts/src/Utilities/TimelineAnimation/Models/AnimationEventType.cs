/*
 * Animation event targets: a legacy animation or a particle system.
 */
namespace MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models {
  public enum AnimationEventType {
    LegacyAnimation,
    ParticleSystem
  }
}
