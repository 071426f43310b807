/*
 * Combines an achievement definition with one user's progress on it. Create copies a definition
 * into a new instance and attaches metric progress, status and expiry; ToDto strips the definition
 * back out into a compact AchievementProgressDto for progress responses. The obsolete Reward
 * properties expose the first entry of AchievementRewards as single values.
 */
using System;
using System.Linq;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class AchievementWithProgress : Achievement
    {
        [ProtoMember(1)]
        public long MetricProgress { get; set; }

        [ProtoMember(2)]
        public AchievementStatus Status { get; set; }

        [ProtoMember(3)]
        public virtual DateTime? ValidTo { get; set; }

        /// <summary>
        /// Keeps only Id and the three progress fields; title, rewards and the rest of the
        /// definition are dropped.
        /// </summary>
        public AchievementProgressDto ToDto()
        {
            return new AchievementProgressDto
            {
                Id = Id,
                MetricProgress = MetricProgress,
                Status = Status,
                ValidTo = ValidTo
            };
        }

        /// <summary>
        /// Copies the definition's values one by one. AchievementRewards is assigned by reference,
        /// so the new instance and the source share one list, and a change to that list shows in
        /// both.
        /// </summary>
        public static AchievementWithProgress Create(Achievement achievement, long metricProgress, AchievementStatus status, DateTime? validTo)
        {
            return new AchievementWithProgress
            {
                Id = achievement.Id,
                Title = achievement.Title,
                Description = achievement.Description,
                Type = achievement.Type,
                Scope = achievement.Scope,
                TrackingMethod = achievement.TrackingMethod,
                IncrementMode = achievement.IncrementMode,
                Metric = achievement.Metric,
                MetricQuantity = achievement.MetricQuantity,
                ShowProgress = achievement.ShowProgress,
                Order = achievement.Order,
                DailyAchievementDate = achievement.DailyAchievementDate,
                DailyAchievementSequence = achievement.DailyAchievementSequence,
                AchievementRewards = achievement.AchievementRewards,
                Metadata = achievement.Metadata,
                StartDate = achievement.StartDate,
                EndDate = achievement.EndDate,
                MetricProgress = metricProgress,
                Status = status,
                ValidTo = validTo,
            };
        }

        /// <summary>
        /// Defaults for a user with no recorded progress: metric 0, status Incomplete and no
        /// ValidTo.
        /// </summary>
        public static AchievementWithProgress Create(Achievement achievement)
        {
            return Create(achievement, 0, AchievementStatus.Incomplete, null);
        }

        [Obsolete]
        public int? RewardQuantity
        {
            get
            {
                // Returns null when AchievementRewards.IsNullOrEmpty() holds; rewards after the
                // first are ignored, here and in the two properties below.
                if (AchievementRewards.IsNullOrEmpty())
                    return null;

                return AchievementRewards.First().Quantity;
            }
        }

        [Obsolete]
        public string RewardCommodityKey
        {
            get
            {
                if (AchievementRewards.IsNullOrEmpty())
                    return null;

                return AchievementRewards.First().CommodityKey;
            }
        }
        [Obsolete]
        public int? RewardType
        {
            get
            {
                if (AchievementRewards.IsNullOrEmpty())
                    return null;

                var rw = AchievementRewards.First();
                // Ordinal, case-sensitive match: a first reward keyed "Stars" yields the Currency
                // value, while "stars" or any other key yields InventoryItem.
                return rw.CommodityKey == "Stars" ? (int)CommodityType.Currency : (int)CommodityType.InventoryItem;
            }
        }
    }
}
