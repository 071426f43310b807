/*
 * Time-limited location. It adds a start date, a duration sent as ticks and a level requirement to
 * Location, and from these it derives the end date, remaining time and expiry.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Locations
{
    [ProtoContract]
    public partial class SpecialLocation : Location
    {
        [ProtoMember(1)]
        public DateTime StartDate { get; set; }

        [ProtoMember(2)]
        public long DurationTicks { get; set; }

        private TimeSpan? _duration;
        public TimeSpan Duration
        {
            get
            {
                if (!_duration.HasValue)
                    _duration = new TimeSpan(DurationTicks);

                // Duration and EndDate are computed on first read and cached, so later changes to
                // DurationTicks or StartDate do not reach them.
                return _duration.Value;
            }
        }

        [ProtoMember(3)]
        public int LevelRequirement { get; set; }

        public bool IsExpired
        {
            // Compared against DateTime.UtcNow, so StartDate is read as UTC. Example: start 10:00,
            // duration 2 h and now 12:30 means expired, with a TimeLeft of minus 30 minutes.
            get { return this.StartDate.Add(Duration) < DateTime.UtcNow; }
        }

        public TimeSpan TimeLeft
        {
            get { return this.StartDate.Add(Duration) - DateTime.UtcNow; }
        }

        private DateTime? _endDate;
        public DateTime EndDate
        {
            get
            {
                if (!_endDate.HasValue)
                    _endDate = this.StartDate.Add(Duration);

                return _endDate.Value;
            }
        }
    }
}
