/*
 * Response listing RecurringChallengeBuddyDto entries, each of which pairs a UserInfo with an
 * integer progress value.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.RecurringChallenges
{
    [ProtoContract]
    [ProtobufGenericType(typeof (Response<>))]
    public class RecurringChallengeBuddiesResponse
    {
        [ProtoMember(1)]
        public List<RecurringChallengeBuddyDto> Buddies { get; set; }
    }
}
