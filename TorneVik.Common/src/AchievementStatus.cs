/*
 * Protobuf enum of achievement states; values jump from 2 to 15, and protobuf writes these
 * numbers, so changing one changes the wire value.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum AchievementStatus
    {
        [ProtoEnum]
        Incomplete = 0,
        [ProtoEnum]
        ReadyForCompletion = 1,
        [ProtoEnum]
        Complete = 2,
        [ProtoEnum]
        ClientMarkedReadyForCompletion = 15,
    }
}
