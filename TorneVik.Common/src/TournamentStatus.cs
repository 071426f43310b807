using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// These statuses indicate the state of tournaments in the Tournament service.
    /// DO NOT rename this enum as the member names and values appear stored in the database and must be migrated if changed.
    /// Previously defined in TorneVik.DataAccess.Tournaments
    /// </summary>
    [JsonNumeric]
    [ProtoContract]
    public enum TournamentStatus
    {
        /// <summary>
        /// Indicates an unknown state
        /// </summary>
        [ProtoEnum]
        Unknown = 0,
        /// <summary>
        /// Tournaments begin in a pending state (not currently displayed to users), until they transition to "active".
        /// </summary>
        [ProtoEnum]
        Pending = 1,
        /// <summary>
        /// Indicates an active tournament that users can participate in
        /// </summary>
        [ProtoEnum]
        Active = 2,
        /// <summary>
        /// Indicates a deactivated tournament that was active, but was retired due to service and/or configuration issues.
        /// </summary>
        [ProtoEnum]
        Deactivated = 3,
        /// <summary>
        /// Indicates a tournament that has come and gone
        /// </summary>
        [ProtoEnum]
        Ended = 4,
        /// <summary>
        /// Indicates a tournament that has come and gone and has been through archival (Currently DynamoDB export)
        /// </summary>
        [ProtoEnum]
        Archived = 5
    }
}
