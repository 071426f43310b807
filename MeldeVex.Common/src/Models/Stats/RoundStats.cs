/*
 * Base stats for one kind of round: win and iteration counts plus the rolling state that
 * IRollingStdExtensions updates. Subclasses supply Average, and Variance and Std are derived from
 * it.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Stats
{
    [ProtoContract]
    public abstract class RoundStats : IRollingStd
    {
        [ProtoMember(1)]
        public long Won { get; set; }

        [ProtoMember(2)]
        public long Iterations { get; set; }

        [ProtoMember(3)]
        public float RawStd { get; set; }

        [ProtoMember(4)]
        public float PreviousRawStd { get; set; }

        [ProtoMember(5)]
        public float PreviousAverage { get; set; }

        public float Variance
        {
            // Gives the sample variance; for example, a sum of 8 over 5 iterations gives 8/4 = 2,
            // and one or fewer iterations give 0.
            get { return Iterations > 1 ? (PreviousRawStd / (Iterations - 1)) : 0; }
        }

        public float Std
        {
            get { return (float) Math.Sqrt(Variance); }
        }

        public abstract float Average { get; }
    }
}
