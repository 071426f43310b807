/*
 * Holds per-season state that protobuf-net serializes through the numbered members below: when
 * each popup was last shown, plus the previous league rank and friends leaderboard.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards.Model
{
    [ProtoContract]
    public class WorldTourLeaderboardsPopupShowTriggerModel
    {
        public WorldTourLeaderboardsPopupShowTriggerModel()
        {}
        
        public WorldTourLeaderboardsPopupShowTriggerModel(string seasonId)
        {
            SeasonId = seasonId;
        }

        /// <summary>
        /// The ProtoMember numbers identify fields in stored data, so changing or reusing one
        /// breaks reading data already saved.
        /// </summary>
        [ProtoMember(1)]
        public String SeasonId { get; set; }
            
        [ProtoMember(2)]
        public DateTime LastShownDate { get; set; }
            
        [ProtoMember(3)]
        public Int64? PreviousLeagueRank { get; set; }

        [ProtoMember(4)]
        public List<LeaderboardEntry> PreviousFriendsLeaderboard { get; set; }
        
        [ProtoMember(5)]
        public DateTime IntroPopupLastShownDate { get; set; }
        
        [ProtoMember(6)]
        public DateTime FriendPrizeWinPopupLastShownDate { get; set; }
    }
}
