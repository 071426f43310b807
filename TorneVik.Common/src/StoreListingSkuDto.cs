/*
 * Describes a purchasable store listing: its in-app SKU, the inventory it debits and credits, a
 * per-customer limit, display details and extra credit by key. It can point to other listings of
 * the same type as its original, fallback and secondary listings.
 */
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class StoreListingSkuDto
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public string IapSku { get; set; }

        [ProtoMember(3)]
        public InventoryAdjustmentDto Debit { get; set; }

        [ProtoMember(4)]
        public InventoryAdjustmentDto Credit { get; set; }

        [ProtoMember(5)]
        public int? PurchaseLimitPerCustomer { get; set; }

        [ProtoMember(6)]
        public StoreListingSkuDto OriginalListing { get; set; }

        [ProtoMember(7)]
        public StoreListingSkuDto FallbackListing { get; set; }

        [ProtoMember(8)]
        public Dictionary<string, string> DisplayDetails { get; set; }

        [ProtoMember(9)]
        public StoreListingSkuDto SecondaryListing { get; set; }

        [ProtoMember(10)]
        public Dictionary<string, InventoryAdjustmentDto> ExtraCredit { get; set; }
        
        /// <summary>
        /// New instances start with an empty ExtraCredit dictionary rather than null.
        /// </summary>
        public StoreListingSkuDto()
        {
            ExtraCredit = new Dictionary<string, InventoryAdjustmentDto>();
        }
    }
}
