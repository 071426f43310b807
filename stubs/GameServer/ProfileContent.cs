// Stand-in for the game's server: the content of profiles, as plain data: the head-to-head ranks a player's profile
// names (the rank a player without one holds is the first), in a cycle running through the week.
using System;
using System.Collections.Generic;
using MeldeVex.Common.Models.HeadToHead;

namespace GameServer
{
    internal static class ProfileContent
    {
        public static readonly List<MetaGameRank> MetaGameRanks = new List<MetaGameRank>
        {
            new MetaGameRank { Rank = 0, Title = "Rookie", Challenge = 0 },
            new MetaGameRank { Rank = 1, Title = "Contender", Challenge = 5 },
            new MetaGameRank { Rank = 2, Title = "Champion", Challenge = 10 }
        };

        /// <summary>The head-to-head cycle under way (this week) and its ranks.</summary>
        public static MetaGameStatusResponse MetaGameStatus()
        {
            var start = DateTime.UtcNow.Date.AddDays(-(int)DateTime.UtcNow.DayOfWeek);
            return new MetaGameStatusResponse
            {
                CycleId = (int)(start - new DateTime(2000, 1, 2)).TotalDays / 7,
                CycleStart = start,
                CycleEnd = start.AddDays(7),
                RankConfig = new MetaGameRankConfig { OrderedRanks = MetaGameRanks },
                PlayerStatus = new MetaGamePlayerStatus { CycleId = (int)(start - new DateTime(2000, 1, 2)).TotalDays / 7 }
            };
        }
    }
}
