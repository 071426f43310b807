/*
 * Asks for a commodity credit to a user's ledger. It is either set field by field or built from an
 * ICommodityCredit, and it can be shallow-copied for reuse.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common {
    [ProtoContract]
    public class CommodityCreditRequest : Request {
        public CommodityCreditRequest() {}

        /// <summary>
        /// Fills the memo with the fixed text Credit. A Giftable credit maps to a Giftable
        /// inventory item, and every other item type maps to Own.
        /// </summary>
        public CommodityCreditRequest(int userId, ICommodityCredit credit, LedgerEntryType type) {
            UserId = userId;
            CommodityId = credit.CommodityId;
            CommodityKey = credit.CommodityKey;
            Quantity = credit.Quantity;
            LedgerEntryType = type;
            Memo = "Credit";
            ItemType = credit.ItemType == CommodityItemType.Giftable ? InventoryItemType.Giftable : InventoryItemType.Own;
        }

        [ProtoMember(1)]
        public int UserId { get; set; }

        [Obsolete("Use CommodityKey instead")]
        public int? CommodityId { get; set; }

        [ProtoMember(2)]
        public string CommodityKey { get; set; }

        [ProtoMember(3)]
        public int Quantity { get; set; }

        [ProtoMember(4)]
        public LedgerEntryType LedgerEntryType { get; set; }

        [ProtoMember(5)]
        public string Memo { get; set; }

        [ProtoMember(6)]
        public ReferenceType ReferenceType { get; set; }

        [ProtoMember(7)]
        public string ReferenceId { get; set; }

        [ProtoMember(8)]
        public ReferenceAction? ReferenceAction { get; set; }

        [ProtoMember(9)]
        public InventoryItemType ItemType { get; set; }

        [ProtoMember(11)]
        public string TransactionId { get; set; }

        /// <summary>
        /// TransactionData, MinimumFinalBalance and CommodityId carry no ProtoMember, so they exist
        /// only in process and are not serialized.
        /// </summary>
        public Dictionary<string, object> TransactionData { get; set; }

        public int? MinimumFinalBalance { get; set; }

        /// <summary>
        /// MemberwiseClone copies references, so the copy shares the same TransactionData
        /// dictionary as the original.
        /// </summary>
        public CommodityCreditRequest ShallowCopy() {
            return (CommodityCreditRequest)MemberwiseClone();
        }
    }
}
