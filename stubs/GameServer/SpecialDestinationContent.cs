// Stand-in for the game's server: the special destination it hands every player, as plain data: a limited-time
// location beside the world tour, open from today for two weeks to players from level 2, a ticket a show.
using System;
using System.Collections.Generic;
using MeldeVex.Common.Models.Locations;

namespace GameServer
{
    internal static class SpecialDestinationContent
    {
        public static List<SpecialLocation> Locations() => new List<SpecialLocation>
        {
            new SpecialLocation
            {
                Id = 101,
                Key = new LocationKey(101),
                Name = "Carnival Pier",
                EnergyCost = 1,
                LevelRangeStart = 2,
                LevelRangeEnd = 50,
                LevelRequirement = 2,
                StartDate = DateTime.UtcNow.Date,
                DurationTicks = TimeSpan.FromDays(14).Ticks,
                Metadata = new Dictionary<string, string>()
            }
        };
    }
}
