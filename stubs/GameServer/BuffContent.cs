// Stand-in for the game's server: the buffs it knows (the buffs manifest), as plain data: each a commodity of the
// Buffs category whose holder has its effect for its duration from when it was credited (a crafted prize plan gives
// one: CraftingContent).
using System;
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using MeldeVex.Common.Models.Inventory;
using TorneVik.Common;
using TorneVik.Common.Modules.Buffs;

namespace GameServer
{
    internal static class BuffContent
    {
        public const string ExtraTime = "Buff.TurnTimeBonus.10";

        /// <summary>The buffs, by commodity key: 10 more seconds a turn, for an hour.</summary>
        public static readonly Dictionary<string, BuffDto> Buffs = new[]
        {
            Buff(ExtraTime, "TurnTimeBonus", "Extra time", "10 more seconds a turn", TimeSpan.FromHours(1), ("Seconds", "10"))
        }.ToDictionary(b => b.CommodityKey);

        private static BuffDto Buff(string key, string category, string name, string description, TimeSpan? duration, params (string Key, string Value)[] metaData) => new BuffDto
        {
            Id = key, CommodityKey = key, Category = category, Type = category, Name = name, Description = description, Duration = duration,
            MetaData = metaData.ToDictionary(m => m.Key, m => m.Value)
        };

        public static IEnumerable<WheelCommodityDto> Commodities => Buffs.Values.Select(b => new WheelCommodityDto
        {
            Key = b.CommodityKey, CategoryKey = CommodityKeys.CategoryKeys.Buffs, Name = b.Name
        });

        /// <summary>
        /// The account's buffs still in effect: each buff it holds, from the last time it was credited for its duration
        /// (a permanent one for good).
        /// </summary>
        public static List<UserBuffDto> Active(Account user) => Buffs.Values.Where(b => user.Count(b.CommodityKey) > 0).Select(b => new UserBuffDto
        {
            Id = user.Id + "-" + b.CommodityKey, CommodityKey = b.CommodityKey, Category = b.Category, Type = b.Type,
            Expiry = b.Duration == null ? (DateTime?)null : user.Inventory[b.CommodityKey].Modified + b.Duration.Value
        }).Where(b => b.Expiry == null || b.Expiry > DateTime.UtcNow).ToList();
    }
}
