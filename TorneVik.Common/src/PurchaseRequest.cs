/*
 * Requests a store purchase by listing name and receipt, with an optional signature, a debug flag
 * and a transaction id.
 */
using ProtoBuf;


namespace TorneVik.Common
{
    [ProtoContract]
    public class PurchaseRequest : Request
    {
        /// <summary>
        /// The Required attributes mark name and receipt data for data-annotation validation; the
        /// signature has no such mark.
        /// </summary>
        [ProtoMember(1)]
        [System.ComponentModel.DataAnnotations.Required]
        public string StoreListingName { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DataAnnotations.Required]
        public string StoreReceiptData { get; set; }

        [ProtoMember(3)]
        public string StoreReceiptSignature { get; set; }

        [ProtoMember(4)]
        public bool IsDebug { get; set; }

        [ProtoMember(5)]
        public string TransactionId { get; set; }
    }
}
