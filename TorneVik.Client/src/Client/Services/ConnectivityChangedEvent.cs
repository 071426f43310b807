using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class ConnectivityChangedEvent : IDomainEvent
    {
        /// <summary>
        /// Indicates if we are connected to the internet
        /// </summary>
        public bool IsOnline { get; set; }
    }
}
