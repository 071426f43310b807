/*
 * Byte-sized protobuf enum of show results: Fate is 0, then even values rise from BotBeatsUser (2)
 * to UserCrushesBot (10).
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Shows
{
    [Flags]
    [ProtoContract]
    public enum ShowOutcome : byte
    {
        [ProtoEnum]
        Fate = 0,

        [ProtoEnum]
        BotBeatsUser = 2,
        [ProtoEnum]
        BotBarelyWins = 4,

        [ProtoEnum]
        UserBarelyWins = 6,
        [ProtoEnum]
        UserBeatsBot = 8,

        [ProtoEnum]
        UserCrushesBot = 10,
    }
}
