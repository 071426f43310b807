/*
 * Protobuf enum of game lifecycle states numbered 1 to 9 with no zero member; EnumPassthru lets
 * unlisted numbers deserialize.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract(EnumPassthru=true)]
    public enum GameStatus
    {
        [ProtoEnum]
        Requested = 1,
        [ProtoEnum]
        Rejected = 2,
        [ProtoEnum]
        Playing = 3,
        /// <summary>
        /// Won and Tied here are 4 and 5, but 1 and 3 in GameOutcome, so the two enums can't be
        /// cast into each other by number.
        /// </summary>
        [ProtoEnum]
        Won = 4,
        [ProtoEnum]
        Tied = 5,
        [ProtoEnum]
        Resigned = 6,
        [ProtoEnum]
        Expired = 7,
        [ProtoEnum]
        Searching = 8,
        [ProtoEnum]
        Finalizing = 9
    }
}
