/*
 * Resolves per-location textures, prefabs, sprites and audio by turning a location key into a
 * bundle collection name of the form "locations/<name>" and asking AssetService for a named asset
 * inside a named bundle of that collection. The public getters pick a bundle and an asset path.
 * They route the key through GetLocationNameFromLocationKey and
 * GetBundleCollectionNameForLocationName, then funnel into GetLocationAsset, which chooses the
 * synchronous or asynchronous AssetService call and forwards the result to the caller's delegate,
 * often paired with the model it was asked for. The one piece of shared state is CommonAssets, the
 * loaded common bundle. LoadCommonAssets sets it through CommonAssetsLoaded, and it is refreshed
 * whenever the asset bundle manager reloads its manifest. Prefabs that depend on common assets
 * must be fetched after that bundle is loaded, as GetShowSetDecorationPrefabSynchronous does.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using static MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu.WorldTourMapLocation;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;
using Location = MeldeVex.Common.Models.Locations.Location;
using SpecialLocation = MeldeVex.Common.Models.Locations.SpecialLocation;
using TournamentType = TorneVik.Common.TournamentType;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations {
    /// <summary>
    /// Singleton that maps location keys to bundle collections named "locations/&lt;name&gt;" and
    /// fetches per-location assets from them; results are delivered through callbacks in both
    /// synchronous and asynchronous modes.
    /// </summary>
    public class LocationAssetHelper : Singleton<LocationAssetHelper> {
        #region Paths
        /// <summary>
        /// The bundle constants name bundles looked up inside a location's collection, and the path
        /// constants name assets inside those bundles; no collection prefix is included here.
        /// </summary>
        public const string LocationWorldTourMenuBundle         = "WorldTourMenu";
        private const string LocationSetBundle                  = "set";
        private const string LocationEventBundle                = "SpecialEvent";
        private const string CollectibleBundle                  = "collectibles";
        private const string BigCollectibleBundle               = "collectiblesHigh";
        private const string VanityBundle                       = "VanityItems";
        private const string IconsBundle                        = "icons";
        private const string PassportsBundle                    = "passports";
        private const string SpecialLocationBackgroundBundle    = "SpecialEvent";
        /// <summary>
        /// Names for the shared common bundle collection. LoadCommonAssets combines
        /// CommonAssetBundleCollection with CommonAssetBundle, and that bundle is requested as an
        /// AssetBundle rather than as an asset inside it.
        /// </summary>
        public const string CommonAssetBundleCollectionEditorWindows
                                                                = "locations-common-editor-windows";
        public const string CommonAssetBundleCollectionEditor   = "locations-common-editor";
        public const string CommonAssetBundleCollectionDevice   = "locations-common";
        public const string CommonAssetBundleCollection         = "locations-common";
        public const string CommonAssetBundle                   = "commonAssets";
        /// <summary>
        /// Joined with a slash to a location name, so the name "proxy" becomes the collection
        /// "locations/proxy".
        /// </summary>
        public const string LocationAssetBundleCollectionPrefix = "locations";
        /// <summary>
        /// These three asset names cover the locked, unlocked and completed map objects, chosen by
        /// state in GetLocationWorldTourMenuObject.
        /// </summary>
        private const string LocationObjectUnlockedPath         = "location_unlocked";
        private const string LocationObjectLockedPath           = "location_locked";
        private const string LocationObjectCompletedPath        = "location_collected";
        private const string LocationShowSetDecorationPath      = "set_decoration";
        private const string LocationIconPath                   = "icon";
        private const string LocationPassportPath               = "passport";
        private const string LocationAudioClipPath              = "map_ambientzoom";
        /// <summary>
        /// Fixed location names used in place of a key for tournament and daily puzzle shows, so
        /// their assets live in collections such as "locations/dailytournament".
        /// </summary>
        private const string LocationDailytournament            = "dailytournament";
        private const string LocationPremiumtournament          = "premiumtournament";
        private const string LocationDailyPuzzle                = "DailyPuzzle";
        private const string SpecialLocationIcon                = "icon";
        private const string SpecialLocationFx                  = "animate_icon";
        private const string SpecialLocationBackground          = "event_background";
        private const string SpecialLocationBackgroundTexture   = "background";
        private const string SpecialLocationTitleSprite         = "assets/title_icon";
        private const string ProxyLocationName                  = "proxy";
        #endregion

        /// <summary>
        /// An error-level Obsolete turns any direct construction in code into a compile error, so
        /// callers reach the one instance through Singleton&lt;LocationAssetHelper&gt;.Instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public LocationAssetHelper() {
            // Subscribes for the lifetime of the singleton, so a manifest reload always reaches
            // this instance and can refresh the common bundle.
            Singleton<AssetBundleManager>.Instance.CollectionManager.ManifestReloadedEvent +=
                    ManifestReloadedEventHandler;
        }

        /// <summary>
        /// Null until the first successful common bundle load. It is kept so that a manifest reload
        /// can unload the exact bundle that was loaded.
        /// </summary>
        private AssetBundle CommonAssets {
            get; set;
        }

        /// <summary>
        /// When the manifest reloads, a loaded common bundle is unloaded along with its objects and
        /// then loaded again synchronously. If the bundle was never loaded, nothing happens.
        /// </summary>
        private void ManifestReloadedEventHandler(object sender, EventArgs eventArgs) {
            if (CommonAssets != null) {
                WoFDebug.Log("LocationAssetHelper: ********** unloading common assets **********");
                // Passing true also destroys objects already taken from the bundle, so anything
                // still holding them will see destroyed references after a reload.
                CommonAssets.Unload(true);
                // The reload passes no completion callback. If it fails, CommonAssets keeps
                // referencing the bundle just unloaded, because CommonAssetsLoaded only assigns on
                // success.
                LoadCommonAssets(tryToLoadSynchronously: true);
            }
        }

        /// <summary>
        /// Routes a commodity to the right source by its runtime type. The callback always receives
        /// the commodity, and for collectibles that is the same object after the downcast.
        /// </summary>
        public void GetTexture(WheelCommodity commodity, LocationAssetFetchDelegate<Texture, WheelCommodity> onFinished) {
            var collectible = commodity as Collectible;
            // Collectibles and frames are stored in per-location bundles. Every other commodity
            // loads a local texture from "textures/currency/<IconName>".
            if (collectible != null) { // special case for collectibles
                GetCollectibleTexture(collectible, asset => onFinished(asset, collectible));
            }
            else if (commodity as VanityFrame != null) { // special case for frames
                // Uses the same bundle, name and tier suffix as the VanityFrame overload below, so
                // both paths resolve a frame to the same texture.
                GetLocationAsset<Texture>(
                        GetLocationNameFromLocationKey(((VanityFrame) commodity).LocationKey),
                        VanityBundle,
                        GetVanityFrameAssetName((VanityFrame) commodity),
                        asset => onFinished(asset, commodity));
            }
            else {
                // This branch reads a local texture and calls onFinished before GetTexture
                // returns, unlike the bundle branches, whose callbacks may run later. For example,
                // IconName "coin" loads "textures/currency/coin".
                var textureLoadingPath = GetCurrencyLoadingPath(commodity.IconName);
                var texture = Singleton<AssetService>.Instance.GetLocalTexture(textureLoadingPath);
                onFinished(texture, commodity);
            }
        }

        /// <summary>
        /// Chosen by overload resolution when the caller holds a VanityFrame and a frame-typed
        /// callback. A null LocationKey resolves to the proxy collection.
        /// </summary>
        public void GetTexture(VanityFrame commodity, LocationAssetFetchDelegate<Texture, VanityFrame> onFinished) {
            GetLocationAsset<Texture>(
                    GetLocationNameFromLocationKey(commodity.LocationKey),
                    VanityBundle,
                    GetVanityFrameAssetName(commodity),
                    asset => onFinished(asset, commodity));
        }

        public void GetEffect(VanityFrame frame, LocationAssetFetchDelegate<GameObject> onFinished, bool isMap = false) {
            // The effect name is derived from the tiered frame asset name, so tier 2 and tier 3 of
            // a frame look up different effects; isMap defaults to false.
            var effectName = VanityAssetHelper.GetVanityFrameEffectName(GetVanityFrameAssetName(frame), isMap);
            // The effect is optional (isAssetRequired false), so a frame with no effect asset
            // should complete the request without treating it as a missing required asset.
            GetLocationAsset(GetLocationNameFromLocationKey(frame.LocationKey), VanityBundle, effectName, onFinished, isAssetRequired: false);
        }

        /// <summary>
        /// A null tier counts as tier 1. Tier 1 keeps the bare icon name, and higher tiers add a
        /// zero-based suffix, so tier 3 of "gold" gives "gold-2". Tier 0 gives index -1 and also
        /// keeps the bare name.
        /// </summary>
        private string GetVanityFrameAssetName(VanityFrame frame) {
            var index = (frame.LocationTierLevel ?? 1) - 1;
            return frame.IconName + (index > 0 ? "-" + index : string.Empty);
        }

        /// <summary>
        /// Loads common assets. Fires completion handler even if it's unable
        /// to load assets.
        /// </summary>
        public void LoadCommonAssets(Action onFinished = null, bool tryToLoadSynchronously = true) {
            // Both branches request the bundle itself, typed AssetBundle, with a null asset path.
            // The final true sits in the same position as the required flag that GetLocationAsset
            // passes.
            if (tryToLoadSynchronously) {
                Singleton<AssetService>.Instance.GetBundleAssetSynchronous<AssetBundle>(
                        CommonAssetBundleCollection,
                        CommonAssetBundle,
                        null,
                        asset => CommonAssetsLoaded(asset, onFinished),
                        true);
            }
            else {
                Singleton<AssetService>.Instance.GetBundleAsset<AssetBundle>(
                        CommonAssetBundleCollection,
                        CommonAssetBundle,
                        null,
                        asset => CommonAssetsLoaded(asset, onFinished),
                        true);
            }
        }

        /// <summary>
        /// The callback fires whether or not the bundle loaded. On failure CommonAssets keeps its
        /// previous value.
        /// </summary>
        private void CommonAssetsLoaded(AssetBundle asset, Action onFinished = null) {
            if (asset != null) {
                WoFDebug.Log("LocationAssetHelper: loading common assets");
                // The reference is stored before LoadAllAssets, so a later manifest reload can
                // find and unload this bundle.
                CommonAssets = asset;
                // Loads every asset eagerly so that location prefabs depending on common assets
                // can resolve them.
                CommonAssets.LoadAllAssets();
            }
            else {
                WoFDebug.Log("LocationAssetHelper: common assets not found");
            }
            onFinished.SafeCall();
        }

        /// <summary>
        /// Returns true if the downloaded collection exists. Otherwise it falls back to probing a
        /// locally shipped unlocked map object.
        /// </summary>
        public bool IsBundleForLocationAvailable(Location location) {
            // The downloaded-collection check uses location.Key directly, while the local fallback
            // below uses LocationKeyOrNull. A location whose key comes back null is therefore
            // probed locally under "locations/proxy".
            var isAvailableInDownloadCollection = Singleton<AssetBundleManager>.Instance.IsBundleCollectionAvailable(
                GetBundleCollectionNameForLocationName(GetLocationNameFromLocationKey(location.Key)));
            if (isAvailableInDownloadCollection) {
                return true;
            }
            // This is a synchronous local lookup of the unlocked map object in the WorldTourMenu
            // bundle. A non-null Transform is taken to mean the collection ships with the client.
            var locationAssetOrNull =
                    Singleton<AssetService>.Instance.GetLocalBundleAsset<Transform>(
                                                     GetBundleCollectionNameForLocationName(GetLocationNameFromLocationKey(
                                                                 location.LocationKeyOrNull())),
                                                     LocationWorldTourMenuBundle,
                                                     LocationObjectUnlockedPath);
            return locationAssetOrNull != null;
        }

        /// <summary>
        /// The asset path is the collectible's RelativeIndex in decimal, so index 3 requests asset
        /// "3" from the "collectibles" bundle; with no index the path is string.Empty. The asset is
        /// marked as required.
        /// </summary>
        public void GetCollectibleTexture(Collectible collectible, LocationAssetFetchDelegate<Texture> onFinished) {
            GetLocationAsset(
                    GetLocationNameFromLocationKey(collectible.LocationKey),
                    CollectibleBundle,
                    collectible.RelativeIndex.HasValue ? collectible.RelativeIndex.Value.ToString() : string.Empty,
                    onFinished,
                    isAssetRequired: true);
        }

        /// <summary>
        /// Uses the same index-based naming as GetCollectibleTexture against the "collectiblesHigh"
        /// bundle, so the two bundles must use matching asset names for a collectible to resolve in
        /// both.
        /// </summary>
        public void GetCollectibleTextureHighDef(Collectible collectible, LocationAssetFetchDelegate<Texture> onFinished) {
            GetLocationAsset(
                    GetLocationNameFromLocationKey(collectible.LocationKey),
                    BigCollectibleBundle,
                    collectible.RelativeIndex.HasValue ? collectible.RelativeIndex.Value.ToString() : string.Empty,
                    onFinished,
                    isAssetRequired: true);
        }

        /// <summary>
        /// Converts the location with LocationKeyOrNull, so a missing key yields the proxy icon.
        /// The callback receives the key rather than the Location.
        /// </summary>
        public void GetLocationIcon(
                Location location,
                LocationAssetFetchDelegate<Texture, LocationKey> onFinished) {
            GetLocationIcon(location.LocationKeyOrNull(), onFinished);
        }

        public void GetLocationPassport(
                LocationKey locationKey,
                LocationAssetFetchDelegate<Texture, LocationKey> onFinished) {
            // Loads asset "passport" from the "passports" bundle. A null key falls back to the
            // proxy collection, and the callback echoes the key it was given.
            GetLocationAsset<Texture>(
                    GetLocationNameFromLocationKey(locationKey),
                    PassportsBundle,
                    LocationPassportPath,
                    asset => onFinished(asset, locationKey));
        }

        /// <summary>
        /// Asynchronous entry point; the synchronous twin below differs only in the mode flag
        /// passed to the shared private method.
        /// </summary>
        public void GetLocationWorldTourMenuObject(Location location, LocationBaseState state, LocationAssetFetchDelegate<GameObject, Location> onFinished) {
            GetLocationWorldTourMenuObject(location, state, onFinished, false);
        }

        public void GetLocationWorldTourMenuObjectSynchronous(Location location, LocationBaseState state, LocationAssetFetchDelegate<GameObject, Location> onFinished) {
            GetLocationWorldTourMenuObject(location, state, onFinished, true);
        }

        public void GetShowSetDecorationPrefabSynchronous(Location location, LocationAssetFetchDelegate<GameObject> onFinished) {
            // The availability check runs first so that an absent location never triggers a common
            // bundle load or a failed required-asset request.
            if (IsBundleForLocationAvailable(location)) {
                // Common assets are loaded first because the set decoration prefab may depend on
                // them. This reloads the common bundle on every call.
                LoadCommonAssets(tryToLoadSynchronously: true);
                // The fetch is synchronous and runs after LoadCommonAssets has also been called
                // synchronously, so the common bundle is requested before the decoration prefab.
                GetLocationAsset<GameObject>(
                        GetLocationNameFromLocationKey(location.Key),
                        LocationSetBundle,
                        LocationShowSetDecorationPath,
                        onFinished: asset => onFinished(asset), synchronous: true);
            }
            else {
                // Unavailable locations deliver null straight away without calling AssetService.
                onFinished(null);
            }
        }

        /// <summary>
        /// The special-location getters differ only in bundle, asset path and asset type. Each
        /// passes the SpecialLocation back to its callback, and a null key resolves to the proxy
        /// collection.
        /// </summary>
        public void GetSpecialLocationIcon(
                SpecialLocation specialLocation, LocationAssetFetchDelegate<Texture, SpecialLocation> onFinished) {
            GetLocationAsset<Texture>(
                    GetLocationNameFromLocationKey(specialLocation.LocationKeyOrNull()),
                    IconsBundle,
                    SpecialLocationIcon,
                    asset => onFinished(asset, specialLocation));
        }

        public void GetSpecialLocationFx(
                SpecialLocation specialLocation, LocationAssetFetchDelegate<GameObject, SpecialLocation> onFinished) {
            GetLocationAsset<GameObject>(
                    GetLocationNameFromLocationKey(specialLocation.LocationKeyOrNull()),
                    IconsBundle,
                    SpecialLocationFx,
                    asset => onFinished(asset, specialLocation));
        }

        public void GetSpecialLocationBackground(
                SpecialLocation specialLocation, LocationAssetFetchDelegate<GameObject, SpecialLocation> onFinished) {
            // The GameObject background comes from the "SpecialEvent" bundle, while the texture
            // variant below reads "background" from the "set" bundle.
            GetLocationAsset<GameObject>(
                    GetLocationNameFromLocationKey(specialLocation.LocationKeyOrNull()),
                    SpecialLocationBackgroundBundle,
                    SpecialLocationBackground,
                    asset => onFinished(asset, specialLocation));
        }

        public void GetSpecialLocationBackgroundTexture(
                SpecialLocation specialLocation, LocationAssetFetchDelegate<Texture, SpecialLocation> onFinished) {
            GetLocationAsset<Texture>(
                    GetLocationNameFromLocationKey(specialLocation.LocationKeyOrNull()),
                    LocationSetBundle,
                    SpecialLocationBackgroundTexture,
                    asset => onFinished(asset, specialLocation));
        }

        public void GetSpecialLocationTitleTexture(
                SpecialLocation specialLocation, LocationAssetFetchDelegate<Sprite, SpecialLocation> onFinished) {
            // The sprite path includes a folder prefix, "assets/title_icon", unlike the bare asset
            // names used by the other getters.
            GetLocationAsset<Sprite>(
                    GetLocationNameFromLocationKey(specialLocation.LocationKeyOrNull()),
                    SpecialLocationBackgroundBundle,
                    SpecialLocationTitleSprite,
                    asset => onFinished(asset, specialLocation));
        }

        /// <summary>
        /// Returns the wrapper directly instead of through a callback. It uses location.Key rather
        /// than LocationKeyOrNull and passes true as the final argument.
        /// </summary>
        public AudioClipWrapper GetLocationAudioClip(Location location) {
            return Singleton<AssetService>.Instance.GetAudioClip(
                    GetBundleCollectionNameForLocationName(
                            GetLocationNameFromLocationKey(location.Key)),
                    LocationWorldTourMenuBundle,
                    LocationAudioClipPath,
                    true);
        }

        /// <summary>
        /// Only looks in locally shipped bundles and returns synchronously. Callers should expect
        /// null for a missing asset, which is how IsBundleForLocationAvailable reads the result.
        /// </summary>
        public T GetLocalLocationAsset<T>(
                LocationKey locationKey, string bundleName, string assetPath) where T : Object {
            return Singleton<AssetService>.Instance.GetLocalBundleAsset<T>(
                    GetBundleCollectionNameForLocationName(
                            GetLocationNameFromLocationKey(locationKey)),
                    bundleName,
                    assetPath);
        }

        private void GetLocationWorldTourMenuObject(
            Location location,
            LocationBaseState state,
            LocationAssetFetchDelegate<GameObject, Location> onFinished,
            bool synchronous) {
            string assetName;
            switch (state) {
                // Any state other than Unlocked or Completed falls back to the locked object.
                default:
                    assetName = LocationObjectLockedPath;
                    break;
                case LocationBaseState.Unlocked:
                    assetName = LocationObjectUnlockedPath;
                    break;
                case LocationBaseState.Completed:
                    assetName = LocationObjectCompletedPath;
                    break;
            }
            // The callback pairs the asset with the Location that was asked for, so a single
            // handler can serve many map pins.
            GetLocationAsset<GameObject>(
                    GetLocationNameFromLocationKey(location.LocationKeyOrNull()),
                    LocationWorldTourMenuBundle,
                    assetName,
                asset => onFinished(asset, location),
                    synchronous: synchronous);
        }

        /// <summary>
        /// For example, "coin" becomes "textures/currency/coin", which is then read by
        /// AssetService.GetLocalTexture.
        /// </summary>
        private static string GetCurrencyLoadingPath(string iconName) {
            return "textures/currency/" + iconName;
        }

        public void GetLocationIcon(
                LocationKey locationKey,
                LocationAssetFetchDelegate<Texture, LocationKey> onFinished) {
            // Reads asset "icon" from the "icons" bundle, the same asset name that
            // GetSpecialLocationIcon uses for special locations.
            GetLocationAsset<Texture>(
                    GetLocationNameFromLocationKey(locationKey),
                    IconsBundle,
                    LocationIconPath,
                    asset => onFinished(asset, locationKey));
        }

        /// <summary>
        /// A null key maps to the shared "proxy" location, so callers never build a collection name
        /// from null.
        /// </summary>
        private static string GetLocationNameFromLocationKey(LocationKey locationKey) {
            return locationKey != null ? locationKey.ToString() : ProxyLocationName;
        }

        private string GetLocationNameForTournamentType(TournamentType type) {
            // Only Premium maps to the premium tournament name; every other type, Daily included,
            // maps to "dailytournament".
            return type == TournamentType.Premium
                ? LocationPremiumtournament
                : LocationDailytournament ;
        }

        private string GetLocationNameForDailyPuzzle() {
            return LocationDailyPuzzle;
        }

        private string GetLocationNameForShow(ShowModel showModel) {
            // The order matters: a tournament id wins over the tutorial flag, and only shows with
            // neither resolve through the show's own location.
            if (showModel.TournamentId != null) {
               // Throws if TournamentHeaders has no entry for this id. Any tournament type other
               // than premium is treated as daily.
               return GetLocationNameForTournamentType(Singleton<TournamentService>.Instance.TournamentHeaders[showModel.TournamentId].Type);
            }
            if (showModel.IsTutorial) {
                return LocationKey.TutorialLocationName;
            }
            var location = Singleton<LocationService>.Instance.GetLocation(showModel.Show.LocationId, true);
            // Uses location.Key, so a location with a null key still gets a name, "proxy", instead
            // of a null collection name.
            return GetLocationNameFromLocationKey(location.Key);
        }

        private static string GetBundleCollectionNameForLocationName(string locationName) {
            // For example, "dailytournament" becomes "locations/dailytournament".
            return LocationAssetBundleCollectionPrefix + "/" + locationName;
        }

        internal static string GetBundleCollectionNameForLocationKey(LocationKey locationKey) {
            // Exposes the same key-to-collection mapping to other code in the assembly, so a null
            // key gives "locations/proxy".
            return GetBundleCollectionNameForLocationName(GetLocationNameFromLocationKey(locationKey));
        }

        /// <summary>
        /// Every bundle-backed getter ends here. Requests default to asynchronous and required, and
        /// the lambda adapts the caller's delegate to the callback type AssetService expects.
        /// </summary>
        private void GetLocationAsset<T>(
                string locationName,
                string bundleName,
                string assetPath,
                LocationAssetFetchDelegate<T> onFinished,
                bool synchronous = false,
                bool isAssetRequired = true) where T : Object {
            if (synchronous) {
                Singleton<AssetService>.Instance.GetBundleAssetSynchronous<T>(
                        GetBundleCollectionNameForLocationName(locationName),
                        bundleName,
                        assetPath,
                        asset => onFinished(asset),
                        isAssetRequired);
            }
            else {
                Singleton<AssetService>.Instance.GetBundleAsset<T>(
                        GetBundleCollectionNameForLocationName(locationName),
                        bundleName,
                        assetPath,
                        asset => onFinished(asset),
                        isAssetRequired);
            }
        }

        /// <summary>
        /// The contravariant in parameters let a handler written for a base type, such as Object,
        /// stand in for a Texture or GameObject callback.
        /// </summary>
        public delegate void LocationAssetFetchDelegate<in TAsset>(TAsset asset);

        public delegate void LocationAssetFetchDelegate<in TAsset, in TModel>(TAsset asset, TModel model);
    }
}
