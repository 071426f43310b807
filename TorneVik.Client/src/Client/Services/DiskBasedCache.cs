namespace TorneVik.Client.Services {

using JetBrains.Annotations;
using System;
using TorneVik.Common;

/// <summary>
/// An in-memory cache that persists objects to disk. 
/// </summary>
public static class DiskBasedCache {

    #region Private Constants

    /// <summary>
    /// This is the subfolder under PersistentDataPath that holds every cache file. Renaming it
    /// leaves existing files unreachable.
    /// </summary>
    private const string CacheDirectory = "DiskBasedCacheDirectory";

    #endregion

    #region Private Logger

    private static readonly ILogger Logger;

    #endregion

    #region Public Properties

    /// <summary>
    /// An optional suffix to use for all filenames. Useful for updating
    /// client with latest version of DiskBasedCache.
    /// </summary>
    public static string CacheVersionSuffix { get; set; }

    #endregion

    #region Static Constructor

    /// <summary>
    /// Failures are logged instead of thrown. An exception escaping a static constructor would make
    /// the whole type unusable through TypeInitializationException.
    /// </summary>
    static DiskBasedCache() {
        Logger = LogManager.Instance.GetLogger(null);
        // Set before the early return so FilePath always has a non-null suffix, even when
        // persistence is off.
        CacheVersionSuffix = string.Empty;
        if (!TorneVikServices.IsFilePersistenceEnabled) {
            return;
        }
        try {
            var path = System.IO.Path.Combine(IOUtility.PersistentDataPath, CacheDirectory);
            if (!System.IO.Directory.Exists(path)) {
                System.IO.Directory.CreateDirectory(path);
            }
        } catch (Exception e) {
            Logger.ErrorException("Failed to initialize storage location for DiskBasedCache", e);
        }

    }

    #endregion

    #region Public Methods

    /// <summary>
    /// First checks the in-memory cache using LocalCache.Get(). If that fails,
    /// attempts to retrieve the object <paramref name="key"/> from disk.
    /// If it exists, caches it in the in-memory cache via a call
    /// to LocalCache.Set(). Returns the object, or the default if it could not be loaded.
    /// </summary>
    [CanBeNull]
    public static T Get<T>([NotNull] CacheKey key) where T : new() {
        if (key == null) throw new ArgumentNullException("key");
        var obj = LocalCache.Get<T>(key);
        // The disk is only read on a memory miss, and the read is synchronous on the caller's
        // thread.
        if (obj == null && TorneVikServices.IsFilePersistenceEnabled) {
            obj = LocalStorage.GetObject<T>(FilePath(key));
            if (obj != null) {
                // The loaded object is put back in memory with no expiry.
                LocalCache.Set(key, obj);
            }
        }
        return obj;
    }

    /// <summary>
    /// First checks the in-memory cache using LocalCache.Get(). If that fails,
    /// attempts to retrieve the object <paramref name="key"/> from disk asynchronously.
    /// If it exists, caches it in the in-memory cache via a call
    /// to LocalCache.Set(). Calls back with the object, or the default if it could not be loaded.
    /// </summary>
    public static void GetAsync<T>([NotNull] CacheKey key, [NotNull] Action<T> callback) where T : new() {
        if (key == null) throw new ArgumentNullException("key");
        if (callback == null) throw new ArgumentNullException("callback");
        var obj = LocalCache.Get<T>(key);
        if (obj == null) {
            if (TorneVikServices.IsFilePersistenceEnabled) {
                // On every path the callback is invoked exactly once: with the memory copy, the
                // disk result, or the default.
                LocalStorage.GetObjectAsync(FilePath(key), (T data) => {
                    if (data != null) {
                        LocalCache.Set(key, data);
                    }
                    callback(data);
                });
            } else {
                callback(default(T));
            }
        } else {
            callback(obj);
        }
    }

    /// <summary>
    /// This method first checks the in-memory cache and the object store for an 
    /// instance of a cached item. If it exists, returns it. Otherwise creates it 
    /// using the given delegate, and caches it in the in-memory cache.
    /// </summary>
    [CanBeNull]
    public static T GetOrCreate<T>([NotNull] CacheKey key, [NotNull] Func<T> creator) where T : new() {
        if (key == null) throw new ArgumentNullException("key");
        if (creator == null) throw new ArgumentNullException("creator");
        var item = Get<T>(key);
        if (item == null) {
            item = creator();
            // Persists the new item. A null result from creator deletes the key from memory and
            // disk instead.
            Set(key, item);
        }
        return item;
    }

    /// <summary>
    /// This method first checks the in-memory cache and the object store for an 
    /// instance of a cached item. If it exists, async calls callback with cached obj.
    /// Otherwise creates it using the given delegate, passes it to the callback,
    /// and caches it in the in-memory cache (and persists if enabled).
    /// </summary>
    public static void GetOrCreateAsync<T>([NotNull] CacheKey key, [NotNull] Func<T> creator, 
        [NotNull] Action<T> callback) where T : new() {
        if (key == null) throw new ArgumentNullException("key");
        if (creator == null) throw new ArgumentNullException("creator");
        if (callback == null) throw new ArgumentNullException("callback");
        GetAsync(key, (T t) => {
            if (t == null) {
                t = creator();
                Set(key, t);
            }
            callback(t);
        });
    }

    /// <summary>
    /// This method first checks the in-memory cache and the object store for an 
    /// instance of a cached item. If it exists, async calls callback with cached obj.
    /// Otherwise creates it by calling back asynchronously, passes it to the callback,
    /// and caches it in the in-memory cache (and persists if enabled).
    /// </summary>
    public static void GetOrCreateAsync<T>([NotNull] CacheKey key, [NotNull] Func<IAsyncResult> creator, 
        [NotNull] Action<T> callback) where T : new() {
        if (key == null) throw new ArgumentNullException("key");
        if (creator == null) throw new ArgumentNullException("creator");
        if (callback == null) throw new ArgumentNullException("callback");
        GetAsync(key, (T t) => {
            if (t == null) {
                creator.BeginInvoke(ar => {
                    var result = creator.EndInvoke(ar);
                    t = (T) result.AsyncState;
                    Set(key, t);
                    callback(t);
                }, null);
            } else {
                callback(t);
            }
        });
    }
    
    /// <summary>
    /// Caches the given object in the in-memory cache, mapping <paramref name="key"/> to <paramref name="obj"/>
    /// in a one-to-one relationship, and overwriting any object already cached
    /// with <paramref name="key"/>. This method is asynchronous and persists
    /// the object in file-storage. Therefore, immediately after calling this method,
    /// the object will only be available in memory, not in storage. Also removes the
    /// object key from the object store if <paramref name="obj"/> is <c>null</c>.
    /// </summary>
    /// <param name="key">Identifies the file in the data store.</param>
    /// <param name="obj">Set to a <c>null</c> reference to delete the file.</param>
    public static void Set([NotNull] CacheKey key, [CanBeNull] object obj) {
        if (key == null) throw new ArgumentNullException("key");
        if (obj == null) {
            Remove(key);
            return;
        }
        // Memory is updated synchronously first, so an immediate Get returns the new value before
        // the file write has finished.
        LocalCache.Set(key, obj);
        if (TorneVikServices.IsFilePersistenceEnabled) {
            // The write runs without a callback. Write errors are only logged by LocalStorage,
            // never reported to this caller.
            LocalStorage.SaveObjectAsync(FilePath(key), obj, null);
        }
    }

    /// <summary>
    /// Removes the cached object from the in-memory cache and deletes its file.
    /// </summary>
    public static void Remove([NotNull] CacheKey key) {
        if (key == null) throw new ArgumentNullException("key");
        LocalCache.Remove(key);
        if (TorneVikServices.IsFilePersistenceEnabled) {
            // This deletion is synchronous, unlike the write in Set.
            LocalStorage.DeleteObject(FilePath(key));
        }
    }

    /// <summary>
    /// Clears the in-memory cache of all objects and
    /// deletes all files in the data store.
    /// </summary>
    public static void Flush() {
        LocalCache.Flush();
        if (TorneVikServices.IsFilePersistenceEnabled) {
            var path = System.IO.Path.Combine(IOUtility.PersistentDataPath, CacheDirectory);
            // The directory is recreated right after deletion so that later writes still have a
            // parent folder.
            IOUtility.DeleteDirectory(path);
            System.IO.Directory.CreateDirectory(path);
        }
    }

    /// <summary>
    /// Call this on OnDidReceiveMemoryWarning
    /// </summary>
    public static void OnDidReceiveMemoryWarning() {
        // Only memory is cleared. Files stay on disk, so a later Get reloads them.
        LocalCache.Flush();
    }
    
    /// <summary>
    /// Returns whether or not an object with <paramref name="key"/> exists in the cache.
    /// </summary>
    public static bool Exists([NotNull] CacheKey key) {
        if (key == null) throw new ArgumentNullException("key");
        if (LocalCache.Exists(key)) {
            return true;
        }
        // This only checks that the file exists. The file may still fail to deserialize, in which
        // case Get returns the default.
        return TorneVikServices.IsFilePersistenceEnabled && IOUtility.FileExistsAtPath(FilePath(key));
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Example: PersistentDataPath "/data", key "user" and suffix "_v2" give
    /// "/data/DiskBasedCacheDirectory/user_v2.dat". The key is used as-is, so it must consist of
    /// characters valid in a file name. Changing CacheVersionSuffix makes files saved under the old
    /// suffix unreachable.
    /// </summary>
    private static string FilePath(CacheKey key) {
        return TorneVikServices.IsFilePersistenceEnabled ? 
            string.Format("{0}{1}{2}{3}{4}{5}.dat", IOUtility.PersistentDataPath,
            System.IO.Path.DirectorySeparatorChar, CacheDirectory, System.IO.Path.DirectorySeparatorChar, 
            key.Key, CacheVersionSuffix) : string.Empty;
    }
    
    #endregion

}
}
