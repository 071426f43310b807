/*
 * Returns the inventory transaction produced by a purchase together with the listing that was
 * bought.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class PurchaseResponse
    {
        [ProtoMember(1)]
        public InventoryTransactionResponse TransactionResponse { get; set; }

        [ProtoMember(2)]
        public StoreListingSkuDto PurchasedStoreListing { get; set; }
    }
}
