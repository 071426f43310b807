using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// These values indicate the subtype of a tournament, which are optional.
    /// DO NOT rename this enum as the member names and values appear stored in the database and must be migrated if changed.
    /// Previously defined in TorneVik.DataAccess.Tournaments
    /// </summary>
    [JsonNumeric]
    [ProtoContract]
    public enum TournamentSubType
    {
        /// <summary>
        /// Indicates an unknown sub type
        /// </summary>
        [ProtoEnum]
        Unknown = 0,

        /// <summary>
        /// Normal basic tournaments will have this flag
        /// </summary>
        [ProtoEnum]
        Standard = 1,

        /// <summary>
        /// Indicates the tournament is a championship tournament and should have rollover behavior.
        /// </summary>
        [ProtoEnum]
        Championship = 2
    }
}
