/*
 * Protobuf-net request derived from Request that carries a buddy's nullable id and name as tags 1
 * and 2.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class BlockListRequest : Request
    {
        [ProtoMember(1)]
        public int? BuddyId { get; set; }
        [ProtoMember(2)]
        public string BuddyName { get; set; }
    }
}
