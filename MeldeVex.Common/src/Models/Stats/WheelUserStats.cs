/*
 * Keeps a player's counters as a dictionary of string keys to longs, plus standard-round stats.
 * UpdateStats adds deltas, creating keys at 0 when absent, and then adjusts the daily win streak.
 * Equality compares only the dictionary.
 */
using System;
using System.Linq;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Stats
{
    // All WheelStats are being converted from floats to longs with a basic 
    // conversion of float * 100000.
    [ProtoContract]
    public class WheelUserStats
    {
        [ProtoMember(1)]
        public System.Collections.Generic.Dictionary<string, long> Stats { get; set; }

        [ProtoMember(3)]
        public StandardRoundStats StandardRoundStats { get; set; }

        public WheelUserStats()
        {
            Stats = new System.Collections.Generic.Dictionary<string, long>();
            StandardRoundStats = new StandardRoundStats();
        }

        /// <summary>
        /// A missing key and a null or empty dictionary all read as 0.
        /// </summary>
        public long GetStat(string stat)
        {
            if (Stats == null || Stats.Count == 0)
            {
                return 0;
            }
            return Stats.ContainsKey(stat) ? Stats[stat] : 0;
        }

        /// <summary>
        /// Returns null when there are no stats at all, but an empty dictionary when stats exist
        /// and none match the prefix.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, long> GetStats(string statsPrefix)
        {
            if (Stats == null || Stats.Count == 0)
            {
                return null;
            }

            return Stats.Where(kvp => kvp.Key.StartsWith(statsPrefix))
                        .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

        }

        /// <summary>
        /// Values are added, so a negative value lowers a counter; for example, {ShowsWon: 1} on a
        /// stored 4 gives 5.
        /// </summary>
        public void UpdateStats(System.Collections.Generic.Dictionary<string, int> updates)
        {
            foreach (var statPair in updates)
            {
                if (!Stats.ContainsKey(statPair.Key))
                {
                    Stats.Add(statPair.Key, 0);
                }

                Stats[statPair.Key] += statPair.Value;
            }

            ApplyStreakLogicToStats(updates);
        }
        private void ApplyStreakLogicToStats(System.Collections.Generic.Dictionary<string, int> updates)
        {
            // A win takes priority: ShowsWon extends DailyWinStreak by its count, ShowsCompleted
            // alone resets it to 0, and a batch with neither leaves it unchanged.
            if (updates.ContainsKey(WheelStats.ShowsWon))
            {
                Stats[WheelStats.Show.DailyWinStreak] = Stats.GetValueOrDefault(WheelStats.Show.DailyWinStreak, 0) + updates[WheelStats.ShowsWon];
            }
            else if (updates.ContainsKey(WheelStats.ShowsCompleted))
            {
                Stats[WheelStats.Show.DailyWinStreak] = 0;
            }
        }

        public override bool Equals(object obj)
        {
            var otherObject = obj as WheelUserStats;
            if (otherObject == null || (Stats.Count != otherObject.Stats.Count))
                return false;

            if (ReferenceEquals(this, otherObject))
                return true;

            // Counts already match, so every key being present in the other dictionary with an
            // equal value means the two dictionaries are identical.
            return !Stats.Any(kvp => !otherObject.Stats.ContainsKey(kvp.Key) || (otherObject.Stats[kvp.Key] != kvp.Value));
        }

        public override int GetHashCode()
        {
            return Stats.GetHashCode();
        }
    }
}
