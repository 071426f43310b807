/*
 * A response payload with a single count of club members currently online.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.ClubChat
{
    [ProtoContract]
    [ProtobufGenericType(typeof (Response<>))]
    public class ClubMembersOnlineResponse
    {
        [ProtoMember(1)]
        public int UserCount { get; set; }
    }
}
