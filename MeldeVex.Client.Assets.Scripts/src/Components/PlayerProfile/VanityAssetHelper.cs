/*
 * Loads cosmetic assets for profiles: frame textures, frame effects and leaderboard rank textures.
 * Frames with a known location key are delegated to LocationAssetHelper. Every other request goes
 * through GetVanityAsset, which fetches from the "vanity" bundle collection via AssetService.
 * Results are always reported through a caller-supplied delegate, never returned.
 */
using TorneVik.Common;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class VanityAssetHelper : Singleton<VanityAssetHelper>
    {
        private const string VanityBundleCollection = "vanity";
        private const string SocialFramesBundle = "social";
        private const string SocialRanksBundle = "socialranks";
        private const string EffectNameSuffix = "Effect";
        private const string EffectMapNameSuffix = "Effect_map";

        /// <summary>
        /// Marked obsolete as an error, so direct construction fails to compile and the instance
        /// must come from the singleton base.
        /// </summary>
        [System.Obsolete("Use instance property to access singleton", true)]
        public VanityAssetHelper()
        {

        }

        public delegate void VanityAssetFetchDelegate<in TAsset>(TAsset asset);

        public delegate void VanityAssetFetchDelegate<in TAsset, in TModel>(TAsset asset, TModel model);

        /// <summary>
        /// A null frame logs an error and returns without invoking onFinished. Both branches hand
        /// the frame itself back as the model alongside the texture.
        /// </summary>
        public void GetTexture(VanityFrame vanityFrame, VanityAssetFetchDelegate<Texture, WheelCommodity> onFinished)
        {
            if (vanityFrame == null)
            {
                WoFDebug.LogError("HOW THE SHIT AM I SUPPOSED TO LOAD A NULL VANITY FRAME?!");
                return;
            }

            if (vanityFrame.LocationKey != Common.Models.Locations.LocationKey.Unknown)
            {
                Singleton<LocationAssetHelper>.Instance.GetTexture(vanityFrame,
                    (tex, com) => { onFinished.Invoke(tex, vanityFrame); });
                return;
            }
            GetVanityAsset<Texture>(SocialFramesBundle, vanityFrame.SocialIconName, tex => { onFinished.Invoke(tex, vanityFrame); });
        }

        /// <summary>
        /// isAssetRequired is passed straight to AssetService. Effect loads pass false, while
        /// textures and ranks keep the default of true.
        /// </summary>
        public void GetVanityAsset<T>(string bundleName, string assetPath, VanityAssetFetchDelegate<T> onFinished, bool isAssetRequired = true) where T : Object
        {
            Singleton<AssetService>.Instance.GetBundleAsset(VanityBundleCollection, bundleName, assetPath,
                (T asset) => { onFinished.Invoke(asset); }, isAssetRequired);
        }

        public void GetVanityEffect(VanityFrame vanityFrame, VanityAssetFetchDelegate<GameObject> onFinished, bool isMap = false)
        {
            if (vanityFrame == null)
            {
                WoFDebug.LogError("Vanity Frame is null");
                return;
            }

            if (vanityFrame.LocationKey != Common.Models.Locations.LocationKey.Unknown)
            {
                Singleton<LocationAssetHelper>.Instance.GetEffect(vanityFrame, trans => { onFinished.Invoke(trans); }, isMap);
                return;
            }
            var assetName = GetVanityFrameEffectName(vanityFrame.SocialIconName, isMap);
            GetVanityAsset(SocialFramesBundle, assetName, onFinished, isAssetRequired: false);
        }

        /// <summary>
        /// For example, frame name "Gold" gives "GoldEffect_map" when isEffectForMap is true,
        /// otherwise "GoldEffect".
        /// </summary>
        public static string GetVanityFrameEffectName(string frameName, bool isEffectForMap)
        {
            return isEffectForMap ? frameName + EffectMapNameSuffix : frameName + EffectNameSuffix;
        }

        /// <summary>
        /// A null rank completes at once with a null texture, whereas the frame loaders skip the
        /// callback on null. isHighRes chooses which of the rank's two asset paths is loaded from
        /// the "socialranks" bundle.
        /// </summary>
        public void GetRankTexture(SocialChallengeLeaderboardRank rank, VanityAssetFetchDelegate<Texture> onComplete, bool isHighRes = false)
        {
            if (rank == null)
            {
                onComplete.Invoke(null);
                return;
            }

            var assetPath = isHighRes ? rank.HighResAssetPath : rank.AssetPath;
            GetVanityAsset(SocialRanksBundle, assetPath, onComplete);
        }
    }
}
