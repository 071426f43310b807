/*
 * Named integer statistic that folds its value into a Stats collection according to its
 * aggregation method.
 */
using System.Linq;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class CustomStatistic
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public int Value { get; set; }

        [ProtoMember(3)]
        public AggregationMethod AggregationMethod { get; set; }

        [ProtoMember(4)]
        public Condition Condition { get; set; }

        /// <summary>
        /// Dispatches on AggregationMethod to a single Stats call; the four checks are separate
        /// ifs, but each compares the same value, so at most one runs, and any other
        /// AggregationMethod value leaves stats untouched. Condition is not consulted here.
        /// </summary>
        public void Update(Stats stats)
        {
            if (AggregationMethod == AggregationMethod.Add)
            {
                stats.Increment(Name, Value);
            }

            if (AggregationMethod == AggregationMethod.Min)
            {
                stats.SetMin(Name, Value);
            }

            if (AggregationMethod == AggregationMethod.Max)
            {
                stats.SetMax(Name, Value);
            }

            if (AggregationMethod == AggregationMethod.Set)
            {
                stats.Set(Name, Value);
            }
        }
    }
}
