/*
 * An IDomainEvent that carries no data; its type alone is the signal.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
    public class StoreUpdatedEvent : IDomainEvent
    {
    }
}
