// Stand-in for the game's server: the content of profiles, as plain data: the head-to-head ranks a player's profile
// names (the rank a player without one holds is the first), in a cycle running through the week, and the goals
// (achievements) a player reaches by what it does: stars earned, shows completed, wheel spins, and daily ones of the day.
using System;
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.HeadToHead;
using MeldeVex.Common.Models.Inventory;
using TorneVik.Common;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;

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
                RankConfig = new MetaGameRankConfig { OrderedRanks = MetaGameRanks }
            };
        }

        /// <summary>A goal: the metric it belongs to, its title, what reaches it and its reward.</summary>
        private sealed class Goal
        {
            public int Id;
            public string Metric, Title, RewardKey;
            public int Quantity, Reward;
            public bool Daily;
            public Func<Account, long> Progress;
        }

        private static Goal Make(int id, string metric, string title, int quantity, Func<Account, long> progress, string rewardKey, int reward, bool daily = false) =>
            new Goal { Id = id, Metric = metric, Title = title, Quantity = quantity, Progress = progress, RewardKey = rewardKey, Reward = reward, Daily = daily };

        /// <summary>Each metric's goals, in order; a daily goal counts what the player did today.</summary>
        private static readonly Goal[] AllGoals =
        {
            Make(200001, "StarsEarned", "Earn 20 stars", 20, a => a.Count(CommodityKeys.XP), CommodityKeys.Diamonds, 5),
            Make(200002, "StarsEarned", "Earn 100 stars", 100, a => a.Count(CommodityKeys.XP), CommodityKeys.Dollars, 250),
            Make(200003, "StarsEarned", "Earn 500 stars", 500, a => a.Count(CommodityKeys.XP), CommodityKeys.Diamonds, 5),
            Make(200101, "ShowsCompleted", "Complete a show", 1, a => a.Stat("ShowsCompleted"), CommodityKeys.Dollars, 100),
            Make(200102, "ShowsCompleted", "Complete 10 shows", 10, a => a.Stat("ShowsCompleted"), CommodityKeys.Diamonds, 2),
            Make(200201, "WheelSpins", "Spin the wheel 10 times", 10, a => a.Stat("Show.SpinWheel"), CommodityKeys.Hint, 1),
            Make(300001, "DailyShows", "Complete 2 shows today", 2, a => a.DailyStat("ShowsCompleted"), CommodityKeys.Tickets, 2, daily: true),
            Make(300101, "DailySpins", "Spin the wheel 5 times today", 5, a => a.DailyStat("Show.SpinWheel"), CommodityKeys.Dollars, 200, daily: true)
        };

        /// <summary>The player's goals (the daily ones, or the others) by metric, with its progress and their status.</summary>
        public static Dictionary<string, List<Achievement>> Goals(Account account, bool daily)
        {
            var today = DateTime.UtcNow.Date;
            var goals = AllGoals.Where(g => g.Daily == daily).Select((goal, order) =>
            {
                var progress = goal.Progress(account);
                var achievement = new Achievement
                {
                    Id = goal.Id,
                    Title = goal.Title,
                    Description = goal.Title,
                    Type = AchievementType.MetaAchievement,
                    Scope = daily ? AchievementScope.Daily : AchievementScope.Default,
                    TrackingMethod = AchievementTrackingMethod.ServerTracks,
                    Metric = goal.Metric,
                    MetricQuantity = goal.Quantity,
                    MetricProgress = Math.Min(progress, goal.Quantity),
                    ShowProgress = true,
                    Order = order + 1,
                    DailyAchievementDate = daily ? today : (DateTime?)null,
                    ValidTo = daily ? today.AddDays(1) : (DateTime?)null,
                    AchievementRewards = new List<AchievementReward> { new AchievementReward { CommodityKey = goal.RewardKey, Quantity = goal.Reward } }
                };
                achievement.Status = progress < goal.Quantity ? AchievementStatus.Incomplete
                    : account.Granted.Contains(GrantOf(achievement)) ? AchievementStatus.Complete : AchievementStatus.ReadyForCompletion;
                return achievement;
            }).GroupBy(a => a.Metric).ToDictionary(g => g.Key, g => g.ToList());
            if (!daily) return goals;
            // The daily meta goal (the event lobby's daily row): today's daily goals claimed, of them all.
            var dailyGoals = goals.Values.SelectMany(g => g).ToList();
            var meta = Achievement.GetDailyRewardAchievement(new AchievementReward { CommodityKey = CommodityKeys.Diamonds, Quantity = 3 },
                dailyGoals.Count(a => a.Status == AchievementStatus.Complete), dailyGoals.Count);
            meta.DailyAchievementDate = today;
            meta.ValidTo = today.AddDays(1);
            meta.Status = meta.MetricProgress < meta.MetricQuantity ? AchievementStatus.Incomplete
                : account.Granted.Contains(GrantOf(meta)) ? AchievementStatus.Complete : AchievementStatus.ReadyForCompletion;
            goals[Achievement.DailyRewardAchievementMetric] = new List<Achievement> { meta };
            return goals;
        }

        /// <summary>
        /// The vanity frames a new account holds (the code expects a player to hold default frames, and equips one at
        /// random while none is): plain frames of no location, of which the player chooses one in its profile.
        /// </summary>
        public static readonly WheelCommodityDto[] StartingFrames = { Frame("Classic", "Classic frame"), Frame("Marquee", "Marquee frame") };

        private static WheelCommodityDto Frame(string name, string title) => new WheelCommodityDto
        {
            Key = CommodityKeys.VanityFrames + name, CategoryKey = CommodityKeys.CategoryKeys.VanityFramesCategory,
            Name = title, VanityFrameDescription = "A frame every player starts with", SocialFrameIconName = name.ToLowerInvariant()
        };

        /// <summary>The one-time grant of completing an achievement: once, or a daily one once on its day.</summary>
        public static string GrantOf(Achievement achievement) =>
            "achievement/" + achievement.Id + (achievement.Scope == AchievementScope.Daily ? "/" + achievement.DailyAchievementDate.Value.ToString("yyyy-MM-dd") : "");
    }
}
