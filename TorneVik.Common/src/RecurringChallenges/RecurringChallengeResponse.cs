/*
 * Response holding one RecurringChallengeDto, which may be null, together with a CurrentTime
 * DateTime sent alongside it.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common.RecurringChallenges
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class RecurringChallengeResponse
    {
        [ProtoMember(1)]
        public RecurringChallengeDto Challenge { get; set; }
        
        [ProtoMember(2)]
        public DateTime CurrentTime { get; set; }
    }
}
