using ProtoBuf;

namespace MeldeVex.Common.Models.FastPlay
{
    /// <summary>
    /// Status of a fast play match. Playing is zero, so a status that is never set reads as
    /// Playing.
    /// </summary>
    [ProtoContract]
    public enum FastPlayStatus
    {
        [ProtoEnum]
        Playing = 0,

        [ProtoEnum]
        WaitingForPlayers = 1,

        /// <summary>
        /// Completed by both players
        /// </summary>
        [ProtoEnum]
        Completed = 2,
        /// <summary>
        /// Completed by other party only
        /// 
        /// We only use this setting in DB.
        /// </summary>
        [ProtoEnum]
        Hidden = 3
    }
}
