/*
 * Carries a player's achievement state in a protobuf response: the main collection, the daily and
 * seasonal collections, XP and level. Lookups search the main collection's meta groups first, then
 * the daily ones, and then fall back to the main level or tournament-frame list. Seasonal
 * collections are never searched here.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Achievements
{

    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class AchievementResponse
    {
        /// <summary>
        /// The defaults keep every collection non-null and start Level at 1, so
        /// GetCurrentLevelAchievement on a fresh response returns null.
        /// </summary>
        public AchievementResponse()
        {
            Achievements = new AchievementCollection();
            DailyAchievements = new AchievementCollection();
            SeasonalAchievements = new List<AchievementCollection>();
            Level = 1;
        }

        [ProtoMember(1)]
        public AchievementCollection Achievements { get; set; }

        [ProtoMember(2)]
        public AchievementCollection DailyAchievements { get; set; }

        [ProtoMember(3)]
        public List<AchievementCollection> SeasonalAchievements { get; set; }

        [ProtoMember(4)]
        public int XP { get; set; }

        [ProtoMember(5)]
        public int Level { get; set; }

        public Achievement GetLevelAchievement(int level)
        {
            // - 2 because level 1 has no achievement associated with it
            var index = level - 2;
            // Worked range: with 3 level entries, levels 2, 3 and 4 map to indices 0 to 2. Level 1
            // (index -1) and level 5 (index 3) return null.
            if (Achievements.Level == null || Achievements.Level.Count == 0 || index > Achievements.Level.Count - 1 || index < 0)
            {
                return null;
            }

            return Achievements.Level[index];
        }

        public Achievement GetCurrentLevelAchievement()
        {
            return GetLevelAchievement(Level);
        }

        #region FindAchievement

        /// <summary>
        /// Main matches come before daily ones. The list from the main collection is built fresh,
        /// so appending to it leaves the stored data untouched.
        /// </summary>
        public List<Achievement> FindAllMetaAchievements(System.Func<Achievement, bool> predicate)
        {
            var list = Achievements.FindAllMetaAchievements(predicate);
            list.AddRange(DailyAchievements.FindAllMetaAchievements(predicate));
            return list;
        }

        public Achievement Find(System.Func<Achievement, bool> predicate)
        {
            var achievement = Achievements.FindMeta(predicate);
            if (achievement != null)
            {
                return achievement;
            }
            return DailyAchievements.FindMeta(predicate) ?? FindLevelOrFrame(predicate);
        }

        /// <summary>
        /// internalMetric narrows only the meta lookups; the level or frame fallback ignores it.
        /// </summary>
        public Achievement Find(string internalMetric, System.Func<Achievement, bool> predicate)
        {
            var achievement = Achievements.FindMeta(internalMetric, predicate);
            if (achievement != null)
            {
                return achievement;
            }

            return DailyAchievements.FindMeta(internalMetric, predicate) ?? FindLevelOrFrame(predicate);
        }

        private Achievement FindLevelOrFrame(System.Func<Achievement, bool> predicate)
        {
            // When Level is non-null, even if empty, tournament frames are not searched.
            return Achievements.Level != null ? Achievements.Level.FirstOrDefault(predicate) : Achievements.TournamentFrame?.FirstOrDefault(predicate);
        }

        public List<Achievement> FindTournamentFramesForLeagueTier(int leagueTier)
        {
            if (Achievements.TournamentFrame == null)
            {
                return new List<Achievement>();
            }

            // LeagueTier metadata is compared as text, so a stored 3 matches tier 3 through "3" ==
            // "3". Results sort by Order, then by MetricQuantity.
            return
                Achievements.TournamentFrame.FindAll(ach => ach.GetMetadataItem("LeagueTier") == leagueTier.ToString())
                    .OrderBy(ach => ach.Order)
                    .ThenBy(ach => ach.MetricQuantity)
                    .ToList();
        }

        #endregion
    }
}
