/*
 * App link kinds; SharedPuzzle is the only member and the zero value.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Social {
  public enum AppLinkType {
    SharedPuzzle
  }
}
