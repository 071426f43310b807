/*
 * Keeps two serialized prize lists for derived responses and derives experience gained from the
 * first list only.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MeldeVex.Common.Models.Game
{
    /// <summary>
    /// Base for responses that report prizes.
    /// </summary>
    [ProtoContract]
    public abstract class PrizeResponse
    {
        [ProtoMember(1)]
        public List<Prize> PrizesWon { get; set; }
		
        [ProtoMember(2)]
        public List<Prize> BonusPrizesWon { get; set; }
		
        /// <summary>
        /// Returns the Quantity of the first prize whose key is exactly "Stars" and stops there;
        /// nothing is summed and BonusPrizesWon is ignored. For example, [Coins 10, Stars 50, Stars
        /// 20] gives 50, and a null list or one with no Stars gives 0.
        /// </summary>
        public int XpGained
        {
            get
            {
                int xpGained = 0;
                foreach (Prize prize in PrizesWon ?? new List<Prize>())
                {
                    if (prize.CommodityKey == "Stars") 
                    {
                        xpGained = prize.Quantity;
                        break;
                    }
                }
                return xpGained;
            }
        }
    }
}
