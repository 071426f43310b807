/*
 * Protobuf description of a Sit and Go room: id, creation time, qualifier and entry count.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class SitAndGoRoom
    {
        [ProtoMember(1)]
        public string RoomId { get; set; }

        [ProtoMember(2)]
        public DateTime CreatedDate { get; set; }

        [ProtoMember(3)]
        public string Qualifier { get; set; }

        [ProtoMember(4)]
        public int NumEntries { get; set; }

        /// <summary>
        /// Has no ProtoMember, so it is not part of the serialized form.
        /// </summary>
        public bool IsCheater { get; set; }
    }
}
