/*
 * A request carrying store receipt data, the store user id and the receipt signature for a
 * purchase, along with a debug flag, SKU and quantity. No constructor sets Sku or Quantity; they
 * are assigned through their properties.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Commodity
{
    [ProtoContract]
    public class PurchaseRequest : Request
    {
        [ProtoMember(1)]
        public bool IsDebug { get; set; }

        [ProtoMember(2)]
        public string StoreReceiptData { get; set; }
        
        [ProtoMember(3)]
        public string StoreUserId { get; set; }
        
        [ProtoMember(4)]
        public string StoreReceiptSignature { get; set; }

        [ProtoMember(5)]
        public string Sku { get; set; }

        [ProtoMember(6)]
        public int Quantity { get; set; }

        /// <summary>
        /// The serializer needs a parameterless constructor, and the Obsolete attribute makes any
        /// direct use of it produce a compiler warning.
        /// </summary>
        [System.Obsolete("For serializer use only")]
        public PurchaseRequest() { }

        public PurchaseRequest(bool isDebug, string receiptData)
        {
            IsDebug = isDebug;
            StoreReceiptData = receiptData;
        }
        
        /// <summary>
        /// The store user id comes before the receipt data in both this overload and the
        /// three-argument one, which is a different order from the properties.
        /// </summary>
        public PurchaseRequest(bool isDebug, string storeUserId, string receiptData, string receiptSignature)
        {
            IsDebug = isDebug;
            StoreReceiptData = receiptData;
            StoreUserId = storeUserId;
            StoreReceiptSignature = receiptSignature;
        }

        public PurchaseRequest(bool isDebug, string storeUserId, string receiptData)
        {
            IsDebug = isDebug;
            StoreReceiptData = receiptData;
            StoreUserId = storeUserId;
        }

    }
}
