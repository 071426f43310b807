/*
 * Pairs a UserInfo with that user's integer Progress in a recurring challenge.
 */
using ProtoBuf;

namespace TorneVik.Common.RecurringChallenges
{
    [ProtoContract]
    public class RecurringChallengeBuddyDto
    {
        [ProtoMember(1)]
        public UserInfo User { get; set; }
        
        [ProtoMember(2)]
        public int Progress { get; set; }
    }
}
