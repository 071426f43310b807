/*
 * A domain event with no fields; subscribers react to its type alone.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Tutorial
{
    public class XPSafetyValveAwardedEvent : IDomainEvent
    {
        public XPSafetyValveAwardedEvent() { }
    }
}
