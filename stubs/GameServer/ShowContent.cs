// Stand-in for the game's server: the show content it deals from, as plain data: a handful of puzzles with their
// categories, a standard and a bonus wheel built from the game's slice types, the bots a show seats beside the player
// and how they play, the prizes a show's loot can give, and the win-streak gift boxes with what each one holds;
// and the price of a change of category.
using System;
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Bots;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.GiftBox;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Shows.Prizes;
using MeldeVex.Common.Services;
using TorneVik.Common.PrizeBoxes;

namespace GameServer
{
    internal static class ShowContent
    {
        public static readonly List<Puzzle> Puzzles = new[]
        {
            Puzzle(1, PuzzleType.StandardRound, 3, "PHRASE", "A PENNY SAVED IS A PENNY EARNED"),
            Puzzle(2, PuzzleType.StandardRound, 2, "FOOD & DRINK", "FRESH SQUEEZED ORANGE JUICE"),
            Puzzle(3, PuzzleType.StandardRound, 2, "PLACE", "THE GOLDEN GATE BRIDGE"),
            Puzzle(4, PuzzleType.StandardRound, 3, "FUN & GAMES", "A WILD ROLLER COASTER RIDE"),
            Puzzle(5, PuzzleType.StandardRound, 3, "THINGS", "BRAND NEW HIKING BOOTS"),
            Puzzle(6, PuzzleType.StandardRound, 4, "WHAT ARE YOU DOING?", "WATCHING THE SUNSET ON THE BEACH"),
            Puzzle(7, PuzzleType.StandardRound, 2, "OCCUPATION", "COUNTRY MUSIC SINGER"),
            Puzzle(8, PuzzleType.StandardRound, 3, "SAME LETTER", "PETER PIPER PICKED A PECK OF PEPPERS"),
            Puzzle(101, PuzzleType.BonusRound, 3, "FOOD & DRINK", "HOT COCOA"),
            Puzzle(102, PuzzleType.BonusRound, 3, "THING", "BACKPACK"),
            Puzzle(103, PuzzleType.BonusRound, 4, "PLACE", "RAIN FOREST"),
            Puzzle(104, PuzzleType.BonusRound, 5, "WHAT ARE YOU DOING?", "JUGGLING")
        }.ToList();

        /// <summary>A puzzle is dealt only if the game's board can lay it out.</summary>
        private static Puzzle Puzzle(int id, PuzzleType type, int difficulty, string category, string answer)
        {
            if (!new LetterBoardFormatter().FormatPuzzle(answer, false).Success)
                throw new ArgumentException($"Puzzle {id} does not fit the board: {answer}");
            return new Puzzle { PuzzleId = id, PuzzleType = type, PuzzleDifficulty = difficulty, Category = category, CategoryFamily = category, Answer = answer };
        }

        public const int StandardWheelId = 1;
        public const int BonusWheelId = 2;

        /// <summary>
        /// A wheel by id, built fresh each time (the client reverses a round's slices in place). Masked amounts are set
        /// even when 0: the game's masked ints read 69 until first set.
        /// </summary>
        public static Wheel Wheel(int id)
        {
            switch (id)
            {
                case StandardWheelId:
                    return new Wheel
                    {
                        Id = id,
                        Slices = new List<Slice>
                        {
                            Bad(SliceType.Bankrupt, SliceColor.Black), Money(2500, SliceColor.Blue, SliceBehavior.Good), Money(600, SliceColor.Red),
                            Money(700, SliceColor.Yellow), Money(450, SliceColor.Pink), Money(350, SliceColor.Green),
                            Money(800, SliceColor.Orange), Bad(SliceType.LoseATurn, SliceColor.White), Money(300, SliceColor.Lavender),
                            Money(400, SliceColor.Blue), Money(600, SliceColor.Red), Money(500, SliceColor.Yellow),
                            Money(900, SliceColor.Green), Bad(SliceType.Bankrupt, SliceColor.Black), Money(650, SliceColor.Pink),
                            new Slice { Type = SliceType.Prize, Amount = 500, Weight = 10, Color = SliceColor.Lavender, Behavior = SliceBehavior.Good },
                            Money(700, SliceColor.Orange), Money(1000, SliceColor.Yellow, SliceBehavior.Good), Money(500, SliceColor.Blue),
                            Money(300, SliceColor.Red), Money(550, SliceColor.Green), Money(800, SliceColor.Pink),
                            Money(500, SliceColor.Orange), Money(900, SliceColor.Lavender)
                        },
                        Metadata = new Dictionary<string, string>()
                    };
                case BonusWheelId:
                    return new Wheel
                    {
                        Id = id,
                        Slices = Enumerable.Range(0, 24).Select(i => new Slice
                        {
                            Type = i == 0 || i == 12 ? SliceType.GoldEnvelope : i % 4 == 2 ? SliceType.SilverEnvelope : SliceType.BronzeEnvelope,
                            Color = i == 0 || i == 12 ? SliceColor.Yellow : i % 4 == 2 ? SliceColor.White : SliceColor.Orange,
                            Behavior = SliceBehavior.Good,
                            Amount = 0,
                            Weight = 10
                        }).ToList(),
                        Metadata = new Dictionary<string, string>()
                    };
                default:
                    return null;
            }
        }

        private static Slice Money(int amount, SliceColor color, SliceBehavior behavior = SliceBehavior.Neutral) =>
            new Slice { Type = SliceType.Money, Amount = amount, Weight = 10, Color = color, Behavior = behavior };

        private static Slice Bad(SliceType type, SliceColor color) =>
            new Slice { Type = type, Amount = 0, Weight = 10, Color = color, Behavior = SliceBehavior.Bad };

        /// <summary>The bots a show seats beside the player (ids below any account's).</summary>
        public static readonly string[] BotNames = { "Mia", "Leo", "Ava", "Sam", "Zoe", "Max" };

        public const int BotsPerShow = 2;

        /// <summary>How the bots play: the client's own strategy for a show left to fate, with its chances and delays.</summary>
        public static BotTuning BotTuning() => new BotTuning
        {
            Id = "default",
            FakeThinkingTime = 1f,
            ReadabilityDelay = 1.5f,
            CommonFrequencyThreshold = 0.05,
            ShowOutcome = ShowOutcome.Fate,
            ScoreThreshold = 500,
            BotNewWaveVowelGuessChance = 4,
            BotNewWaveBadWedgeChance = 6,
            TurnToSolveStandardRound = 4,
            TimeToSolveTossUp = 30
        };

        /// <summary>What a change of a show's category costs, in diamonds, and how many changes a show allows.</summary>
        public const int CategoryChangeCost = 5;
        public const int CategoryChangesPerShow = 3;

        /// <summary>What a prize wedge (standard) and a won bonus round (shows without gift boxes) can give.</summary>
        public static ShowLootConfigDto LootConfig(int seed) => new ShowLootConfigDto
        {
            Seed = seed,
            StandardLootConfig = new PrizeBoxTypeDto
            {
                Id = "standard",
                Loot = new List<PrizeBoxLootDto>
                {
                    Loot(CommodityKeys.Dollars, 250, 1000, 50),
                    Loot(CommodityKeys.Hint, 1, 2, 30),
                    Loot(CommodityKeys.Diamonds, 1, 3, 20)
                }
            },
            BonusLootConfig = new PrizeBoxTypeDto
            {
                Id = "bonus",
                Loot = new List<PrizeBoxLootDto>
                {
                    Loot(CommodityKeys.Dollars, 1000, 5000, 60),
                    Loot(CommodityKeys.Diamonds, 5, 10, 40)
                }
            }
        };

        private static PrizeBoxLootDto Loot(string key, int min, int max, decimal chance) =>
            new PrizeBoxLootDto { CommodityKey = key, Min = min, Max = max, Chance = chance };

        /// <summary>The gift box won for each win-streak level (the last one for any longer streak).</summary>
        public static readonly Dictionary<int, string> StreakGiftBoxes = new Dictionary<int, string>
        {
            [1] = CommodityKeys.GiftBoxPrefix + CommodityKeys.GiftBox.BronzeBox,
            [2] = CommodityKeys.GiftBoxPrefix + CommodityKeys.GiftBox.SilverBox,
            [3] = CommodityKeys.GiftBoxPrefix + CommodityKeys.GiftBox.GoldBox
        };

        public static readonly Dictionary<string, GiftBoxConfigDto> GiftBoxConfigs = StreakGiftBoxes.ToDictionary(kv => kv.Value, kv => new GiftBoxConfigDto
        {
            CommodityKey = kv.Value,
            StreakLevel = kv.Key,
            LootCategoryName = kv.Value.Substring(CommodityKeys.GiftBoxPrefix.Length)
        });

        public static readonly Dictionary<string, LootCategory> LootCategories = new[]
        {
            Category(CommodityKeys.GiftBox.BronzeBox, 2, (CommodityKeys.Dollars, 200, 500, 60), (CommodityKeys.Hint, 1, 1, 20), (CommodityKeys.Diamonds, 1, 2, 20)),
            Category(CommodityKeys.GiftBox.SilverBox, 3, (CommodityKeys.Dollars, 500, 1000, 60), (CommodityKeys.Hint, 1, 2, 20), (CommodityKeys.Diamonds, 2, 4, 20)),
            Category(CommodityKeys.GiftBox.GoldBox, 4, (CommodityKeys.Dollars, 1000, 2000, 60), (CommodityKeys.Hint, 1, 3, 20), (CommodityKeys.Diamonds, 5, 10, 20))
        }.ToDictionary(c => c.Name);

        private static LootCategory Category(string name, int rolls, params (string Key, int Min, int Max, int Weight)[] loot) => new LootCategory
        {
            Name = name,
            RollCount = rolls,
            LootCommodities = loot.Select((l, i) => new LootCommodity
            {
                Id = i + 1, LootCategoryName = name, CommodityKey = l.Key, MinimumDrop = l.Min, MaximumDrop = l.Max, Multiplier = 1, WeightScale = l.Weight
            }).ToList()
        };
    }
}
