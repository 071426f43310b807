/*
 * Carries the store listing whose purchase completed as an IDomainEvent; the listing is set once
 * in the constructor and is read-only outside it.
 */
using MeldeVex.Client.Assets.Scripts.Models.Store;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
    public class PurchaseCompleteEvent : IDomainEvent
    {
        public PurchaseCompleteEvent(StoreListingSku purchasedStoreListing)
        {
            PurchasedStoreListing = purchasedStoreListing;
        }

        public StoreListingSku PurchasedStoreListing { get; private set; }
    }
}
