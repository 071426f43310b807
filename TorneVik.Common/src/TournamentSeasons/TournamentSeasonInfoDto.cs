/*
 * Fixed details of a tournament season: name, subtitle, season key, start and end dates, the key
 * of the commodity it tracks, and a list of RankRewardModel entries.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.TournamentSeasons
{
    [ProtoContract]
    public class TournamentSeasonInfoDto
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public string Subtitle { get; set; }

        [ProtoMember(3)]
        public string SeasonKey { get; set; }

        [ProtoMember(4)]
        public DateTime StartDate { get; set; }

        [ProtoMember(5)]
        public DateTime EndDate { get; set; }

        [ProtoMember(6)]
        public string TrackedCommodityKey { get; set; }

        /// <summary>
        /// RankRewards is not initialized and can be null.
        /// </summary>
        [ProtoMember(7)]
        public List<RankRewardModel> RankRewards { get; set; }
    }
}
