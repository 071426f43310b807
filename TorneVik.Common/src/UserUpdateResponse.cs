/*
 * Response carrying the FacebookConnectInventives InventoryAdjustmentDto, which may be null.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class UserUpdateResponse
    {
        [ProtoMember(1)]
        public InventoryAdjustmentDto FacebookConnectInventives { get; set; }
    }
}
