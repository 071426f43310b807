/*
 * Login reply extending DeviceUserDto with a nullable first-login flag and an inventory adjustment
 * under FacebookConnectIncentives.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class UserLoginResponse : DeviceUserDto
    {
        [ProtoMember(1)]
        public bool? FirstLoginForGame { get; set; }

        [ProtoMember(2)]
        public InventoryAdjustmentDto FacebookConnectIncentives { get; set; }
    }
}
