/*
 * What a Google sign-in should do: nothing (0), create a new account, or update Google Play info.
 */
namespace MeldeVex.Client.Assets.Scripts.Utilities {
  public enum GoogleLoginActionType {
    None = 0,
    CreateNewAccount,
    UpdateGooglePlayInfo
  }
}
