/*
 * The callback type that receives the event arguments when a network request finishes.
 */
namespace TorneVik.Common.Network
{
    public delegate void NetworkRequestFinishedHandler(NetworkRequestFinishedEventArgs networkRequestFinished);
}
