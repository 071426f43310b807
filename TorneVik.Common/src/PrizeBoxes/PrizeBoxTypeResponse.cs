/*
 * Response wrapping a single PrizeBoxTypeDto, which may be null if none was set.
 */
using ProtoBuf;

namespace TorneVik.Common.PrizeBoxes
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class PrizeBoxTypeResponse
    {
        [ProtoMember(1)]
        public PrizeBoxTypeDto PrizeBoxType { get; set; }
    }
}
