/*
 * Commodity model for the "Energy" category. It combines the DTO's cap and recharge settings with
 * a caller-supplied quantity, cap increase and recharge start date. AdjustedCap adds the increase
 * to the DTO cap, and IsFull compares the quantity against it.
 */
using System;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class Tickets : WheelCommodity
    {
        private DateTime? _rechargeStartTime;
        private readonly int _quantity;
        private readonly int _capIncrease;
        private readonly DateTime? _rechargeDate;

        public Tickets(WheelCommodityDto commodityDto, int capIncrease, int quantity, DateTime? rechargeDate) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "Energy")
            {
                throw new ArgumentException(
                    String.Format("Tickets commodity key ({0}) must be of category Tickets",
                        commodityDto.Key));
            }
            _quantity = quantity;
            _capIncrease = capIncrease;
            _rechargeDate = rechargeDate;
        }

        public int OriginalCap
        {
            get { return _commodityDto.Cap ?? 0; }
        }

        public int AdjustedCap
        {
            // A cap of 5 with an increase of 2 gives 7, so IsFull is true from 7 tickets up; a
            // missing cap counts as 0.
            get { return OriginalCap + _capIncrease; }
        }

        public int? RechargeAmount
        {
            get { return _commodityDto.RechargeAmount; }
        }

        public long RechargeTimeTicks
        {
            get { return RechargeTime.Ticks; }
        }

        public TimeSpan RechargeTime
        {
            get
            {
                return _commodityDto.RechargeTime ?? TimeSpan.Zero;
            }
        }

        public long RechargeStartTimeTicks
        {
            get { return _rechargeDate != null ? _rechargeDate.Value.Ticks : 0; }
        }

        public DateTime RechargeStartTime
        {
            // Built once from RechargeStartTimeTicks and then cached. With no recharge date this
            // is DateTime.MinValue, and the DateTime(long) constructor leaves Kind as Unspecified.
            get { return _rechargeStartTime ?? (DateTime) (_rechargeStartTime = new DateTime(RechargeStartTimeTicks)); }
        }

        public bool IsFull
        {
            get { return _quantity >= AdjustedCap; }
        }
    }
}
