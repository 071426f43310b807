/*
 * Numbers achievement tracking methods 1 to 6 for protobuf; EnumPassthru keeps unlisted numbers
 * instead of failing deserialization.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract(EnumPassthru=true)]
    public enum AchievementTrackingMethod
    {
        /// <summary>
        /// No member is zero, so this enum's default value matches none of them.
        /// </summary>
        [ProtoEnum]
        None = 1,
        [ProtoEnum]
        ClientTracksPerGame = 2,
        [ProtoEnum]
        ClientTracksCrossGame = 3,
        [ProtoEnum]
        ServerTracks = 4,
        [ProtoEnum]
        ServerDetectsAndTracks = 5,
        [ProtoEnum]
        AchievementBased = 6,
    }
}
