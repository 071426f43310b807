/*
 * Reports a failed purchase as an IDomainEvent, pairing the Error with the store listing it
 * concerns; both values are fixed at construction.
 */
using MeldeVex.Client.Assets.Scripts.Models.Store;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
    public class PurchaseFailedEvent : IDomainEvent
    {
        public PurchaseFailedEvent(Error e, StoreListingSku storeListingSku)
        {
            Error = e;
            StoreListingSku = storeListingSku;
        }

        public Error Error { get; private set; }

        public StoreListingSku StoreListingSku { get; private set; }
    }
}
