/*
 * The public connection states and the internal delegates that report state changes, connection,
 * errors and received events.
 */
namespace PusherClient
{
    public enum ConnectionState
    {
        Initialized,
        Connecting,
        Connected,
        Unavailable,
        Failed,
        Disconnecting,
        Disconnected,
        WaitingToReconnect
    }

    /// <summary>
    /// Passes the new state value along with the sender.
    /// </summary>
    internal delegate void ConnectionStateChangedEventHandler(object sender, ConnectionState state);
    internal delegate void ConnectedEventHandler(object sender);
    internal delegate void ErrorEventHandler(object sender, PusherException error);
    internal delegate void MessageRecievedEventHandler(object sender, PusherEvent evt);
}
