/*
 * Protobuf payload listing league seasons, each with a user's progress, plus a flag for pending
 * season results.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Tournaments.Leagues
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class GetCurrentTournamentLeagueSeasonResponse
    {
        [ProtoMember(1)]
        public List<TournamentLeagueSeasonAndProgress> ActiveSeasons { get; set; }

        [ProtoMember(2)]
        public bool PendingSeasonResults { get; set; }

        /// <summary>
        /// Null when ActiveSeasons is null or no season's end date is still ahead; list order
        /// decides which active season is returned.
        /// </summary>
        public TournamentLeagueSeasonAndProgress FirstActiveSeason
        {
            get
            {
                return ActiveSeasons == null ? null : ActiveSeasons.FirstOrDefault(activeSeason => activeSeason.Season.IsActive);
            }
        }
    }
}
