using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// Explicit values; Playing is zero and so the default when unset.
    /// </summary>
    [ProtoContract]
    public enum SitAndGoStatus
    {
        /// <summary>
        /// This player has started a game.
        /// </summary>
        [ProtoEnum]
        Playing = 0,

        /// <summary>
        /// The event is waiting for players to join.
        /// </summary>
        [ProtoEnum]
        WaitingForPlayers = 1,

        /// <summary>
        /// The event has ended.
        /// </summary>
        [ProtoEnum]
        Completed = 2,

        /// <summary>
        /// The event was canceled and should not display for this player.
        /// </summary>
        [ProtoEnum]
        Hidden = 3
    };
}
