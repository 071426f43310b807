/*
 * Protobuf enum of single sign-on providers numbered 1 to 5 with no zero member; GoogleNew and
 * GooglePlayGame are separate from Google.
 */
using ProtoBuf;

namespace TorneVik.Common {
    [JsonNumeric]
    [ProtoContract]
    public enum SsoType {
        [ProtoEnum]
        Facebook        = 1,
        [ProtoEnum]
        Google          = 2,
        [ProtoEnum]
        Amazon          = 3,
        [ProtoEnum]
        GoogleNew       = 4,
        [ProtoEnum]
        GooglePlayGame  = 5
    }
}
