/*
 * Absolute and Percentile take implicit values 0 and 1, so member order matters.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
    [ProtoContract]
    public enum TournamentRankType
    {
        [ProtoEnum]
        Absolute,
        [ProtoEnum]
        Percentile
    }
}
