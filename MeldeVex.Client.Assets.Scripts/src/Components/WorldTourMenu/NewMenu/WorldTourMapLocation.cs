/*
 * Manages one location on the world tour map. Init places placeholder art under this object.
 * LoadFromLocation requests the real art, and OnLocationLoaded swaps it in, building the landmark,
 * the level nodes and the lists of tintable materials and tap cells. Level state and avatar
 * setters store their values at once but apply them only after IsReady is set. DoSetup then
 * replays any calls made while loading was still in progress. Cleanup moves the avatars back under
 * this transform before destroying the art, so they outlive it.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Tappables;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    public class WorldTourMapLocation : MonoBehaviour
    {
        /// <summary>
        /// Child object names looked up in the location art; they must match the art's hierarchy. A
        /// missing object leaves its feature empty, such as a null collider, no landmark or no
        /// level nodes.
        /// </summary>
        private const string LevelNodesRootObjectName = "Nodes";
        private const string TouchColliderObjectName = "mapBase";
        private const string InfoOverlayPositionObjectName = "infoOverlayPos";
        private const string LandmarkObjectParentObjectName = "landmarkObjectParent";
        private const string LandmarkBaseObjectName = "landmarkBase";

        /// <summary>
        /// A MeshRenderer with a direct child of this name that holds a SpriteRenderer gets its
        /// mesh UVs remapped onto that sprite.
        /// </summary>
        private const string MeshRendererSpriteSourceChildName = "_spriteSource";
        private const string MeshRendererToMergeToSpriteSourceChildName = "_mergeMeshToSprite";

        /// <summary>
        /// Shader colour property written by TintLocation; only materials that have it are
        /// collected.
        /// </summary>
        private const string LocationTintColorPropertyName = "_LocationTint";

        private Transform _locationRoot;
        private Collider _touchCollider;

        private Transform ProgressionLevelNodePrefab { get; set; }
        private Transform LandmarkObjectPrefab { get; set; }

        /// <summary>
        /// Material instances from Renderer.materials across the current art, rebuilt each time
        /// LocationRoot is assigned.
        /// </summary>
        private List<Material> TintableMaterials { get; set; }

        private List<MapTapRootCell> MapTapRootCells { get; set; }

        /// <summary>
        /// Assigning the root rebuilds everything derived from the art. If the new value is null,
        /// both lists are left empty rather than null. TintColor is reset to white without writing
        /// to any material, so a later TintLocation(Color.white) returns early.
        /// </summary>
        private Transform LocationRoot {
            get => _locationRoot;
            set {
                _locationRoot = value;

                TintableMaterials = new List<Material>();
                MapTapRootCells = new List<MapTapRootCell>();

                if (_locationRoot != null) {
                    AddTintableMaterialsToList(_locationRoot, TintableMaterials);
                    AddTappableParentCellsToList(_locationRoot, MapTapRootCells);

                    SetupMeshFilterSpriteSources(_locationRoot);
                }

                TintColor = Color.white;
            }
        }

        private Color TintColor { get; set; }

        private Transform LandmarkBase { get; set; }
        public List<WorldTourMapLevelNode> LevelNodes { get; private set; }
        /// <summary>
        /// Keyed by NodeIndex, so each node holds one friend avatar. Adding a second avatar for the
        /// same node replaces the first entry, and the replaced object is left where it is.
        /// </summary>
        private Dictionary<int, FriendAvatar3D> FriendAvatars { get; set; }
        /// <summary>
        /// ActiveLevels and CurrentLevel use -1 to mean never set; DoSetup skips negative values.
        /// </summary>
        private int ActiveLevels { get; set; }

        private int CurrentLevel { get; set; }

        /// <summary>
        /// IsInitialized becomes true after Init and IsReady after loaded art is installed; Cleanup
        /// clears both.
        /// </summary>
        public bool IsInitialized { get; private set; }
        public bool IsReady { get; private set; }
        public bool IsLocked { get; private set; }

        private PlayerAvatar3D LocalPlayerAvatar { get; set; }

        /// <summary>
        /// When ready, parents the avatar to the node at its NodeIndex and snaps or animates it to
        /// that node's origin. Otherwise it parks the avatar, deactivated, under this transform.
        /// Every branch either calls onComplete or passes it to PlayIntro, while
        /// onOutAnimationCompleted runs only in the animated branch.
        /// </summary>
        public void SetLocalPlayerAvatar(PlayerAvatar3D player, System.Action onComplete = null, System.Action onOutAnimationCompleted = null)
        {
            LocalPlayerAvatar = player;

            if (IsReady && LocalPlayerAvatar != null) {
                LocalPlayerAvatar.SafeActivate();

                // LevelNodes.Count is capped by both the node children and the level count; a
                // NodeIndex past the last node leaves the avatar where it is.
                if (LevelNodes.Count > LocalPlayerAvatar.NodeIndex) {
                    LocalPlayerAvatar.transform.parent = LevelNodes[LocalPlayerAvatar.NodeIndex].transform;
                }

                // Assigning transform.parent keeps the world position, so localPosition is now the
                // avatar's offset from the node. A zero offset means it already stands there, and
                // a new avatar is placed without animation.
                if (LocalPlayerAvatar.IsNew || LocalPlayerAvatar.transform.localPosition.Approximately(Vector3.zero)) {
                    WoFDebug.Log("$$$$$ setting player avatar position: " + (LocalPlayerAvatar.IsNew ? "new " : "not new ") + LocalPlayerAvatar.transform.localPosition);
                    LocalPlayerAvatar.transform.localPosition = Vector3.zero;
                    onComplete.SafeCall();
                } else {
                    var anim = LocalPlayerAvatar.GetComponent<UIAnimation>();
                    if (anim == null) {
                        WoFDebug.Log("$$$$$ moving (no UIAnim) player avatar from: " + LocalPlayerAvatar.transform.localPosition);
                        LocalPlayerAvatar.transform.localPosition = Vector3.zero;
                        onComplete.SafeCall();
                    } else {
                        WoFDebug.Log("$$$$$ animating player avatar from: " + LocalPlayerAvatar.transform.localPosition);
                        // The outro plays at the old spot, then the avatar jumps to the node and
                        // plays its intro. The property is read again when the outro ends, so an
                        // avatar cleared in the meantime just completes.
                        anim.PlayOutro(() => {
                            onOutAnimationCompleted.SafeCall();
                            if (LocalPlayerAvatar != null) {
                                LocalPlayerAvatar.transform.localPosition = Vector3.zero;
                                anim.PlayIntro(onComplete);
                            } else {
                                onComplete.SafeCall();
                            }
                        });
                    }
                }
            } else {
                // This transform survives destruction of the art, so a parked avatar is kept until
                // the location is ready.
                if (LocalPlayerAvatar != null) {
                    LocalPlayerAvatar.transform.parent = transform;
                    LocalPlayerAvatar.SafeDeactivate();
                }
                onComplete.SafeCall();
            }
        }

        /// <summary>
        /// The lookup is lazy, and a failed search is retried on the next access. The cache is
        /// cleared whenever the art is replaced or cleaned up.
        /// </summary>
        public Collider TouchCollider {
            get {
                if (_touchCollider != null) {
                    return _touchCollider;
                }

                var touchColliderTransform = transform.FindRecursive(TouchColliderObjectName);
                if (touchColliderTransform != null) {
                    _touchCollider = touchColliderTransform.GetComponent<Collider>();
                }
                return _touchCollider;
            }
        }

        /// <summary>
        /// The first cell that claims the tap handles it. Cells are tried in depth-first hierarchy
        /// order, and the method returns false before any art is set or when no cell claims the
        /// tap.
        /// </summary>
        public bool ReactToTap(ColliderTappedArgs args)
        {
            if (MapTapRootCells != null) {
                foreach (var cell in MapTapRootCells) {
                    if (cell.ClaimsTapReaction(args)) {
                        cell.ReactToTap(args);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the never-set markers and creates the dictionary before any setter can run.
        /// </summary>
        private void Awake()
        {
            ActiveLevels = -1;
            CurrentLevel = -1;
            FriendAvatars = new Dictionary<int, FriendAvatar3D>();
        }

        /// <summary>
        /// Only the art root is toggled, so avatars on level nodes hide with it, while parked
        /// avatars are unaffected.
        /// </summary>
        public void SetVisible(bool visible)
        { 
            if (LocationRoot != null) {
                LocationRoot.gameObject.SetActive(visible);
            }
        }

        public bool IsVisible()
        {
            if (LocationRoot == null) {
                return false;
            }
            return LocationRoot.gameObject.activeSelf;
        }

        public enum LocationBaseState
        {
            Unlocked,
            Locked,
            Completed
        }

        /// <summary>
        /// Avatars are moved off the art first so that Destroy doesn't take them with it. Assigning
        /// null through the property empties the tint and tap lists. Stored level values and
        /// avatars are kept, so a later load replays them.
        /// </summary>
        public void Cleanup()
        {
            SafeReparentAvatars();
            _touchCollider = null;
            LevelNodes = null;
            LandmarkBase = null;

            if (LocationRoot != null) {
                Destroy(LocationRoot.gameObject);
                LocationRoot = null;
            }

            IsInitialized = false;
            IsReady = false;
        }

        /// <summary>
        /// Only changes parents; avatars keep their active state.
        /// </summary>
        public void SafeReparentAvatars()
        {
            if (LocalPlayerAvatar != null) {
                LocalPlayerAvatar.transform.parent = transform;
            }

            foreach (var kvp in FriendAvatars) {
                kvp.Value.transform.parent = transform;
            }
        }

        /// <summary>
        /// Must run before a load can finish, because OnLocationLoaded ignores results while
        /// IsInitialized is false. The prefabs are kept so that nodes and the landmark can be
        /// created from them once the real art arrives.
        /// </summary>
        public void Init(Transform initialMapObjectPrefab, Transform progressionLevelNodePrefab, Transform landmarkObjectPrefab)
        {
            // store references to child prefabs for later use
            ProgressionLevelNodePrefab = progressionLevelNodePrefab;
            LandmarkObjectPrefab = landmarkObjectPrefab;

            // create the immediately-visible map object defined in map scene
            var mapInst = Instantiate(initialMapObjectPrefab);

            mapInst.gameObject.InitTransform(transform);
            // Assigning through the property builds the tint and tap lists for the placeholder art
            // as well.
            LocationRoot = mapInst;

            IsInitialized = true;
        }

        /// <summary>
        /// Picks the art variant from the lock flag and completion count. For example, locked=true
        /// gives Locked for any count, while unlocked with count 0 gives Unlocked and count 3 gives
        /// Completed.
        /// </summary>
        public void LoadFromLocation(LocationInfo location, long completionCount, bool locked, System.Action postLoadSetup = null, bool tryToLoadSynchronously = false)
        {
            SafeReparentAvatars();
            IsLocked = locked;

            // A location open to the player shows its completed art once its collection has been
            // redeemed.
            var baseState = locked ? LocationBaseState.Locked : completionCount > 0 ? LocationBaseState.Completed : LocationBaseState.Unlocked;

            // The synchronous path runs only when it is requested and the bundle is already
            // available. Otherwise the callback may arrive later, possibly after Cleanup, which is
            // why OnLocationLoaded checks its state.
            if (tryToLoadSynchronously && LocationAssetHelper.Instance.IsBundleForLocationAvailable(location.Location)) {
                LocationAssetHelper.Instance.GetLocationWorldTourMenuObjectSynchronous(location.Location, baseState, (asset, loc) => { OnLocationLoaded(asset, loc, postLoadSetup); });
            } else {
                LocationAssetHelper.Instance.GetLocationWorldTourMenuObject(location.Location, baseState, (asset, loc) => { OnLocationLoaded(asset, loc, postLoadSetup); });
            }
        }

        /// <summary>
        /// Returns early before any art has been assigned, or when the colour equals the last one
        /// applied.
        /// </summary>
        public void TintLocation(Color tintColor)
        {
            if (TintableMaterials == null || tintColor == TintColor) {
                return;
            }

            TintColor = tintColor;

            for (var i = 0; i < TintableMaterials.Count; i++) {
                TintableMaterials[i].SetColor(LocationTintColorPropertyName, tintColor);
            }
        }

        #region Loading

        private void OnLocationLoaded(GameObject asset, MeldeVex.Common.Models.Locations.Location loc, System.Action postLoadSetup)
        {
            // Drops results that arrive after this component is destroyed, after Cleanup or before
            // Init, or with no asset.
            if (this.IsInvalidOrDestroyed()) {
                return;
            }

            if (IsInitialized != true) {
                return;
            }

            if (asset == null) {
                return;
            }

            // Set before DoSetup so that the setters it calls apply their stored values instead of
            // only storing them again.
            IsReady = true;

            // otherwise, go ahead and create the scene and proceed to do the setup actions
            OnLocationLoadFinished(asset, loc);
            DoSetup();

            if (postLoadSetup != null) {
                postLoadSetup.Invoke();
            }
        }

        private void OnLocationLoadFinished(GameObject asset, MeldeVex.Common.Models.Locations.Location loc)
        {
            // Destroys the placeholder or the previously loaded art; the IsInitialized check
            // guarantees a root exists here.
            Destroy(LocationRoot.gameObject);

            var locationInst = Instantiate(asset);

            locationInst.InitTransform(transform);
            // The setter rebuilds the lists for the new art. The collider and landmark caches
            // pointed into the destroyed art, so they are cleared.
            LocationRoot = locationInst.transform;
            _touchCollider = null;
            LandmarkBase = null;

            SetupLandmark();
            SetupNodes(loc);
        }

        /**
         * Remaps the UVs of every MeshFilter that has a sprite source child onto the patch that sprite
         * occupies on its texture atlas, and assigns the atlas texture to the renderer's material.
         */
        public static void SetupMeshFilterSpriteSources(Transform root)
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:WorldTourMapLocation.SetupMeshFilterSpriteSources()");
            // Includes the root itself and only active renderers.
            foreach (var mr in root.GetComponentsInChildren<MeshRenderer>()) {
                var spriteSourceTransform = mr.transform.Find(MeshRendererSpriteSourceChildName);

                if (spriteSourceTransform != null) {
                    var spriteRenderer = spriteSourceTransform.GetComponent<SpriteRenderer>();

                    if (spriteRenderer != null) {
                        var sp = spriteRenderer.sprite;
                        var meshFilter = mr.GetComponent<MeshFilter>();

                        if (meshFilter != null) {
                            // Renderer.material gives a per-renderer copy, so the shared material
                            // keeps its texture.
                            mr.material.mainTexture = sp.texture;

                            WoFDebug.Assert(sp.packingRotation == SpritePackingRotation.None,
                                "Uh, sprite is packed with rotation, I'm not entirely sure what to do with this");

                            Rect sourceRect;
                            if (sp.packingMode == SpritePackingMode.Tight) {
                                // The bounds are seeded with the first UV at zero size so the
                                // result doesn't include the origin. For example, UVs (0.25,0.5),
                                // (0.5,0.5) and (0.25,1) give min (0.25,0.5) and size (0.25,0.5).
                                var textureUvBounds = new Bounds();
                                var uvs = sp.uv;
                                for (var i = 0; i < uvs.Length; i++) {
                                    if (i == 0) {
                                        textureUvBounds.center = uvs[i];
                                        textureUvBounds.size = Vector2.zero;
                                    } else {
                                        textureUvBounds.Encapsulate(uvs[i]);
                                    }
                                }

                                sourceRect = new Rect(textureUvBounds.min, textureUvBounds.size);
                            } else {
                                sourceRect = sp.textureRect;
                            }
                            // MeshFilter.mesh returns this object's own mesh copy, so the edit
                            // doesn't touch the shared asset.
                            var meshUvs = meshFilter.mesh.uv;
                            // Scales each UV into the source rectangle and offsets it there. With
                            // the rect above, UV (0.5,1) becomes (0.25+0.5*0.25, 0.5+1*0.5) =
                            // (0.375, 1.0).
                            for (var i = 0; i < meshUvs.Length; i++) {
                                meshUvs[i].x = sourceRect.x + meshUvs[i].x * sourceRect.width;
                                meshUvs[i].y = sourceRect.y + meshUvs[i].y * sourceRect.height;
                            }
                            meshFilter.mesh.uv = meshUvs;
                        }
                    }
                }
            }
            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// Walks every transform depth-first, including inactive ones. Each material that has the
        /// tint property is added.
        /// </summary>
        private void AddTintableMaterialsToList(Transform root, List<Material> materials)
        {
            var r = root.GetComponent<Renderer>();
            if (r != null) {
                for (var i = 0; i < r.materials.Length; i++) {
                    var m = r.materials[i];
                    if (m.HasProperty(LocationTintColorPropertyName)) {
                        materials.Add(m);
                    }
                }
            }
            for (var i = 0; i < root.childCount; i++) {
                AddTintableMaterialsToList(root.GetChild(i), materials);
            }
        }

        /// <summary>
        /// Descent stops at a tap root, so roots nested inside another root get no cell. Each root
        /// found gets a newly added MapTapRootCell.
        /// </summary>
        private void AddTappableParentCellsToList(Transform root, List<MapTapRootCell> cells)
        {
            if (MapTapCellFactory.IsMapTapRoot(root)) {
                var cell = root.gameObject.AddComponent<MapTapRootCell>();
                cells.Add(cell);
            } else {
                for (var i = 0; i < root.childCount; i++) {
                    AddTappableParentCellsToList(root.GetChild(i), cells);
                }
            }
        }

        /// <summary>
        /// The landmark instance isn't stored; without an anchor, none is created.
        /// </summary>
        private void SetupLandmark()
        {
            var faceTransform = LocationRoot.FindRecursive(LandmarkObjectParentObjectName);
            if (faceTransform != null) {
                var landmarkInstance = Instantiate(LandmarkObjectPrefab);

                landmarkInstance.gameObject.InitTransform(faceTransform);
            }
        }

        /// <summary>
        /// Node count is the smaller of the anchor count and the level count. For example, 8
        /// anchors and 5 levels give nodes on the first 5 children by sibling order. The list is
        /// then sorted by anchor name, so a node's index follows name order. The anchor root is
        /// searched only among direct children of the art.
        /// </summary>
        private void SetupNodes(MeldeVex.Common.Models.Locations.Location loc)
        {
            LevelNodes = new List<WorldTourMapLevelNode>();

            var levelNodesRoot = LocationRoot.FindChild(LevelNodesRootObjectName);
            WoFDebug.Assert(levelNodesRoot != null, "got null levelNodesRoot - not present");
            // Art with no node anchors gives the location no level nodes.
            if (levelNodesRoot == null) return;

            for (var i = 0; i < Mathf.Min(levelNodesRoot.childCount, loc.GetLevelNodeCount()); i++) {
                var levelNodeInformationPoint = levelNodesRoot.GetChild(i);
                var levelNodeInstance = Instantiate(ProgressionLevelNodePrefab);

                levelNodeInstance.gameObject.InitTransform(levelNodeInformationPoint);

                WorldTourMapLevelNode levelNode = levelNodeInstance.gameObject.GetComponent<WorldTourMapLevelNode>();
                LevelNodes.Add(levelNode);
            }

            LevelNodes.Sort((a, b) => GameObjectNameComparer(a.transform.parent, b.transform.parent));
        }

        /// <summary>
        /// Ordinal, case-insensitive comparison, so "Node10" sorts before "Node2".
        /// </summary>
        private int GameObjectNameComparer(UnityEngine.Component a, UnityEngine.Component b) => string.Compare(a.gameObject.name, b.gameObject.name, System.StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Replays stored state in this order because SetActiveLevels resets every node.
        /// SetCurrentLevel must come after it so the current marker isn't overwritten.
        /// </summary>
        private void DoSetup()
        {
            // after we've initialized the the nodes, we can safely mark up any state we set before initialization finished
            if (ActiveLevels >= 0) {
                SetActiveLevels(ActiveLevels);
            }

            if (CurrentLevel >= 0) {
                SetCurrentLevel(CurrentLevel);
            }

            if (LocalPlayerAvatar != null) {
                SetLocalPlayerAvatar(LocalPlayerAvatar);
            }

            // don't forget friend avatars!
            if (FriendAvatars != null) {
                // make a copy of the list so we can access it as we add new entries to the list

                var newFriends = new Dictionary<int, FriendAvatar3D>(FriendAvatars);
                var keys = newFriends.Keys.ToList();
                // AddFriendAvatar writes back into FriendAvatars under the same key, so the loop
                // walks a copied key list rather than the live dictionary.
                for (var i = 0; i < keys.Count; i++) {
                    FriendAvatar3D value = newFriends[keys[i]];
                    AddFriendAvatar(value);
                }
            }
        }
        #endregion

        #region Setters

        /// <summary>
        /// Nodes below the given count become Complete and the rest Unlocked. For example, 5 nodes
        /// with levels 2 give 0 and 1 Complete and 2 to 4 Unlocked, while 0 leaves every node
        /// Unlocked.
        /// </summary>
        public void SetActiveLevels(int levels)
        {
            // store, so we can remember to do this later if we are asked before we're initialized!
            ActiveLevels = levels;

            if (IsReady) {
                for (var i = 0; i < LevelNodes.Count; i++) {
                    if (i < levels) {
                        LevelNodes[i].SetState(WorldTourMapLevelNode.LevelState.Complete);
                    } else {
                        LevelNodes[i].SetState(WorldTourMapLevelNode.LevelState.Unlocked);
                    }
                }
            }
        }

        public void SetCurrentLevel(int level)
        {
            // store, so we can remember to do this later if we are asked before we're initialized!
            CurrentLevel = level;
            if (IsReady) {
                WoFDebug.Assert(CurrentLevel >= 0, "level shouldn't be negative, yo!");

                // Marking Complete first makes the node pass through that state before it becomes
                // Current. A CurrentLevel past the last node marks no node.
                if (LevelNodes.Count > CurrentLevel) {
                    // the world tour menu event getting sent out happens before the level is actually completed
                    LevelNodes[CurrentLevel].SetState(WorldTourMapLevelNode.LevelState.Complete);
                    LevelNodes[CurrentLevel].SetState(WorldTourMapLevelNode.LevelState.Current);
                }
            }
        }

        /// <summary>
        /// Hidden when it shares a node with the local player. For example, a friend and player
        /// both on NodeIndex 3 leaves the friend inactive.
        /// </summary>
        public void AddFriendAvatar(FriendAvatar3D friendAvatar)
        {
            FriendAvatars[friendAvatar.NodeIndex] = friendAvatar;

            if (IsReady) {
                friendAvatar.SafeActivate();

                friendAvatar.transform.parent = LevelNodes[friendAvatar.NodeIndex].transform;
                friendAvatar.transform.localPosition = Vector3.zero;
                friendAvatar.gameObject.SetActive(LocalPlayerAvatar == null || !(friendAvatar.NodeIndex == LocalPlayerAvatar.NodeIndex));
            } else {
                friendAvatar.transform.parent = transform;
                friendAvatar.SafeDeactivate();
            }
        }

        /// <summary>
        /// Only forgets the avatar; the object isn't moved, hidden or destroyed.
        /// </summary>
        public void RemoveFriendAvatarFromLevelNode(int nodeIndex)
        {
            if (FriendAvatars.ContainsKey(nodeIndex)) {
                FriendAvatars.Remove(nodeIndex);
            }
        }

        /// <summary>
        /// Applies whether or not the location is ready, and does nothing for an unknown node.
        /// </summary>
        public void SetFriendAvatarActiveOnLevelNode(int nodeIndex, bool active)
        {
            if (FriendAvatars.ContainsKey(nodeIndex)) {
                FriendAvatars[nodeIndex].gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Returns null when no friend is on that node.
        /// </summary>
        public FriendAvatar3D GetFriendAvatarOnLevelNode(int nodeIndex)
        {
            return FriendAvatars.GetValueOrDefault(nodeIndex, null);
        }

        public int GetFriendAvatarCount()
        {
            return FriendAvatars.Count;
        }

        #endregion

        #region Getters

        // to be used for computing what to target when switching to this location on the map
        public Vector3? GetLandmarkBasePosition()
        {
            // The cached landmark is searched for under this whole object; the cache is cleared
            // when the art changes.
            if (LandmarkBase == null) {
                LandmarkBase = transform.FindRecursive(LandmarkBaseObjectName);
            }

            if (LandmarkBase == null) {
                WoFDebug.LogError("GameObject landmarkBase not found in Location " + gameObject.name + " (" + (IsInitialized ? "initialized, " : "NOT initialized, ") + (IsReady ? "ready" : "NOT ready") + ")");
                return null;
            }

            return LandmarkBase.position;
        }

        public Vector3 GetInfoOverlayPosition()
        {
            // Searched on every call, without caching.
            var infoOverlayPositionObject = transform.FindRecursive(InfoOverlayPositionObjectName);
            if (infoOverlayPositionObject != null) {
                return infoOverlayPositionObject.position;
            }

            // As we are not using infoOverlayPosition assets, due to dynamic loader support for the locations.
            // Hence making this as reference.
            return transform.position;
        }

        public Bounds GetBounds()
        {
            // World-space axis-aligned bounds of the touch collider.
            return TouchCollider.bounds;
        }
        #endregion
    }
}
