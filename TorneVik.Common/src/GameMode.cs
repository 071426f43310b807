/*
 * Protobuf enum of game modes with explicit values 0 to 6 and Unknown as zero; EnumPassthru lets
 * unrecognized numbers through protobuf-net without failing.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract(EnumPassthru = true)]
    public enum GameMode
    {
        [ProtoEnum]
        Unknown = 0,

        [ProtoEnum]
        PvP = 1,

        [ProtoEnum]
        Tournament = 2,

        [ProtoEnum]
        MasterShowdown = 3,

        [ProtoEnum]
        SitAndGo = 4,

        [ProtoEnum]
        BossChallenge = 5,

        [ProtoEnum]
        TreeClimb = 6,
    }
}
