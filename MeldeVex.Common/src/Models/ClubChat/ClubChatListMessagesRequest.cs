/*
 * Paging parameters for listing club chat. Both are nullable, so an omitted value stays distinct
 * from 0.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.ClubChat
{
    [ProtoContract]
    public class ClubChatListMessagesRequest
    {
        [ProtoMember(1)]
        public int? NumberOfMessages { get; set; }

        [ProtoMember(2)]
        public int? Offset { get; set; }
    }
}
