// Stand-in for the game's server: the tournament content it holds, as plain data: one daily tournament (its entry fee,
// rank prizes and wheels), the short time attack tournaments that follow each other from the server's start, the
// fast-play tiers (entry fee, room size, prizes), the world tour league season of the current week (its one cycle,
// leagues and global prizes), the events the lobby lists for them, and the fast-play tier the map's fast play button
// opens.
using System;
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;

namespace GameServer
{
    internal static class TournamentContent
    {
        /// <summary>Configuration values by name, added to Content's (which opens these modes at level 2).</summary>
        public static readonly Dictionary<string, string> Configuration = new Dictionary<string, string>
        {
            ["GameConfigurations.HomeScreen.FastPlayButtonTierId"] = "1"
        };

        /// <summary>The daily tournament of the day (UTC): entered until midnight, each show paid in coins.</summary>
        public static TournamentHeader Daily(DateTime now) => new TournamentHeader
        {
            Id = "daily-" + now.ToString("yyyyMMdd"),
            Name = "Daily Tournament",
            Type = TournamentType.Daily,
            Start = now.Date,
            End = now.Date.AddDays(1),
            LastEntry = now.Date.AddDays(1),
            Status = TournamentStatus.Active,
            ShowEntryCommodityKey = CommodityKeys.Dollars,
            ShowEntryCosts = new List<int> { DailyEntryFee },
            RankPrizes = new List<TournamentRankPrize>
            {
                RankPrize(1, "1st", (CommodityKeys.Dollars, 3000), (CommodityKeys.Diamonds, 5)),
                RankPrize(2, "2nd", (CommodityKeys.Dollars, 2000)),
                RankPrize(3, "3rd", (CommodityKeys.Dollars, 1000))
            },
            StandardWheelId = ShowContent.StandardWheelId,
            BonusWheelId = ShowContent.BonusWheelId
        };

        public const int DailyEntryFee = 500;

        /// <summary>
        /// The time attack tournament of this number: the first opens as the server starts and a new one each
        /// TimeAttackMinutes after; each is entered for that long, then closed for TimeAttackClosedMinutes until it ends
        /// (its prizes then go to its players). Its shows are paid as the daily tournament's, for half its prizes.
        /// </summary>
        public static TournamentHeader TimeAttack(DateTime serverStart, int number)
        {
            var start = serverStart.AddMinutes(number * TimeAttackMinutes);
            return new TournamentHeader
            {
                Id = TimeAttackPrefix + number,
                Name = "Time Attack",
                Type = TournamentType.TimeAttack,
                Start = start,
                LastEntry = start.AddMinutes(TimeAttackMinutes),
                End = start.AddMinutes(TimeAttackMinutes + TimeAttackClosedMinutes),
                Status = TournamentStatus.Active,
                ShowEntryCommodityKey = CommodityKeys.Dollars,
                ShowEntryCosts = new List<int> { DailyEntryFee },
                RankPrizes = new List<TournamentRankPrize>
                {
                    RankPrize(1, "1st", (CommodityKeys.Dollars, 1500)),
                    RankPrize(2, "2nd", (CommodityKeys.Dollars, 1000)),
                    RankPrize(3, "3rd", (CommodityKeys.Dollars, 500))
                },
                StandardWheelId = ShowContent.StandardWheelId,
                BonusWheelId = ShowContent.BonusWheelId
            };
        }

        public const string TimeAttackPrefix = "time-attack-";
        public const int TimeAttackMinutes = 2;
        public const int TimeAttackClosedMinutes = 3;

        /// <summary>The time attack tournaments that have not ended, the one entered now first.</summary>
        public static IEnumerable<TournamentHeader> TimeAttacks(DateTime serverStart, DateTime now)
        {
            for (var number = (int)((now - serverStart).TotalMinutes / TimeAttackMinutes); number >= 0; number--)
            {
                var header = TimeAttack(serverStart, number);
                if (header.End <= now) yield break;
                yield return header;
            }
        }

        public static readonly List<FastPlayTierDto> FastPlayTiers = new List<FastPlayTierDto>
        {
            new FastPlayTierDto
            {
                TierId = 1, TierName = "Quick Play", TierDescription = "Two players, one puzzle: the higher score wins.",
                EntryCommodityKey = CommodityKeys.Dollars, EntryCommodityQuantity = 250, MaxPlayers = 2, MaxDurationMinutes = 60,
                RankPrizes = new List<TournamentRankPrize> { RankPrize(1, "Winner", (CommodityKeys.Dollars, 500)) }
            },
            new FastPlayTierDto
            {
                TierId = 2, TierName = "High Roller", TierDescription = "Two players play for diamonds.",
                EntryCommodityKey = CommodityKeys.Diamonds, EntryCommodityQuantity = 2, MaxPlayers = 2, MaxDurationMinutes = 60,
                RankPrizes = new List<TournamentRankPrize> { RankPrize(1, "Winner", (CommodityKeys.Diamonds, 4)) }
            }
        };

        private static TournamentRankPrize RankPrize(int rank, string name, params (string Key, int Quantity)[] prizes) => new TournamentRankPrize
        {
            RankThreshold = rank,
            RankLevelName = name,
            RankType = TournamentRankType.Absolute,
            Prizes = prizes.Select(p => new Prize(p.Key, p.Quantity)).ToList()
        };

        /// <summary>The league season of the week (from Monday, UTC), run as one cycle; players start in the first league.</summary>
        public static WorldTourLeagueSeason Season(DateTime now)
        {
            var start = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            return new WorldTourLeagueSeason
            {
                Id = "season-" + start.ToString("yyyyMMdd"),
                StartDate = start,
                EndDate = start.AddDays(7),
                CurrentCycleId = 1,
                Cycles = new List<WorldTourLeagueCycleSchedule> { new WorldTourLeagueCycleSchedule { Id = 1, StartDateTime = start, EndDateTime = start.AddDays(7) } },
                Leagues = new List<WorldTourLeague>
                {
                    League(1, "bronze", "Bronze", (CommodityKeys.Dollars, 1000)),
                    League(2, "silver", "Silver", (CommodityKeys.Dollars, 2000)),
                    League(3, "gold", "Gold", (CommodityKeys.Dollars, 3000), (CommodityKeys.Diamonds, 10))
                },
                GlobalPrizes = new List<TournamentRankPrize>
                {
                    RankPrize(1, "Champion", (CommodityKeys.Diamonds, 25)),
                    RankPrize(10, "Top 10", (CommodityKeys.Diamonds, 10))
                }
            };
        }

        private static WorldTourLeague League(int order, string id, string name, params (string Key, int Quantity)[] prizes) => new WorldTourLeague
        {
            Order = order,
            Id = id,
            Name = name,
            Badge = new WorldTourLeagueBadge { Name = name, ImageUri = id + "-league", LeagueId = id },
            PromotionThreshold = 3,
            DemotionThreshold = 3,
            MaxShardSize = 50,
            Prizes = prizes.Select(p => new Prize(p.Key, p.Quantity)).ToList()
        };

        /// <summary>The lobby's events for the tournaments and fast play, opening their screens.</summary>
        public static IEnumerable<EventModel> Events(DateTime now)
        {
            var daily = Daily(now);
            yield return new EventModel
            {
                Id = 3, Order = 2, StartTime = daily.Start, EndTime = daily.End.Value, Category = EventCategory.EventLobby, Title = daily.Name,
                Subtitle = "Top scores of the day win prizes", ButtonText = "Enter", DeepLinkUrl = "wof://game/tournament/open?hub=" + (int)daily.Type,
                DetailsPageDescription = "Play as many shows as you like today; your best scores rank you.", DetailsPageButtonText = "Enter",
                DetailsPageButtonDeepLinkUrl = "wof://game/tournament/open?hub=" + (int)daily.Type
            };
            yield return new EventModel
            {
                Id = 4, Order = 3, StartTime = now.Date, EndTime = now.Date.AddDays(7), Category = EventCategory.EventLobby, Title = "Fast Play",
                Subtitle = "One show against another player", ButtonText = "Play", DeepLinkUrl = "wof://game/fasttournament/open?tierId=" + FastPlayTiers[0].TierId,
                DetailsPageDescription = "Play one show; the higher score in the room wins.", DetailsPageButtonText = "Play",
                DetailsPageButtonDeepLinkUrl = "wof://game/fasttournament/open?tierId=" + FastPlayTiers[0].TierId
            };
            yield return new EventModel
            {
                Id = 5, Order = 4, StartTime = now.Date, EndTime = now.Date.AddDays(7), Category = EventCategory.EventLobby, Title = "Time Attack",
                Subtitle = "A new short tournament every few minutes", ButtonText = "Enter", DeepLinkUrl = "wof://game/tournament/open?hub=" + (int)TournamentType.TimeAttack,
                DetailsPageDescription = "Your best show before it closes ranks you.", DetailsPageButtonText = "Enter",
                DetailsPageButtonDeepLinkUrl = "wof://game/tournament/open?hub=" + (int)TournamentType.TimeAttack
            };
        }
    }
}
