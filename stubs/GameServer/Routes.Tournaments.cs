// Stand-in for the game's server: the routes of tournaments, fast play and the world tour league, answered from
// TournamentContent and the scores of this server's own accounts. A tournament show and a fast-play show are world tour
// shows paid with their entry fee; the show's coins won are its score. A tournament's players rank by their summed
// scores; a fast-play show's score goes into the tier's open room, which is complete (ranked, its prizes put in the
// winners' reward inboxes) once it holds the tier's players. An ended tournament's prizes go into its players' reward
// inboxes by their ranks when they next look. League earnings are the stars an account has earned in the season. The
// head-to-head cycle's boards are here too. The time attack tournaments are numbered from this server's start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using Errors = TorneVik.Common.Errors;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;

namespace GameServer
{
    internal sealed partial class Routes
    {
        private sealed class FastPlayRoom
        {
            public string Id;
            public FastPlayTierDto Tier;
            public readonly List<FastPlayPlayerEntryDto> Entries = new List<FastPlayPlayerEntryDto>();
            public bool Complete => Entries.Count >= Tier.MaxPlayers;
        }

        /// <summary>Each tournament's scores by player, in the order played.</summary>
        private readonly Dictionary<string, Dictionary<int, List<long>>> _tournamentScores = new Dictionary<string, Dictionary<int, List<long>>>();
        private readonly HashSet<string> _hiddenTournaments = new HashSet<string>();
        /// <summary>The ended tournaments whose prizes each player has been given, as "player/tournament".</summary>
        private readonly HashSet<string> _tournamentsRewarded = new HashSet<string>();
        /// <summary>The create request of each show played for a tournament or a fast-play tier.</summary>
        private readonly Dictionary<string, ShowCreateRequest> _tournamentShows = new Dictionary<string, ShowCreateRequest>();
        private readonly List<FastPlayRoom> _rooms = new List<FastPlayRoom>();
        /// <summary>The stars each player held when first seen in a league season it did not start in.</summary>
        private readonly Dictionary<string, Dictionary<int, int>> _seasonStartStars = new Dictionary<string, Dictionary<int, int>>();
        /// <summary>When this server started: the first time attack tournament's start.</summary>
        private readonly DateTime _started = DateTime.UtcNow;

        private void TournamentsRoutes()
        {
            HeadToHeadRoutes();
            foreach (var value in TournamentContent.Configuration) Content.Configuration[value.Key] = value.Value;

            On("GET", "tournament", c => new ListTournamentsResponse
            {
                TournamentHeaders = new[] { TournamentContent.Daily(DateTime.UtcNow) }.Concat(TournamentContent.TimeAttacks(_started, DateTime.UtcNow)).ToList()
            });
            On("GET", "tournament/{id}", c =>
            {
                var header = Tournament(c.Arg(0));
                return new GetTournamentResponse
                {
                    TournamentHeader = header,
                    ShowEntryFee = new TournamentShowEntryFee { CommodityKey = header.ShowEntryCommodityKey, CommodityQuantity = header.ShowEntryCosts[0], TournamentType = header.Type },
                    TournamentPlayer = TournamentPlayer(c.Arg(0), c.User.Id)
                };
            });
            On("GET", "tournament/{id}/leaderboard", c => Page(TournamentStandings(Tournament(c.Arg(0)).Id), c.User.Id, c));
            // No friends are kept here: a player's buddies board holds the player alone.
            On("GET", "tournament/{id}/buddies-leaderboard", c => new GetLeaderboardResponse
            {
                Entries = TournamentStandings(Tournament(c.Arg(0)).Id).Where(e => e.UserId == c.User.Id).ToList()
            });
            // The score each rank prize needs: that of the player holding the rank now (none yet: 0).
            On("GET", "tournament/{id}/standings", c =>
            {
                var header = Tournament(c.Arg(0));
                var standings = TournamentStandings(header.Id);
                return new GetStandingsResponse
                {
                    Standings = header.RankPrizes.OrderBy(p => p.RankThreshold).Select(p => new PrizeRankStanding
                    {
                        RankPrize = p,
                        RankScore = standings.FirstOrDefault(e => e.Rank == p.RankThreshold)?.Score ?? 0
                    }).ToList()
                };
            });
            // The inbox's dismiss sends a reward's id: that reward is taken out of the inbox unclaimed.
            On("POST", "tournament/{id}/hide", c =>
            {
                if (RewardInbox(c.User).RemoveAll(r => r.RewardId == c.Arg(0)) == 0) _hiddenTournaments.Add(c.User.Id + "/" + Tournament(c.Arg(0)).Id);
            });
            foreach (var bonus in new[] { "show/tournament/access-bonus-round", "show/tournament/replay-bonus-round" })
                On("POST", bonus, c => Charge(c, null));

            On("GET", "fastplay/tiers", c => new FastPlayTiersResponse { Tiers = TournamentContent.FastPlayTiers });
            On("GET", "fastplay/me/entries", c => new FastPlayEntriesResponse
            {
                Entries = _rooms.SelectMany(r => r.Entries).Where(e => e.UserId == c.User.Id).ToList()
            });
            On("GET", "fastplay/me/entries/{roomId}", c => new FastPlayEntriesResponse { Entries = RoomOf(c.User, c.Arg(0)).Entries });
            On("POST", "fastplay/me/entries/{roomId}/hide", c => { RoomOf(c.User, c.Arg(0)).Entries.First(e => e.UserId == c.User.Id).Status = FastPlayStatus.Hidden; });
            On("GET", "fastplay/rooms/{roomId}/leaderboard", c => Page(RoomOf(c.User, c.Arg(0)).Entries.OrderBy(e => e.Rank ?? int.MaxValue).ThenByDescending(e => e.Score)
                .Select((e, i) => Entry(e.UserId, e.Rank ?? i + 1, e.Score)).ToList(), c.User.Id, c));

            On("GET", "world-tour-league/v2/season", c => new WorldTourLeagueActiveSeasonResponse
            {
                ActiveSeason = TournamentContent.Season(DateTime.UtcNow),
                PlayerStatus = LeagueStatus(c.User.Id),
                PendingResults = new List<WorldTourLeagueSeasonResults>()
            });
            On("GET", "world-tour-league/v2/season/{seasonId}/me", c => { Season(c.Arg(0)); return LeagueStatus(c.User.Id); });
            On("GET", "world-tour-league/v2/season/{seasonId}/user/{userId}", c => { Season(c.Arg(0)); return LeagueStatus(Player(c.Arg(1)).Id); });
            On("GET", "world-tour-league/v2/season/{seasonId}/leaderboard", c => { Season(c.Arg(0)); return Page(LeagueStandings(), c.User.Id, c); });
            On("GET", "world-tour-league/v2/season/{seasonId}/leaderboard/league/{leagueId}", c =>
            {
                var season = Season(c.Arg(0));
                if (season.Leagues.All(l => l.Id != c.Arg(1))) throw NotFound("League " + c.Arg(1));
                return Page(c.Arg(1) == season.Leagues[0].Id ? LeagueStandings() : new List<LeaderboardEntry>(), c.User.Id, c);
            });
            On("GET", "world-tour-league/v2/season/{seasonId}/leaderboard/buddies", c =>
            {
                Season(c.Arg(0));
                return new GetLeaderboardResponse { Entries = LeagueStandings().Where(e => e.UserId == c.User.Id).ToList() };
            });
        }

        /// <summary>The head-to-head boards of the cycle under way: no challenge is played here, so every account stands at the
        /// first rank with nothing earned, in the order it joined; a player's buddies board holds the player and its buddies.</summary>
        private void HeadToHeadRoutes()
        {
            On("GET", "h2h-metagame/cycle/{cycleId}/rank/{rank}/leaderboard", c =>
            {
                HeadToHeadCycle(c.Arg(0));
                return Page(int.Parse(c.Arg(1)) == ProfileContent.MetaGameRanks[0].Rank ? HeadToHeadStandings(a => true) : new List<LeaderboardEntry>(), c.User.Id, c);
            });
            On("GET", "h2h-metagame/cycle/{cycleId}/leaderboard", c => { HeadToHeadCycle(c.Arg(0)); return Page(HeadToHeadStandings(a => true), c.User.Id, c); });
            On("GET", "h2h-metagame/cycle/{cycleId}/leaderboard/buddies", c =>
            {
                HeadToHeadCycle(c.Arg(0));
                return Page(HeadToHeadStandings(a => a == c.User || BuddiesOf(c.User.Id).Contains(a.Id)), c.User.Id, c);
            });
        }

        private static void HeadToHeadCycle(string cycleId)
        {
            if (cycleId != ProfileContent.MetaGameStatus().CycleId.ToString()) throw NotFound("Cycle " + cycleId);
        }

        private List<LeaderboardEntry> HeadToHeadStandings(Func<Account, bool> which) =>
            _accounts.All.Where(which).OrderBy(a => a.Id).Select((a, i) => Entry(a.Id, i + 1, 0)).ToList();

        /// <summary>The tournament the id names, if it is today's daily one or a time attack that has started.</summary>
        private TournamentHeader Tournament(string id)
        {
            var header = id.StartsWith(TournamentContent.TimeAttackPrefix) && int.TryParse(id.Substring(TournamentContent.TimeAttackPrefix.Length), out var number) && number >= 0
                ? TournamentContent.TimeAttack(_started, number)
                : TournamentContent.Daily(DateTime.UtcNow);
            return header.Id == id && header.Start <= DateTime.UtcNow ? header : throw Fail(Errors.Tournaments.TournamentNotFound);
        }

        private WheelTournamentPlayer TournamentPlayer(string tournamentId, int userId)
        {
            var scores = _tournamentScores.TryGetValue(tournamentId, out var players) && players.TryGetValue(userId, out var own) ? own : null;
            return new WheelTournamentPlayer
            {
                HasEntered = scores != null,
                Scores = scores ?? new List<long>(),
                CumulativeScore = scores?.Sum(),
                Rank = TournamentStandings(tournamentId).FirstOrDefault(e => e.UserId == userId)?.Rank
            };
        }

        /// <summary>A tournament's players by their summed scores, best first.</summary>
        private List<LeaderboardEntry> TournamentStandings(string tournamentId) =>
            (_tournamentScores.TryGetValue(tournamentId, out var players) ? players : new Dictionary<int, List<long>>())
            .OrderByDescending(p => p.Value.Sum()).Select((p, i) => Entry(p.Key, i + 1, p.Value.Sum())).ToList();

        private LeaderboardEntry Entry(int userId, long rank, long score)
        {
            var account = _accounts.ById(userId);
            return new LeaderboardEntry
            {
                UserId = userId,
                Rank = rank,
                Score = score,
                Player = new Player
                {
                    UserId = account.Id, Name = account.Name, DisplayName = account.DisplayName, PictureUrl = account.Picture?.Medium,
                    Level = Content.LevelFor(account.Count(CommodityKeys.XP)), PlayerType = PlayerType.Human, VanityItems = account.Vanity
                }
            };
        }

        /// <summary>The page a leaderboard request asks for: from its start rank, or around the player's own entry.</summary>
        private static GetLeaderboardResponse Page(List<LeaderboardEntry> standings, int userId, Call c)
        {
            var size = int.TryParse(c.QueryValue("PageSize"), out var pageSize) && pageSize > 0 ? pageSize : 20;
            var start = long.TryParse(c.QueryValue("StartRank"), out var startRank) && startRank > 0 ? startRank : 1;
            if (c.QueryValue("LoadType") == LeaderboardLoadType.AroundMe.ToString())
                start = Math.Max(1, (standings.FirstOrDefault(e => e.UserId == userId)?.Rank ?? 1) - size / 2);
            return new GetLeaderboardResponse { Entries = standings.Where(e => e.Rank >= start).Take(size).ToList() };
        }

        private FastPlayRoom RoomOf(Account user, string roomId) =>
            _rooms.FirstOrDefault(r => r.Id == roomId && r.Entries.Any(e => e.UserId == user.Id)) ?? throw NotFound("Room " + roomId);

        private static WorldTourLeagueSeason Season(string seasonId)
        {
            var season = TournamentContent.Season(DateTime.UtcNow);
            return season.Id == seasonId ? season : throw NotFound("Season " + seasonId);
        }

        /// <summary>The season's players with stars earned in it, best first; all are in the first league.</summary>
        private List<LeaderboardEntry> LeagueStandings()
        {
            var season = TournamentContent.Season(DateTime.UtcNow);
            var startStars = _seasonStartStars.TryGetValue(season.Id, out var seen) ? seen : _seasonStartStars[season.Id] = new Dictionary<int, int>();
            return _accounts.All
                .Select(a => (Id: a.Id, Stars: a.Count(CommodityKeys.XP) - (a.FirstLoginDate >= season.StartDate ? 0 : startStars.TryGetValue(a.Id, out var start) ? start : startStars[a.Id] = a.Count(CommodityKeys.XP))))
                .Where(p => p.Stars > 0).OrderByDescending(p => p.Stars).Select((p, i) => Entry(p.Id, i + 1, p.Stars)).ToList();
        }

        /// <summary>A player's standing in this week's season: qualified (ranked) once it has earned stars in it; a version
        /// that grows with them.</summary>
        private WorldTourLeaguePlayerStatusResponse LeagueStatus(int userId)
        {
            var season = TournamentContent.Season(DateTime.UtcNow);
            var entry = LeagueStandings().FirstOrDefault(e => e.UserId == userId);
            return new WorldTourLeaguePlayerStatusResponse
            {
                GlobalRank = (int?)entry?.Rank,
                SeasonEarnings = (int)(entry?.Score ?? 0),
                Version = entry == null ? 0 : (int)entry.Score,
                PlayerCycleDtos = new List<WorldTourLeaguePlayerCycleDto>
                {
                    new WorldTourLeaguePlayerCycleDto
                    {
                        CycleId = season.CurrentCycleId, LeagueId = season.Leagues[0].Id, LeagueEntryNumber = 1,
                        LeagueRank = (int?)entry?.Rank, CycleEarnings = (int)(entry?.Score ?? 0)
                    }
                }
            };
        }

        /// <summary>
        /// The entry fee of a show asked for a tournament or a fast-play tier (null for a world tour show); a tournament
        /// past its last entry or an unknown tier is refused.
        /// </summary>
        private LineItemAdjustmentDto TournamentEntryFee(ShowCreateRequest request)
        {
            if (request.TournamentId != null)
            {
                var header = Tournament(request.TournamentId);
                if (header.LastEntry <= DateTime.UtcNow) throw Fail(Errors.Tournaments.PastCutoff);
                return new LineItemAdjustmentDto { CommodityKey = header.ShowEntryCommodityKey, Quantity = -header.ShowEntryCosts[0] };
            }
            if (request.FastPlayTierId != null)
            {
                var tier = TournamentContent.FastPlayTiers.FirstOrDefault(t => t.TierId == request.FastPlayTierId) ?? throw Fail(Errors.Tournaments.TournamentNotFound);
                return new LineItemAdjustmentDto { CommodityKey = tier.EntryCommodityKey, Quantity = -tier.EntryCommodityQuantity };
            }
            return null;
        }

        /// <summary>
        /// What an ended show adds to tournaments: a tournament show's coins won are a score in its tournament, a
        /// fast-play show's in the tier's open room (a room made full is ranked and its prizes credited).
        /// </summary>
        private ShowEndResponse TournamentShowEnded(Account user, Show show, List<Prize> prizes, ShowEndResponse response)
        {
            if (!_tournamentShows.TryGetValue(show.ShowId, out var request)) return response;
            _tournamentShows.Remove(show.ShowId);
            var score = prizes.Where(p => p.CommodityKey == CommodityKeys.Dollars).Sum(p => (long)p.Quantity);
            response.ShowType = ShowType.Tournament;
            if (request.TournamentId != null)
            {
                var players = _tournamentScores.TryGetValue(request.TournamentId, out var p) ? p : _tournamentScores[request.TournamentId] = new Dictionary<int, List<long>>();
                (players.TryGetValue(user.Id, out var scores) ? scores : players[user.Id] = new List<long>()).Add(score);
                response.TournamentId = request.TournamentId;
                return response;
            }
            var tier = TournamentContent.FastPlayTiers.First(t => t.TierId == request.FastPlayTierId);
            var room = _rooms.FirstOrDefault(r => r.Tier == tier && !r.Complete && r.Entries.All(e => e.UserId != user.Id));
            if (room == null) _rooms.Add(room = new FastPlayRoom { Id = Guid.NewGuid().ToString("N"), Tier = tier });
            room.Entries.Add(new FastPlayPlayerEntryDto
            {
                UserId = user.Id, RoomId = room.Id, PuzzleAnswer = show.StandardRound.Puzzle.Answer, Tier = tier, EntryDate = DateTime.UtcNow,
                Status = FastPlayStatus.WaitingForPlayers, Score = score, RewardsWon = new List<Prize>()
            });
            if (room.Complete)
            {
                var ranked = room.Entries.OrderByDescending(e => e.Score).ToList();
                for (var i = 0; i < ranked.Count; i++)
                {
                    var entry = ranked[i];
                    entry.Rank = i + 1;
                    entry.NumEntries = ranked.Count;
                    entry.Status = FastPlayStatus.Completed;
                    entry.RewardsWon = tier.RankPrizes.Where(r => r.RankThreshold >= entry.Rank).OrderBy(r => r.RankThreshold).Take(1).SelectMany(r => r.Prizes).ToList();
                    if (entry.RewardsWon.Count > 0)
                        RewardInbox(_accounts.ById(entry.UserId)).Add(InboxReward(room.Id, RewardInboxItemType.SitAndGo, tier.TierName, "{\"roomId\":\"" + room.Id + "\"}", entry.RewardsWon));
                }
            }
            response.FastPlayTierId = tier.TierId;
            response.FastPlayRoomId = room.Id;
            return response;
        }
    
        /// <summary>The player's reward inbox, with the prizes of the tournaments it played that have ended since it last
        /// looked: the prize of its rank in their standings.</summary>
        private List<RewardInboxEntryModel> RewardInboxWithTournaments(Account user)
        {
            var inbox = RewardInbox(user);
            foreach (var tournament in _tournamentScores.Where(t => t.Value.ContainsKey(user.Id)).Select(t => t.Key).ToList())
            {
                var header = tournament.StartsWith(TournamentContent.TimeAttackPrefix)
                    ? Tournament(tournament)
                    : TournamentContent.Daily(DateTime.ParseExact(tournament.Substring("daily-".Length), "yyyyMMdd", CultureInfo.InvariantCulture));
                if (header.End > DateTime.UtcNow || !_tournamentsRewarded.Add(user.Id + "/" + tournament)) continue;
                var rank = TournamentStandings(tournament).First(e => e.UserId == user.Id).Rank;
                var prize = header.RankPrizes.Where(p => p.RankThreshold >= rank).OrderBy(p => p.RankThreshold).FirstOrDefault();
                if (prize != null) inbox.Add(InboxReward(tournament, RewardInboxItemType.RegularTournament, header.Name + ": " + prize.RankLevelName, "{}", prize.Prizes));
            }
            return inbox;
        }

        private static RewardInboxEntryModel InboxReward(string id, RewardInboxItemType type, string title, string metadata, List<Prize> prizes) => new RewardInboxEntryModel
        {
            RewardId = id,
            Title = title,
            ItemType = type,
            Metadata = metadata,
            Rewards = prizes.Select(p => new RewardModel { CommodityKey = p.CommodityKey, CategoryKey = Content.Commodities[p.CommodityKey].CategoryKey, Quantity = p.Quantity }).ToList(),
            Created = DateTime.UtcNow
        };
    }
}
