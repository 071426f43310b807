using ProtoBuf;

namespace TorneVik.Common
{
    // usage in lobby does not need this serialization refactor
    [JsonNumeric]
    [ProtoContract]
    public enum TournamentPriceCategory
    {
        /// <summary>
        /// Implicit numbers; Unknown is zero and the default.
        /// </summary>
        [ProtoEnum]
        Unknown,
        [ProtoEnum]
        Free,
        [ProtoEnum]
        Entry,
        [ProtoEnum]
        Reentry
    }
}
