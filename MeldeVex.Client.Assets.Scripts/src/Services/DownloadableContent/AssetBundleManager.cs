/*
 * Loads Unity asset bundles from downloaded bundle collections and hands single assets, or whole
 * bundles, to callbacks. GetAssetFromBundle first looks in a TimedCache of open bundles keyed
 * "collection:bundle". On a miss it parks the request in a per-key list, asks
 * AssetBundleCollectionManager for the collection folder and runs Co_LoadBundleAndGetAssets, which
 * caches the bundle and answers every parked request through Co_LoadAssetFromBundle. Bundles left
 * unread past the timeout are unloaded as CheckCacheTimeouts runs, except bundles handed out
 * whole. A reloaded collection manifest purges the cache.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using UnityEngine;
using System.Text;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Utilities;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Services.DownloadableContent {
    public class AssetBundleManager : Singleton<AssetBundleManager> {
        public delegate void AssetFetchDelegate<in T>(T asset);

        public const string BundleSuffix = ".unity3d";
        public const string CompressedBundleManifestFileName = "compressedBundles.mf";
        /// <summary>
        /// Seconds a bundle may go unread before CheckCacheTimeouts may unload it; this is the
        /// TimedCache time-to-live.
        /// </summary>
        private const double BundleKeepOpenTimeout = 10.0;

        /// <summary>
        /// One parked asset request. It keeps the callback's target and method apart and calls the
        /// method through reflection, so one list can hold callbacks of any
        /// AssetFetchDelegate&lt;T&gt; type.
        /// </summary>
        class BundleAssetRequest {
            public readonly string AssetPath;
            private readonly object _targetObj;
            private readonly MethodInfo _targetMethod;
            public readonly Type AssetType;
            private readonly bool _missingAssetIsError;

            public BundleAssetRequest(string assetPath, Delegate delegateRef, Type assetType, bool missingAssetIsError) {
                AssetPath = assetPath;
                _targetObj = delegateRef.Target;
                _targetMethod = delegateRef.Method;
                AssetType = assetType;
                _missingAssetIsError = missingAssetIsError;
            }

            /// <summary>
            /// A null asset is logged, as an error when the asset was required and as debug output
            /// otherwise, and is still passed on. The callback needs a live instance target: a null
            /// target, or one whose ToString gives "null" as a destroyed Unity object does, is
            /// logged as vanished and not called.
            /// </summary>
            public void MakeDelegateCall(string cacheKey, UnityEngine.Object asset) {
                if (asset == null) {
                    if (_missingAssetIsError) {
                        Debug.LogErrorFormat("[ABM] Asset not found: {0} in bundle {1}", AssetPath, cacheKey);
                    }
                    else {
                        AssetBundleManager.DebugLog("[ABM] Asset not found: {0} in bundle {1}", AssetPath, cacheKey);
                    }
                }

                if (_targetObj != null && !_targetObj.ToString().Equals("null")) {
                    AssetBundleManager.DebugLog("found asset: " + AssetPath + " in bundle " + cacheKey);
                    _targetMethod.Invoke(_targetObj, new object[] {asset});
                }
                else {
                    UnityEngine.Debug.LogError("[ABM] Handler seems to have vanished for asset: " + AssetPath + " in bundle " + cacheKey);
                }
            }
        }

        /// <summary>
        /// Cache keys (collection id plus bundle name) listed in each collection's
        /// compressed-bundle manifest.
        /// </summary>
        private readonly HashSet<string> _compressedBundles;
        private readonly TimedCache<string, AssetBundle> _assetBundles;
        /// <summary>
        /// Requests waiting on a bundle load in flight, by cache key; a key exists only from the
        /// start of a load until its requests are dispatched or failed.
        /// </summary>
        private readonly Dictionary<string, List<BundleAssetRequest>> _assetBundleRequests;
        /// <summary>
        /// Bundles handed out whole; OnCacheTimeout refuses to unload these.
        /// </summary>
        private readonly HashSet<AssetBundle> _permanentAssetBundles;
        private readonly AssetBundleCollectionManager _bundleCollectionManager;

        /// <summary>
        /// Obsolete as an error, so a direct new of this class fails to compile; the instance is
        /// reached through the singleton. The event wiring feeds new collections into the
        /// compressed-bundle list and purges the cache on manifest reload.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public AssetBundleManager() {
            WoFDebug.Log("initializing AssetBundleManager");
            BundleCacheCollections = 0;
            BundleRequests = 0;
            BundleBatchedRequests = 0;
            BundleCacheHits = 0;
            _assetBundles = new TimedCache<string, AssetBundle>(BundleKeepOpenTimeout, OnCacheTimeout);
            _assetBundleRequests = new Dictionary<string, List<BundleAssetRequest>>();
            _bundleCollectionManager = new AssetBundleCollectionManager();
            _compressedBundles = new HashSet<string>();
            _permanentAssetBundles = new HashSet<AssetBundle>();

            _bundleCollectionManager.BundleCollectionAvailableEvent += BundleCollectionAvailableEventHandler;
            _bundleCollectionManager.ManifestReloadedEvent += AssetBundleCollectionReloadedEventHandler;
        }


        public AssetBundleCollectionManager CollectionManager {
            get {
                return _bundleCollectionManager;
            }
        }

        /// <summary>
        /// These count bundle loads started, requests that joined a load already in flight, and
        /// cache hits; BundleCacheCollections counts bundles unloaded on timeout.
        /// </summary>
        public int BundleRequests {
            get;
            private set;
        }

        public int BundleBatchedRequests {
            get;
            private set;
        }

        public int BundleCacheHits {
            get;
            private set;
        }

        public int BundleCacheCollections {
            get;
            private set;
        }


        public void Init() {
            _bundleCollectionManager.Init();
        }

        /// <summary>
        /// Purges the AssetBundle Cache
        /// </summary>
        internal void ___ClearCache() {
            // Purge runs OnCacheTimeout on every cached bundle, unloading all but permanent ones,
            // then empties the cache whatever it returned, so permanent bundles leave the cache
            // too.
            _assetBundles.Purge();
        }

        /// <summary>
        /// Cleanup callback for the TimedCache: returning false keeps a permanent bundle and has
        /// the cache refresh it. Otherwise the bundle is counted, unloaded with Unload(false),
        /// which leaves assets already loaded from it in memory, and dropped.
        /// </summary>
        private bool OnCacheTimeout(AssetBundle element) {

            if (_permanentAssetBundles.Contains(element)) {
                return false;
            }

            BundleCacheCollections++;

            if (element != null) {
                element.Unload(false);
            }

            return true;
        }

        /// <summary>
        /// Handles at most one expired bundle per call, the TimedCache default;
        /// AssetBundleManagerHost calls this from Update.
        /// </summary>
        public void CheckCacheTimeouts() {
            _assetBundles.CheckTimeout();
        }

        /// <summary>
        /// Example: collection "ui-icons" and bundle "common" give "ui-icons:common".
        /// </summary>
        private static string GetCacheKey(string bundleCollectionName, string bundleName) {
            return bundleCollectionName + ":" + bundleName;
        }

        /// <summary>
        /// Slashes become dashes, so "ui/icons" turns into "ui-icons"; GetAssetFromBundle applies
        /// this to both names before building the key.
        /// </summary>
        internal static string ConvertBundleCollectionName(string bundleCollectionName) {
            return bundleCollectionName.Replace("/", "-");
        }

        public bool IsBundleCollectionAvailable(string collectionId) {
            return CollectionManager.IsBundleCollectionAvailable(ConvertBundleCollectionName(collectionId));
        }

        /// <summary>
        /// A null assetpath asks for the bundle itself and is valid only with T = AssetBundle. With
        /// synchronous set, the callback runs before this returns when the bundle is cached, or
        /// when no load is in flight and the collection is available; otherwise it runs later from
        /// a coroutine.
        /// </summary>
        public void GetAssetFromBundle<T>(string bundleCollectionName, string bundleName, string assetpath, AssetFetchDelegate<T> onFinished, bool synchronous = false, bool isAssetRequired = true) where T : Object {

            bundleCollectionName = ConvertBundleCollectionName(bundleCollectionName);
            bundleName = ConvertBundleCollectionName(bundleName);

            string cacheKey = GetCacheKey(bundleCollectionName, bundleName);

            DebugLog("trying to get asset " + assetpath + " from bundle " + bundleCollectionName + ":" + bundleName);

            // Each read through the cache indexer renews the bundle's access time, so every hit
            // postpones its expiry.
            if (_assetBundles.ContainsKey(cacheKey)) {
                BundleCacheHits++;

                DebugLog("bundle " + bundleCollectionName + ":" + bundleName + " found in cache!");

                if (assetpath == null) {
                    // the caller just wants the AssetBundle itself
                    WoFDebug.AssertFormatted(typeof(T) == typeof(AssetBundle), "[ABM] GetAssetFromBundle<T>: assetpath can only be null if type T is AssetBundle, but T is {0}", typeof(T).ToString());

                    // A bundle handed out whole is marked permanent, so OnCacheTimeout will not
                    // unload it.
                    AddToPermanentAssetBundles(_assetBundles[cacheKey]);

                    onFinished(_assetBundles[cacheKey] as T);
                }
                else {
                    if (synchronous) {
                        T asset = _assetBundles[cacheKey].LoadAssetAs(assetpath, typeof(T)) as T;
                        onFinished(asset);
                    }
                    else {
                        CoEx.Instance.StartCoroutine(Co_LoadAssetFromBundle(_assetBundles[cacheKey], cacheKey, new BundleAssetRequest(assetpath, onFinished, typeof(T), isAssetRequired)));
                    }
                }

                return;
            }

            // A load for this key is already in flight: the request joins its list and is answered
            // when that load ends, so synchronous is ignored here.
            if (_assetBundleRequests.ContainsKey(cacheKey)) {
                BundleBatchedRequests++;

                DebugLog("request for bundle " + bundleCollectionName + ":" + bundleName + " found, queueing request for asset" + (synchronous ? " - synchronous load requested but ignored" : string.Empty));

                _assetBundleRequests[cacheKey].Add(new BundleAssetRequest(assetpath, onFinished, typeof(T), isAssetRequired));
            }
            else {
                BundleRequests++;

                // The list exists before the load starts because Co_LoadBundleAndGetAssets reads
                // it by key, and so that later callers find it and batch.
                _assetBundleRequests[cacheKey] = new List<BundleAssetRequest>
                {
                    new BundleAssetRequest(assetpath, onFinished, typeof(T), isAssetRequired)
                };

                if (synchronous && CollectionManager.IsBundleCollectionAvailable(bundleCollectionName)) {
                    string filePath = CollectionManager.GetFilePathForAssetBundleCollectionImmediate(bundleCollectionName);
                    // In synchronous mode the coroutine reaches no yield, so one MoveNext runs it
                    // to the end, loading the bundle and answering every request in place.
                    Co_LoadBundleAndGetAssets(filePath, bundleCollectionName, bundleName, true).MoveNext();
                }
                else {
                    // A null path answers every request parked under this key with null and
                    // removes the key, so the next call starts a fresh lookup.
                    CollectionManager.FilePathForAssetBundleCollection(bundleCollectionName, path => {
                        if (path != null) {
                            CoEx.Instance.StartCoroutine(Co_LoadBundleAndGetAssets(path, bundleCollectionName, bundleName));
                        }
                        else {
                            DebugLog("path not found for bundle " + bundleCollectionName + ":" + bundleName + " ");

                            List<BundleAssetRequest> assetRequests = _assetBundleRequests[cacheKey];

                            foreach (BundleAssetRequest request in assetRequests) {
                                request.MakeDelegateCall(cacheKey, null);
                            }

                            _assetBundleRequests.Remove(cacheKey);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// A folder prefix P and bundle "common" give the file "P/common.unity3d"; the bundle is
        /// loaded, cached, and the parked requests are dispatched.
        /// </summary>
        private IEnumerator Co_LoadBundleAndGetAssets(String bundleCollectionDirURLPrefix, String bundleCollectionName, String bundleName, bool synchronous = false) {
            string cacheKey = GetCacheKey(bundleCollectionName, bundleName);

            if (!synchronous) {
                // Asynchronous mode waits one frame first; requests for the same key arriving
                // meanwhile join the list.
                yield return 0;
            }

            string bundlePath = bundleCollectionDirURLPrefix + "/" + bundleName + BundleSuffix;

            DebugLog("fetching bundle " + bundleCollectionName + ":" + bundleName + " (cachekey: " + cacheKey + ")");

            AssetBundle bundle = null;

            if (synchronous) {
                bundle = AssetBundle.LoadFromFile(bundlePath);
            }
            else {
                AssetBundleCreateRequest loadRequest = UnityEngine.AssetBundle.LoadFromFileAsync(bundlePath);
                yield return loadRequest;
                bundle = loadRequest.assetBundle;
            }

            // On failure every queued request is answered with null and the pending list for
            // this key is removed, so later calls start a fresh load.
            if (bundle == null) {
                DebugLog("eror loading bundle " + bundleCollectionName + ":" + bundleName + " , cachekey: " + cacheKey + ")");
                List<BundleAssetRequest> failedRequests = _assetBundleRequests[cacheKey];
                _assetBundleRequests.Remove(cacheKey);
                foreach (BundleAssetRequest request in failedRequests) {
                    request.MakeDelegateCall(cacheKey, null);
                }
                yield break;
            }

            DebugLog("seem to have found bundle " + bundleName + ", collection " + bundleCollectionName);

            // The bundle is cached before the requests are dispatched and the list removed, so
            // from here on new callers hit the cache instead of batching.
            _assetBundles[cacheKey] = bundle;

            var requests = _assetBundleRequests[cacheKey];

            for (int i = 0; i < requests.Count; ++i) {
                if (synchronous) {
                    Co_LoadAssetFromBundle(bundle, cacheKey, requests[i], true).MoveNext();
                }
                else {
                    CoEx.Instance.StartCoroutine(Co_LoadAssetFromBundle(bundle, cacheKey, requests[i]));
                }
            }

            _assetBundleRequests.Remove(cacheKey);
        }

        private void AddToPermanentAssetBundles(AssetBundle bundle) {
            if (!_permanentAssetBundles.Contains(bundle)) {
                _permanentAssetBundles.Add(bundle);
            }
        }

        /// <summary>
        /// Answers one parked request: a null AssetPath gets the bundle itself and marks it
        /// permanent; otherwise the asset is loaded at once in synchronous mode, which has no
        /// yield, or asynchronously.
        /// </summary>
        private IEnumerator Co_LoadAssetFromBundle(AssetBundle bundle, string cacheKey, BundleAssetRequest request, bool synchronous = false) {
            if (request.AssetPath == null) {
                AddToPermanentAssetBundles(bundle);
                request.MakeDelegateCall(cacheKey, bundle);
            }
            else if (synchronous) {
                UnityEngine.Object asset = bundle.LoadAssetAs(request.AssetPath, request.AssetType);
                request.MakeDelegateCall(cacheKey, asset);
            }
            else {
                AssetBundleRequest assetBundleRequest = bundle.LoadAssetAsyncAs(request.AssetPath, request.AssetType);

                // The wait is skipped when the load already finished, so the callback may run in
                // the same frame.
                if (!assetBundleRequest.isDone) {
                    yield return assetBundleRequest;
                }

                request.MakeDelegateCall(cacheKey, assetBundleRequest.asset);
            }
        }

        /// <summary>
        /// Reads the manifest in a newly available collection's folder: each line, with carriage
        /// returns removed, names one bundle, and non-empty lines become keys under the collection
        /// id. Example: "a\r\nb\r\n" splits into "a", "b" and "", adding "id:a" and "id:b". A
        /// missing manifest is only logged.
        /// </summary>
        private void BundleCollectionAvailableEventHandler(object sender, AssetBundleCollectionManager.BundleCollectionAvailableEventArgs bundleCollectionAvailableEventArgs) {
            string compressedBundleManifestPath = bundleCollectionAvailableEventArgs.CollectionPath + "/" + CompressedBundleManifestFileName;

            if (!File.Exists(compressedBundleManifestPath)) {
                WoFDebug.LogFormatted("compressed bundle manifest not found for bundle {0} at {1}", bundleCollectionAvailableEventArgs.CollectionId, compressedBundleManifestPath);
                return;
            }

            try {
                using (StreamReader sr = new StreamReader(compressedBundleManifestPath, Encoding.UTF8)) {
                    String compressedBundleManifestContent
                        = sr.ReadToEnd();
                    string[] compressedBundlesInCollection
                        = compressedBundleManifestContent.Split('\n');
                    for (int j = 0; j < compressedBundlesInCollection.Length; ++j) {
                        string compressedBundle = compressedBundlesInCollection[j].Replace("\r", string.Empty);

                        if (compressedBundle.Length > 0) {
                            string cacheKey = GetCacheKey(bundleCollectionAvailableEventArgs.CollectionId, compressedBundle);
                            _compressedBundles.Add(cacheKey);
                        }
                    }
                    DebugLog("compressed bundles for bundle " + bundleCollectionAvailableEventArgs.CollectionId + ": \n" + compressedBundleManifestContent);
                }
            }
            catch (FileNotFoundException fnfe) {
                DebugLog("compressed bundle manifest not found for bundle " + bundleCollectionAvailableEventArgs.CollectionId + " at " + compressedBundleManifestPath + ": " + fnfe);
            }
            catch (Exception e) {
                WoFDebug.LogException(e);
            }
        }

        private void AssetBundleCollectionReloadedEventHandler(object sender, EventArgs eventArgs) {
            ___ClearCache();
        }

        private static void DebugLog(string message, params object[] args) {
        }
    }
}
