/*
 * Groups achievements into string-keyed meta groups plus tournament-frame and level lists, all
 * protobuf-serialized. It offers predicate searches over the meta groups.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;

namespace MeldeVex.Common.Models.Achievements
{
    [ProtoContract]
    public class AchievementCollection
    {
        [ProtoMember(1)]
        public Dictionary<string, List<Achievement>> Meta { get; set; }

        [ProtoMember(2)]
        public List<Achievement> TournamentFrame { get; set; }

        [ProtoMember(3)]
        public List<Achievement> Level { get; set; }

        /// <summary>
        /// Returns a fresh list, which is empty when Meta is null or empty. It holds every match
        /// from every group, in dictionary enumeration order.
        /// </summary>
        public List<Achievement> FindAllMetaAchievements(System.Func<Achievement, bool> predicate)
        {
            var result = new List<Achievement>();

            if (Meta == null || Meta.Count == 0)
            {
                return result;
            }

            foreach (var achievementGroup in Meta)
            {
                result.AddRange(achievementGroup.Value.Where(predicate));
            }

            return result;
        }

        /// <summary>
        /// Takes the first match from the first group that has one, and gives null when Meta is
        /// null or nothing matches.
        /// </summary>
        public Achievement FindMeta(System.Func<Achievement, bool> predicate)
        {
            return Meta?.Select(kvp => kvp.Value.FirstOrDefault(predicate)).FirstOrDefault(achievement => achievement != null);
        }

        /// <summary>
        /// Only the group stored under internalMetric is searched, and an absent key gives null.
        /// </summary>
        public Achievement FindMeta(string internalMetric, System.Func<Achievement, bool> predicate)
        {
            return Meta != null && Meta.ContainsKey(internalMetric) ? Meta[internalMetric].FirstOrDefault(predicate) : null;
        }
    }
}
