/*
 * Domain event that carries a FacebookInfo to its handlers; it only stores the instance it was
 * given.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Social
{
    public class FacebookConnectedEvent : IDomainEvent
    {
        public FacebookConnectedEvent(FacebookInfo facebookInfo)
        {
            FacebookInfo = facebookInfo;
        }

        public FacebookInfo FacebookInfo { get; private set; }
    }
}
