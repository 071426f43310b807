/*
 * Protobuf payload returning a list of league season results for a prize claim.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MeldeVex.Common.Models.Tournaments.Leagues
{
    [ProtoContract]
    public class ClaimLeaguePrizesResponse
    {
        [ProtoMember(1)]
        public List<LeagueSeasonResult> SeasonResults { get; set; }
    }
}
