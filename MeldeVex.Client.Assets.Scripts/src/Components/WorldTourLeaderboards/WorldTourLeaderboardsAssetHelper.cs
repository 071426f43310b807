/*
 * Loads league artwork from asset bundles. GetLargeLeagueIcon turns a league into its badge sprite
 * name through WorldTourLeaderboardsConstants. It then fetches that sprite from the large-icons
 * bundle of the WorldTourLeaderboards collection and hands it to the caller's callback.
 */
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using System;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsAssetHelper
    {
        private const string WTLAssetBundleCollectionName = "WorldTourLeaderboards";
        private const string LargeIconsBundleName = "IconsLarge";

        public static void GetLargeLeagueIcon(WorldTourLeague league, Action<Sprite> onComplete)
        {
            GetAsset<Sprite>(
                LargeIconsBundleName,
                WorldTourLeaderboardsConstants.GetBadgeSpriteName(league),
                onComplete);
        }

        /// <summary>
        /// Every asset comes from the same bundle collection. The callback is wrapped and
        /// forwarded, and the trailing true is passed to GetBundleAsset unchanged.
        /// </summary>
        private static void GetAsset<T>(string bundleName, string assetPath, Action<T> onComplete) where T : UnityEngine.Object
        {
            Singleton<AssetService>.Instance.GetBundleAsset<T>(
                WTLAssetBundleCollectionName,
                bundleName,
                assetPath,
                (T asset) => {
                    onComplete(asset);
                },
                true
            );
        }
    }
}
