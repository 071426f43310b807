/*
 * Protobuf payload holding a single suggested user as the special contestant, marked for wrapping
 * in Response.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.SuggestedUsers
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class SpecialContestantResponse
    {
        [ProtoMember(1)]
        public SuggestedUser SpecialContestant { get; set; }
    }
}
