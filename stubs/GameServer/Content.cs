// Stand-in for the game's server: the content it hands every player, as plain data: the commodities and what a new
// account starts with, the level curve, a few world tour locations, the feature list, the configuration values and the event lobby.
using System;
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using Errors = TorneVik.Common.Errors;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace GameServer
{
    internal static class Content
    {
        public const string Version = "1";

        public static readonly Dictionary<string, int> StartingInventory = new Dictionary<string, int>
        {
            [CommodityKeys.Dollars] = 2500,
            [CommodityKeys.Diamonds] = 25,
            [CommodityKeys.Tickets] = 10,
            [CommodityKeys.Hint] = 3,
            [CommodityKeys.Passport] = 1,
            [CommodityKeys.XP] = 0
        };

        public static readonly Dictionary<string, WheelCommodityDto> Commodities = new[]
        {
            Commodity(CommodityKeys.Dollars, CommodityKeys.CategoryKeys.DollarsCategory, "Coins"),
            Commodity(CommodityKeys.Diamonds, CommodityKeys.CategoryKeys.DiamondsCategory, "Diamonds"),
            Commodity(CommodityKeys.Tickets, CommodityKeys.CategoryKeys.TicketsCategory, "Tickets", cap: 10, capIncrease: CommodityKeys.TicketCapIncrease, recharge: TimeSpan.FromMinutes(20)),
            Commodity(CommodityKeys.TicketCapIncrease, CommodityKeys.CategoryKeys.TicketsCategory, "Ticket cap increase"),
            Commodity(CommodityKeys.XP, CommodityKeys.XP, "Stars"),
            Commodity(CommodityKeys.Hint, CommodityKeys.CategoryKeys.HintsCategory, "Hints"),
            Commodity(CommodityKeys.Passport, CommodityKeys.CategoryKeys.PassportsCategory, "Passports"),
            Commodity(CommodityKeys.HelpingHand, CommodityKeys.HelpingHand, "Helping hand"),
            Commodity(CommodityKeys.VowelDetector, CommodityKeys.VowelDetector, "Vowel detector"),
            Commodity(CommodityKeys.H2HCurrency, CommodityKeys.H2HCurrency, "Challenge tokens"),
            Commodity(CommodityKeys.RemoveAds, CommodityKeys.RemoveAds, "No ads"),
            Commodity(CommodityKeys.TutorialVanityFrame, CommodityKeys.CategoryKeys.VanityFramesCategory, "Studio frame"),
            Commodity(CommodityKeys.GiftBoxPrefix + CommodityKeys.GiftBox.BronzeBox, CommodityKeys.CategoryKeys.GiftBoxes, "Bronze box"),
            Commodity(CommodityKeys.GiftBoxPrefix + CommodityKeys.GiftBox.SilverBox, CommodityKeys.CategoryKeys.GiftBoxes, "Silver box"),
            Commodity(CommodityKeys.GiftBoxPrefix + CommodityKeys.GiftBox.GoldBox, CommodityKeys.CategoryKeys.GiftBoxes, "Gold box")
        }.ToDictionary(c => c.Key);

        // A commodity that recharges gains one unit each recharge time while below its cap.
        private static WheelCommodityDto Commodity(string key, string category, string name, int? cap = null, string capIncrease = null, TimeSpan? recharge = null) =>
            new WheelCommodityDto { Key = key, CategoryKey = category, Name = name, Cap = cap, CapIncreaseCommodityKey = capIncrease, RechargeTime = recharge, RechargeAmount = recharge == null ? (int?)null : 1 };

        /// <summary>Stars needed in all for levels 2 to 50: level 2 at 20, each next level 20 more than the step before.</summary>
        public static readonly int[] LevelXp = Enumerable.Range(2, 49).Select(level => 10 * level * (level - 1)).ToArray();

        /// <summary>The level a total of stars reaches: 1 until the first threshold.</summary>
        public static int LevelFor(int xp) => 1 + LevelXp.Count(threshold => threshold <= xp);

        public static readonly List<Location> Locations = new List<Location>
        {
            Place(54, LocationKey.TutorialLocationName, 0, 0, 0),
            // Where the free tournaments' shows are played (the client creates them there); outside the world tour.
            Place(LocationKey.FreeTournament.Value, "Tournament", 0, 0, 0),
            // Where the fast-play shows are played (the client creates them there); outside the world tour.
            Place(LocationKey.FastTournament.Value, "Fast Play", 0, 0, 0),
            Place(1, "Harbor Town", 1, 1, 2),
            Place(2, "Desert Springs", 2, 3, 20),
            Place(3, "Mountain Lodge", 2, 21, 30),
            Place(4, "Island Resort", 3, 31, 40),
            Place(5, "Grand City", 3, 41, 50)
        };

        private static Location Place(int key, string name, int energyCost, int firstLevel, int lastLevel) => new Location
        {
            Id = key,
            Key = new LocationKey(key),
            Name = name,
            EnergyCost = energyCost,
            LevelRangeStart = firstLevel,
            LevelRangeEnd = lastLevel,
            Metadata = new Dictionary<string, string>()
        };

        public static readonly HashSet<string> Features = new HashSet<string>
        {
            CommonFeatures.Tournaments, CommonFeatures.Leaderboards, CommonFeatures.TournamentStandings, CommonFeatures.RequestSigning
        };

        /// <summary>Configuration values by name; the game falls back to its own defaults for any it does not find.</summary>
        public static readonly Dictionary<string, string> Configuration = new Dictionary<string, string>
        {
            ["GameConfigurations.TimePerActionGeneral"] = "30",
            ["GameConfigurations.BankruptsAllowedPerRound"] = "1",
            ["GameConfigurations.NetworkRetries"] = "3",
            ["GameConfigurations.NetworkRetryDelay"] = "3",
            // The map's features open at level 2, the level the pre-show tutorial brings a new account to, so its
            // tutorial counts as done there; the map's buttons panel lists every button type (the code's own order, then the
            // player profile and fast play, which that order leaves out).
            ["GameConfigurations.EventLobby.UnlockLevel"] = "2",
            ["GameConfigurations.Tournament.UnlockLevel"] = "2",
            ["GameConfigurations.SocialChallenge.UnlockLevel"] = "2",
            ["GameConfigurations.PuzzleShare.UnlockLevel"] = "2",
            ["GameConfigurations.WorldTourLeague.UnlockLevel"] = "2",
            ["GameConfigurations.FastPlay.UnlockLevel"] = "2",
            ["GameConfigurations.HomeScreen.SafeButtonsOrder"] = "[\"HeadToHead\",\"Crafting\",\"Achievements\",\"IncentAds\",\"Store\",\"PuzzleMaker\",\"EventLobby\",\"Settings\",\"SpecialDestination\",\"PlayerProfile\",\"FastPlay\"]"
        };

        /// <summary>The event lobby: the world tour, as its marquee and as an event, running through the week, and the tournament content's events.</summary>
        public static EventsResponse Events()
        {
            var start = DateTime.UtcNow.Date;
            const string worldTour = "wof://game/worldtour";
            return new EventsResponse
            {
                Marquees = new List<MarqueeModel>
                {
                    new MarqueeModel { Id = 1, Order = 1, StartTime = start, EndTime = start.AddDays(7), DurationSeconds = 7 * 24 * 3600, Category = EventCategory.EventLobby, Title = "World Tour", Subtitle = "Solve puzzles around the world", ButtonText = "Play", DeepLinkUrl = worldTour }
                },
                Events = new List<EventModel>
                {
                    new EventModel { Id = 2, Order = 1, StartTime = start, EndTime = start.AddDays(7), Category = EventCategory.EventLobby, Title = "World Tour", Subtitle = "Earn stars in each city", ButtonText = "Play", DeepLinkUrl = worldTour, DetailsPageDescription = "Travel from city to city, solving puzzles to earn stars.", DetailsPageButtonText = "Play", DetailsPageButtonDeepLinkUrl = worldTour }
                }.Concat(TournamentContent.Events(start)).ToList(),
                Sections = new List<SectionModel>(),
                Version = Version
            };
        }

        /// <summary>The one-time grant behind each tutorial's finish bonus, for an account with the given stars.</summary>
        public static IEnumerable<LineItemAdjustmentDto> TutorialBonus(string category, int xp)
        {
            switch (category)
            {
                case "XpToLevel2":
                    if (xp < LevelXp[0]) yield return new LineItemAdjustmentDto { CommodityKey = CommodityKeys.XP, Quantity = LevelXp[0] - xp };
                    break;
                case "Vanity":
                    yield return new LineItemAdjustmentDto { CommodityKey = CommodityKeys.TutorialVanityFrame, Quantity = 1 };
                    break;
            }
        }

        /// <summary>Given once when an account links Facebook.</summary>
        public static readonly LineItemAdjustmentDto[] FacebookConnectReward =
        {
            new LineItemAdjustmentDto { CommodityKey = CommodityKeys.Dollars, Quantity = 500 }
        };
    }
}
