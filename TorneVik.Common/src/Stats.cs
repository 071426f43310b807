/*
 * Wraps a string-keyed dictionary of loosely typed values as a statistics record. Numeric stats
 * are read through GetLong, which accepts longs, numeric strings or other convertible values and
 * treats a missing key as 0. They are written through SetLong, which also stamps a LastUpdated
 * entry with the current UTC time. AddSingleGameStats folds one PlayerSingleGameStats into the
 * running totals. UpdateAccumulateStats turns a score list into High, Low, Count, Total and
 * Average entries named after the score.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorneVik.Common
{
    public class Stats
    {
        private readonly Dictionary<string, object> _underlyingData;

        public Stats() : this(new Dictionary<string, object>())
        {
        }

        /// <summary>
        /// Keeps the given dictionary itself rather than a copy, so the caller and this object see
        /// each other's changes. A null argument gets a fresh empty dictionary.
        /// </summary>
        public Stats(Dictionary<string, object> underlyingData)
        {
          _underlyingData = underlyingData ?? new Dictionary<string, object>(); 
        }

        /// <summary>
        /// This and the Low, High, Count and Total helpers below each append a fixed suffix, e.g.
        /// "Turns" gives "TurnsAverage". Only GetTotalName is static.
        /// </summary>
        public string GetAverageName(string statName)
        {
            return statName + "Average";
        }

        /// <summary>
        /// Returns the live dictionary, including LastUpdated and any Version or LegacyMigrated
        /// entries.
        /// </summary>
        public Dictionary<string, object> GetUnderlyingData()
        {
            return _underlyingData;
        }

        /// <summary>
        /// Copies each entry that is a boxed long or whose ToString parses as a long. Nulls, the
        /// DateTime under LastUpdated and non-numeric strings are left out rather than causing an
        /// error.
        /// </summary>
        public Dictionary<string, long> ToDictionary()
        {
            var result = new Dictionary<string, long>();
            foreach (var underlyingDataKVP in _underlyingData)
            {
                if (underlyingDataKVP.Value != null)
                {
                    if (underlyingDataKVP.Value is long)
                    {
                        result[underlyingDataKVP.Key] = (long) underlyingDataKVP.Value;
                    }
                    else
                    {
                        long valueAsLong;
                        if (long.TryParse(underlyingDataKVP.Value.ToString(), out valueAsLong))
                        {
                            result[underlyingDataKVP.Key] = valueAsLong;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Folds one game's scores into five derived entries. For example, with scores [0, 5, 10]
        /// on an empty record: High becomes 10 and Low becomes 5 because zeros are ignored for the
        /// minimum. Count becomes 3, Total 15, and Average round(15/3) = 5. An empty list changes
        /// nothing, and a null list throws from Any.
        /// </summary>
        public void UpdateAccumulateStats(string scoreName, IList<int> scores)
        {
            if (!scores.Any())
            {
                return;
            }
            var nonZeroScores = scores.Where(m => m != 0).ToList();
            var max = scores.Max();
            var min = nonZeroScores.Any() ? nonZeroScores.Min() : 0;

            SetMax(GetHighName(scoreName), max);
            SetMin(GetLowName(scoreName), min);
            var count = Increment(GetCountName(scoreName), scores.Count);
            var total = Increment(GetTotalName(scoreName), scores.Sum());
            // Average is recomputed from the running Total and Count, not from this call alone.
            // Math.Round rounds halves to even, so a total of 5 over 2 gives 2.
            SetLong(GetAverageName(scoreName), (long)Math.Round(total / (float)count));
        }

        public string GetLowName(string scoreName)
        {
            return scoreName + "Low";
        }

        public string GetHighName(string scoreName)
        {
            return scoreName + "High";
        }

        public string GetCountName(string scoreName)
        {
            return scoreName + "Count";
        }

        public static string GetTotalName(string scoreName)
        {
            return scoreName + "Total";
        }

        /// <summary>
        /// Treats 0 as unset: a stored 0 is replaced by any non-zero value, and a roundMin of 0
        /// never overwrites. For example, with 7 stored, 5 stores 5, while 9 or 0 keeps 7 and
        /// writes nothing, so LastUpdated is not touched either.
        /// </summary>
        public long SetMin(string name, long roundMin)
        {
            var currentValue = GetLong(name);
            return ((currentValue == 0 || roundMin < currentValue) && roundMin != 0) ? SetLong(name, roundMin)
                                                                            : currentValue;
        }

        /// <summary>
        /// A missing entry reads as 0, so a negative amount on a new key stores 0.
        /// </summary>
        public long /* new value */ SetMax(string name, long amount)
        {
            return SetLong(name, Math.Max(amount, GetLong(name)));
        }

        /// <summary>
        /// Read-modify-write on one key. The default step is 1, and a negative amount decrements.
        /// </summary>
        public long /* new value */ Increment(string name, long amount = 1)
        {
            return SetLong(name, GetLong(name) + amount);
        }

        public long /* new value */ Set(string name, long amount)
        {
            return SetLong(name, amount);
        }

        /// <summary>
        /// Writes the raw values directly without going through SetLong, then stamps LastUpdated
        /// once for the whole batch.
        /// </summary>
        public void Set(IEnumerable<KeyValuePair<string, long>> values)
        {
            foreach (var keyValue in values)
            {
                _underlyingData[keyValue.Key] = keyValue.Value;
            }

            _underlyingData["LastUpdated"] = DateTime.UtcNow;
        }

        /// <summary>
        /// GamesPlayed grows on every call. The outcome counters, GamesCompleted, and the score
        /// total, high, low and average change only when GameCompleted is set. Each outcome flag is
        /// checked on its own, so a record with several flags set is counted in each of them.
        /// </summary>
        public Stats AddSingleGameStats(PlayerSingleGameStats player)
        {
            _underlyingData["LastUpdated"] = DateTime.UtcNow;

            this.GamesPlayed += 1;
            if (player.GameCompleted)
            {
                if (player.Tie)
                {
                    this.Ties += 1;
                }
                if (player.Winner)
                {
                    this.Wins += 1;
                }
                if (player.Looser)
                {
                    this.Losses += 1;
                }
                if (player.Resigned)
                {
                    this.Resigns += 1;
                }

                this.GamesCompleted += 1;
                this.TotalScore += player.Score;

                if (player.Score > this.HighScore)
                {
                    this.HighScore = player.Score;
                }

                // As in SetMin, a zero score never becomes LowScore, and a stored 0 counts as
                // unset.
                if ((player.Score < this.LowScore || this.LowScore == 0) && player.Score != 0)
                {
                    this.LowScore = player.Score;
                }
                // GamesCompleted is at least 1 at this point, so the division is defined. For
                // example, a TotalScore of 250 over 3 games stores 83.
                this.AverageScore = (long)Math.Round(this.TotalScore / (float)this.GamesCompleted);
            }

            //Update accumulate stats
            foreach (var accumulationStat in player.AccumulationStats)
            {
                UpdateAccumulateStats(accumulationStat.Key, accumulationStat.Value);
            }

            // Each per-game count is added to the running value stored under the same key.
            foreach (var countStat in player.CountStats)
            {
                Increment(countStat.Key, countStat.Value);
            }

            return this;
        }

        /// <summary>
        /// Selects keys that start with the prefix (StartsWith here is culture-sensitive) and
        /// converts their values the same way GetLong does. A matching non-numeric string throws
        /// FormatException, and a matching DateTime throws InvalidCastException.
        /// </summary>
        public Dictionary<string, long> GetLongs(string namesPrefix)
        {
            return _underlyingData.Where(kvp => kvp.Key.StartsWith(namesPrefix))
                .ToDictionary(kvp => kvp.Key, kvp => 
                    {
                        var stringValue = kvp.Value as string;
                        return stringValue != null ? Int64.Parse(stringValue) : Convert.ToInt64(kvp.Value);
                    });
        }

        /// <summary>
        /// A missing key gives 0. Strings are parsed with Int64.Parse, and other values go through
        /// Convert.ToInt64, which returns 0 for a stored null and rounds doubles.
        /// </summary>
        public long GetLong(string name)
        {
            object value;
            if (_underlyingData.TryGetValue(name, out value))
            {
                var stringValue = value as string;
                return stringValue != null ? Int64.Parse(stringValue) : Convert.ToInt64(value);
            }
            return 0;
        }

        public long SetLong(string name, long value)
        {
            _underlyingData["LastUpdated"] = DateTime.UtcNow;
            _underlyingData[name] = value;
            return value;
        }

        /// <summary>
        /// Returns null both for a missing key and for a value that is not a string.
        /// </summary>
        public string GetString(string name)
        {
            return _underlyingData.ContainsKey(name) ? _underlyingData[name] as string : null;
        }

        public void SetString(string name, string value)
        {
            _underlyingData["LastUpdated"] = DateTime.UtcNow;
            _underlyingData[name] = value;
        }

        /// <summary>
        /// Each named property reads and writes through GetLong and SetLong under the matching
        /// StandardStats key. A += on one of them is therefore a read followed by a write that also
        /// refreshes LastUpdated.
        /// </summary>
        public long Ties
        {
            get { return GetLong(StandardStats.Ties); }
            set { SetLong(StandardStats.Ties, value); }
        }

        public long Wins
        {
            get { return GetLong(StandardStats.Wins); }
            set { SetLong(StandardStats.Wins, value); }
        }

        public long Losses
        {
            get { return GetLong(StandardStats.Losses); }
            set { SetLong(StandardStats.Losses, value); }
        }

        public long Resigns
        {
            get { return GetLong(StandardStats.Resigns); }
            set { SetLong(StandardStats.Resigns, value); }
        }

        public long GamesPlayed
        {
            get { return GetLong(StandardStats.GamesPlayed); }
            set { SetLong(StandardStats.GamesPlayed, value); }
        }

        public long GamesCompleted
        {
            get { return GetLong(StandardStats.GamesCompleted); }
            set { SetLong(StandardStats.GamesCompleted, value); }
        }

        public long HighScore
        {
            get { return GetLong(StandardStats.HighScore); }
            set { SetLong(StandardStats.HighScore, value); }
        }

        public long LowScore
        {
            get { return GetLong(StandardStats.LowScore); }
            set { SetLong(StandardStats.LowScore, value); }
        }

        public long TotalScore
        {
            get { return GetLong(StandardStats.TotalScore); }
            set { SetLong(StandardStats.TotalScore, value); }
        }

        public long AverageScore
        {
            get { return GetLong(StandardStats.AverageScore); }
            set { SetLong(StandardStats.AverageScore, value); }
        }

        public int? Version
        {
            get { return _underlyingData.Get<int?>("Version"); }
            set { _underlyingData.Set("Version", value); }
        }

        /// <summary>
        /// Counts all entries, including LastUpdated and any Version or LegacyMigrated keys.
        /// </summary>
        public int Count()
        {
            return _underlyingData.Count;
        }

        public bool LegacyMigrated
        {
            get { return _underlyingData.Get<bool>("LegacyMigrated"); }
            set { _underlyingData.Set("LegacyMigrated", value); }
        }
    }
}
