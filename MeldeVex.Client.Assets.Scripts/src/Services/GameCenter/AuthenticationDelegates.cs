/*
 * Callbacks for Game Center authentication: success delivers the player identity plus signature,
 * salt and timestamp data, while failure delivers only an error message.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.GameCenter {
  public delegate void AuthenticationSuccessHandler (string playerId, string playerName, string publicKey, string bundleId, string signature, string salt, long timestamp);
  public delegate void AuthenticationFailedHandler (string errorMessage);
}
