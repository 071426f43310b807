/*
 * Tutorial pointer placement options; they are declared Large, Small, Medium, so numeric order
 * does not follow offset size.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Tutorial {
  public enum PointerPlacementType {
    Normal,
    LargeOffset,
    SmallOffset,
    MediumOffset,
  }
}
