/*
 * Protobuf record of one gift between two users: the recipient and sender ids, the creation time,
 * the gift request type and a string Id.
 */
using ProtoBuf;
using System;
using MeldeVex.Common.Enums;

namespace MeldeVex.Common.Models.Social
{
    [ProtoContract]
    public class SocialGiftDto
    {
        [ProtoMember(1)]
        public int RecipientUserId { get; set; }

        [ProtoMember(2)]
        public int SenderUserId { get; set; }

        [ProtoMember(3)]
        public DateTime CreatedDateTime { get; set; }

        [ProtoMember(4)]
        public SocialGiftRequestType SocialGiftRequestType { get; set; }

        [ProtoMember(5)]
        public string Id { get; set; }
    }
}
