/*
 * Protobuf-net contract for one block-list entry: an id, a name, two picture URLs and a creation
 * time. Each field has a fixed tag and none is required. Tags, not member order, identify fields
 * on the wire, so existing tag numbers must not be reused or changed.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<List<BlockListItem>>))]
    [ProtobufGenericType(typeof(Response<>))]
    public class BlockListItem
    {
        [ProtoMember(1, IsRequired = false)]
        public int Id { get; set; }
        [ProtoMember(2, IsRequired = false)]
        public string Name { get; set; }
        [ProtoMember(3, IsRequired = false)]
        public string PictureUrlSmall { get; set; }
        [ProtoMember(4, IsRequired = false)]
        public string PictureUrlMedium { get; set; }
        [ProtoMember(5, IsRequired = false)]
        public DateTime Created { get; set; }
    }
}
