/*
 * Standard-round stats that add total, minimum and maximum turns to solve. The mean number of
 * turns serves as the Average used by the base class's rolling variance.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Stats
{
    [ProtoContract]
    public class StandardRoundStats : RoundStats
    {
        public StandardRoundStats()
        {
            // The minimum starts at Int32.MaxValue so that any real turn count compares as
            // smaller.
            MinTurnsToSolve = Int32.MaxValue;
        }

        [ProtoMember(1)]
        public long TotalTurnsToSolve { get; set; }

        [ProtoMember(2)]
        public long MinTurnsToSolve { get; set; }

        [ProtoMember(3)]
        public long MaxTurnsToSolve { get; set; }

        public float AverageTurnsToSolve
        {
            // Zero iterations give 0 instead of a division by zero; for example, 12 turns over 4
            // iterations gives 3.
            get { return Iterations == 0 ? 0 : (float)TotalTurnsToSolve / Iterations; }
        }

        public override float Average
        {
            get { return AverageTurnsToSolve; }
        }

    }
}
