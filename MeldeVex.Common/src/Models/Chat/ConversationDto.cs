/*
 * One chat conversation entry: the player, the unread message count and the nullable time of the
 * last message.
 */
using System;
using ProtoBuf;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Chat
{
    [ProtoContract]
    public class ConversationDto
    {
        [ProtoMember(1)]
        public BasePlayer Player { get; set; }

        [ProtoMember(2)]
        public int UnreadCount { get; set; }

        [ProtoMember(3)]
        public DateTime? LastMessageDate { get; set; }
    }
}
