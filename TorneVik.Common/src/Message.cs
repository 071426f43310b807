/*
 * Protobuf contract for one chat message in a conversation: id, sender, text, message type, send
 * time and an attachment.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    [ProtobufGenericType(typeof(Response<List<Message>>))]
    public class Message
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public string ConversationId { get; set; }

        [ProtoMember(3)]
        public int SenderUserId { get; set; }

        [ProtoMember(4)]
        public string Text { get; set; }

        [ProtoMember(5)]
        public MessageType MessageType { get; set; }

        [ProtoMember(6)]
        public DateTime SentDate { get; set; }

        [ProtoMember(7)]
        public Attachment Attachment { get; set; }
    }
}
