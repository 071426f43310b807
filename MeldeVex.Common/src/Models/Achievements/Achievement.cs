/*
 * Builds the synthetic daily-reward meta achievement and gives each achievement lazy access to its
 * JSON Metadata string. GetMetadata parses Metadata once into a cached dictionary. GetMetadataItem
 * reads one key from that dictionary with empty-string fallbacks, and GetIconName reads the icon
 * key through the same path.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;
using TorneVik.Common.Enums;


namespace MeldeVex.Common.Models.Achievements
{
    [ProtoContract]
    public class Achievement : AchievementWithProgress
    {
        #region Daily Rewards

        public const string DailyRewardAchievementMetric = "DAILY_REWARD";
        public const int DailyRewardAchievementId = -5000;

        /// <summary>
        /// Status comes from the counts: quantity 5 with progress 3 gives Incomplete, while
        /// progress 5 or 6 gives ReadyForCompletion. Order is int.MinValue so this entry sorts
        /// ahead of any other under ascending Order.
        /// </summary>
        public static Achievement GetDailyRewardAchievement(AchievementReward dailyReward, int progress, int quantity)
        {
            var achievement = new Achievement
            {
                Id = DailyRewardAchievementId,
                Title = "Complete all daily goals",
                Type = AchievementType.MetaAchievement,
                Scope = AchievementScope.Daily,
                TrackingMethod = AchievementTrackingMethod.AchievementBased,
                AchievementRewards = new List<AchievementReward> { dailyReward },
                Metric = DailyRewardAchievementMetric,
                Order = int.MinValue,
                IncrementMode = AchievementIncrementMode.Set,
                ShowProgress = true,
                MetricQuantity = quantity,
                MetricProgress = progress,
                Status = quantity > progress ? AchievementStatus.Incomplete : AchievementStatus.ReadyForCompletion,
                Metadata = "{\"IconSpriteName\":\"misc\",\"deepLink\":\"wof://game/achievements/open?\"}",
            };

            return achievement;
        }

        #endregion

        public Dictionary<string, object> GetMetadata()
        {
            // Parsing runs only while nothing is cached, so once a dictionary is stored, later
            // changes to Metadata are not picked up. Null or empty Metadata returns null.
            if (_metadata == null && !string.IsNullOrEmpty(Metadata))
            {
                _metadata = CommonServiceFactory.GetService<IJsonSerializer>().DeserializeMetadata(Metadata);
            }

            return _metadata;
        }

        /// <summary>
        /// Not marked as a ProtoMember, so the parsed cache is not part of the serialized contract.
        /// </summary>
        private Dictionary<string, object> _metadata;

        public string GetMetadataItem(string metadataKey)
        {
            var metadata = GetMetadata();
            // Missing metadata and a missing key both give an empty string, but a key whose value
            // is null gives null.
            if (metadata == null || metadata.Count == 0)
            {
                return string.Empty;
            }
            return metadata.ContainsKey(metadataKey) ? metadata[metadataKey]?.ToString() : string.Empty;
           
        }

        public string GetIconName()
        {
            return GetMetadataItem("IconSpriteName");
        }
    }
}
