using ProtoBuf;

namespace TorneVik.Common.Presence
{
    /// <summary>
    /// DTO for indicating the status for a given userId's presence
    /// 
    /// Previously defined in gamesummaryapi.DataModels.UserDataModels
    /// </summary>
    [JsonNumeric]
    [ProtoContract]
    public enum PresenceStatus
    {
        /// <summary>
        /// Unknown is zero, the default for unset values, separate from None; values go out as
        /// numbers, so keep them fixed.
        /// </summary>
        [ProtoEnum]
        Unknown = 0,
        [ProtoEnum]
        None = 1,
        [ProtoEnum]
        Yellow = 2,
        [ProtoEnum]
        Green = 3
    }
}
