/*
 * Kinds of placeholder avatar image, with Default as the zero value.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Image {
  public enum FakeAvatarType {
    Default,
    Tutorial1,
    Tutorial2,
    Pat,
    SocialTutorialPlayer,
  }
}
