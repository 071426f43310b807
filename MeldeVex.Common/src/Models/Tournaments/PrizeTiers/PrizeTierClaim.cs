/*
 * Protobuf record that a prize tier, identified by its level, was claimed, and when the claim
 * happened.
 */
using ProtoBuf;
using System;

namespace MeldeVex.Common.Models.Tournaments.PrizeTiers
{
    [ProtoContract]
    public class PrizeTierClaim
    {
        [ProtoMember(1)]
        public int TierLevel { get; set; }

        [ProtoMember(2)]
        public DateTime ClaimedDate { get; set; }
    }
}
