// Stand-in for the game's server: the plain values of its social suite: how many friends an account may have, the
// hour (UTC) a gifting day starts, what a gift from a friend holds, the clues a shared puzzle is made under, its code's
// characters, the numbers its show's puzzle takes and a challenge's constants (the game's own defaults where it has them).
using System.Collections.Generic;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using MeldeVex.Common.Models.TurnBasedAsync;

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

        /// <summary>What a shared puzzle's code is made of: capitals, as the find-puzzle keyboard has no numbers row.</summary>
        public const string PuzzleCodeCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZ";

        /// <summary>The first number of a shared puzzle's show puzzle (above every ShowContent puzzle's).</summary>
        public const int SharedPuzzleNumbers = 100000;

        /// <summary>A challenge's constants: a quick solve's bonus by the turns it took (the game's own example), no rivalry bonus.</summary>
        public static TurnBasedGameConfig ChallengeConfig() => new TurnBasedGameConfig
        {
            FastSolveBonus = new List<int> { 500, 300, 100 }, WinnerBonus = new List<int>(), RivalryScoreMultiplier = 1
        };
    }
}
