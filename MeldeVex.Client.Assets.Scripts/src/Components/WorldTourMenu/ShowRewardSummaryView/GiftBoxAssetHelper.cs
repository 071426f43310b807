/*
 * Finds gift box icon textures and animated box prefabs in asset bundle collections named after a
 * box commodity key, with fallbacks when they are missing. GetIcon and GetAnimatedBox both go
 * through GetAsset. The animated path first loads the shared common bundle and caches it in a
 * static property. GetAsset tries the key's collection when the asset bundle manager reports it
 * available, and otherwise a locally packaged bundle. If either yields null it falls back to the
 * default box collection. Every collection name is built by GetBundleCollectionNameForBox.
 */
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class GiftBoxAssetHelper
    {
        private static string BundleCollectionNamePrefix = "giftbox";

        private static string IconBundleName = "icon";

        private static string AnimatedBoxBundleName = "animated";

        private static string DefaultBoxCollectionName = "default";

        private static string CommonCollectionName = "common";

        private static string CommonBundleName = "commonGiftBoxAssets";

        private static string BoxIconAssetPath = "icon";

        private static string AnimatedBoxAssetPath = "animatedbox";

        private static AssetBundle CommonBundle { get; set; }

        /// <summary>
        /// The key is passed through GetBundleCollectionNameForBox, so plain collection names work
        /// too, e.g. "common" is checked as "giftbox/common".
        /// </summary>
        public static Boolean IsBundleAvailable(string boxCommodityKey)
        {
            return Singleton<AssetBundleManager>.Instance.IsBundleCollectionAvailable(GetBundleCollectionNameForBox(boxCommodityKey));
        }

        public static void LoadCommonAssets(Action onComplete = null)
        {
            // Loads only while nothing is cached and the common collection is available; in every
            // other case the callback runs straight away without loading.
            if (CommonBundle == null && IsBundleAvailable(CommonCollectionName))
            {
                Singleton<AssetService>.Instance.GetBundleAssetSynchronous<AssetBundle>(GetBundleCollectionNameForBox(CommonCollectionName), CommonBundleName, null, (asset) =>
                {
                    // A null result leaves CommonBundle unset, so the next call tries to load it
                    // again.
                    if (asset != null)
                    {
                        CommonBundle = asset;
                        // Every asset in the common bundle is loaded at once, and the bundle stays
                        // referenced through the static property after this call.
                        CommonBundle.LoadAllAssets();
                    }

                    onComplete.SafeCall();
                });
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public static void GetIcon(string boxCommodityKey, Action<Texture> onComplete)
        {
            GetAsset<Texture>(boxCommodityKey, IconBundleName, BoxIconAssetPath, onComplete);
        }

        public static void GetAnimatedBox(string boxCommodityKey, Action<GameObject> onComplete)
        {
            // Before rendering an animated box, the common bundle must be loaded.
            LoadCommonAssets(() =>
            {
                GetAsset<GameObject>(boxCommodityKey, AnimatedBoxBundleName, AnimatedBoxAssetPath, onComplete);
            });
        }

        /// <summary>
        /// Fallback order: if the key's collection is available, use it and fall back to the
        /// default collection on null; otherwise try the local bundle, then the default collection.
        /// The default lookup can still hand null to onComplete.
        /// </summary>
        private static void GetAsset<T>(string boxCommodityKey, string bundleName, string assetPath, Action<T> onComplete) where T : UnityEngine.Object
        {
            if (IsBundleAvailable(boxCommodityKey))
            {
                Singleton<AssetService>.Instance.GetBundleAsset<T>(GetBundleCollectionNameForBox(boxCommodityKey), bundleName, assetPath, (asset) =>
                {
                    if (asset == null)
                    {
                        GetDefaultAsset(bundleName, assetPath, onComplete);
                    }
                    else
                    {
                        onComplete(asset);
                    }

                });
            }
            else
            {
                // Try to load a local bundle.
                T asset = GetLocalAsset<T>(boxCommodityKey, bundleName, assetPath);

                if (asset != null)
                {
                    onComplete(asset);
                }
                else
                {
                    GetDefaultAsset(bundleName, assetPath, onComplete);
                }
            }
        }

        /// <summary>
        /// Example: "GiftBox.Gold" becomes "giftbox/gold", and "default" becomes "giftbox/default".
        /// The prefix test is case-sensitive, so "giftbox.Gold" keeps its whole text. A null key
        /// throws at StartsWith.
        /// </summary>
        private static string GetBundleCollectionNameForBox(string boxCommodityKey)
        {
            if (boxCommodityKey.StartsWith("GiftBox."))
            {
                boxCommodityKey = boxCommodityKey.Substring("GiftBox.".Length);
            }

            return BundleCollectionNamePrefix + "/" + boxCommodityKey.ToLower();
        }

        /// <summary>
        /// The result, null included, goes straight to onComplete; there is no further fallback
        /// after the default collection.
        /// </summary>
        private static void GetDefaultAsset<T>(string bundleName, string assetPath, Action<T> onComplete) where T : UnityEngine.Object
        {
            Singleton<AssetService>.Instance.GetBundleAsset<T>(GetBundleCollectionNameForBox(DefaultBoxCollectionName), bundleName, assetPath, (asset) =>
            {
                onComplete(asset);
            });
        }

        /// <summary>
        /// Unlike the other lookups this returns synchronously, so GetAsset can test the result
        /// inline.
        /// </summary>
        private static T GetLocalAsset<T>(string boxCommodityKey, string bundleName, string assetPath) where T : UnityEngine.Object
        {
            return Singleton<AssetService>.Instance.GetLocalBundleAsset<T>(GetBundleCollectionNameForBox(boxCommodityKey), bundleName, assetPath);
        }
    }
}
