/*
 * Protobuf contracts for a league model that splits a season into numbered cycles. A season lists
 * its leagues, cycle schedules and current cycle id. Increment requests, per-cycle player entries
 * and leaderboard requests carry an int CycleId of the same type as the schedule Id. Player status
 * pairs season-wide values with a list of per-cycle entries.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Common.Models.Tournaments;
using TorneVik.Common;


namespace MeldeVex.Common.Models.WorldTourLeague
{

    /// <summary>
    /// One league in a season. The promotion and demotion thresholds and the rank config id are
    /// nullable, so a league can leave them unset. Tags jump from 7 to 9, so a new member must use
    /// a tag not listed here; reusing a tag changes how stored or sent messages decode.
    /// </summary>
    [ProtoContract]
    public class WorldTourLeague
    {
        [ProtoMember(1)]
        public int Order { get; set; }

        [ProtoMember(2)]
        public string Id { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public WorldTourLeagueBadge Badge { get; set; }

        [ProtoMember(5)]
        public int? PromotionThreshold { get; set; }

        [ProtoMember(6)]
        public int? DemotionThreshold { get; set; }

        [ProtoMember(7)]
        public int? LeaderboardRankConfigId { get; set; }

        [ProtoMember(9)]
        public int MaxShardSize { get; set; }

        [ProtoMember(10)]
        public List<Prize> Prizes { get; set; }

        [ProtoMember(11)]
        public int LeagueWedgePayout { get; set; }
    }

    /// <summary>
    /// Same shape as the legacy active-season response, but built from the cycle-based season,
    /// status and results types.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class WorldTourLeagueActiveSeasonResponse
    {
        [ProtoMember(1)]
        public WorldTourLeagueSeason ActiveSeason { get; set; }

        [ProtoMember(2)]
        public WorldTourLeaguePlayerStatusResponse PlayerStatus { get; set; }

        [ProtoMember(3)]
        public List<WorldTourLeagueSeasonResults> PendingResults { get; set; }
    }


    [ProtoContract]
    public class WorldTourLeagueBadge
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public string ImageUri { get; set; }

        [ProtoMember(3)]
        public string LeagueId { get; set; }
    }

    /// <summary>
    /// A cycle's id and its start and end times. WorldTourLeagueSeason.Cycles holds a list of
    /// these.
    /// </summary>
    [ProtoContract]
    public class WorldTourLeagueCycleSchedule
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public DateTime StartDateTime { get; set; }

        [ProtoMember(3)]
        public DateTime EndDateTime { get; set; }
    }


    /// <summary>
    /// Unlike the legacy increment request, this also names the cycle the amount belongs to.
    /// </summary>
    [ProtoContract]
    public class WorldTourLeagueIncrementRequest : Request
    {
        [ProtoMember(1)]
        public int IncrementAmount { get; set; }

        [ProtoMember(2)]
        public int CycleId { get; set; }
    }

    /// <summary>
    /// Extends the base leaderboard request with a cycle id.
    /// </summary>
    public class WorldTourLeagueLeaderboardRequest : Leaderboards.LeaderboardRequest
    {
        public int CycleId { get; set; }
    }

    /// <summary>
    /// A player's league placement within one cycle: league, entry number, optional rank and that
    /// cycle's earnings.
    /// </summary>
    [ProtoContract]
    public class WorldTourLeaguePlayerCycleDto
    {
        [ProtoMember(1)]
        public int CycleId { get; set; }

        [ProtoMember(2)]
        public string LeagueId { get; set; }

        [ProtoMember(3)]
        public int LeagueEntryNumber { get; set; }

        [ProtoMember(4)]
        public int? LeagueRank { get; set; }

        [ProtoMember(5)]
        public int CycleEarnings { get; set; }
    }

    /// <summary>
    /// Season-wide global rank and earnings, together with the player's per-cycle entries, a
    /// nullable version and a final league id.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class WorldTourLeaguePlayerStatusResponse
    {
        [ProtoMember(1)]
        public int? GlobalRank { get; set; }

        [ProtoMember(2)]
        public int SeasonEarnings { get; set; }

        [ProtoMember(3)]
        public List<WorldTourLeaguePlayerCycleDto> PlayerCycleDtos { get; set; }

        [ProtoMember(4)]
        public int? Version { get; set; }

        [ProtoMember(5)]
        public string FinalLeagueId { get; set; }
    }

    [ProtoContract]
    public class WorldTourLeaguePrizeClaimRequest : Request
    {
        [ProtoMember(1)]
        public List<string> SeasonIds { get; set; }

        public WorldTourLeaguePrizeClaimRequest()
        {
            // Starts empty so callers can add season ids without creating the list first.
            SeasonIds = new List<string>();
        }
    }


    /// <summary>
    /// Maps each string key of claimed prizes to the cycle-based season prize type.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class WorldTourLeagueClaimPrizeResponse
    {
        [ProtoMember(1)]
        public Dictionary<string, WorldTourLeagueSeasonPrizes> PrizesClaimedBySeason { get; set; }
    }

    /// <summary>
    /// Cycles lists the schedule. CurrentCycleId holds an int of the same type as each schedule's
    /// Id.
    /// </summary>
    [ProtoContract]
    public class WorldTourLeagueSeason
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public DateTime StartDate { get; set; }

        [ProtoMember(3)]
        public DateTime EndDate { get; set; }

        [ProtoMember(4)]
        public List<TournamentRankPrize> GlobalPrizes { get; set; }

        [ProtoMember(5)]
        public List<WorldTourLeague> Leagues { get; set; }

        [ProtoMember(6)]
        public List<WorldTourLeagueCycleSchedule> Cycles { get; set; }
        [ProtoMember(7)]
        public int CurrentCycleId { get; set; }
    }
}
