/*
 * Callbacks for remote notification registration: success passes the device token string, and
 * failure passes an error string.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Notifications {
  public delegate void RegisterForRemoteNotificationsHandler (string deviceToken);
  public delegate void FailToRegisterForRemoteNotificationsHandler (string error);
}
