/*
 * Marks a score bonus as a fixed amount (0) or a percentage (1).
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum ScoreBonusType
    {

        [ProtoEnum]
        Fixed = 0,
        [ProtoEnum]
        Percentage = 1
    }
}
