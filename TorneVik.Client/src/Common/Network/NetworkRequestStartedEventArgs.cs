using TorneVik.Client.Services;

namespace TorneVik.Common.Network
{
    /// <summary>
    /// Handed to NetworkService.NetworkRequestStarted when a request is queued.
    /// </summary>
    public class NetworkRequestStartedEventArgs
    {
        public NetworkRequest Request { get; set; }
    }
}
