/*
 * Describes one candidate that can stand in for a surprise wedge. Wheel picks among these by
 * Weight unless a custom weight function is given, and Amount here is a plain int.
 */
using ProtoBuf;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Game
{
    [ProtoContract]
    public class SurpriseWedgeReplacement
    {
        [ProtoMember(1)]
        public SliceType Type { get; set; }

        [ProtoMember(2)]
        public int Amount { get; set; }

        [ProtoMember(3)]
        public int AlternateAmount { get; set; }

        [ProtoMember(4)]
        public int Weight { get; set; }
    }
}
