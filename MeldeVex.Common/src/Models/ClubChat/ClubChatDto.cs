/*
 * One club chat message: its timestamp, the sending player's id and the text. It is also
 * registered to be returned inside Response<>.
 */
using System;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.ClubChat
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class ClubChatDto
    {
        [ProtoMember(1)]
        public DateTime TimeStamp { get; set; }

        [ProtoMember(2)]
        public int PlayerId { get; set; }

        [ProtoMember(3)]
        public string Message { get; set; }
    }
}
