/*
 * Protobuf response returning the inventory adjustments granted by redeeming a scratcher.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class RedeemScratcherResponse
    {
        [ProtoMember(1)]
        public InventoryAdjustmentDto Adjustments { get; set; }
    }
}
