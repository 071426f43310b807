/*
 * Protobuf enum of prize tiers with implicit values; Unknown is 0 and None is 1, so the two differ
 * on the wire.
 */
using ProtoBuf;

namespace TorneVik.Common {
    [JsonNumeric]
    [ProtoContract]
    public enum TournamentPrizeCategory {
        [ProtoEnum]
        Unknown,
        [ProtoEnum]
        None,
        [ProtoEnum]
        Grand,
        [ProtoEnum]
        Place,
        [ProtoEnum]
        HonorableMention
    }
}
