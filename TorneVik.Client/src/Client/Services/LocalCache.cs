namespace TorneVik.Client.Services {

using JetBrains.Annotations;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds an in-memory cache of objects.
/// </summary>
public static class LocalCache {

    #region Private Class CacheResult

    /// <summary>
    /// Pairs a cached object with an optional absolute UTC expiry. A null ValidUntil means the
    /// entry never expires.
    /// </summary>
    private class CacheResult {

        public CacheResult([NotNull] object obj, TimeSpan? validFor) {
            Object = obj;
            if (validFor != null) {
                // The expiry is fixed once, when the entry is created. For example, an entry
                // stored at time t with validFor of 5 minutes counts as expired on any Get after t
                // + 5 minutes.
                ValidUntil = DateTime.UtcNow.Add(validFor.Value);
            }
        }

        public object Object { get; }

        public DateTime? ValidUntil { get; }

    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Every access to Cache goes through this one lock, because Dictionary does not support
    /// concurrent writers.
    /// </summary>
    private static readonly object Lock = new object();
    private static readonly Dictionary<CacheKey, CacheResult> Cache =
        new Dictionary<CacheKey, CacheResult>();

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets an object from the in-memory cache. Returns <c>null</c> if the object
    /// is not cached.
    /// </summary>
    /// <returns>The cached object.</returns>
    [CanBeNull]
    public static object Get([NotNull] CacheKey key) {
        if (key == null) throw new ArgumentNullException("key");
        CacheResult result = null;
        lock (Lock) {
            if (Cache.ContainsKey(key)) {
                result = Cache[key];
            }
        }
        if (result == null) {
            return null;
        }
        // Expired entries are only removed here, when they are read. Until then they still take
        // memory and still count for Exists.
        if (result.ValidUntil != null && DateTime.UtcNow > result.ValidUntil.Value) {
            Remove(key);
            return null;
        }
        return result.Object;
    }

    /// <summary>
    /// Gets an object from the in-memory cache, assuming it is of type <typeparamref name="T"/>.
    /// Returns the default for <typeparamref name="T"/> if the object is not cached.
    /// </summary>
    [CanBeNull]
    public static T Get<T>([NotNull] CacheKey key) {
        if (key == null) throw new ArgumentNullException("key");
        var result = Get(key);
        // The cast throws InvalidCastException if the key holds an object of another type.
        return result == null ? default(T) : (T) result;
    }

    /// <summary>
    /// This method first checks the in-memory cache for an instance of a 
    /// cached item. If it exists, return it, otherwise create it using the 
    /// given delegate, cache it, and return it.
    /// </summary>
    [CanBeNull]
    public static T GetOrCreate<T>([NotNull] CacheKey key, [NotNull] Func<T> creator, [CanBeNull] TimeSpan? validFor = null) {
        if (key == null) throw new ArgumentNullException("key");
        if (creator == null) throw new ArgumentNullException("creator");
        var cached = Get(key);
        var item = cached == null ? default(T) : (T) cached;
        // If creator returns null, Set removes the key, so the next call runs creator again.
        if (cached == null) {
            item = creator();
            Set(key, item, validFor);
        }
        return item;
    }

    /// <summary>
    /// Caches the given object in the in-memory cache, mapping <paramref name="key"/> to <paramref name="obj"/>
    /// in a one-to-one relationship, and overwriting any object already cached
    /// with <paramref name="key"/>. If <paramref name="obj"/> is <c>null</c>,
    /// the cached object will be removed instead.
    /// </summary>
    public static void Set([NotNull] CacheKey key, [CanBeNull] object obj, [CanBeNull] TimeSpan? validFor = null) {
        if (key == null) throw new ArgumentNullException("key");
        // A null object means "forget this key" rather than caching null.
        if (obj == null) {
            Remove(key);
        } else {
            var result = new CacheResult(obj, validFor);
            lock (Lock) {
                Cache[key] = result;
            }
        }
    }

    /// <summary>
    /// Removes the cached object from the in-memory cache.
    /// </summary>
    public static void Remove([NotNull] CacheKey key) {
        if (key == null) throw new ArgumentNullException("key");
        lock (Lock) {
            Cache.Remove(key);
        }
    }

    /// <summary>
    /// Call this on OnDidReceiveMemoryWarning
    /// </summary>
    public static void OnDidReceiveMemoryWarning() {
        // Drops every entry, including ones that have not expired yet.
        Flush();
    }

    /// <summary>
    /// Clears the in-memory cache of all objects.
    /// </summary>
    public static void Flush() {
        lock (Lock) {
            Cache.Clear();
        }
    }

    /// <summary>
    /// Returns whether or not an object with <paramref name="key"/> exists in the cache.
    /// </summary>
    public static bool Exists([NotNull] CacheKey key) {
        if (key == null) throw new ArgumentNullException("key");
        lock (Lock) {
            // Expiry is not checked here, so this can return true for an entry that Get would
            // report as missing.
            return Cache.ContainsKey(key);
        }
    }

    #endregion

}
}
