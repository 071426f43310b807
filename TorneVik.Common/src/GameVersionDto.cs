/*
 * Protobuf pair of a game identifier and its unsigned 64-bit version number.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class GameVersionDto
    {
        [ProtoMember(1)]
        public string GameId { get; set; }

        [ProtoMember(2)]
        public ulong Version { get; set; }
    }
}
