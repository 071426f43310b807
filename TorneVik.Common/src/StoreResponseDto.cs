/*
 * Returns the store contents together with the user's purchase counts per listing.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class StoreResponseDto
    {
        [ProtoMember(1)]
        public StoreDto Store { get; set; }

        [ProtoMember(2)]
        public PurchaseCountsDto PurchaseCounts { get; set; }
    }
}
