/*
 * Protobuf-net contract that carries a list of BlockListItem entries as tag 1, which is not
 * required on the wire.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class BlockListItemsResponse
    {
        [ProtoMember(1, IsRequired = false)]
        public List<BlockListItem> Items { get; set; }
    }
}
