/*
 * Protobuf-serialized result of one wheel spin: the slice type landed on and the integer amount
 * that goes with it.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Turn
{
    [ProtoContract]
    [WithTitle("Spin Wheel", true)]
    public class SpinWheel
    {
        [ProtoMember(1)]
        [WithTitle("Slice Type", true, "The slice type returned by the wheel spin")]
        public SliceType SliceType { get; set; }

        [ProtoMember(2)]
        public int Amount { get; set; }
    }
}
