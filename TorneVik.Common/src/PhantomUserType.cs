/*
 * Protobuf enum of phantom user kinds numbered 1 to 3, with EnumPassthru and no zero member.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract(EnumPassthru=true)]
    public enum PhantomUserType
    {
        [ProtoEnum]
        Facebook = 1,
        [ProtoEnum]
        SMS = 2,
        [ProtoEnum]
        Email = 3,
    }
}
