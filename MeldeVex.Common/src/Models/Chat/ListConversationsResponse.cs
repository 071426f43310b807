/*
 * A response payload listing active conversations. Under protobuf-net an empty list may arrive as
 * null, so a null check is needed before use.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Chat
{
    [ProtoContract]
    [ProtobufGenericType(typeof (Response<>))]
    public class ListConversationsResponse
    {
        [ProtoMember(1)]
        public List<ConversationDto> ActiveConversations { get; set; }
    }
}
