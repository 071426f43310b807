/*
 * Wheel spin direction as a protobuf enum; Clockwise is the zero default.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.Game
{
    [ProtoContract]
    public enum SpinDirection
    {
        [ProtoEnum]
        Clockwise = 0,
        [ProtoEnum]
        CounterClockwise = 1,
    }
}
