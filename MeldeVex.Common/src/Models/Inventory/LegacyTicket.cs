/*
 * Legacy ticket balance extended with a cap and recharge settings. Recharge duration and start
 * time travel as raw tick counts. They are exposed as TimeSpan and DateTime views that are built
 * lazily from those counts.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Inventory
{
    [ProtoContract]
    public partial class LegacyTicket : InventoryItem
    {
        [ProtoMember(1)]
        public int Cap { get; set; }

        [ProtoMember(2)]
        public int? RechargeAmount { get; set; }

        [ProtoMember(3)]
        public long RechargeTimeTicks { get; set; }

        private TimeSpan? _rechargeTime;
        public TimeSpan RechargeTime
        { 
            get
            {
                // Built on the first read and reused afterwards, unlike the start time, whose
                // setter clears its cache.
                if (!_rechargeTime.HasValue)
                    _rechargeTime = new TimeSpan(RechargeTimeTicks);

                return _rechargeTime.Value;
            }
        }

        private long _rechargeStartTimeTicks;
        [ProtoMember(4)]
        public long RechargeStartTimeTicks
        {
            get { return _rechargeStartTimeTicks; }
            // Clears the cached DateTime so that RechargeStartTime rebuilds from the new ticks on
            // its next read.
            set
            {
                _rechargeStartTimeTicks = value;
                _rechargeStartTime = null;
            }
        }

        private DateTime? _rechargeStartTime;

        public DateTime RechargeStartTime
        {
            get
            {
                if (!_rechargeStartTime.HasValue)
                    _rechargeStartTime = new DateTime(RechargeStartTimeTicks);

                return _rechargeStartTime.Value;
            }
        }

        public bool IsFull
        {
            // Quantity at or above Cap counts as full, for example Cap 5 with Quantity 6.
            get { return Quantity >= Cap; }
        }
    }
}
