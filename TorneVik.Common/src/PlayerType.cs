/*
 * Protobuf enum of player kinds backed by sbyte, so values must fit in -128 to 127.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum PlayerType : sbyte
    {
        [ProtoEnum]
        Human = 0,

        [ProtoEnum]
        Bot = 1,

        [ProtoEnum]
        Supernatural = 2,
    }
}
