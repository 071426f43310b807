/*
 * Streak location kinds stored as a 16-bit short. Undefined at 0 is the default.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum StreakLocationType : short
    {
        [ProtoEnum]
        Undefined = 0,
        [ProtoEnum]
        WorldTour = 1,
        [ProtoEnum]
        SpecialDestination = 2
    }
}
