/*
 * Store purchase data for a subscription: the store listing name, the receipt text and its
 * signature, the PlatformStore it came from and a bundle string, all passed as plain protobuf
 * fields.
 */
using ProtoBuf;
using TorneVik.Common.Enums;

namespace TorneVik.Common.Subscriptions
{
    [ProtoContract]
    public class SubscriptionReceiptInfoDto
    {
        [ProtoMember(1)]
        public string StoreListingName { get; set; }
        
        [ProtoMember(2)]
        public string Receipt { get; set; }
        
        [ProtoMember(3)]
        public string ReceiptSignature { get; set; }
        
        [ProtoMember(4)]
        public PlatformStore PlatformStore { get; set; }

        [ProtoMember(5)]
        public string Bundle { get; set; }
    }
}
