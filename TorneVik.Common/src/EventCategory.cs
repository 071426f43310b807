using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// Values are implicit; the client depends on them, so members must be neither removed nor
    /// reordered.
    /// </summary>
    [ProtoContract]
    public enum EventCategory
    {
        // appears in client, DO NOT REMOVE
        [ProtoEnum]
        EventLobby,

        // appears in client, DO NOT REMOVE
        [ProtoEnum]
        Tournament,

        // appears in client, DO NOT REMOVE
        [ProtoEnum]
        MainLobby,

        // appears in client, DO NOT REMOVE
        [ProtoEnum]
        ArenaPromotions
    }
}
