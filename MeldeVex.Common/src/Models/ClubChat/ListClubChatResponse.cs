/*
 * A response payload holding club chat messages as ClubChatDto entries, exposed through IList.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.ClubChat
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class ListClubChatResponse
    {
        [ProtoMember(1)]
        public IList<ClubChatDto> ChatMessages { get; set; }
    }
}
