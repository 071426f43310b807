/*
 * Response carrying a list of RecurringChallengeDto plus a CurrentTime. The list is not
 * initialized and may be null.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.RecurringChallenges
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class RecurringChallengesResponse
    {
        [ProtoMember(1)]
        public List<RecurringChallengeDto> Challenges { get; set; }
        
        [ProtoMember(2)]
        public DateTime CurrentTime { get; set; }
    }
}
