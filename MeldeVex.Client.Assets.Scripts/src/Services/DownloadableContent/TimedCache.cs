/*
 * Keeps values by key and expires those not read or written within a time-to-live. A dictionary
 * holds each value with a node in a linked list ordered from least to most recently used; reads
 * and writes stamp the node with seconds since the cache was built and move it to the end, so the
 * oldest entry sits at the front. CheckTimeout walks from the front and lets a cleanup delegate
 * decide whether each expired entry is dropped.
 */
using System;
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Services.DownloadableContent {
    public class TimedCache<TKey, TValue> {

        /// <summary>
        /// Holds the key too, so a node taken from the list front can find its dictionary entry.
        /// </summary>
        class AccessTimeElement<T> {
            public readonly T Key;

            public AccessTimeElement(double time, T key) {
                Time = time;
                Key = key;
            }

            public double Time {
                get;
                set;
            }
        }

        class TimedCacheElement<TElKey, TElValue> {
            public TElValue Value { get; set; }
            public LinkedListNode<AccessTimeElement<TElKey>> ListNode { get; set; }
        }

        public delegate bool CacheElementCleanupDelegate<in TVal>(TVal element);

        private readonly double _ttl;
        private readonly LinkedList<AccessTimeElement<TKey>> _accessTimeSortedList;
        private readonly Dictionary<TKey, TimedCacheElement<TKey, TValue>> _cache;
        private readonly CacheElementCleanupDelegate<TValue> _cleanupDelegate;
        private readonly DateTime _baselineTime;

        public TimedCache(double ttl, CacheElementCleanupDelegate<TValue> cleanupDelegate) {
            _accessTimeSortedList = new LinkedList<AccessTimeElement<TKey>>();
            _cache = new Dictionary<TKey, TimedCacheElement<TKey, TValue>>();
            _baselineTime = DateTime.UtcNow;

            _ttl = ttl;
            _cleanupDelegate = cleanupDelegate;
        }

        public bool ContainsKey(TKey key) {
            return _cache.ContainsKey(key);
        }

        /// <summary>
        /// Reading counts as use: the entry's time is renewed and its node moved to the end. The
        /// key must be present, since a missing one throws KeyNotFoundException from the
        /// dictionary.
        /// </summary>
        public TValue this[TKey key] {
            get {
                TimedCacheElement<TKey, TValue> cacheElement = _cache[key];
                if (cacheElement == null) {
                    return default(TValue);
                }

                double curTime = (DateTime.UtcNow - _baselineTime).TotalSeconds;

                cacheElement.ListNode.Value.Time = curTime;
                _accessTimeSortedList.Remove(cacheElement.ListNode);
                _accessTimeSortedList.AddLast(cacheElement.ListNode);
                return cacheElement.Value;
            }
            // Overwriting a key removes its old list node and adds a fresh one at the end of the
            // list.
            set {
                TimedCacheElement<TKey, TValue> existing;
                if (_cache.TryGetValue(key, out existing) && existing != null && existing.ListNode.List != null) {
                    _accessTimeSortedList.Remove(existing.ListNode);
                }
                var curTime = (DateTime.UtcNow - _baselineTime).TotalSeconds;
                var node = new LinkedListNode<AccessTimeElement<TKey>>(new AccessTimeElement<TKey>(curTime, key));
                _cache[key] = new TimedCacheElement<TKey, TValue> {
                    Value = value,
                    ListNode = node,
                };
                _accessTimeSortedList.AddLast(node);
            }
        }

        /// <summary>
        /// Handles at most maxRemovalCount front entries whose time is below now minus the TTL.
        /// Example: TTL 10 and now 25 give threshold 15; an entry last used at 14 is offered to the
        /// delegate, one at 16 stops the walk. An entry the delegate keeps is read again, moving it
        /// to the end with a fresh time, and still counts toward the limit.
        /// </summary>
        public void CheckTimeout(int maxRemovalCount = 1) {
            if (_accessTimeSortedList.Count == 0) {
                return;
            }

            double curTime = (DateTime.UtcNow - _baselineTime).TotalSeconds;
            double timeThreshold = curTime - _ttl;

            var currentNode = _accessTimeSortedList.First;
            int removalCount = 0;
            while (currentNode != null && removalCount < maxRemovalCount && currentNode.Value.Time < timeThreshold) {
                TValue removedElement = _cache[currentNode.Value.Key].Value;
                bool remove = _cleanupDelegate.Invoke(removedElement);

                if (remove) {
                    _cache.Remove(currentNode.Value.Key);
                    _accessTimeSortedList.Remove(currentNode);
                }
                else {
                    // Accessing the key will push the element back to the end of the queue
                    TValue touched = this[currentNode.Value.Key];
                }

                removalCount++;
                currentNode = _accessTimeSortedList.First;
            }
        }

        /// <summary>
        /// Offers every value to the delegate and then clears all entries, whatever the delegate
        /// returned.
        /// </summary>
        public void Purge() {
            foreach (var kvp in _cache) {
                _cleanupDelegate.Invoke(kvp.Value.Value);
            }

            _cache.Clear();
            _accessTimeSortedList.Clear();
        }
    }
}
