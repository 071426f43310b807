/*
 * Account kinds for a user, ranging from None (zero) and Guest to platform and email logins.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Users {
  public enum AccountType {
    None,
    Guest,
    Facebook,
    GooglePlay,
    GameCenter,
    Email,
  }
}
