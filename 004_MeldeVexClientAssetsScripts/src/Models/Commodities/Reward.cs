using System;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    /// <summary>
    /// Pairs a non-null commodity with a count; the count is not range-checked.
    /// </summary>
    public class Reward
    {
        public Reward(WheelCommodity commodity, int count)
        {
            if (commodity == null)
            {
                throw new ArgumentException("Commodity cannot be null");
            }
            Commodity = commodity;
            Count = count;
        }

        public int Count { get; private set; }
        public WheelCommodity Commodity { get; private set; }
    }
}
