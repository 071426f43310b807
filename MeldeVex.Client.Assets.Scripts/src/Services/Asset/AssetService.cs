using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;

namespace MeldeVex.Client.Assets.Scripts.Services.Asset
{
    using System;
    using MeldeVex.Client.Assets.Scripts.Components.Audio;
    using TorneVik.Common;
    using Object = UnityEngine.Object;

    /// <summary>
    /// This is a wrapper services over our download content/AssetBundle service. To keep from
    /// having to replace all the unity game specific code that still references the Resource.Load
    /// system we replace the Resource.Load calls with a call to this class, which first checks
    /// if it exists in the local resources, then checks in the downloaded bundles. This means that we don't
    /// have to redownload bundles that were prepackaged within the Resource folder.
    /// </summary>
    public class AssetService : Singleton<AssetService>
    {
        /// <summary>
        /// This vendor service keeps track of objects (Textures, GameObject, etc..) we've requested before
        /// and so via this dictionary keeps a Resource.Load (with StreamingAssets) from actually being called.
        /// WeakReferences are used so it doesn't hold onto a reference forever and prevent it from being
        /// garbage collected.
        /// </summary>
        private readonly Dictionary<string, WeakReference> _cachedObjects;

        #region singleton management
        /// <summary>
        /// The error flag makes direct construction a compile error; the singleton base is expected
        /// to create the instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public AssetService()
        {
            this.AssetRequestsCacheMisses = this.AssetRequestsCached = this.AssetRequestLoads = 0;
            this._cachedObjects = new Dictionary<string, WeakReference>();
            // Subscribes for the lifetime of the service; a manifest reload empties the cache
            // below.
            AssetBundleManager.Instance.CollectionManager.ManifestReloadedEvent += this.ManifestReloadedEventHandler;
        }

        #endregion
        #region analytics and tracking



        public int AssetRequestLoads { get; private set; }

        public int AssetRequestsCached { get; private set; }

        public int AssetRequestsCacheMisses { get; private set; }

        #endregion

        /// <summary>
        /// Returns default when the key is absent or its object was collected; only a collected
        /// entry counts as a cache miss.
        /// </summary>
        private T GetCachedObject<T>(string key)
        {
            lock (this._cachedObjects)
            {
                if (this._cachedObjects.ContainsKey(key))
                {
                    WeakReference weakReference = this._cachedObjects[key];
                    if (weakReference.IsAlive)
                    {
                        this.AssetRequestsCached++;
                        // Unity objects can be destroyed while the managed reference stays alive,
                        // so callers compare the result with null using Unity's equality.
                        return (T)weakReference.Target;
                    }
                    else
                    {
                        this.AssetRequestsCacheMisses++;
                        return default(T);
                    }
                }
                else
                {
                    return default(T);
                }
            }
        }

        private void SetCachedObject(string key, Object obj)
        {
            lock (this._cachedObjects)
            {
                this._cachedObjects[key] = new WeakReference(obj);
            }
        }

        #region Private Wrapper methods for Unity Resource api

        private T GetAssetFromCacheOrLocalResources<T>(string path) where T : Object
        {
            // The fixed "__local__" collection and bundle names keep plain resource paths from
            // colliding with bundle keys.
            var key = GetKeyForAsset<T>("__local__", "__local__", path);
            var res = GetCachedObject<T>(key);

            if (res == null)
            {
                AssetRequestLoads++;
                res = Resources.Load<T>(path);
                if (res != null)
                {
                    SetCachedObject(key, res);
                }
                else
                {
                    DebugLogError("asset not found locally: {0}", key);
                }
            }

            return res;
        }

        public T GetLocalBundleAsset<T>(string bundleCollection, string bundleName, string assetPath) where T : Object
        {
            var key = GetKeyForAsset<T>(bundleCollection, bundleName, assetPath);
            var res = GetCachedObject<T>(key);

            if (res == null)
            {
                AssetRequestLoads++;
                // Loads from Resources under "collection/bundle/assetPath", so bundles packed into
                // the build are used without downloading.
                res = Resources.Load<T>(GetLocalBundleResourcePath(bundleCollection, bundleName, assetPath));
                if (res != null)
                {
                    SetCachedObject(key, res);
                }
            }

            return res;
        }

        private static string GetKeyForAsset<T>(string bundleCollection, string bundle, string assetPath)
        {
            // The type is part of the key, so the same path loaded as Texture and as Sprite are
            // cached separately, e.g. "UnityEngine.Texture::c:b:p".
            return typeof (T) + "::" + bundleCollection + ":" + bundle + ":" + assetPath;
        }

        public Texture GetLocalTexture(string resourcePath)
        {
            var retval = GetAssetFromCacheOrLocalResources<Texture>(resourcePath);

            if (retval == null)
            {
                DebugLogError("Local texture could not be loaded: {0}", resourcePath);
            }
            return retval;
        }

        private static string GetLocalBundleResourcePath(string bundleCollection, string bundlename, string assetPath)
        {
            return GetRelativeLocalBundleResourcePath(bundleCollection, bundlename, assetPath);
        }
        
        private static string GetRelativeLocalBundleResourcePath(string bundleCollection, string bundlename, string assetPath)
        {
            return bundleCollection + "/" + bundlename + "/" + assetPath;
        }

        /// <summary>
        /// this is a wrapper around the bundle Asset service,
        /// after getting the asset from the resources
        /// the dictionary <code>this.cachedObjects</code>
        /// gets updated so we don't have to load from resource 
        /// again later. This keeps us from using too much
        /// memory as we are using downloaded DC as opposed to
        /// resource one
        /// </summary>
        public void GetBundleAsset<T>(
            string bundleCollection, 
            string bundleName, 
            string assetPath, 
            AssetFetchDelegate<T> onFinished, 
            bool isAssetRequired = true) where T : Object
        {
            GetBundleAssetFromLocalOrBundleCollection(bundleCollection, bundleName, assetPath, onFinished, false, isAssetRequired);
        }
        
        public void GetBundleAssetSynchronous<T>(
            string bundleCollection,
            string bundleName, 
            string assetPath, 
            AssetFetchDelegate<T> onFinished, 
            bool isAssetRequired = true) where T : Object
        {
            GetBundleAssetFromLocalOrBundleCollection(bundleCollection, bundleName, assetPath, onFinished, true, isAssetRequired);
        }

        private void GetBundleAssetFromLocalOrBundleCollection<T>(
            string bundleCollection, 
            string bundleName, 
            string assetPath, 
            AssetFetchDelegate<T> onFinished,
            bool synchronous,
            bool isAssetRequired = true) where T : Object
        {
            var asset = GetLocalBundleAsset<T>(bundleCollection, bundleName, assetPath);
            if (asset == null)
            {
                DebugLog("res is null! {0}::{1}:{2}:{3}", typeof(T), bundleCollection, bundleName, assetPath);

                // Only falls back to the downloaded bundle when no local copy exists; a local copy
                // calls onFinished at once, before this method returns.
                GetBundleAssetFromBundleCollection(bundleCollection, bundleName, assetPath, onFinished, synchronous, isAssetRequired);
            }
            else
            {
                onFinished(asset);
            }
        }

        private void GetBundleAssetFromBundleCollection<T>(
            string bundleCollection,
            string bundleName,
            string assetPath,
            AssetFetchDelegate<T> onFinished,
            bool synchronous,
            bool isAssetRequired = true) where T : Object
        {

            AssetBundleManager.Instance.GetAssetFromBundle<T>(
                bundleCollection,
                bundleName,
                assetPath,
                (asset) =>
                    {
                        // Failed loads are not cached, so a later request tries the bundle again;
                        // onFinished still receives the null.
                        if (asset != null)
                        {
                            SetCachedObject(GetKeyForAsset<T>(bundleCollection, bundleName, assetPath), asset);
                        }
                        onFinished(asset);
                    },
                    synchronous,
                    isAssetRequired);
        }

        /// <summary>
        /// This is really a "Get audio clip wrapper" method.  That's because the method will return
        /// you an AudioClipWrapper without guaranteeing that the clip itself downloaded is an AssetBundle.
        /// </summary>
        /// <param name="bundleCollection"></param>
        /// <param name="bundleName"></param>
        /// <param name="assetPath"></param>
        /// <returns>null if the clip is not available (but will still try to download - no use trying here)</returns>
        public AudioClipWrapper GetAudioClip(
            string bundleCollection,
            string bundleName,
            string assetPath,
            bool isAssetRequired = true)
        {
            var name = bundleCollection + ":" + bundleName + ":" + assetPath;

            var asset = GetLocalBundleAsset<AudioClip>(bundleCollection, bundleName, assetPath);

            // Don't create a managed audio clip wrapper -- we have a local one; just use that.
            if (asset == null)
            {
                var manager = AssetBundleManager.Instance;
                // Without the bundle collection no download is started and the caller gets null
                // instead of a wrapper.
                if (manager.IsBundleCollectionAvailable(bundleCollection))
                {
                    // We know where to find the bundle - load it.
                    var info = new ManagedAudioClipWrapper { name = name };
                    DebugLog("res is null! {0}::{1}", typeof(AudioClip), name);
                    // Loaded synchronously; the wrapper is returned either way and receives the
                    // clip through AudioClipLoaded.
                    this.GetBundleAssetFromBundleCollection<AudioClip>(bundleCollection, bundleName, assetPath, info.AudioClipLoaded, true, isAssetRequired);
                    return info;
                }
                else
                {
                    // Don't have the bundle, no luck.
                    return null;
                }
            }
            else
            {
                var info = new AudioClipWrapper(asset) { name = name };
                
                return info;
            }
        }

        #endregion

        private void ManifestReloadedEventHandler(object sender, EventArgs eventArgs)
        {
            // clear the hashtable to prevent it from holding too many
            // references from previous downloaded bundles and just
            // relies on downloaded asset service to return them from disk
            // on the local device as opposed to loading from memory
            lock (this._cachedObjects)
            {
                // Cleared under the same lock as reads and writes, since callbacks may add entries
                // while this runs.
                this._cachedObjects.Clear();
            }

            //In case the device has trouble collecting garbage
            UnloadUnusedAssets();
        }

        public void UnloadUnusedAssets()
        {
            Resources.UnloadUnusedAssets(); //AKA cleaning up garbage. Run garbage collector later though.
        }

        #region Logging Machinery


        /// <summary>
        /// Deliberately empty, so the informational messages are discarded and only errors are
        /// logged.
        /// </summary>
        void DebugLog(string message, params object[] args)
        {
        }

        void DebugLogError(string message, params object[] args)
        {
            WoFDebug.LogErrorFormatted("[AssetService] "  + message, args);
        }

        #endregion


        public delegate void AssetFetchDelegate<in TAsset>(TAsset asset);
    }
}
