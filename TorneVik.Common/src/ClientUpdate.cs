/*
 * Describes a client update for the user: whether it is required, plus the message, title and URL
 * to show, each serialized by protobuf field number.
 */
using System;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class ClientUpdate
    {
        [ProtoMember(1)]
        public bool IsRequired { get; set; }
        [ProtoMember(2)]
        public String UpdateMessage { get; set; }
        [ProtoMember(3)]
        public String UpdateTitle { get; set; }
        [ProtoMember(4)]
        public String UpdateUrl { get; set; }
    }
}
