/*
 * Loads buff artwork from asset bundles through the AssetService singleton. GetBuffIcon looks up
 * the buff's IconName in the "planicons" bundle of the "prizeplans" collection. The loaded asset,
 * whatever the service returns, is handed to onComplete.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Asset;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class BuffAssetHelper
    {
        private const string BuffBundleCollectionName = "prizeplans";

        private const string IconBundleName = "planicons";

        #region Static Methods
        public static void GetBuffIcon(BuffCommodity buff, Action<Texture> onComplete)
        {
            string iconPath = buff.IconName;
            GetBuffAsset<Texture>(IconBundleName, iconPath, onComplete);
        }

        public static void GetBuffAsset<T>(string bundle, string assetpath, Action<T> onComplete) where T : UnityEngine.Object
        {
            Singleton<AssetService>.Instance.GetBundleAsset<T>(BuffBundleCollectionName, bundle, assetpath, (T asset) =>
                {
                    // onComplete must be non-null; Invoke on a null delegate throws.
                    onComplete.Invoke(asset);
                });
        }
        #endregion
    }
}
