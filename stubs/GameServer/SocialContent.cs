// Stand-in for the game's server: the plain values of its social suite: how many friends an account may have, the
// hour (UTC) a gifting day starts, and what a gift from a friend holds (the game's own defaults where it has them).
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;

namespace GameServer
{
    internal static class SocialContent
    {
        public const int FriendCountLimit = 100;

        public const int GiftingResetUtcHour = 8;

        /// <summary>A gift is a bronze gift box.</summary>
        public const string GiftCommodityKey = CommodityKeys.GiftBoxPrefix + CommodityKeys.GiftBox.BronzeBox;

        public const int QuantityPerGift = 1;
    }
}
