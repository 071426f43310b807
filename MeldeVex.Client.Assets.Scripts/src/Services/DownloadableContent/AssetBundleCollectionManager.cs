/*
 * Keeps a map from downloadable content collection ids to local directories. The map is built from
 * a content manifest that is front-loaded from the disk cache when its recorded app version
 * matches, and is always re-requested from the server. Manifest processing runs as background
 * work. Entries are sorted by their "order" metadata, and each collection directory is checked
 * against its own hash-checked manifest.mf list of file names and sizes; valid ones are registered
 * at once, and the others are deleted and queued with the download service. Registration always
 * happens on the main thread, where the map is updated, BundleCollectionAvailableEvent is raised
 * and callbacks queued through FilePathForAssetBundleCollection are run and cleared. A changed
 * server manifest wipes the map, replaces ActiveDownloads so late finishes from older downloads
 * are ignored, and reprocesses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Net45Ports;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Components.Threading;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.DownloadableContent
{
    /// <summary>
    /// Call Init once after construction; until a manifest has been processed the map is empty, so
    /// lookups return null or queue their callbacks.
    /// </summary>
    public class AssetBundleCollectionManager
    {
        #region Constructors (1) 

        /// <summary>
        /// Only allocates the map, the listener table and the download list; nothing is read or
        /// requested until Init runs.
        /// </summary>
        public AssetBundleCollectionManager()
        {
            _bundleCollectionMap = new Dictionary<string, string>();
            _bundleCollectionLoadListeners = new Dictionary<string, List<AssetBundleCollectionNameFetchDelegate>>();
            ActiveDownloads = new List<Download>();
        }

        #endregion Constructors 

        #region Private Properties (1) 

        /// <summary>
        /// Content manifest in use; null before the first load and after a full reset.
        /// ProcessManifest reads it from background work and FetchManifest may replace it, so
        /// processing is only scheduled right after it is assigned.
        /// </summary>
        private GetContentResponse Manifest { get; set; }

        #endregion Private Properties 

        #region Public Properties (7) 

        /// <summary>
        /// These are delegate properties, not C# events, so assigning with = replaces every earlier
        /// handler. This one is raised on the main thread each time a collection is registered,
        /// with its id and directory.
        /// </summary>
        public EventHandler<BundleCollectionAvailableEventArgs> BundleCollectionAvailableEvent { get; set; }

        /// <summary>
        /// Raised with a null sender at the end of each ProcessManifest pass, moved to the main
        /// thread when the pass ran elsewhere.
        /// </summary>
        public EventHandler ManagerReadyEvent { get; set; }

        /// <summary>
        /// Raised after the map has been cleared for a changed manifest and before reprocessing
        /// starts, so handlers should drop any collection paths they hold.
        /// </summary>
        public EventHandler ManifestWipedEvent { get; set; }

        /// <summary>
        /// Raised from the completion action handed to the thread manager once processing of the
        /// new manifest has finished.
        /// </summary>
        public EventHandler ManifestReloadedEvent { get; set; }

        /// <summary>
        /// Set when Init processed a cached manifest whose recorded game version matched the app;
        /// no code here clears it. FetchManifest uses it to skip reprocessing when the server
        /// confirms the same content version.
        /// </summary>
        public bool WasManifestFrontLoaded { get; set; }

        /// <summary>
        /// Downloads queued for the current manifest. FetchManifest swaps in a new list on a
        /// manifest change rather than clearing this one, and the finish handler ignores any
        /// download not in the current list, so stale downloads never register.
        /// </summary>
        public List<Download> ActiveDownloads { get; set; }

        #endregion Public Properties 

        #region Public Methods (8) 

        public void Init()
        {
            InitFromLocalAndFetch();
        }

        /// <summary>
        /// Front-loads the cached manifest only when its GameVersion equals the running app
        /// version, then always asks the server. Example: a cache stamped with app version A while
        /// the app reports B skips the front-load, but its content version is still sent, so an
        /// unchanged server manifest lets FetchManifest reuse the cached copy.
        /// </summary>
        public void InitFromLocalAndFetch()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:AssetBundleCollectionManager.Init()");

            WoFDebug.Log("initializing AssetBundleCollectionManager");

            // first try to get local copy of the manifest - if we're delivering from an assetbundle, we will need it to get things moving quickly upon login
            // we will reload it if the server doesn't tell us it's the same content versionid
            var localManifest = DiskBasedCache.Get<GetContentResponse>(WheelCacheKeys.DLCManifest);
            if (localManifest != null && localManifest.GameVersion == GetVersion())
            {
                WasManifestFrontLoaded = true;
                Manifest = localManifest;

                DebugLog("Manifest game version match, front-loading: " + Manifest.Version);

                WoFDebug.Profiler.BeginSample("CUSTOM:AssetBundleCollectionManager.Init()::ProcessManifest");

                // Processing runs as background work with an empty completion action;
                // ManagerReadyEvent still fires at its end.
                ProcessManifestAsync(() => { });

                WoFDebug.Profiler.EndSample();
            }
            else if (localManifest != null)
            {
                DebugLog(string.Format("Manifest found but version doesn't match. App version is {0}, manifest is {1}.", GetVersion(), localManifest.GameVersion));
            }
            else
            {
                DebugLog("Manifest not found.");
            }

            // The cached manifest is passed even when its game version did not match, so its
            // content version goes to the server and decides whether the response counts as a
            // change.
            FetchManifest(localManifest);

            WoFDebug.Profiler.EndSample();
        }

        #endregion Public Methods 

        #region Internal Methods (1) 

        /// <summary>
        /// With fullReset, drops the manifest, the map and pending listeners, and requests a
        /// manifest with no version, so whatever the server returns is taken as new. Otherwise it
        /// rewrites the cached manifest's versions and reruns Init, which then refuses the
        /// front-load and sends the rewritten version. wipeFiles deletes mapped collection
        /// directories first.
        /// </summary>
        internal void ___ResetAndReloadFromServer(bool fullReset = true, bool wipeFiles = false, string[] bundleCollectionsToKeep = null)
        {
            if (wipeFiles)
            {
                // wipe files AND MAP FIRST, since holding onto nsdata dependencies even after delete results in crashes on ios
                foreach (var keyValuePair in _bundleCollectionMap)
                {
                    // Collections whose key EqualsAny reports among bundleCollectionsToKeep keep
                    // their files; a null array keeps nothing.
                    if (bundleCollectionsToKeep != null && keyValuePair.Key.EqualsAny(bundleCollectionsToKeep))
                    {
                        continue;
                    }

                    try
                    {
                        // Deletes the whole collection directory recursively; a failure is logged
                        // and the loop moves on to the next entry.
                        Directory.Delete(keyValuePair.Value, true);
                    }
                    catch (Exception ex)
                    {
                        DebugLogError("Error wiping files: " + ex);
                    }
                }

                // The map is cleared even for kept collections; they return only when a later
                // ProcessManifest finds their directories valid.
                CleanupBundles();
            }

            if (fullReset)
            {
                // Cleanup also drops queued FilePathForAssetBundleCollection callbacks, so those
                // callers are never answered.
                Cleanup();
                FetchManifest(null);
            }
            else
            {
                // Falls back to the disk copy when no manifest is loaded; if Manifest is set, that
                // same object is rewritten in memory as well.
                var currentManifest = Manifest ?? DiskBasedCache.Get<GetContentResponse>(WheelCacheKeys.DLCManifest);

                // stomp this manifest, to guarantee refresh
                if (currentManifest != null)
                {
                    // Changing GameVersion makes the version check in InitFromLocalAndFetch fail
                    // unless the app reports this exact string, so the cache is not front-loaded.
                    currentManifest.GameVersion = "KILLMEPLZ";
                    // The request then carries this content version, and any server version that
                    // differs from it counts as changed, which forces reprocessing.
                    currentManifest.Version = "KILLMEKILLME";
                    // Saved before InitFromLocalAndFetch, which reads the cache again.
                    DiskBasedCache.Set(WheelCacheKeys.DLCManifest, currentManifest);
                }

                InitFromLocalAndFetch();
            }
        }

        #endregion Internal Methods 

        #region Public Methods (4) 

        public string[] GetAvailableCollectionNames()
        {
            // Copy of the current keys; collections still downloading or found invalid are absent.
            return _bundleCollectionMap.Keys.ToArray();
        }

        /// <summary>
        /// True only after a collection was registered on the main thread; a null id makes
        /// Dictionary throw.
        /// </summary>
        public bool IsBundleCollectionAvailable(string collectionId)
        {
            return _bundleCollectionMap.ContainsKey(collectionId);
        }

        /// <summary>
        /// Returns the registered directory, or null when the collection is not yet available,
        /// without waiting.
        /// </summary>
        public string GetFilePathForAssetBundleCollectionImmediate(string collectionId)
        {
            if (_bundleCollectionMap.ContainsKey(collectionId))
            {
                return _bundleCollectionMap[collectionId];
            }

            return null;
        }

        /// <summary>
        /// Calls the callback at once, on the caller's thread, when the collection is mapped.
        /// Otherwise the callback is stored until that id is registered, then runs once on the main
        /// thread. A null callback is ignored, and registering the same callback twice runs it
        /// twice.
        /// </summary>
        public void FilePathForAssetBundleCollection(string collectionId, AssetBundleCollectionNameFetchDelegate onBundleCollectionReady)
        {
            if (onBundleCollectionReady == null)
            {
                return;
            }

            if (_bundleCollectionMap.ContainsKey(collectionId))
            {
                DebugLog("collection found in map: " + collectionId);
                onBundleCollectionReady(_bundleCollectionMap[collectionId]);
            }
            else
            {
                DebugLog("no entry found in map for collection, adding to queue: " + collectionId);
                if (!_bundleCollectionLoadListeners.ContainsKey(collectionId))
                {
                    _bundleCollectionLoadListeners[collectionId] = new List<AssetBundleCollectionNameFetchDelegate>();
                }

                _bundleCollectionLoadListeners[collectionId].Add(onBundleCollectionReady);
            }
        }

        #endregion Public Methods 

        #region Private Methods (14) 

        private static string GetVersion()
        {
            // NOTE: since this is for bundles, the manifest and app must be compatible w/o a full reset
            // therefore, build-based checking with the generated build number is inappropriate
            // use this method instead
            return NativeInfo.GetAppVersion(false);
        }

        private void CleanupBundles()
        {
            DebugLog("Cleaning up bundles list");
            _bundleCollectionMap.Clear();
        }
        private void Cleanup()
        {
            CleanupBundles();
            _bundleCollectionLoadListeners.Clear();
            Manifest = null;
        }

        /// <summary>
        /// Requests the manifest and, in the response callback, decides whether to keep the local
        /// copy or adopt the server's; retryCount counts the failed attempts in this chain.
        /// </summary>
        private void FetchManifest(GetContentResponse currentManifest, int retryCount = 0)
        {
            // A null manifest sends a null version, which the callback below always treats as a
            // new manifest.
            var currentManifestVersion = currentManifest == null ? null : currentManifest.Version;

            var request = WheelNetworkRequestFactory.CreateDownloadableContentManifestRequest(FormFactor.Tablet, FidelityType.High, WWW.EscapeURL(currentManifestVersion), response =>
            {
                // Data is null when the request brought back no manifest; that case goes to the
                // retry branch below.
                if (response.Data != null)
                {
                    var hasManifestChanged = false;

                    // got a valid manifest response back - do we update? (we always do the first time through)
                    // the manifest is only updated by the server when one or more of the bundle or asset versions have changed (which is only for static content, in which case the game version number will change as well)
                    if (currentManifest == null || response.Data.Version != currentManifestVersion)
                    {
                        Manifest = response.Data;
                        DebugLog("got new manifest from server: " + Manifest.Version);
                        hasManifestChanged = true;
                    }
                    else
                    {
                        // The server reported the same content version, so the local object is
                        // kept with its cached entries.
                        Manifest = currentManifest;
                        DebugLog("no new manifest from server, sticking with local copy");
                    }
                    DebugLog("using manifest version " + Manifest.Version);

                    // Stamps the current app version so the next InitFromLocalAndFetch will
                    // front-load this copy.
                    Manifest.GameVersion = GetVersion();

                    // Saved even when the manifest is unchanged, so the new GameVersion stamp
                    // persists.
                    DiskBasedCache.Set(WheelCacheKeys.DLCManifest, Manifest);

                    // important to only do when needed, since this wipes the frontloaded bundle collections
                    if (hasManifestChanged || !WasManifestFrontLoaded)
                    {
                        // A fresh list makes every download queued from the previous manifest
                        // stale, so MainThreadBundleCollectionAvailableHandler drops their late
                        // finishes.
                        ActiveDownloads = new List<Download>();

                        // re-process bundles from new manifest
                        CleanupBundles();

                        // Raised after the map is cleared and before processing, so listeners see
                        // an empty map.
                        ManifestWipedEvent.InvokeIfNotNull(this);

                        // ManifestReloadedEvent runs in the completion action, after
                        // ProcessManifest has raised or scheduled ManagerReadyEvent.
                        ProcessManifestAsync(() => { ManifestReloadedEvent.InvokeIfNotNull(this); });
                    }
                }
                else if (Manifest == null || Manifest.GameVersion != GetVersion() || retryCount < MaxManifestFetchRetryCount)
                {
                    // Retries when no manifest is loaded, when the loaded one belongs to another
                    // app version, or while retryCount is below MaxManifestFetchRetryCount. With a
                    // matching front-loaded manifest, failing tries 0 and 1 schedule tries 1 and
                    // 2, and a failing try 2 gives up: three requests in all. Without a usable
                    // manifest, retries never stop.
                    DebugLog("error getting manifest from server on try " + retryCount);
                    // Each retry waits ManifestFetchRetryDelay and passes the same
                    // currentManifest, so the version sent stays the same between tries.
                    CoEx.WaitAndCallback(CoEx.Instance, ManifestFetchRetryDelay, () => FetchManifest(currentManifest, retryCount + 1));
                }
                else
                {
                    DebugLog("giving up on manifest for now, sticking to local copy");
                }
            });

            // the manifest response contains info needed to contact the content domain collection downloads, etc
            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Hands ProcessManifest to the thread manager as background work, with onFinished as the
        /// completion action.
        /// </summary>
        private void ProcessManifestAsync(Action onFinished)
        {
            Singleton<ThreadManager>.Instance.ScheduleBackgroundWork(ProcessManifest, onFinished, true, "ABCM:ProcessManifest");
        }

        /// <summary>
        /// Sorts entries, registers each collection whose directory passes IsCollectionValid,
        /// deletes and re-downloads the rest, then removes unlisted directories under
        /// DataPathSubdir. Registration and ManagerReadyEvent are pushed to the main thread when
        /// this runs elsewhere.
        /// </summary>
        private void ProcessManifest()
        {
            // A manifest with no content arrives with a null list (protobuf sends no empty lists).
            if (Manifest.Content == null) Manifest.Content = new List<ContentItem>();
            DebugLog(string.Format("Processing manifest: {0} content entries", Manifest.Content.Count));

            // Folder names, as GetDirectoryNameForUrl gives them, of collections found valid;
            // CleanupDirectory deletes every other subdirectory of the packages folder.
            var directoriesToKeep = new HashSet<string>();

            // sort all content by download priority
            Manifest.Content.Sort((a, b) =>
            {
                // Missing metadata or a missing order key sorts as double.MaxValue, so unordered
                // items go last. Example: orders "2", none and "0.5" sort as 0.5, 2, none. A value
                // double.Parse cannot read throws out of Sort.
                var aOrder = a.Metadata == null
                    ? DefaultMetadataSortValue
                    : a.Metadata.ContainsKey(ContentMetadataSortField)
                        ? double.Parse(a.Metadata[ContentMetadataSortField])
                        : DefaultMetadataSortValue;

                var bOrder = b.Metadata == null
                    ? DefaultMetadataSortValue
                    : b.Metadata.ContainsKey(ContentMetadataSortField)
                        ? double.Parse(b.Metadata[ContentMetadataSortField])
                        : DefaultMetadataSortValue;

                // List.Sort is not stable, so items with equal order may end up in any relative
                // order.
                return aOrder.CompareTo(bOrder);
            });

            // queue downloads for manifest entries
            for (var i = 0; i < Manifest.Content.Count; i++)
            {
                var content = Manifest.Content[i];

                // Local directory derived by IOUtility from the content URL under DataPathSubdir;
                // this same path is what gets stored in the map.
                var localPath = IOUtility.DirectoryPathForUrl(content.Url, subDirectory: DataPathSubdir);

                // check directory for existence, since we let the os handle this (rather than asking the server to clear)
                if (IOUtility.DirectoryExistsAtPath(localPath))
                {
                    if (IsCollectionValid(localPath))
                    {
                        // no work necessary - collection is already present
                        DebugLog("directory found for " + content.Item + ", download skipped at " + localPath);
                        // Only valid collections are added, so a directory deleted below or still
                        // waiting for its download is not in the keep set.
                        directoriesToKeep.Add(IOUtility.GetDirectoryNameForUrl(content.Url));
                        // A null download tells the handler there is nothing to check and the path
                        // can be registered directly.
                        BundleCollectionAvailableHandler(content, localPath, null);
                        continue;
                    }
                    else
                    {
                        DebugLog("directory found for " + content.Item + " but manifest was invalid at " + localPath);

                        // Register for tracking path invalid removal but don't include the directory as there is not valid collection in it
                        try
                        {
                            // The invalid directory is removed before the download is queued; if
                            // the deletion fails, the download is still queued.
                            Directory.Delete(localPath, true);
                        }
                        catch (Exception ex)
                        {
                            DebugLogWarning("error removing invalid collection directory " + localPath + ": " + ex);
                        }
                    }
                }

                // no local file -- download
                QueueDownload(content, localPath);
            }

            // clean up local directory of unused cruft
            CleanupDirectory(directoriesToKeep, false, DataPathSubdir);

            // ManagerReadyEvent fires while queued downloads may still be running; those
            // collections are announced later through BundleCollectionAvailableEvent.
            if (Singleton<ThreadManager>.Instance.IsMainThread())
            {
                ManagerReadyEvent.InvokeIfNotNull(null);
            }
            else
            {
                Singleton<ThreadManager>.Instance.ExecuteInMainThread(() => ManagerReadyEvent.InvokeIfNotNull(null));
            }
        }

        /// <summary>
        /// Queues the URL with the download service into DataPathSubdir and tracks it in
        /// ActiveDownloads; when DownloadFinishedHandler fires, the handler checks IsSuccess and
        /// validity before registering.
        /// </summary>
        private void QueueDownload(ContentItem content, string localPath)
        {
            DebugLog("Queueing download for " + content.Item + " (" + content.Url + ")");

            // The download service is not asked to verify; IsCollectionValid checks the files in
            // localPath against manifest.mf once the download finishes.
            var verifyIntegrity = false;

            var download = Singleton<DownloadService>.Instance.QueueDownload(content.Url, verifyIntegrity, DataPathSubdir);

            ActiveDownloads.Add(download);

            // The lambda captures this download object, which
            // MainThreadBundleCollectionAvailableHandler looks up in ActiveDownloads.
            download.DownloadFinishedHandler += url => BundleCollectionAvailableHandler(content, localPath, download);
        }

        /// <summary>
        /// A collection is valid when manifest.mf in its folder parses with a matching hash and
        /// every listed file exists with exactly the listed byte size. Any exception, such as a
        /// missing manifest.mf or a null entry left by an unparsable line, gives false.
        /// </summary>
        private bool IsCollectionValid(string collectionPath)
        {
            var manifestPath = collectionPath + "/" + BundleCollectionManifestFileName;
            try
            {
                string manifestText;

                using (var sr = new StreamReader(manifestPath, Encoding.UTF8))
                {
                    manifestText = sr.ReadToEnd();
                }

                if (manifestText == null || manifestText.Length == 0)
                {
                    DebugLogWarning("Empty Bundle Collection manifest in " + manifestPath);
                    return false;
                }

                // Returns null on a hash mismatch.
                var parsedManifest = BundleCollectionManifest.NewFromString(manifestText);

                if (parsedManifest == null)
                {
                    DebugLogError("Got null manifest - contents invalid?\n" + manifestText);
                    return false;
                }

                // safety check each entry if the whole package
                foreach (var entry in parsedManifest.Entries)
                {
                    var entryPath = collectionPath + "/" + entry.Filename;

                    if (!File.Exists(entryPath))
                    {
                        DebugLogWarning("Missing file from Bundle Collection manifest: " + entryPath);
                        return false;
                    }

                    var fileInfo = new FileInfo(entryPath);

                    // Only sizes are compared, not file contents.
                    if (fileInfo.Length != entry.Size)
                    {
                        DebugLogWarning("File size mismatch for file " + entryPath + "(" + fileInfo.Length + " vs " + entry.Size + ") in Bundle Collection manifest: " + entryPath);
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                DebugLogError("Error reading Bundle Collection manifest from " + manifestPath + ": " + e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recursively deletes every direct subdirectory whose name is not in directoriesToKeep.
        /// The folder searched is the persistent or temporary storage root, plus dataSubdirectory
        /// when one is given. Files directly in that folder stay, a missing folder is a no-op, and
        /// deletion errors are not caught here.
        /// </summary>
        public static void CleanupDirectory(HashSet<string> directoriesToKeep, bool useTemporaryStorage, string dataSubdirectory)
        {
            var storagePath = useTemporaryStorage ? IOUtility.TemporaryCachePath : IOUtility.PersistentDataPath;

            if (!string.IsNullOrWhiteSpace(dataSubdirectory))
            {
                storagePath += "/" + dataSubdirectory;
            }

            // make sure the directory exists first
            if (!IOUtility.DirectoryExistsAtPath(storagePath))
            {
                return;
            }

            var dirInfo = new DirectoryInfo(storagePath);
            var subdirs = dirInfo.GetDirectories();

            foreach (var subdir in subdirs)
            {
                // HashSet's default string comparison is exact, so letter case must match.
                if (!directoriesToKeep.Contains(subdir.Name))
                {
                    WoFDebug.Log("cleaning up directory: " + subdir.Name);
                    subdir.Delete(true);
                }
            }
        }

        /// <summary>
        /// Routes registration to the main thread, running it inline when already there.
        /// </summary>
        private void BundleCollectionAvailableHandler(ContentItem content, string localPath, Download download)
        {
            if (Singleton<ThreadManager>.Instance.IsMainThread())
            {
                MainThreadBundleCollectionAvailableHandler(content, localPath, download);
            }
            else
            {
                Singleton<ThreadManager>.Instance
                    .ExecuteInMainThread(() => MainThreadBundleCollectionAvailableHandler(content, localPath, download));
            }
        }

        /// <summary>
        /// Registers a collection path. download is null for a directory that was already valid;
        /// otherwise it is the finished download.
        /// </summary>
        private void MainThreadBundleCollectionAvailableHandler(ContentItem content, string localPath, Download download)
        {
            // A download missing from ActiveDownloads belongs to a replaced manifest or was
            // already handled, so it is ignored.
            if (download != null && !ActiveDownloads.Contains(download))
            {
                // happens if we queued a download but got a blurb from the server and dled it before the thread boxed and dealt with this guy
                return;
            }

            if (download != null)
            {
                ActiveDownloads.Remove(download);

                // A failed download is removed and breadcrumbed, then skips registration because
                // the check below requires success.
                if (!download.IsSuccess)
                {
                    WoFDebug.LeaveBreadcrumb("[ABCM] download failed: " + download.Url + " (" + download.Error + ")");
                }
                else if(!IsCollectionValid(localPath))
                {
                    // A successful download whose files fail IsCollectionValid is dropped without
                    // registering; waiting listeners stay queued.
                    var breadcrumb = "Downloaded package failed validity check: " + content.Item;
                    DebugLogWarning(breadcrumb);
                    WoFDebug.LeaveBreadcrumb("[ABCM] " + breadcrumb);
                    return;
                }
            }

            if (download == null || download.IsSuccess)
            {
                // Overwrites any earlier path for the same id, raises the event, then answers
                // queued callbacks, in that order.
                _bundleCollectionMap[content.Item] = localPath;
                BundleCollectionAvailableEvent.InvokeIfNotNull(this, new BundleCollectionAvailableEventArgs(content.Item, localPath));
                CallListenersForBundleCollection(content.Item);
            }
        }

        /// <summary>
        /// Invokes each waiting callback with the mapped path and clears the list, so a callback is
        /// answered once; the emptied list stays in the table.
        /// </summary>
        private void CallListenersForBundleCollection(string bundleCollection)
        {
            DebugLog("calling listeners for " + bundleCollection);
            if (_bundleCollectionLoadListeners.ContainsKey(bundleCollection))
            {
                var listeners = _bundleCollectionLoadListeners[bundleCollection];
                DebugLog("listeners entry found for " + bundleCollection + " with " + listeners.Count + " entries");
                for (int i = 0; i < listeners.Count; i++)
                {
                    listeners[i](_bundleCollectionMap[bundleCollection]);
                }
                listeners.Clear();
            }
        }

        private void DebugLog(string message)
        {
        }

        private void DebugLogWarning(string message)
        {
        }

        private void DebugLogError(string message)
        {
        }

        #endregion Private Methods 

        #region Nested Classes (4) 

        /// <summary>
        /// Carries the id and directory of a collection that was just registered.
        /// </summary>
        public class BundleCollectionAvailableEventArgs : EventArgs
        {
            #region Constructors (1) 

            public BundleCollectionAvailableEventArgs(string collectionId, string collectionPath)
            {
                CollectionId = collectionId;
                CollectionPath = collectionPath;
            }

            #endregion Constructors 

            #region Public Properties (2) 

            public string CollectionId { get; set; }

            public string CollectionPath { get; set; }

            #endregion Public Properties 
        }

        /// <summary>
        /// One line of manifest.mf: a file name relative to the collection folder and its expected
        /// size in bytes.
        /// </summary>
        public class BundleCollectionManifestEntry
        {
            #region Constructors (1) 

            public BundleCollectionManifestEntry(string filename, long size)
            {
                Filename = filename;
                Size = size;
            }

            #endregion Constructors 

            #region Public Properties (2) 

            public string Filename { get; private set; }

            public long Size { get; private set; }

            #endregion Public Properties 

            #region Public Methods (2) 

            /// <summary>
            /// Parses "name;size": for example, "a.bundle;1024" gives Filename a.bundle and Size
            /// 1024. Fields after the second are ignored; a missing or non-numeric size is logged
            /// and returns null.
            /// </summary>
            public static BundleCollectionManifestEntry NewFromStringLine(string line)
            {
                try
                {
                    var contents = line.Split(';');
                    return new BundleCollectionManifestEntry(contents[0], long.Parse(contents[1]));
                }
                catch (Exception ex)
                {
                    WoFDebug.LogError("error converting entry line to manifest entry: " + ex);
                    return null;
                }
            }

            /// <summary>
            /// Inverse of NewFromStringLine.
            /// </summary>
            public string ToStringLine()
            {
                return string.Format("{0};{1}", Filename, Size);
            }

            #endregion Public Methods 
        }

        /// <summary>
        /// File list of a collection. Its text form is an optional header line
        /// BCMAN:version:name:hash, then entry lines, then a last line holding the CalculateMd5Hash
        /// of everything before it, with lines joined by \n.
        /// </summary>
        public class BundleCollectionManifest
        {
            #region Constructors (1) 

            /// <summary>
            /// Version defaults to "2" for manifests built in code; parsing headerless text gives
            /// "1".
            /// </summary>
            public BundleCollectionManifest(List<BundleCollectionManifestEntry> entries, string collectionName, string sourceHash, string version = "2")
            {
                Entries = entries;
                CollectionName = collectionName;
                SourceHash = sourceHash;
                Version = version;
            }

            #endregion Constructors 

            #region Private Properties (1) 

            private static string ManifestHeaderID = "BCMAN";

            #endregion Private Properties 

            #region Public Properties (4) 

            public List<BundleCollectionManifestEntry> Entries { get; private set; }

            public string CollectionName { get; private set; }

            public string Version { get; private set; }

            public string SourceHash { get; private set; }

            #endregion Public Properties 

            #region Public Methods (2) 

            /// <summary>
            /// Returns null when the hash on the last line does not match the rebuilt text.
            /// Example: "BCMAN:2:c:h\na;1\nb;2\nX" hashes "BCMAN:2:c:h\na;1\nb;2" and compares the
            /// result with X. A trailing newline makes the last line empty, so the check fails.
            /// </summary>
            public static BundleCollectionManifest NewFromString(string manifestString)
            {
                var lines = manifestString.Split('\n');
                if (lines.Length < 1)
                {
                    WoFDebug.LogError("******** manifest string nedds to have at least 1 line (signature checksum)");
                }

                var stringBuilder = new StringBuilder(manifestString.Length);

                var startLineIndex = 0;
                // Headerless text leaves version "1" and a null name and hash, and every line but
                // the last is read as an entry.
                string version = "1";
                string collectionName = null;
                string sourceHash = null;
                if (lines[0].StartsWith(ManifestHeaderID))
                {
                    var header = lines[0].Split(':');
                    // Fewer than four fields makes the index access below throw; extra fields are
                    // ignored.
                    WoFDebug.Assert(header.Length == 4, "BundleCollectionManifest header must need 4 fields separated by ':'");
                    version = header[1];
                    collectionName = header[2];
                    sourceHash = header[3];

                    startLineIndex = 1;
                    // The header and its newline are part of the hashed text.
                    stringBuilder.Append(lines[0] + "\n");
                }

                var entries = new List<BundleCollectionManifestEntry>(lines.Length - startLineIndex - 1);
                // Stops before the last line, which holds the hash rather than an entry.
                for (var i = startLineIndex; i < lines.Length - 1; i++)
                {
                    var line = lines[i];

                    // Rejoins lines exactly as ToString writes them, so the hash is computed over
                    // the same text.
                    if (i > startLineIndex)
                    {
                        stringBuilder.Append("\n");
                    }

                    stringBuilder.Append(line);

                    // A line that fails to parse is added as null.
                    entries.Add(BundleCollectionManifestEntry.NewFromStringLine(line));
                }

                var hash = stringBuilder.ToString().CalculateMd5Hash();
                if (hash != lines[lines.Length - 1])
                {
                    WoFDebug.LogError("******** signature mismatch on Bundle Collection manifest. MD5 is " + hash + ", signature is " + lines[lines.Length - 1]);
                    return null;
                }

                return new BundleCollectionManifest(entries, collectionName, sourceHash, version);
            }

            /// <summary>
            /// Writes the format NewFromString reads, always with the header. It is declared
            /// without override, so it runs only when called through a BundleCollectionManifest
            /// reference, not through object.
            /// </summary>
            public string ToString()
            {
                var stringBuilder = new StringBuilder();

                stringBuilder.Append(string.Format("{0}:{1}:{2}:{3}\n", ManifestHeaderID, Version, CollectionName, SourceHash));
                for (var i = 0; i < Entries.Count; i++)
                {
                    if (i > 0)
                    {
                        stringBuilder.Append("\n");
                    }

                    stringBuilder.Append(Entries[i].ToStringLine());
                }

                // Hashed before the final separator, matching NewFromString, which hashes the text
                // without the newline in front of the hash line.
                var hash = stringBuilder.ToString().CalculateMd5Hash();

                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append("\n");
                }

                stringBuilder.Append(hash);

                return stringBuilder.ToString();
            }

            #endregion Public Methods 
        }

        #endregion Nested Classes 

        /// <summary>
        /// Receives the local directory path of the requested collection.
        /// </summary>
        public delegate void AssetBundleCollectionNameFetchDelegate(string assetBundleCollectionPath);

        #region Fields (17) 

        /// <summary>
        /// Name of the file list inside every collection folder, read by IsCollectionValid.
        /// </summary>
        public const string BundleCollectionManifestFileName = "manifest.mf";

        /// <summary>
        /// Callbacks waiting per collection id; filled by FilePathForAssetBundleCollection and
        /// emptied on registration or by Cleanup.
        /// </summary>
        private readonly Dictionary<string, List<AssetBundleCollectionNameFetchDelegate>> _bundleCollectionLoadListeners;
        /// <summary>
        /// Collection id to local directory, written only by
        /// MainThreadBundleCollectionAvailableHandler and cleared by CleanupBundles.
        /// </summary>
        private readonly Dictionary<string, string> _bundleCollectionMap;

        private const string ContentMetadataSortField = "order";
        private const TorneVik.Common.FormFactor FormFactor = TorneVik.Common.FormFactor.Tablet;
        /// <summary>
        /// Sort value for entries without an order, placing them after all ordered ones.
        /// </summary>
        private const double DefaultMetadataSortValue = double.MaxValue;
        private const TorneVik.Common.FidelityType Fidelity = TorneVik.Common.FidelityType.High;
        private const float ManifestFetchRetryDelay = 5.0f;
        /// <summary>
        /// Number of retries before giving up while a usable manifest is loaded.
        /// </summary>
        private const int MaxManifestFetchRetryCount = 2;
        /// <summary>
        /// Folder under persistent storage that holds all collections; any subfolder that
        /// ProcessManifest does not keep is deleted.
        /// </summary>
        public const string DataPathSubdir = "packages";

        #endregion Fields 
    }
}
