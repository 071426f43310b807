/*
 * Domain event that carries only the LocationKey of the collection being redeemed.
 */
using TorneVik.Common;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Services.Inventory
{
    public class RedeemCollectionEvent : IDomainEvent
    {
        public LocationKey LocationKey { get; private set; }
        public RedeemCollectionEvent( LocationKey locationKey )
        {
            LocationKey = locationKey;
        }
    }
}
