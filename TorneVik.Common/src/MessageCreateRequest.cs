/*
 * Protobuf request to send a message, optionally with an inline attachment, to a recipient user.
 */
using ProtoBuf;
using System;

namespace TorneVik.Common
{
    [ProtoContract]
    public class MessageCreateRequest : Request
    {
        [Obsolete("in legacy dice, conversationId is the gameId, wheel and dice unity don't need to set it.")]
        [ProtoMember(1)]
        public string ConverationId { get; set; }

        [ProtoMember(2)]
        public int RecipientUserId { get; set; }

        [ProtoMember(3)]
        public string Message { get; set; }

        [ProtoMember(4)]
        public AttachmentCreateRequest Attachment { get; set; }
    }
}
