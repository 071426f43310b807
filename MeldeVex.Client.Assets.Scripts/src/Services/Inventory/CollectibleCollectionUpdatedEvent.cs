/*
 * Domain event that carries one CollectibleCollection reference; only the constructor assigns it,
 * and it stores the value as given.
 */
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;

namespace MeldeVex.Client.Assets.Scripts.Services.Inventory
{
    public class CollectibleCollectionUpdatedEvent : IDomainEvent
    {
        public CollectibleCollection CollectibleCollection { get; private set; }

        public CollectibleCollectionUpdatedEvent(CollectibleCollection collectibleCollection)
        {
            CollectibleCollection = collectibleCollection;
        }
    }
}
