/*
 * Protobuf description of a prize tier: its level, its type, its threshold and the prizes it
 * awards.
 */
using ProtoBuf;
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Tournaments.PrizeTiers
{
    [ProtoContract]
    public class PrizeTier
    {
        [ProtoMember(1)]
        public int TierLevel { get; set; }

        [ProtoMember(2)]
        public PrizeTierType Type { get; set; }

        [ProtoMember(3)]
        public int Threshold { get; set; }

        [ProtoMember(4)]
        public List<Prize> Prizes { get; set; }

    }
}
