// Stand-in for the game's server: the plain values of its social suite: how many friends an account may have, the
// hour (UTC) a gifting day starts, what a gift from a friend holds and the clues a shared puzzle is made under (the game's own defaults where it has them).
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

        /// <summary>The clues a player picks from for a puzzle to share.</summary>
        public static readonly string[] PopularClues = { "PHRASE", "THING", "PERSON" };

        public static readonly string[] StandardClues = { "PLACE", "FOOD & DRINK", "EVENT", "FUN & GAMES", "AROUND THE HOUSE" };
    }
}
