/*
 * Loads a named asset from an AssetBundle as a requested type, treating a loaded prefab as a
 * source of components rather than returning the prefab itself.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Services.DownloadableContent {
    public static class AssetBundleExtensions {
        public static T LoadAssetAs<T>(this AssetBundle bundle, string assetname) where T : Object {
            Object asset = bundle.LoadAsset(assetname);

            GameObject gameObject = asset as GameObject;

            // A prefab loads as a GameObject: unless GameObject itself was asked for, its
            // component of the requested type is returned, or null if it has none. Any other asset
            // is cast, which gives null on a type mismatch.
            if (gameObject != null) {
                // special case.. prefabs imported as "assets" are imported as gameobjects, not components
                if (typeof(T) == typeof(GameObject)) {
                    return asset as T;
                }

                return gameObject.GetComponent<T>();
            }

            return asset as T;
        }

        /// <summary>
        /// Same rules as the generic overload, with the type chosen at run time.
        /// </summary>
        public static Object LoadAssetAs(this AssetBundle bundle, string assetname, Type assetType) {
            Object asset = bundle.LoadAsset(assetname);

            GameObject gameObject = asset as GameObject;

            if (gameObject != null) {
                // special case.. prefabs imported as "assets" are imported as gameobjects, not components
                if (assetType == typeof(GameObject)) {
                    return asset;
                }

                return gameObject.GetComponent(assetType);
            }

            return asset;
        }

        /// <summary>
        /// The async forms pass the type straight to Unity, without the prefab-to-component step of
        /// LoadAssetAs.
        /// </summary>
        public static AssetBundleRequest LoadAssetAsyncAs<T>(this AssetBundle bundle, string assetname) where T : Object {
            return bundle.LoadAssetAsync<T>(assetname);
        }

        public static AssetBundleRequest LoadAssetAsyncAs(this AssetBundle bundle, string assetname, Type assetType) {
            return bundle.LoadAssetAsync(assetname, assetType);
        }
    }
}
