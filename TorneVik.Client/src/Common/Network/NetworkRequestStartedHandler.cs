/*
 * The callback type that receives the event arguments when a network request starts.
 */
namespace TorneVik.Common.Network
{
    public delegate void NetworkRequestStartedHandler(NetworkRequestStartedEventArgs networkRequestStarted);
}
