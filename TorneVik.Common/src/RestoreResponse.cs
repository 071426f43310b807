/*
 * Returns the inventory transactions and store listings produced by a restore, as two separate
 * lists.
 */
using System.Collections.Generic;

using ProtoBuf;


namespace TorneVik.Common
{
    [ProtoContract]
    public class RestoreResponse
    {
        [ProtoMember(1)]
        public List<InventoryTransactionResponse> TransactionResponses { get; set; }

        [ProtoMember(2)]
        public List<StoreListingSkuDto> RestoredStoreListings { get; set; }
    }
}
