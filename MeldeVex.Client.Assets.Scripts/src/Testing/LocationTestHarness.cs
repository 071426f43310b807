/*
 * Provides an on-screen test tool for previewing World Tour map location prefabs from downloadable
 * asset bundles. When the normal startup path has not brought up the networking services, Awake
 * does so, then drops the cached DLC manifest and subscribes to the bundle collection manager's
 * events. OnGUI lists the available collection names and offers buttons that load a location in
 * its locked, unlocked or collected state, or that clear caches and reload the manifest. Every
 * load destroys the previous instance first, so the harness holds at most one loaded location. The
 * Loading flag hides the whole GUI from the start of a reload until the manager reports ready.
 */
using UnityEngine;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using System;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;
using TorneVik.Common;
using TorneVik.Client.Services;
using ProtoBuf.Meta;

namespace MeldeVex.Client.Assets.Scripts.Testing
{
    public class LocationTestHarness : MonoBehaviour
    {
        [SerializeField] private Camera _camera;
        /// <summary>
        /// Skin applied in OnGUI; Awake scales its label and button font sizes in place.
        /// </summary>
        [SerializeField] private GUISkin _guiSkin;

        private bool Expanded { get; set; }
        /// <summary>
        /// Index into the collection names, which are fetched anew each frame, rather than a name.
        /// It can point past the end when the list shrinks, and the load buttons check for that.
        /// </summary>
        private int SelectedLocation { get; set; }
        /// <summary>
        /// The one instantiated copy of the last loaded location, or null. RemoveAsset destroys it
        /// before every new load and whenever caches are cleared.
        /// </summary>
        private Transform LoadedAsset { get; set; }
        /// <summary>
        /// Set by ReloadManifest and cleared only by the manager-ready event handler; while it is
        /// true, OnGUI draws nothing.
        /// </summary>
        private bool Loading { get; set; }

        /// <summary>
        /// Scroll offset of the location list, fed back into BeginScrollView each frame so the
        /// position survives between repaints.
        /// </summary>
        private Vector2 LocationScrollPos { get; set; }

        private void Awake()
        {
            // Not through the normal loading process 
            if (!TorneVikServices.IsInitialized)
            {
                // Creates the pre-generated protobuf type model by assembly name and type name
                // through reflection; the result is handed to the services as their serializer.
                TypeModel serializer =
                    (TypeModel) Activator.CreateInstance("MeldeVex.Client.Serializers", "MeldeVex.Client.Serializers")
                        .Unwrap();

                if (serializer == null)
                {
                    Debug.LogError("Failed to load MeldeVex.Client.Serializers.dll - you should generate it with the Tools menu and rebuild - if this is a device build, then ensure it is being included in the build (e.g. check link.xml)");
                }

                // Starts the services with a device info factory, the API base URL, the serializer
                // and this component as host. The routes map the two batch endpoints to their
                // proto variants.
                TorneVikServices.Initialize(
                    () => new Infrastructure.WheelDeviceInfo(),
                    "https://game-api.example", //service urls
                    serializer,
                    this,
                    new NetworkingRoutes(new Dictionary<string, string>
                    {
                        {"$batch", "$batchproto"},
                        {"$batchparallel", "$batchparallelproto"},
                    }));

                // GetComponent looks only on this GameObject, so a BackgroundWork component has to
                // sit beside this harness for the registration to hold a real instance.
                CommonServiceFactory.Register<BackgroundWork>(GetComponent<BackgroundWork>());

                // One factory instance is registered under both the base type and the derived
                // type, so either lookup yields the same object.
                var factory = new Services.Networking.WheelNetworkRequestFactory();
                CommonServiceFactory.Register<NetworkRequestFactory>(factory);
                CommonServiceFactory.Register<Services.Networking.WheelNetworkRequestFactory>(factory);
            }

            // Runs on every start, whether or not the services were set up above.
            DiskBasedCache.Remove(WheelCacheKeys.DLCManifest);

            // The ready event is what ends a reload started by ReloadManifest.
            Singleton<AssetBundleManager>.Instance.CollectionManager.BundleCollectionAvailableEvent += CollectibleCollectionAvailableEventHandler;
            Singleton<AssetBundleManager>.Instance.CollectionManager.ManagerReadyEvent += AssetBundleCollectionManagerReadyEventHandler;

            // Integer division: a screen 1080 pixels wide gives 1080 / 460 = 2 and doubles the
            // sizes, while any width under 460 gives 0.
            _guiSkin.label.fontSize *= Screen.width / 460;
            _guiSkin.button.fontSize *= Screen.width / 460;

            Expanded = true;
        }


        private void OnGUI()
        {
            // While a reload is in progress nothing is drawn, so no button can act on a collection
            // list that is being rebuilt.
            if (Loading == true)
            {
            }
            else
            {
                // Fetched again on each OnGUI call, so the list follows collections as they become
                // available or are wiped.
                string[] locations = Singleton<AssetBundleManager>.Instance.CollectionManager.GetAvailableCollectionNames();

                GUI.skin = _guiSkin;
                // Every Begin call below is paired with its End call in nested order, because
                // GUILayout needs matching pairs on each pass to lay out correctly.
                GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                {
                    GUILayout.BeginVertical();
                    {
                        GUILayout.BeginHorizontal();
                        {
                            // The caret button toggles whether the location list and the tool
                            // buttons are shown.
                            if (GUILayout.Button(Expanded ? "^" : "v"))
                            {
                                Expanded = !Expanded;
                            }
                        }
                        GUILayout.EndHorizontal();
                        
                        if (Expanded == true)
                        {
                            GUILayout.BeginHorizontal();
                            {
                                // Locations + Clear Caches
                                GUILayout.BeginVertical();
                                {
                                    LocationScrollPos = GUILayout.BeginScrollView(LocationScrollPos);
                                    {
                                        for (int i = 0; i < locations.Length; i++)
                                        {
                                            // The selected entry is marked with a "> " prefix.
                                            // Clicking an entry only selects it; loading needs one
                                            // of the state buttons.
                                            if (GUILayout.Button((i == SelectedLocation ? "> " : string.Empty) + locations[i]))
                                            {
                                                SelectedLocation = i;
                                            }
                                        }
                                    }
                                    GUILayout.EndScrollView();

                                    GUILayout.FlexibleSpace();
                                }
                                GUILayout.EndVertical();

                                // Load Unlock Complete + Load Common
                                GUILayout.BeginVertical();
                                {
                                    GUILayout.BeginVertical();
                                    {
                                        // The button call comes first in the condition so the
                                        // button is drawn on every pass even when the index is out
                                        // of range. The bounds check then stops a stale
                                        // SelectedLocation from indexing past the end. The three
                                        // buttons differ only in the asset path that picks the
                                        // location's state prefab.
                                        if (GUILayout.Button("Locked") == true && SelectedLocation < locations.Length)
                                        {
                                            LoadAsset(locations[SelectedLocation], "Location_Locked");
                                        }

                                        if (GUILayout.Button("Unlocked") == true && SelectedLocation < locations.Length)
                                        {
                                            LoadAsset(locations[SelectedLocation], "Location_Unlocked");
                                        }

                                        if (GUILayout.Button("Completed") == true && SelectedLocation < locations.Length)
                                        {
                                            LoadAsset(locations[SelectedLocation], "Location_Collected");
                                        }
                                    }
                                    GUILayout.EndVertical();

                                    GUILayout.Space(50);

                                    GUILayout.FlexibleSpace();

                                    GUILayout.BeginVertical();
                                    {
                                        if (GUILayout.Button("Load Common") == true)
                                        {
                                            // Loads the shared location assets with no completion
                                            // callback.
                                            Singleton<LocationAssetHelper>.Instance.LoadCommonAssets(onFinished: null);
                                        }

                                        if (GUILayout.Button("Clear Caches") == true)
                                        {
                                            ClearCaches();
                                        }

                                        if (GUILayout.Button("Garbage Collector") == true)
                                        {
                                            GC.Collect();
                                        }

                                        if (GUILayout.Button("Wipe Locations") == true)
                                        {
                                            // Calls the directory cleanup for the packages folder
                                            // with an empty set of names.
                                            AssetBundleCollectionManager.CleanupDirectory(new HashSet<string>(), false, "packages");
                                        }

                                        if (GUILayout.Button("Reload") == true)
                                        {
                                            ReloadManifest();
                                        }
                                    }
                                    GUILayout.EndVertical();
                                }
                                GUILayout.EndVertical();
                            }
                            GUILayout.EndHorizontal();
                        }
                    }
                    GUILayout.EndVertical();
                }
                GUILayout.EndArea();
            }
        }

        /// <summary>
        /// Destroys the loaded instance at once rather than at the end of the frame and clears the
        /// reference, so a following load or cache clear never sees the old object.
        /// </summary>
        private void RemoveAsset()
        {
            if (LoadedAsset != null)
            {
                DestroyImmediate(LoadedAsset.gameObject);
                LoadedAsset = null;
            }
        }

        /// <summary>
        /// Destroys any current instance first, then asks the asset service for the prefab at
        /// assetPath in the collection's WorldTourMenu bundle. The result arrives later through
        /// OnAssetLoaded.
        /// </summary>
        private void LoadAsset(string bundleCollection, string assetPath)
        {
            RemoveAsset();

            Singleton<AssetService>.Instance.GetBundleAsset<GameObject>(bundleCollection, "WorldTourMenu", assetPath, OnAssetLoaded, true);
        }

        /// <summary>
        /// Instantiates a copy of the bundle prefab so the scene holds its own object, then sets up
        /// the mesh filter sprite sources on that copy.
        /// </summary>
        private void OnAssetLoaded(GameObject asset)
        {
            LoadedAsset = Instantiate<GameObject>(asset).transform;

            WorldTourMapLocation.SetupMeshFilterSpriteSources(LoadedAsset);
        }

        /// <summary>
        /// Loading is raised first to hide the GUI. Caches are cleared and the stored manifest is
        /// removed before the manager is reset, and the ready event later clears Loading.
        /// </summary>
        private void ReloadManifest()
        {
            Loading = true;

            ClearCaches();

            DiskBasedCache.Remove(WheelCacheKeys.DLCManifest);

            Singleton<AssetBundleManager>.Instance.CollectionManager.___ResetAndReloadFromServer();
        }

        /// <summary>
        /// The instance is removed before Resources.UnloadUnusedAssets so its assets count as
        /// unused. The bundle manager's cache is then cleared and the common location assets are
        /// loaded again.
        /// </summary>
        private void ClearCaches()
        {
            RemoveAsset();

            Resources.UnloadUnusedAssets();

            Singleton<AssetBundleManager>.Instance.___ClearCache();

            Singleton<LocationAssetHelper>.Instance.LoadCommonAssets(onFinished: null);
        }

        /// <summary>
        /// Ends the GUI lockout set by ReloadManifest.
        /// </summary>
        private void AssetBundleCollectionManagerReadyEventHandler(object sender, EventArgs eventArgs)
        {
            Loading = false;
        }

        private void CollectibleCollectionAvailableEventHandler(object sender, AssetBundleCollectionManager.BundleCollectionAvailableEventArgs bundleCollectionAvailableEventArgs)
        {

        }
    }
}
