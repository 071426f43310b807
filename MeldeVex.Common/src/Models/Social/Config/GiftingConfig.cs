/*
 * Settings for the gift inbox size, the daily gift cap, and the commodity and amount each gift
 * carries.
 */
namespace MeldeVex.Common.Models.Social.Config
{
    public class GiftingConfig
    {
        public int GiftInboxCountLimit { get; set; }
        public int DailyGiftLimit { get; set; }

        public string GiftCommodityKey { get; set; }
        public int QuantityPerGift { get; set; }
    }
}
