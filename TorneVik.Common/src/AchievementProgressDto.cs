/*
 * Progress snapshot for one achievement, produced by AchievementWithProgress.ToDto: accumulated
 * metric count, status and an optional ValidTo time.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class AchievementProgressDto
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        /// <summary>
        /// A long, while MetricQuantity on the definition is an int.
        /// </summary>
        [ProtoMember(2)]
        public long MetricProgress { get; set; }

        [ProtoMember(3)]
        public AchievementStatus Status { get; set; }

        [ProtoMember(4)]
        public virtual DateTime? ValidTo { get; set; }
    }
}
