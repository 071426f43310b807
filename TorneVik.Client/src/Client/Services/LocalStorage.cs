namespace TorneVik.Client.Services {

using JetBrains.Annotations;
using System;
using UnityEngine;
using TorneVik.Common;

/// <summary>
/// Provides low-level storage and retrieval of objects
/// to disk. Most calls are asynchronous because disk I/O can
/// be expensive. All transforms to and from C# objects are done
/// using protobuf-net.
/// </summary>
public static class LocalStorage {

    #region Private Fields

    private static readonly ILogger Logger = LogManager.Instance.GetLogger(null);
    private static readonly ISerializer Serializer = CommonServiceFactory.GetService<ISerializer>();
    /// <summary>
    /// Null until Initialize runs. Any method that schedules work throws NullReferenceException
    /// before then.
    /// </summary>
    private static BackgroundWork _backgroundWork;

    #endregion

    #region Internal Methods

    internal static void Initialize(MonoBehaviour host) {
        // The worker is a component on the host's GameObject, so it lives only as long as that
        // object.
        _backgroundWork = host.gameObject.AddComponent<BackgroundWork>();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Whether or not there is an operation currently being
    /// saved to storage.
    /// </summary>
    public static bool IsWriting { get { return _backgroundWork.HasWorkRemaining; } }

    #endregion

    #region Public Methods

    /// <summary>
    /// Saves a serializable object to file asynchronously. The
    /// object is serialized using protobuf-net.
    /// </summary>
    /// <param name="filePath">
    /// The file path to write the data to.
    /// </param>
    /// <param name="obj">
    /// An object to be serialized in bytes.
    /// Must be annotated by protobuf-net.
    /// </param>
    /// <param name="callback">
    /// Called once the write has finished.
    /// </param>
    public static void SaveObjectAsync([NotNull] string filePath, [CanBeNull] object obj, 
        [CanBeNull] Action callback) {
        if (TorneVikServices.IsFilePersistenceEnabled) {
            // Serialization runs on the caller's thread before the work is queued. Later changes
            // to obj therefore do not affect the saved bytes. A serializer exception reaches the
            // caller, whereas write errors below are only logged.
            byte[] bytes = Serializer.Serialize(obj);
            _backgroundWork.ScheduleBackgroundWork(() => {
                try {
                    using (var fs = ObfuscatedFileStream.Write(filePath)) {
                        fs.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (Exception ex) {
                    // After a failed write the completion action still runs, so the callback fires
                    // even though nothing was saved.
                    Logger.Error(string.Format("Error writing {0} to LocalStorage with Serializer {1} at {2}: ", obj, Serializer, filePath) + ex);
                }
            },
            () => {
                if (callback != null) {
                    callback();
                }
            });
        } else {
            // The callback still fires when persistence is off, so callers can always rely on it
            // running.
            if (callback != null) {
                callback();
            }
        }
    
    }

	/// <summary>
	/// Saves bytes to a file asynchronously.
	/// </summary>
	/// <param name="filePath">
	/// The file path to write the data to.
	/// </param>
	/// <param name="bytes">
	/// Bytes to write. Note that bytes will be cloned for saving,
	/// as the calling code may dirty or reuse this buffer.
	/// </param>
	/// <param name="callback">
	/// Called once the write has finished.
	/// </param>
	public static void SaveDataAsync([NotNull] string filePath, [CanBeNull] byte[] bytes, 
        [CanBeNull] Action callback) {
		if (TorneVikServices.IsFilePersistenceEnabled) {
		    // The path is only validated when persistence is enabled.
		    if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath");
		    if (bytes == null) {
		        // Null bytes means "delete the file". The delete runs in the background and is
		        // followed by the same callback.
		        _backgroundWork.ScheduleBackgroundWork(() => DeleteObject(filePath), () => {
		            if (callback != null) {
		                callback();
		            }
		        });
				return;
		    }
		    byte[] clone = new byte[bytes.Length];
		    Buffer.BlockCopy(bytes, 0, clone, 0, bytes.Length);
		    _backgroundWork.ScheduleBackgroundWork(() => {
		        try {
		            using (var fs = ObfuscatedFileStream.Write(filePath)) {
		                fs.Write(clone, 0, clone.Length);
		            }
		        }
		        catch (Exception ex) {
		            Logger.Error(string.Format("Error writing bytes to LocalStorage at {0}: ", filePath) + ex);
		        }
		    },
		    () => {
		        if (callback != null) {
		            callback();
		        }
		    });
		} else {
			if (callback != null) {
				callback();
			}
		}
    
    }

    /// <summary>
    /// Gets an object serialized in protobuf-net from file.
    /// </summary>
    /// <param name="filePath">
    /// The file path to the data file.
    /// </param>
    /// <param name="callback">
    /// Called once the file was read. Will call
    /// back with the default value if the file could not be read.
    /// </param>
    public static void GetObjectAsync<T>([NotNull] string filePath, [CanBeNull] Action<T> callback) where T : new(){
        // Both lambdas share this variable. The completion action reads whatever the work action
        // assigned, or default(T) if it never did.
        T result = default(T);
        _backgroundWork.ScheduleBackgroundWork(() => {
            result = GetObject<T>(filePath);
        },
        () => {
            if (callback != null) {
                callback(result);
            }
        });
    }

    /// <summary>
    /// Gets the data at the given <paramref name="filePath"/> asynchronously.
    /// </summary>
    /// <param name="filePath">
    /// The path to the data file on disk.
    /// </param>
    /// <param name="callback">
    /// Called once the file was read. Will call
    /// back with <c>null</c> if the file could not be read.
    /// </param>
    public static void GetDataAsync([NotNull] string filePath, [NotNull] Action<byte[]> callback) {
        if (TorneVikServices.IsFilePersistenceEnabled) {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath");
            byte[] result = null;
            _backgroundWork.ScheduleBackgroundWork(() => {
                try {
                    if (System.IO.File.Exists(filePath)) {
                        using (var fs = ObfuscatedFileStream.Read(filePath)) {
                            result = new byte[fs.Length];
                            fs.Read(result, 0, result.Length);
                        }
                    }
                }
                catch (Exception ex) {
                    Logger.ErrorException("Failed to get object for filePath " + filePath, ex);
                }
            }, () => callback(result));
		} else {
			callback(null);
		}
    }

    /// <summary>
    /// Gets and deserializes the object at the given <paramref name="filePath"/>
    /// using protobuf-net.
    /// </summary>
    /// <param name="filePath">
    /// The path to the data file on disk.
    /// </param>
    [CanBeNull]
    public static T GetObject<T>([NotNull] string filePath) where T : new(){
        if (TorneVikServices.IsFilePersistenceEnabled) {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath");
            try {
                // A missing file returns default(T) without logging anything.
                if (System.IO.File.Exists(filePath)) {
                    using (var fs = ObfuscatedFileStream.Read(filePath)) {
                        return Serializer.Deserialize<T>(fs);
                    }
                }
                return default(T);
            }
            catch (Exception ex) {
                // A corrupt or unreadable file also gives default(T), so callers cannot tell it
                // apart from a missing file.
                Logger.ErrorException("Failed to get object for filePath " + filePath, ex);
                return default(T);
            }
        }
        return default(T);
    }

    /// <summary>
    /// Deletes the file at the given <paramref name="filePath"/>
    /// </summary>
    /// <param name="filePath">
    /// The path to the data file on disk.
    /// </param>
    public static void DeleteObject([NotNull] string filePath) {
        if (TorneVikServices.IsFilePersistenceEnabled) {
		    if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath");
		    try {
		        // Deleting a file that does not exist is not treated as an error.
		        if (System.IO.File.Exists(filePath)) {
		            System.IO.File.Delete(filePath);
		        }
		    } catch (Exception ex) {
		        Logger.ErrorException("Failed to delete object at filePath " + filePath, ex);
		    }
		}
    }

    #endregion

}
}
