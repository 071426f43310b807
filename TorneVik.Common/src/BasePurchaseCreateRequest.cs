/*
 * Carries a purchase-creation request as a protobuf contract and checks it in IsValid. Only Google
 * Checkout purchases are constrained: for that store both receipt fields must be present, and
 * every other store value passes with no errors.
 */
using ProtoBuf;

namespace TorneVik.Common {
    [ProtoContract]
    public class BasePurchaseCreateRequest : Request {
        [ProtoMember(1)]
        public bool IsDebug { get; set; }

        [ProtoMember(2)]
        public int UserId { get; set; }

        [ProtoMember(3)]
        public PlatformStore Store { get; set; }

        [ProtoMember(4)]
        public string StoreUserId { get; set; }

        //google play only supported for now
        [ProtoMember(5)]
        public string StoreReceiptData { get; set; }

        //google play only supported for now
        [ProtoMember(6)]
        public string StoreReceiptSignature { get; set; }

        [ProtoMember(7)]
        public bool AutoRedeem { get; set; }

        /// <summary>
        /// Each missing Google field adds its own error, so a request lacking both fields gets two
        /// errors. An empty string counts as missing, just like null.
        /// </summary>
        public override ValidationResult IsValid() {
            var result = ValidationResult.Success;

            if (Store == PlatformStore.GoogleCheckout) {
                if (string.IsNullOrEmpty(StoreReceiptData)) {
                    result.AddError("StoreReceiptData is required");
                }

                if (string.IsNullOrEmpty(StoreReceiptSignature)) {
                    result.AddError("StoreReceiptSignature is required");
                }
            }

            return result;
        }
    }

}
