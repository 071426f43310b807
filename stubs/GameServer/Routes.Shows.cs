// Stand-in for the game's server: the routes a world tour show is played through, from the map to the rewards: the
// wheel, creating a show at a location (paid in tickets), prizes saved mid-show, bonus-round access and hints paid
// from the inventory, puzzle votes, ending the show (winnings, stars and the win streak's gift box credited) and
// opening that gift box. Shows are dealt from ShowContent and kept in memory until they end; one left unfinished is
// not recovered. A show's category can be changed, paid in diamonds.
using System;
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using Errors = TorneVik.Common.Errors;
using GameErrors = MeldeVex.Common.Constants.Errors;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Category;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.GiftBox;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.PuzzleVote;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Shows;
using TorneVik.Common;

namespace GameServer
{
    internal sealed partial class Routes
    {
        private sealed class ActiveShow
        {
            public int OwnerId;
            public Show Show;
            public int CategoryChanges;
        }

        private readonly Dictionary<string, ActiveShow> _shows = new Dictionary<string, ActiveShow>();
        private readonly Dictionary<int, int> _streaks = new Dictionary<int, int>();
        private readonly Dictionary<int, HashSet<int>> _dealt = new Dictionary<int, HashSet<int>>();
        private readonly Dictionary<int, Dictionary<int, PuzzleVoteType>> _votes = new Dictionary<int, Dictionary<int, PuzzleVoteType>>();
        private readonly Random _random = new Random();

        private void ShowRoutes()
        {
            On("GET", "wheel/{id}", c => int.TryParse(c.Arg(0), out var id) && ShowContent.Wheel(id) is Wheel wheel ? wheel : throw NotFound("Wheel " + c.Arg(0)));
            On("POST", "show/create", c => CreateShow(c.User, c.Read<ShowCreateRequest>()));
            On("POST", "show/end", c => EndShow(c.User, c.Read<ShowEndRequest>()));
            // A prize saved mid-show is checked against the show; it is credited with the show's end, whose prizes hold it.
            // A Head to Head game's show saves its prizes here too (its id the game's); they are credited by its turn.
            On("POST", "show/{id}/midshow", c => CheckPrizes(_challenges.ContainsKey(c.Arg(0)) ? new Show { LootConfig = ChallengeOf(c.User, c.Arg(0)).LootConfig }
                : ActiveShowOf(c.User, c.Arg(0)).Show, c.Read<MidShowRequest>().Prizes ?? new List<Prize>()));
            On("POST", "show/use-hints", c => Charge(c, CommodityKeys.Hint));
            On("PUT", "show/{id}/category", c => ChangeCategory(c.User, ActiveShowOf(c.User, c.Arg(0))));
            foreach (var bonus in new[] { "show/world-tour/access-bonus-round/{location}", "show/world-tour/replay-bonus-round/{location}" })
                On("POST", bonus, c =>
                {
                    LocationOf(int.TryParse(c.Arg(0), out var id) ? id : -1);
                    return Charge(c, null);
                });
            On("POST", "puzzlevote/vote", c =>
            {
                var vote = c.Read<VoteRequest>();
                if (ShowContent.Puzzles.All(p => p.PuzzleId != vote.PuzzleId) && !_sharedPuzzleNumbers.ContainsValue(vote.PuzzleId)) throw NotFound("Puzzle " + vote.PuzzleId);
                (_votes.TryGetValue(c.User.Id, out var votes) ? votes : _votes[c.User.Id] = new Dictionary<int, PuzzleVoteType>())[vote.PuzzleId] = vote.PuzzleVote;
            });
            On("GET", "giftbox/v2/list", c => new GiftBoxListResponse
            {
                GiftBoxConfigs = ShowContent.GiftBoxConfigs,
                StreaksGiftBoxes = new Dictionary<StreakLocationType, Dictionary<int, string>>
                {
                    [StreakLocationType.WorldTour] = ShowContent.StreakGiftBoxes,
                    [StreakLocationType.SpecialDestination] = ShowContent.StreakGiftBoxes
                },
                PurchaseableGiftBoxes = new List<StoreListingSkuDto>(),
                LootCategories = ShowContent.LootCategories
            });
            On("GET", "giftbox/streak-mechanics", c => new StreakResponse { StreakMecahnic = StreakMechanic.GetDefault() });
            On("POST", "giftbox/v2/open", c => OpenGiftBox(c.User, c.Read<GiftBoxOpenRequest>()));
        }

        private static Location LocationOf(int id) =>
            Content.Locations.Concat(SpecialDestinationContent.Locations()).FirstOrDefault(l => l.Id == id) ?? throw Fail(GameErrors.Show.InvalidLocationId);

        private ActiveShow ActiveShowOf(Account user, string showId) =>
            showId != null && _shows.TryGetValue(showId, out var active) && active.OwnerId == user.Id ? active : throw NotFound("Show " + showId);

        /// <summary>A debit the client asks for in a show (a hint, bonus-round access or replay); a credit is refused.</summary>
        private static InventoryTransactionResponse Charge(Call c, string commodityKey)
        {
            var line = Line(c.Read<CommodityCreditRequest>());
            if (line.Quantity > 0 || commodityKey != null && line.CommodityKey != commodityKey) throw Fail(Errors.General.ParameterValidationFailed);
            return c.User.Adjust(new[] { line });
        }

        /// <summary>
        /// A show at a world tour location, paid in the location's tickets: the player and two bots, a standard round
        /// (a puzzle the player has not had lately, from the category asked for if any, on the standard wheel) and a
        /// bonus round, the bots' tuning, the loot its prizes come from and the player's win streak.
        /// </summary>
        private Show CreateShow(Account user, ShowCreateRequest request)
        {
            var entryFee = TournamentEntryFee(request);
            var location = LocationOf(request.LocationId);
            var standardPuzzle = request.PuzzleId == null
                ? Deal(user, PuzzleType.StandardRound, request.Category)
                : ShowContent.Puzzles.FirstOrDefault(p => p.PuzzleId == request.PuzzleId && p.PuzzleType == PuzzleType.StandardRound) ?? throw NotFound("Puzzle " + request.PuzzleId);
            var bonusPuzzle = Deal(user, PuzzleType.BonusRound, null);
            user.Adjust(new[] { entryFee ?? new LineItemAdjustmentDto { CommodityKey = CommodityKeys.Tickets, Quantity = -location.EnergyCost } });

            var level = Content.LevelFor(user.Count(CommodityKeys.XP));
            var players = new List<Player>
            {
                new Player
                {
                    UserId = user.Id, Name = user.Name, DisplayName = user.DisplayName, PictureUrl = user.Picture?.Medium, Level = level,
                    PlayerType = PlayerType.Human, VanityItems = user.Vanity, Money = 0
                }
            };
            players.AddRange(Enumerable.Range(0, ShowContent.BotNames.Length).OrderBy(i => _random.Next()).Take(ShowContent.BotsPerShow).Select(i => new Player
            {
                UserId = i + 1, Name = ShowContent.BotNames[i], DisplayName = ShowContent.BotNames[i], Level = level, PlayerType = PlayerType.Bot, VanityItems = new VanityItems(), Money = 0
            }));

            var showId = Guid.NewGuid().ToString("N");
            var show = new Show
            {
                ShowId = showId,
                LocationId = location.Id,
                Players = players,
                StandardRound = new StandardRound { RoundId = showId + "-standard", Puzzle = standardPuzzle, Wheel = ShowContent.Wheel(ShowContent.StandardWheelId) },
                BonusRound = new BonusRound
                {
                    RoundId = showId + "-bonus", Puzzle = bonusPuzzle, Wheel = ShowContent.Wheel(ShowContent.BonusWheelId), RetryCostInDiamonds = BonusRound.DefaultRetryCost
                },
                BotTuning = ShowContent.BotTuning(),
                CategoryBoostCost = ShowContent.CategoryChangeCost,
                MaxCategoryBoostChangeLimit = ShowContent.CategoryChangesPerShow,
                LootConfig = ShowContent.LootConfig(_random.Next()),
                StreakLevel = _streaks.TryGetValue(user.Id, out var streak) ? streak : 0
            };
            _shows[showId] = new ActiveShow { OwnerId = user.Id, Show = show };
            if (entryFee != null) _tournamentShows[showId] = request;
            return show;
        }

        /// <summary>
        /// A change of the show's category: the standard round dealt again from another category, paid at the show's
        /// price in diamonds, as many times as the show allows.
        /// </summary>
        private CategoryBoostResponse ChangeCategory(Account user, ActiveShow active)
        {
            var show = active.Show;
            if (active.CategoryChanges >= show.MaxCategoryBoostChangeLimit) throw Fail(GameErrors.CategoryBoost.TooManyCategoryBoost);
            user.Adjust(new[] { new LineItemAdjustmentDto { CommodityKey = CommodityKeys.Diamonds, Quantity = -show.CategoryBoostCost.Value } });
            var others = ShowContent.Puzzles.Where(p => p.PuzzleType == PuzzleType.StandardRound && p.Category != show.StandardRound.Puzzle.Category)
                .Select(p => p.Category).Distinct().ToList();
            show.StandardRound.Puzzle = Deal(user, PuzzleType.StandardRound, others[_random.Next(others.Count)]);
            return new CategoryBoostResponse { CategoryBoostCount = ++active.CategoryChanges, Show = show };
        }

        /// <summary>
        /// A puzzle of the type (and category, if one is asked for) the player has not been dealt nor voted down;
        /// once every one has been dealt, the player's round of that kind starts over.
        /// </summary>
        private Puzzle Deal(Account user, PuzzleType type, string category)
        {
            var pool = ShowContent.Puzzles.Where(p => p.PuzzleType == type && (category == null || p.Category == category)).ToList();
            if (pool.Count == 0) throw NotFound($"{type} puzzles in category {category}");
            var dealt = _dealt.TryGetValue(user.Id, out var seen) ? seen : _dealt[user.Id] = new HashSet<int>();
            var votes = _votes.TryGetValue(user.Id, out var v) ? v : new Dictionary<int, PuzzleVoteType>();
            var fresh = pool.Where(p => !dealt.Contains(p.PuzzleId) && !(votes.TryGetValue(p.PuzzleId, out var vote) && vote == PuzzleVoteType.ThumbDown)).ToList();
            if (fresh.Count == 0)
            {
                dealt.ExceptWith(pool.Select(p => p.PuzzleId));
                fresh = pool;
            }
            var puzzle = fresh[_random.Next(fresh.Count)];
            dealt.Add(puzzle.PuzzleId);
            return puzzle;
        }

        /// <summary>Prizes a client reports for a show: coins, or what the show's loot can give.</summary>
        private static void CheckPrizes(Show show, IEnumerable<Prize> prizes)
        {
            var possible = new[] { show.LootConfig.StandardLootConfig, show.LootConfig.BonusLootConfig }.SelectMany(l => l.Loot).Select(l => l.CommodityKey)
                .Append(CommodityKeys.Dollars);
            if (prizes.Any(p => p.Quantity <= 0 || !possible.Contains(p.CommodityKey))) throw Fail(GameErrors.Show.InvalidShowEndRequest);
        }

        /// <summary>
        /// Ends the player's show: the records must be this show's. The prizes won are credited, with stars for a won
        /// show (the show's difficulty, by the game's own measure). A solved bonus round lengthens the win streak and
        /// wins its gift box; anything else is a loss, which the game's default streak mechanic resets.
        /// </summary>
        private ShowEndResponse EndShow(Account user, ShowEndRequest request)
        {
            var active = ActiveShowOf(user, request.ShowId);
            var show = active.Show;
            if (request.UserId != user.Id || show.Players.All(p => p.UserId != request.WinningUserId)) throw Fail(GameErrors.Show.InvalidShowEndRequest);
            if (request.LocationId != show.LocationId) throw Fail(GameErrors.Show.InvalidLocationId);
            if (request.PlayerStandardRecord?.PuzzleId != show.StandardRound.Puzzle.PuzzleId) throw Fail(GameErrors.Show.MissingStandardRoundRecordData);
            if (request.PlayerBonusRecord != null && request.PlayerBonusRecord.PuzzleId != show.BonusRound.Puzzle.PuzzleId) throw Fail(GameErrors.Show.MissingBonusRoundRecordData);
            var prizes = (request.PrizesWon ?? new List<Prize>()).Select(p => new Prize(p.CommodityKey, p.Quantity)).ToList();
            CheckPrizes(show, prizes);
            if (request.DidUserWin && show.ShowDifficulty > 0) prizes.Add(new Prize(CommodityKeys.XP, show.ShowDifficulty));

            var streak = _streaks.TryGetValue(user.Id, out var before) ? before : 0;
            var bonusPrizes = new List<Prize>();
            if (request.PlayerBonusRecord != null && request.PlayerBonusRecord.Solved)
            {
                streak++;
                bonusPrizes.Add(new Prize(ShowContent.StreakGiftBoxes[Math.Min(streak, ShowContent.StreakGiftBoxes.Keys.Max())], 1));
            }
            else
            {
                var mechanic = StreakMechanic.GetDefault();
                streak = mechanic.ResetStreakOnLoss ? 0 : mechanic.MaintainableStreak ? Math.Max(0, streak - mechanic.PositionDropOnLoss) : streak;
            }

            user.Adjust(prizes.Concat(bonusPrizes).Select(p => new LineItemAdjustmentDto { CommodityKey = p.CommodityKey, Quantity = p.Quantity }));
            _streaks[user.Id] = streak;
            _shows.Remove(show.ShowId);
            foreach (var stat in new[] { "ShowsCompleted", "TotalShowsCompleted" }) user.Tally(stat);
            user.Tally("Show.SpinWheel", request.PlayerStandardRecord.Turns?.SelectMany(t => t.TurnActions).OfType<MeldeVex.Common.Models.Turn.SpinWheel>().Count() ?? 0);
            return TournamentShowEnded(user, show, prizes, new ShowEndResponse
            {
                ShowType = ShowType.WorldTourRandom,
                LocationId = show.LocationId,
                PrizesWon = prizes,
                BonusPrizesWon = bonusPrizes,
                StreakLevels = new Dictionary<StreakLocationType, int> { [StreakLocationType.WorldTour] = streak }
            });
        }

        /// <summary>Opens one of the player's gift boxes: the box is used up, its loot category rolled and its souvenirs of the location dealt.</summary>
        private GiftBoxOpenResponse OpenGiftBox(Account user, GiftBoxOpenRequest request)
        {
            if (request.CommodityKey == null || !ShowContent.GiftBoxConfigs.TryGetValue(request.CommodityKey, out var config))
                throw Fail(GameErrors.GiftBox.MissingGiftBoxConfig(request.CommodityKey));
            var category = ShowContent.LootCategories[config.LootCategoryName];
            var prizes = new List<Prize>();
            for (var roll = 0; roll < category.RollCount; roll++)
            {
                var loot = category.LootCommodities.Select(l => TorneVik.Common.Tuple.Create(l, l.WeightScale)).PickRandomWeighted(_random);
                var quantity = _random.Next(loot.MinimumDrop, loot.MaximumDrop + 1) * loot.Multiplier;
                var same = prizes.FirstOrDefault(p => p.CommodityKey == loot.CommodityKey);
                if (same != null) same.Quantity += quantity;
                else prizes.Add(new Prize(loot.CommodityKey, quantity));
            }
            prizes.AddRange(MapContent.DealSouvenirs(user, request.LocationId, _random.Next(config.MinCollectibleQuantity, config.MaxCollectibleQuantity + 1)));
            user.Adjust(prizes.Select(p => new LineItemAdjustmentDto { CommodityKey = p.CommodityKey, Quantity = p.Quantity })
                .Append(new LineItemAdjustmentDto { CommodityKey = request.CommodityKey, Quantity = -1 }));
            user.Tally("GiftBox.Open.All");
            return new GiftBoxOpenResponse { GiftBoxPrizes = prizes };
        }
    }
}
