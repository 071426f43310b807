/*
 * Domain event that hands an OpenResponse to its subscribers; the response is set once in the
 * constructor and is read-only afterwards.
 */
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class AppOpenEvent : IDomainEvent
    {
        public OpenResponse Response { get; private set; }

        public AppOpenEvent(OpenResponse response)
        {
            this.Response = response;
        }
    }
}
