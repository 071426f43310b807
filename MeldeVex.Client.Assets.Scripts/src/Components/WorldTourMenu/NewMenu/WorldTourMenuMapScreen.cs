/*
 * Lays out a vertical strip of map locations under a root transform and scrolls it by drag with
 * inertia or by an animated move that centres one location. It also places the local player and
 * friend avatars on level nodes and turns taps into events. Init must run first: it rebuilds the
 * strip, computes scroll limits from the camera frustum and starts the common asset load, and
 * InitLocation queues each location's content load until that finishes. Every Update moves the
 * root and then runs UpdateLocations, which asks the owner through a callback to initialise
 * locations near the view, cleans up far ones and tints the visible ones. Locations is indexed by
 * location index and FriendAvatars is keyed by "location:node".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Profiles;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    public class WorldTourMenuMapScreen : MonoBehaviour
    {
        /// <summary>
        /// Upper bound on AnimationElapsedTime in the focus branch of Update; past one second the
        /// zoom curve is sampled at this fixed time, so the root stays where the curve is at that
        /// point.
        /// </summary>
        private const float ZoomInOutAnimationTime = 1f;

        [SerializeField]
        public Camera SceneCamera;

        [SerializeField]
        private Transform _mapRoot;
        [SerializeField]
        private Transform _mapPlaneCollider;
        [SerializeField]
        private Transform _locationDetailScrollPos;
        [SerializeField]
        private WorldTourEffectLayer3D _effectPlane;

        [SerializeField]
        private Transform _progressionLevelNodePrefab;
        [SerializeField]
        private Transform _landmarkObjectPrefab;
        [SerializeField]
        private Transform _dummyLocationPrefab;
        [SerializeField]
        private Transform _startingLocationPrefab;
        [SerializeField]
        private Transform _finalLocationPrefab;
        [SerializeField]
        private PlayerAvatar3D _playerAvatarPrefab;
        [SerializeField]
        private FriendAvatar3D _friendAvatarPrefab;
        [SerializeField]
        private FriendAvatar3D _suggestedFriendAvatarPrefab;
        [SerializeField]
        private Transform _unlockTransitionOverlayPrefab;
        [SerializeField]
        private Transform _completeCollectionTransitionOverlayPrefab;
        /// <summary>
        /// Spacing along local y between consecutive location placeholders; it also turns a scroll
        /// position into a location index and offset, so every location is treated as the same
        /// height.
        /// </summary>
        [SerializeField]
        private float _locationHeight;
        /// <summary>
        /// Height of the start piece. It pushes the first location up and is subtracted back out in
        /// GetLocationSelectionScrollThresholdPosition, so location 0 starts at threshold 0.
        /// </summary>
        [SerializeField]
        private float _startingLocationHeight;
        [SerializeField]
        private float _finalLocationHeight;
        /// <summary>
        /// Gain applied to the distance from a location boundary in
        /// GetLocationOffsetToThresholdFadeCurve; larger values make the fade value reach its clamp
        /// of 1 closer to the boundary.
        /// </summary>
        [SerializeField]
        private float _locationTransitionHardness;
        [SerializeField]
        private AnimationClip _cameraZoomInAnimation;
        [SerializeField]
        private AnimationClip _cameraZoomOutAnimation;
        [SerializeField]
        private AnimationTimeline _introAnimationTimeline;
        [SerializeField]
        private AnimationTimeline _playLocationAnimationTimeline;
        /// <summary>
        /// Half-width, in locations, of the window that decides whether a location is loaded or
        /// cleaned up in UpdateLocations; the visible window is always just one location either
        /// side.
        /// </summary>
        [SerializeField]
        private int _locationsToShowAroundScreen = 10;
        /// <summary>
        /// The next four colors are the ends of the tint lerps in UpdateLocations: "current" is the
        /// full-strength end for the selected location, "other" the resting tint, and each has a
        /// variant for locked locations.
        /// </summary>
        [SerializeField]
        private Color _currentLocationTintColor = Color.white;
        [SerializeField]
        private Color _otherLocationsTintColor = Color.gray;
        [SerializeField]
        private Color _currentLockedLocationTintColor = Color.green;
        [SerializeField]
        private Color _otherLockedLocationTintColor = Color.red;
        /// <summary>
        /// The five friction values are the keyframes of FrictionVelocityCurve: friction stays at
        /// _minFriction up to _minFrictionVelocity, then rises to _maxFriction at
        /// _maxFrictionVelocity, and speeds above that are clamped to the last key.
        /// </summary>
        [SerializeField]
        private float _minFriction;
        [SerializeField]
        private float _minFrictionVelocity;
        [SerializeField]
        private float _maxFriction;
        [SerializeField]
        private float _maxFrictionVelocity;
        [SerializeField]
        private float _maxFrictionVelocityEaseIn;


        /// <summary>
        /// Root local position that focus mode moves to; it is also written to the root every frame
        /// while a non-animated focus is active.
        /// </summary>
        private Vector3 LocationDetailScrollTarget;
        /// <summary>
        /// Root position when FocusOnLocation was called; the animated focus moves from here to the
        /// target.
        /// </summary>
        private Vector3 LocationDetailInitialScrollPos;
        /// <summary>
        /// Inclusive first and last indices of the locations set visible by the last
        /// UpdateLocations pass. Each pass resets it to (Int32.MaxValue, 0), so if nothing is
        /// visible Item1 &gt; Item2 and IsLocationVisible is false for every index.
        /// </summary>
        private readonly TorneVik.Common.Tuple<int, int> _visibleLocationsInterval = new TorneVik.Common.Tuple<int, int>(0, 0);
        /// <summary>
        /// Work waiting for the common location assets; it is drained in FIFO order by
        /// CommonWasLoaded.
        /// </summary>
        private readonly Queue<Action> _actionsToRunAfterCommonIsLoaded = new Queue<Action>();


        public EventHandler<WorldTourMenuMapLocationTappedEventArgs> LocationTapped;
        public EventHandler LocationDetailDismissed;
        public EventHandler<WorldTourMenuPlayerAvatarTappedEventArgs> PlayerAvatarTapped;

        /// <summary>
        /// InteractiveMap enables drag, inertia and Tap handling in Update; FocusOnLocation ignores
        /// taps and drives the root toward LocationDetailScrollTarget instead.
        /// </summary>
        private enum MapState
        {
            InteractiveMap,
            FocusOnLocation
        }


        /// <summary>
        /// Called by UpdateLocations with the index of a location that entered the load window but
        /// is not initialised, and with the initializingMap flag passed to that pass.
        /// </summary>
        public delegate void WorldTourMenuMapScreenLocationNeedsInit(int locationId, bool initializingMap);

        /// <summary>
        /// One component per LocationInfo passed to Init, in the same order; each sits on a
        /// loc_NNNN child of _mapRoot and its list index is the location index used everywhere
        /// else.
        /// </summary>
        private List<WorldTourMapLocation> Locations { get; set; }
        private WorldTourMapTransitionEffect TransitionEffect { get; set; }
        /// <summary>
        /// Friend avatars by GetFriendAvatarKey(location, node), so each level node has at most one
        /// friend avatar entry.
        /// </summary>
        private Dictionary<string, FriendAvatar3D> FriendAvatars { get; set; }
        private PlayerAvatar3D LocalPlayerAvatar { get; set; }

        /// <summary>
        /// Last touch point on the map plane, from GetMapTouchPos; non-null means a drag is in
        /// progress.
        /// </summary>
        public Vector3? DragPosition { get; private set; }
        private bool IsDragging
        {
            get { return DragPosition != null; }
        }

        private float AnimationElapsedTime { get; set; }
        private bool LocationDetailScrollAnimated { get; set; }
        private MapState State { get; set; }

        private bool IsModeGeneralMap
        {
            get { return State == MapState.InteractiveMap; }
        }

        /// <summary>
        /// Total stacked height of start piece, locations and final piece; Update uses it in the
        /// lower scroll clamp TopScrollLimit - MapLength.
        /// </summary>
        private float MapLength { get; set; }
        private float TopScrollLimit { get; set; }
        private float BottomScrollLimit { get; set; }
        /// <summary>
        /// Y in root space that the view treats as its centre: the ray at the mid-angle between the
        /// two limits, set in CalculateMapScrollLimits.
        /// </summary>
        private float CenterPosition { get; set; }
        /// <summary>
        /// Map scroll speed along y in root units per second, kept by dragging and reduced by
        /// friction while coasting.
        /// </summary>
        private float SlideVelocity { get; set; }

        /// <summary>
        /// Goes from 0 to 1 over the zoom-in clip length and arrives flat, so the focus move eases
        /// into the target.
        /// </summary>
        private AnimationCurve LocationDetailZoomInCurve { get; set; }
        private AnimationCurve FrictionVelocityCurve { get; set; }
        private WorldTourMenuMapScreenLocationNeedsInit LocationNeedsRefreshCallback { get; set; }

	    internal Transform __MapRoot { get { return _mapRoot; } }

        /// <summary>
        /// Scroll is the root's local y; the setter also resets x and z to 0.
        /// </summary>
        internal float CurrentScrollPosition
        {
            get { return _mapRoot.localPosition.y; }
            private set { _mapRoot.localPosition = new Vector3(0, value); }
        }




        private bool CommonIsLoaded { get; set; }
        /// <summary>
        /// Runs the action now if the common assets are loaded, otherwise queues it until
        /// CommonWasLoaded.
        /// </summary>
        private void RunAfterCommonIsLoaded(Action action)
        {
            if (CommonIsLoaded)
            {
                action.SafeCall();
            }
            else
            {
                _actionsToRunAfterCommonIsLoaded.Enqueue(action);
            }
        }

        /// <summary>
        /// Load callback: if this component is already gone nothing runs. Otherwise the flag is set
        /// before draining, so anything queued during the drain runs at once instead of staying in
        /// the queue.
        /// </summary>
        private void CommonWasLoaded()
        {
            if (this.IsInvalidOrDestroyed())
            {
                return;
            }
            CommonIsLoaded = true;

            while (_actionsToRunAfterCommonIsLoaded.Count > 0)
            {
                _actionsToRunAfterCommonIsLoaded.Dequeue().SafeCall();
            }
        }



        /// <summary>
        /// Clears the flag before starting the load, so after a re-Init every InitLocation waits
        /// for this new load rather than the previous one.
        /// </summary>
        private void LoadCommon()
        {
            CommonIsLoaded = false;
            Singleton<LocationAssetHelper>.Instance.LoadCommonAssets
            (
                CommonWasLoaded,
                true
            );
        }


// ---- Methods -----------------------------------
        public void Init
        (
            List<LocationInfo> locations,
            WorldTourMenuMapScreenLocationNeedsInit locationNeedsRefreshCallback,
            float? initialScrollPosition = null,
            Vector3? initialDragPosition = null
        )
        {
            // Kept for UpdateLocations, which calls it for each location that comes near the view.
            LocationNeedsRefreshCallback = locationNeedsRefreshCallback;

            // Init can be called again; the old avatars and locations are destroyed before new
            // collections replace the references.
            if (LocalPlayerAvatar != null && !LocalPlayerAvatar.IsInvalidOrDestroyed())
            {
                Destroy(LocalPlayerAvatar.gameObject);
                LocalPlayerAvatar = null;
            }
            if (FriendAvatars != null)
            {
                foreach (var avatar in FriendAvatars)
                {
                    if (!avatar.Value.IsInvalidOrDestroyed())
                    {
                        Destroy(avatar.Value.gameObject);
                    }
                }
            }
            if (Locations != null)
            {
                foreach (WorldTourMapLocation location in Locations)
                {
                    if (!location.IsInvalidOrDestroyed())
                    {
                        Destroy(location.gameObject);
                    }
                }
            }

            Locations = new List<WorldTourMapLocation>();
            FriendAvatars = FriendAvatars = new Dictionary<string, FriendAvatar3D>();            

            // Removes every child of the root, including the start and final pieces and any
            // placeholders left from a previous Init.
            for (int i = _mapRoot.childCount - 1; i >= 0; i--)
            {
                Destroy(_mapRoot.GetChild(i).gameObject);
            }

            // Started before any placeholder exists, so InitLocation calls made after Init queue
            // their content load until the assets arrive.
            LoadCommon();

            // Pieces are stacked upward by their heights. Example: start height 2, location height
            // 5, three locations, final height 4 gives locations at y 2, 7, 12, the final piece at
            // 17, and MapLength 21.
            float heightSoFar = 0;
            if (_startingLocationPrefab != null)
            {
                var startPiece = Instantiate(_startingLocationPrefab);
                startPiece.parent = _mapRoot;
                startPiece.localPosition = new Vector3(0, heightSoFar, 0);
                heightSoFar += _startingLocationHeight;
            }

            for (int i = 0; i < locations.Count; i++)
            {
                // Placeholder named by index padded to four digits, e.g. loc_0007; the location
                // content is set up later through InitLocation.
                var locationPlaceholder = new GameObject(string.Format("loc_{0:0000}", i));
                locationPlaceholder.transform.parent = _mapRoot;
                locationPlaceholder.transform.localPosition = new Vector3(0, heightSoFar, 0);

                var worldTourMapLocation = locationPlaceholder.AddComponent<WorldTourMapLocation>();
                Locations.Add(worldTourMapLocation);
                heightSoFar += _locationHeight;
            }

            // The final piece is stacked directly after the last location.
            var finalPiece = Instantiate(_finalLocationPrefab);
            finalPiece.parent = _mapRoot;
            finalPiece.localPosition = new Vector3(0, heightSoFar, 0);
            heightSoFar += _finalLocationHeight;

            _effectPlane.InitCornersFromCamera(SceneCamera);
            _effectPlane.LoadPrefab(GameConfigurations.WorldTour.MapDecorationPackage);

            // Limits are computed in root space from the root's transform at this moment, before
            // the saved scroll position below is applied.
            CalculateMapScrollLimits();
            MapLength = heightSoFar;

            WoFDebug.Log(string.Format("top = {0}, bottom = {1}, len = {2}", TopScrollLimit, BottomScrollLimit, MapLength));

            LocationDetailZoomInCurve = new AnimationCurve(new [] { new Keyframe(0, 0), new Keyframe(_cameraZoomInAnimation.length, 1, 0, 0) });
            // Friction is flat at _minFriction up to _minFrictionVelocity and then curves up to
            // _maxFriction, with the given in-tangent shaping the last stretch.
            FrictionVelocityCurve = new AnimationCurve(new[] { 
                new Keyframe(0, _minFriction), 
                new Keyframe(_minFrictionVelocity, _minFriction, 0, 0),
                new Keyframe(_maxFrictionVelocity, _maxFriction, _maxFrictionVelocityEaseIn, 0)
            });

            // Restores a previous scroll and drag so a rebuilt map can continue where the old one
            // was.
            if (initialScrollPosition.HasValue)
            {
                CurrentScrollPosition = initialScrollPosition.Value;
            }

            DragPosition = initialDragPosition;
            State = MapState.InteractiveMap;
        }




        /// <summary>
        /// Sets up the placeholder with the three prefabs at once; the content load from the
        /// LocationInfo waits for the common assets. The lambda reads Locations when it runs, so
        /// the index must be valid in the list current at that time.
        /// </summary>
        public void InitLocation
        (
            int locationIndex,
            LocationInfo location,
            long completionCount,
            bool locked,
            bool tryToLoadSynchronously
        )
        {
            Locations[locationIndex].Init
            (
                _dummyLocationPrefab,
                _progressionLevelNodePrefab,
                _landmarkObjectPrefab
            );
            RunAfterCommonIsLoaded
            (
                () => Locations[locationIndex].LoadFromLocation
                (
                    location,
                    completionCount,
                    locked,
                    null,
                    tryToLoadSynchronously
                )
            );
        }

        /// <summary>
        /// Asserts the indices, then activates levels for every earlier location by passing
        /// int.MaxValue, and for the current location up to the given node, which also becomes its
        /// current level.
        /// </summary>
        public void ActivateLocationsAndLevelNodesUpToCurrent
        (
            int currentLocationIndex,
            int currentRelativeLevelNodeIndex
        )
        {
            ValidateLocationAndLevelNodes(currentLocationIndex, currentRelativeLevelNodeIndex);

            // activate all location nodes before the current one
            for (int i = 0; i < currentLocationIndex; i++)
            {
                Locations[i].SetActiveLevels(int.MaxValue);
            }

            // set active nodes oh the current location
            Locations[currentLocationIndex].SetActiveLevels(currentRelativeLevelNodeIndex);
            Locations[currentLocationIndex].SetCurrentLevel(currentRelativeLevelNodeIndex);
        }

        /// <summary>
        /// Reuses the existing avatar or creates one, marking IsNew only on creation. When the
        /// position changes, the old location loses the avatar and the old node is remembered. The
        /// node being entered has its friend avatar hidden, and the lambda re-shows the friend
        /// avatar at the old node; it is passed to the location as a callback.
        /// </summary>
        public void SetLocalPlayer
        (
            BasePlayer player,
            int playerLevel,
            int locationIndex,
            int levelNodeIndex,
            int newUnlockedVanityFramesCount,
            Action animationComplete = null
        )
        {
            // The avatar is created before the indices are validated.
            PlayerAvatar3D newPlayerAvatar = LocalPlayerAvatar ?? _playerAvatarPrefab.InstantiateThis();
            ValidateLocationAndLevelNodes(locationIndex, levelNodeIndex);

            TorneVik.Common.Tuple<int, int> oldPlayerPosition = null;

            if (LocalPlayerAvatar == null)
            {
                newPlayerAvatar.IsNew = true;
            }
            else
            {
                newPlayerAvatar.IsNew = false;
                if (LocalPlayerAvatar.LocationIndex != locationIndex)
                {
                    Locations[LocalPlayerAvatar.LocationIndex].SetLocalPlayerAvatar(null, null, null);
                }
                if (LocalPlayerAvatar.LocationIndex != locationIndex || LocalPlayerAvatar.NodeIndex != levelNodeIndex)
                {
                    oldPlayerPosition = new TorneVik.Common.Tuple<int, int>(LocalPlayerAvatar.LocationIndex, LocalPlayerAvatar.NodeIndex);
                }
            }

            newPlayerAvatar.InitFromPlayer(player, playerLevel);
            newPlayerAvatar.LocationIndex = locationIndex;
            newPlayerAvatar.NodeIndex = levelNodeIndex;
            newPlayerAvatar.NewUnlockedVanityFramesCount = newUnlockedVanityFramesCount;
            LocalPlayerAvatar = newPlayerAvatar;

            Locations[locationIndex].SetFriendAvatarActiveOnLevelNode(levelNodeIndex, false);
            Locations[locationIndex].SetCurrentLevel(levelNodeIndex);
            Locations[locationIndex].SetLocalPlayerAvatar(newPlayerAvatar, animationComplete, () =>
                {
                    if (oldPlayerPosition != null)
                    {
                        Locations[oldPlayerPosition.Item1].SetFriendAvatarActiveOnLevelNode(oldPlayerPosition.Item2, true);
                    }
                }
            );
        }

        public void SetLocalPlayerNewUnlockedVanityFramesCount(int count)
        {
            if (LocalPlayerAvatar != null)
            {
                LocalPlayerAvatar.NewUnlockedVanityFramesCount = count;
            }
        }

        public void UpdateLocalPlayerAvatarTexture(Texture2D texture)
        {
            if (LocalPlayerAvatar != null)
            {
                LocalPlayerAvatar.UpdateAvatarTexture(texture);
            }
        }

        public void UpdateLocalPlayerVanityItems(VanityItems vanityItems)
        {
            if (LocalPlayerAvatar != null)
            {
                LocalPlayerAvatar.UpdateVanityItems(vanityItems);
            }
        }

        /// <summary>
        /// Needs Init to have run, because FriendAvatars is walked without a null check.
        /// </summary>
        public void UpdateVipStatuses()
        {
            if (LocalPlayerAvatar != null)
            {
                LocalPlayerAvatar.UpdateVipStatusIcon();
            }

            foreach (var friendAvatarKV in FriendAvatars)
            {
                friendAvatarKV.Value.UpdateVipStatuses();
            }
        }

        /// <summary>
        /// Looks at every node of every location and removes only avatars of the given mode, so
        /// friends and suggested friends can be cleared separately. The dictionary entry is found
        /// from the indices stored on the avatar.
        /// </summary>
        public void CleanupFriendPlayers(AvatarMode avatarMode = AvatarMode.Friend)
        {
            foreach (WorldTourMapLocation location in Locations)
            {
                if (location != null && location.LevelNodes != null)
                {
                    for (int i = 0; i < location.LevelNodes.Count; ++i)
                    {
                        FriendAvatar3D friendAvatar = location.GetFriendAvatarOnLevelNode(i);
                        if (friendAvatar != null && friendAvatar.FriendAvatarMode == avatarMode)
                        {
                            FriendAvatars.Remove(GetFriendAvatarKey(friendAvatar.LocationIndex, friendAvatar.NodeIndex));

                            location.RemoveFriendAvatarFromLevelNode(i);
                            Destroy(friendAvatar.gameObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the local player's position, so SetLocalPlayer must have run first; a friend on
        /// the player's own node is not drawn.
        /// </summary>
        public void SetFriendPlayer(BasePlayer player, int locationIndex, int levelNodeIndex, AvatarMode avatarMode = AvatarMode.Friend)
        {
            ValidateLocationAndLevelNodes(locationIndex, levelNodeIndex);

            if (LocalPlayerAvatar.LocationIndex == locationIndex && LocalPlayerAvatar.NodeIndex == levelNodeIndex)
            {
                // don't actually draw friend on top of the player
                return;
            }

            if (avatarMode == AvatarMode.SuggestedFriend)
            {
                // Free slots are the configured cap minus the avatars already on the location,
                // floored at 0. Example: cap 3 with 2 avatars gives 1 slot. A suggested friend is
                // only added as a new avatar on an empty node.
                int avatarCountAvailable = Math.Max(0, GameConfigurations.WorldTour.SuggestedFriendsInWorldTourMap - Locations[locationIndex].GetFriendAvatarCount());
                if (avatarCountAvailable > 0)
                {
                    FriendAvatar3D newFriendAvatar = Locations[locationIndex].GetFriendAvatarOnLevelNode(levelNodeIndex);
                    if (newFriendAvatar == null)
                    {
                        newFriendAvatar = _suggestedFriendAvatarPrefab.InstantiateThis();
                        newFriendAvatar.LocationIndex = locationIndex;
                        newFriendAvatar.NodeIndex = levelNodeIndex;
                        newFriendAvatar.FriendAvatarMode = avatarMode;
                        newFriendAvatar.AddPlayer(player);
                        Locations[locationIndex].AddFriendAvatar(newFriendAvatar);
                        FriendAvatars[GetFriendAvatarKey(locationIndex, levelNodeIndex)] = newFriendAvatar;
                    }
                }
            }
            else
            {
                // Regular friends share one avatar per node: it is created on first use, and every
                // call adds another player to it.
                FriendAvatar3D newFriendAvatar = Locations[locationIndex].GetFriendAvatarOnLevelNode(levelNodeIndex);
                if (newFriendAvatar == null)
                {
                    newFriendAvatar = _friendAvatarPrefab.InstantiateThis();
                    newFriendAvatar.LocationIndex = locationIndex;
                    newFriendAvatar.NodeIndex = levelNodeIndex;
                    newFriendAvatar.FriendAvatarMode = avatarMode;
                    Locations[locationIndex].AddFriendAvatar(newFriendAvatar);
                    FriendAvatars[GetFriendAvatarKey(locationIndex, levelNodeIndex)] = newFriendAvatar;
                }
                newFriendAvatar.AddPlayer(player);
            }
        }

        /// <summary>
        /// Collapses every expandable avatar that is currently expanded.
        /// </summary>
        public void ContractAllFriendPlayerPins()
        {
            foreach (KeyValuePair<string, FriendAvatar3D> friendAvatarKV in FriendAvatars)
            {
                if (friendAvatarKV.Value.IsExpandable() && friendAvatarKV.Value.IsExpanded)
                {
                    friendAvatarKV.Value.Contract();
                }
            }
        }

        /// <summary>
        /// Loads the content as unlocked right away, without the common-asset queue and without a
        /// transition overlay; postUnlockAction goes to the location load.
        /// </summary>
        public void UnlockLocation(int locationIndex, LocationInfo location, long completionCount, Action postUnlockAction)
        {
            Locations[locationIndex].LoadFromLocation(location, completionCount, false, postUnlockAction, false);
        }

        /// <summary>
        /// Same load as UnlockLocation, but played behind the collection-complete overlay through
        /// TransitionLocation.
        /// </summary>
        public void CompleteLocation(int locationIndex, LocationInfo location, long completionCount, Action postCompleteAction)
        {
            TransitionLocation(locationIndex, location, completionCount, _completeCollectionTransitionOverlayPrefab, postCompleteAction);
        }

        /// <summary>
        /// Switches to focus mode and computes the root position that puts this location's middle
        /// at CenterPosition. Velocity is cleared, so inertia does not resume on return to the
        /// interactive map.
        /// </summary>
        public void FocusOnLocation(int locationIndex, bool animated)
        {
            State = MapState.FocusOnLocation;
            // Matrix times Vector3 widens the vector to w = 0, so only rotation and scale apply.
            // With unrotated, unscaled transforms this is just the location's local y in the root.
            Vector4 newMapLocation = _mapRoot.parent.worldToLocalMatrix * (Locations[locationIndex].transform.localToWorldMatrix * Locations[locationIndex].transform.localPosition);
            newMapLocation.y -= BottomScrollLimit;

            float halfHeight = _locationHeight / 2;     // It's yes or yes, all locations must have the same height, and the pivot in the middle
            newMapLocation.y += halfHeight;

            // BottomScrollLimit cancels out, leaving y = locationY + half height - CenterPosition.
            // Example: location at 7, height 5, centre 3 gives 6.5, negated below to a root y of
            // -6.5.
            newMapLocation.y -= CenterPosition - BottomScrollLimit;

            LocationDetailScrollAnimated = animated;
            LocationDetailScrollTarget = newMapLocation;
            LocationDetailScrollTarget.y *= -1;
            LocationDetailInitialScrollPos = _mapRoot.localPosition;
            // Without animation the root jumps now, and Update keeps holding it at the target
            // every frame.
            if (!LocationDetailScrollAnimated)
            {
                _mapRoot.localPosition = LocationDetailScrollTarget;
            }
            AnimationElapsedTime = 0;

            SlideVelocity = 0;
        }

        /// <summary>
        /// Back to drag and inertia with no camera animation.
        /// </summary>
        public void FreeScrollMap()
        {
            State = MapState.InteractiveMap;
        }

        /// <summary>
        /// Also plays the zoom-out clip on the camera's Animation component.
        /// </summary>
        public void ShowGeneralMap()
        {
            State = MapState.InteractiveMap;
            SceneCamera.GetComponent<Animation>().clip = _cameraZoomOutAnimation;
            SceneCamera.GetComponent<Animation>().Play();
            AnimationElapsedTime = 0;
        }

        public void PlayIntro(Action onComplete = null)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.AppOpen);
            _introAnimationTimeline.PlayAllAnimations(onComplete);
        }

        /// <summary>
        /// Uses the same timeline as PlayStartGameOnLocationAnimation.
        /// </summary>
        public void PlayGoToShow(Action onComplete = null)
        {
            _playLocationAnimationTimeline.PlayAllAnimations(onComplete);
        }

        public void PlayStartGameOnLocationAnimation(Action onComplete = null)
        {
            _playLocationAnimationTimeline.PlayAllAnimations(onComplete);
        }

        /// <summary>
        /// Null when the location reports no landmark base; otherwise the camera's screen point for
        /// it.
        /// </summary>
        public Vector3? GetLocationLandmarkBaseScreenPos(int locationIndex)
        {
            Vector3? landmarkBasePosition = Locations[locationIndex].GetLandmarkBasePosition();
            if (landmarkBasePosition == null)
            {
                return null;
            }

            Vector3 screenPos = SceneCamera.WorldToScreenPoint(landmarkBasePosition.Value);

            return screenPos;
        }

        public Vector3 GetLocationScreenPos(int locationIndex)
        {
            Vector3 worldPos = Locations[locationIndex].GetInfoOverlayPosition();

            Vector3 screenPos = SceneCamera.WorldToScreenPoint(worldPos);

            return screenPos;
        }

        /// <summary>
        /// Truncates threshold / height. Example: threshold 7.5 with height 5 gives location 1. The
        /// int cast truncates toward zero, so thresholds just below 0 also give 0.
        /// </summary>
        public int GetCurrentlySelectedLocation()
        {
            float y = GetLocationSelectionScrollThresholdPosition();
            return (int)(y / _locationHeight);
        }

        public float GetCurrentLocationOffsetToThresholdFadeCurve()
        {
            float pctIndicator = GetCurrentLocationOffset();

            return GetLocationOffsetToThresholdFadeCurve(pctIndicator);
        }

        /// <summary>
        /// Computes min(offset, 1 - offset) * 2 * hardness, clamped to [0, 1]. Example: hardness 3
        /// gives 0 at offset 0 or 1, 0.6 at offset 0.1, and 1 from offset 1/6 to 5/6.
        /// </summary>
        public float GetLocationOffsetToThresholdFadeCurve(float locationOffset)
        {
            // locationOffset comes from GetCurrentLocationOffset() in the [0, 1] range
            // returned value goes from 1 (start of location) to 0 (middle of location) and back to 1 (end of location)
            float r = (locationOffset > 0.5f ? 1 - locationOffset : locationOffset) * 2 * _locationTransitionHardness;
            return Mathf.Clamp(r, 0, 1);
        }

        /// <summary>
        /// Fractional part of threshold / height. Example: 7.5 / 5 = 1.5 gives 0.5, the middle of
        /// location 1.
        /// </summary>
        public float GetCurrentLocationOffset()
        {
            float y = GetLocationSelectionScrollThresholdPosition();

            float currentLocationAbstractPosition = y / _locationHeight;
            float offset = currentLocationAbstractPosition - Mathf.Floor(currentLocationAbstractPosition);
            return offset;
        }

        /// <summary>
        /// Inclusive on both ends of the interval from the last UpdateLocations pass.
        /// </summary>
        public bool IsLocationVisible(int locationIndex)
        {
            return _visibleLocationsInterval.Item1 <= locationIndex && !(locationIndex > _visibleLocationsInterval.Item2);
        }

        public TorneVik.Common.Tuple<int, int> GetLocationVisibleInterval()
        {
            return _visibleLocationsInterval;
        }

        /// <summary>
        /// Cleans up only locations that report being initialised.
        /// </summary>
        public void CleanLocations()
        {
            for (int i = 0; i < Locations.Count; ++i)
            {
                if (Locations[i].IsInitialized)
                {
                    Locations[i].Cleanup();
                }
            }
        }

        /// <summary>
        /// Works with two windows per location, both offset by the root's scroll and tested for
        /// overlap with [BottomScrollLimit, TopScrollLimit]. The wide window
        /// (±_locationsToShowAroundScreen) decides load or cleanup, and the narrow one (±1) decides
        /// visibility. Visible locations are then tinted by where the view centre falls inside the
        /// selected one.
        /// </summary>
        public void UpdateLocations(bool initializingMap)
        {
            _visibleLocationsInterval.Item1 = Int32.MaxValue;
            _visibleLocationsInterval.Item2 = 0;

            for (int i = 0; i < Locations.Count; ++i)
            {
                // Window bounds run from the bottom of location i - N to the top of location i +
                // N, clamped to the list, so location i is kept while any location within N of it
                // overlaps the view.
                float minLocationPosRelativeResolution = Locations[Mathf.Max(i - _locationsToShowAroundScreen, 0)].transform.localPosition.y + _mapRoot.localPosition.y;
                float maxLocationPosRelativeResolution = Locations[Mathf.Min(i + _locationsToShowAroundScreen, Locations.Count - 1)].transform.localPosition.y + _locationHeight + _mapRoot.localPosition.y;
                float minLocationPosRelativeResolutionInterval = Locations[Mathf.Max(i - 1, 0)].transform.localPosition.y + _mapRoot.localPosition.y;
                float maxLocationPosRelativeResolutionInterval = Locations[Mathf.Min(i + 1, Locations.Count - 1)].transform.localPosition.y + _locationHeight + _mapRoot.localPosition.y;

                if (minLocationPosRelativeResolution <= TopScrollLimit && maxLocationPosRelativeResolution >= BottomScrollLimit)
                {
                    // after this call, the location will take care of trying to call LoadLocation if it's not already loaded
                    if (!Locations[i].IsInitialized)
                    {
                        // Only uninitialised locations are reported; initialised ones inside the
                        // window are left alone.
                        LocationNeedsRefreshCallback(i, initializingMap);
                    }
                }
                else
                {
                    if (Locations[i].IsInitialized)
                    {
                        Locations[i].Cleanup();
                    }
                }

                // The narrow window shows one extra location past each edge of the view, and it
                // also sets the interval used for tinting and IsLocationVisible.
                if (minLocationPosRelativeResolutionInterval <= TopScrollLimit && maxLocationPosRelativeResolutionInterval >= BottomScrollLimit)
                {
                    if (i < _visibleLocationsInterval.Item1) _visibleLocationsInterval.Item1 = i;
                    if (i > _visibleLocationsInterval.Item2) _visibleLocationsInterval.Item2 = i;

                    Locations[i].SetVisible(true);
                }
                else
                {
                    Locations[i].SetVisible(false);
                }
            }

            int currentlySelectedLocation = GetCurrentlySelectedLocation();
            float locationSeparation = GetCurrentLocationOffset(); // for tinting the background
            // The fade value in [0, 1] maps to [0.5, 1] here. At a location's middle the selected
            // one gets the full current tint and its neighbour the other tint; at a boundary both
            // get an even mix.
            float offsetToTransitionTintFade = GetLocationOffsetToThresholdFadeCurve(locationSeparation) * 0.5f + 0.5f;
            Color colorUpperToAble = Color.Lerp(_otherLocationsTintColor, _currentLocationTintColor, offsetToTransitionTintFade);
            Color colorLowerToAble = Color.Lerp(_otherLocationsTintColor, _currentLocationTintColor, 1 - offsetToTransitionTintFade);
            Color colorUpperTo = Color.Lerp(_otherLockedLocationTintColor, _currentLockedLocationTintColor, offsetToTransitionTintFade);
            Color colorLowerTo = Color.Lerp(_otherLockedLocationTintColor, _currentLockedLocationTintColor, 1 - offsetToTransitionTintFade);

            for (int i = _visibleLocationsInterval.Item1; i <= _visibleLocationsInterval.Item2; ++i)
            {
                if (i == currentlySelectedLocation)
                {
                    Locations[i].TintLocation(Locations[i].IsLocked ? colorUpperTo : colorUpperToAble);
                }
                else if ((locationSeparation > 0.5f && i == (currentlySelectedLocation + 1)) || (locationSeparation <= 0.5f && i == (currentlySelectedLocation - 1)))
                {
                    Locations[i].TintLocation(Locations[i].IsLocked ? colorLowerTo : colorLowerToAble);
                }
                else
                {
                    Locations[i].TintLocation(Locations[i].IsLocked ? _otherLockedLocationTintColor : _otherLocationsTintColor);
                }
            }
        }

        /// <summary>
        /// Stops any coasting before starting a drag; StartDrag alone keeps the velocity.
        /// </summary>
        public void Press()
        {
            SlideVelocity = 0;
            StartDrag();
        }

        /// <summary>
        /// Records the touch point for the drag and offers the object under the pointer a TapDown,
        /// whose return value is not used.
        /// </summary>
        public void StartDrag()
        {
            DragPosition = GetMapTouchPos();

            var col = GetMapObjectTouchCollider(ColliderTapType.TapDown);
            if (col != null)
            {
                ReactToColliderTouch(col);
            }
        }

        public void StopDrag()
        {
            DragPosition = null;
        }

        /// <summary>
        /// Taps count only in interactive mode. If the tap up expanded a friend pin it is consumed;
        /// otherwise both the location lookup and the pin lookup run, and each raises its own
        /// event.
        /// </summary>
        public void Tap()
        {
            if (!IsModeGeneralMap)
            {
                return;
            }

            var col = GetMapObjectTouchCollider(ColliderTapType.TapUp);

            if (col != null)
            {
                if (!ReactToColliderTouch(col))
                {
                    Collider collider = col.Collider;
                    int? locationId = GetLocationIndexForCollider(collider);
                    if (locationId != null)
                    {
                        LocationTapped.InvokeIfNotNull(this, new WorldTourMenuMapLocationTappedEventArgs(locationId.Value));
                    }

                    WorldTourMenuPlayerAvatarTappedEventArgs playerPinId = GetPlayerPinIdForCollider(collider);
                    if (playerPinId != null)
                    {
                        PlayerAvatarTapped.InvokeIfNotNull(this, playerPinId);
                        Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.ButtonClick);
                    }
                }
            }
        }



        // ---- Private methods -----------------------------

        private float GetLocationSelectionScrollThresholdPosition()
        {
            WoFDebug.Assert(_mapRoot != null, "Damn. _mapRoot should not be null. Ever.");
            // Simplifies to CenterPosition - rootY - startHeight: the height along the location
            // stack at the view centre. Example: centre 3, root y -6.5, start 2 gives 7.5.
            float y = -_mapRoot.localPosition.y + BottomScrollLimit;
            y += CenterPosition - BottomScrollLimit - _startingLocationHeight;
            return y;
        }

        /// <summary>
        /// Key format "location:node", e.g. "3:5".
        /// </summary>
        private string GetFriendAvatarKey(int locationIndex, int levelNodeIndex)
        {
            return String.Format("{0}:{1}", locationIndex, levelNodeIndex);
        }

        /// <summary>
        /// The overlay is created without a parent and kept in TransitionEffect so OnDestroy can
        /// remove it. The callback reads the field when it runs: it pauses the overlay, loads the
        /// content as unlocked, then resumes and calls finishedCallback after the load. The origin
        /// may be null when the location has no landmark.
        /// </summary>
        private void TransitionLocation(int locationIndex, LocationInfo location, long completionCount, Transform overlayPrefab, Action finishedCallback)
        {
            var overlay = Instantiate(overlayPrefab);
            TransitionEffect = overlay.GetComponent<WorldTourMapTransitionEffect>();

            WoFDebug.Assert(TransitionEffect != null, "WorldTourMapTransitionEffect not found");

            var origin2DPosition = GetLocationLandmarkBaseScreenPos(locationIndex);

            TransitionEffect.PlayTransition
            (
                origin2DPosition,
                () =>
                {
                    if (TransitionEffect != null)
                    {
                        TransitionEffect.PauseTransition();

                        Locations[locationIndex].LoadFromLocation(
                            location,
                            completionCount,
                            false,
                            () =>
                            {
                                TransitionEffect.ResumeTransition();
                                finishedCallback.SafeCall();
                            },
                            false
                        );
                    }
                }
            );
        }

        /// <summary>
        /// Only asserts; the node index is checked only once the location is ready, because
        /// LevelNodes is read only then.
        /// </summary>
        private void ValidateLocationAndLevelNodes(int locationIndex, int levelNodeIndex)
        {
            WoFDebug.Assert(locationIndex < Locations.Count, string.Format("trying to set player to location {0}, but there are only {1} locations",
                locationIndex, Locations.Count));
            if (Locations[locationIndex].IsReady)
            {
                WoFDebug.Assert(levelNodeIndex < Locations[locationIndex].LevelNodes.Count, string.Format("trying to set player to node {1} in location {0}, but there are only {2} nodes",
                    locationIndex, levelNodeIndex, Locations[locationIndex].LevelNodes.Count));
            }
        }

        /// <summary>
        /// Intersects the camera's top and bottom frustum planes with the map plane to get the
        /// visible y range in root space. CenterPosition is then set where the ray at the mean of
        /// the two angles from the camera hits, which under perspective differs from the midpoint
        /// of the range.
        /// </summary>
        private void CalculateMapScrollLimits()
        {
            var frustumPlanes = GeometryUtility.CalculateFrustumPlanes(SceneCamera);
            // In Unity's frustum order index 2 is the bottom plane and 3 the top, so
            // TopScrollLimit below comes from the top plane.
            Plane topPlane = frustumPlanes[2], bottomPlane = frustumPlanes[3];
            Plane mapPlane = new Plane(Vector3.forward, _mapRoot.transform.position);

            TopScrollLimit = (_mapRoot.worldToLocalMatrix * PointInPlanePlaneIntersection(bottomPlane, mapPlane)).y;
            BottomScrollLimit = (_mapRoot.worldToLocalMatrix * PointInPlanePlaneIntersection(topPlane, mapPlane)).y;

            var camSpacePosition = _mapRoot.worldToLocalMatrix * SceneCamera.transform.position;
            var mapOrigin = new Vector3(0, camSpacePosition.y, _mapRoot.transform.position.z);

            // Angles are measured in the y-z plane from the camera to each limit, using the depth
            // from the camera to the map plane.
            float angleForBottomLimit = Mathf.Atan2(BottomScrollLimit - mapOrigin.y, mapOrigin.z - camSpacePosition.z);
            float angleForTopLimit = Mathf.Atan2(TopScrollLimit - mapOrigin.y, mapOrigin.z - camSpacePosition.z);
            float middleAngle = angleForBottomLimit + (angleForTopLimit - angleForBottomLimit) / 2;
            float heightFromCameraToMapCenter = Mathf.Tan(middleAngle) * (mapOrigin.z - camSpacePosition.z);
            CenterPosition = heightFromCameraToMapCenter + mapOrigin.y;
        }

        /// <summary>
        /// Uses only the first touch and raycasts only against the map plane's layer. It returns
        /// Vector3.zero when there is no touch or no hit.
        /// </summary>
        private Vector3 GetMapTouchPos()
        {
            //find the position of the touch event      
            Ray touchRay = new Ray();

            if (Input.touchCount > 0)
            {
                touchRay = SceneCamera.ScreenPointToRay(Input.touches[0].position);
            }
            else
            {
                return Vector3.zero;
            }

            // Then, we only want to raycast on a certain layer: the map plane
            RaycastHit hitInfo;
            if (Physics.Raycast(touchRay, out hitInfo, float.MaxValue, LayerMask.GetMask(LayerMask.LayerToName(_mapPlaneCollider.gameObject.layer))))
            {
                // The matrix ignores translation here (w = 0), so the point is not shifted by the
                // root's own scroll, and frame-to-frame drag deltas measure finger movement only.
                return _mapRoot.worldToLocalMatrix * hitInfo.point;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Raycasts from the mouse position against the "3D" layer and wraps the hit with the tap
        /// type; returns null on a miss.
        /// </summary>
        private ColliderTappedArgs GetMapObjectTouchCollider(ColliderTapType tapType)
        {
            Ray touchRay = SceneCamera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hitInfo;
            if (Physics.Raycast(touchRay, out hitInfo, float.MaxValue, LayerMask.GetMask("3D")))
            {
                return new ColliderTappedArgs(hitInfo.collider, hitInfo.point, tapType);
            }

            return null;
        }

        /// <summary>
        /// Linear search over the location touch colliders; null if none matches.
        /// </summary>
        private int? GetLocationIndexForCollider(Collider collider)
        {
            for (int i = 0; i < Locations.Count; i++)
            {
                if (collider == Locations[i].TouchCollider)
                {
                    return i;
                }
            }

            return null;
        }

        /// <summary>
        /// The local player is checked first, then the friend avatars in dictionary order; the
        /// first match wins.
        /// </summary>
        private WorldTourMenuPlayerAvatarTappedEventArgs GetPlayerPinIdForCollider(Collider collider)
        {
            if (LocalPlayerAvatar != null && LocalPlayerAvatar.TouchCollider == collider)
            {
                return new WorldTourMenuPlayerAvatarTappedEventArgs(LocalPlayerAvatar.UserId, AvatarMode.LocalPlayer);
            }

            foreach (var friendAvatarKV in FriendAvatars.Values)
            {
                var friendAvatarId = friendAvatarKV.GetUserIdForCollider(collider);
                if (friendAvatarId != null)
                {
                    return new WorldTourMenuPlayerAvatarTappedEventArgs(friendAvatarId.Value, friendAvatarKV.FriendAvatarMode);
                }
            }

            return null;
        }

        /// <summary>
        /// Each location is offered the tap until one handles it. A TapDown returns false after
        /// that. On a TapUp the tapped friend pin expands and every other expanded pin contracts;
        /// the result is true only if some pin expanded.
        /// </summary>
        private bool ReactToColliderTouch(ColliderTappedArgs args)
        {
            foreach (var location in Locations)
            {
                if (location.ReactToTap(args))
                {
                    break;
                }
            }

            if (args.TapType != ColliderTapType.TapUp)
            {
                return false;
            }

            bool hasToPlaySound = false;
            foreach (var friendAvatarKV in FriendAvatars)
            {
                var friendAvatar = friendAvatarKV.Value;
                var friendAvatarId = friendAvatar.GetUserIdForCollider(args.Collider);
                if (friendAvatarId != null && friendAvatar.IsExpandable() && !friendAvatar.IsExpanded)
                {
                    friendAvatar.Expand();
                    hasToPlaySound = true;
                }
                if (friendAvatarId == null && friendAvatar.IsExpandable() && friendAvatar.IsExpanded)
                {
                    friendAvatar.Contract();
                }
            }

            return hasToPlaySound;
        }

        /// <summary>
        /// Unity planes satisfy normal·p + distance = 0, so -distance·normal is each plane's point
        /// nearest the origin. The code starts at plane2's point and moves along a direction inside
        /// plane2, across the intersection line, until it reaches plane1. Parallel planes make
        /// delta zero and the result non-finite.
        /// </summary>
        private Vector3 PointInPlanePlaneIntersection(Plane plane1, Plane plane2)
        {
            //http://mathworld.wolfram.com/Plane-PlaneIntersection.html
            Vector3 intersectionLineUnitVec = Vector3.Cross(plane1.normal, plane2.normal); // b
            Vector3 intersectionLineV2 = Vector3.Cross(plane2.normal, intersectionLineUnitVec);
            float delta = Vector3.Dot(plane1.normal, intersectionLineV2);

            Vector3 planeTranslation1 = plane1.normal * -plane1.distance;
            Vector3 planeTranslation2 = plane2.normal * -plane2.distance;

            var translationDiff = planeTranslation1 - planeTranslation2;

            // Solves n1·(p2 + t·v2) + d1 = 0; with a unit n1, n1·p1 equals -d1, so the numerator
            // is n1·(p1 - p2).
            float t = Vector3.Dot(plane1.normal, translationDiff) / delta;

            var point = planeTranslation2 + t * intersectionLineV2;

            return point;
        }

        /// <summary>
        /// The speed's absolute value is clamped to the last key's time (_maxFrictionVelocity), so
        /// friction never goes past _maxFriction.
        /// </summary>
        private float GetFrictionForVelocity(float velocity)
        {
            return FrictionVelocityCurve.Evaluate(Mathf.Min(Mathf.Abs(velocity), FrictionVelocityCurve.keys[FrictionVelocityCurve.keys.Length - 1].time));
        }

        /// <summary>
        /// Draws the scroll limits and centre as cubes, the current velocity as a line, and the
        /// friction curve sampled in steps of 1 with a sphere at the current speed.
        /// </summary>
        private void DrawDebugGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(_mapRoot.localToWorldMatrix * new Vector3(0, TopScrollLimit, _mapRoot.transform.position.z), Vector3.one);

            Gizmos.color = Color.blue;
            Gizmos.DrawCube(_mapRoot.localToWorldMatrix * new Vector3(0, BottomScrollLimit, _mapRoot.transform.position.z), Vector3.one);

            Gizmos.color = Color.magenta;
            Gizmos.DrawCube(_mapRoot.localToWorldMatrix * new Vector3(0, CenterPosition, _mapRoot.transform.position.z), Vector3.one);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(_mapRoot.parent.position, _mapRoot.parent.position + new Vector3(0, SlideVelocity));

            Gizmos.color = Color.yellow;
            const float segmentVelocityStep = 1;
            for (float i = 0; i < _maxFrictionVelocity - segmentVelocityStep; i += segmentVelocityStep)
            {
                Gizmos.DrawLine(new Vector3(i, GetFrictionForVelocity(i)), new Vector3(i + segmentVelocityStep, GetFrictionForVelocity(i + segmentVelocityStep)));
            }

            Gizmos.DrawSphere(new Vector3(Mathf.Abs(SlideVelocity), GetFrictionForVelocity(Mathf.Abs(SlideVelocity))), 1);
            Gizmos.color = Color.white;
        }

        /// <summary>
        /// The transition overlay is not a child of this object, so it is destroyed here
        /// explicitly.
        /// </summary>
        private void OnDestroy()
        {
            if (TransitionEffect != null)
            {
                Destroy(TransitionEffect.gameObject);
                TransitionEffect = null;
            }
        }

        private void OnDrawGizmos()
        {
        }

        /// <summary>
        /// Each frame moves the root in one of three ways: by drag and inertia in interactive mode,
        /// along the focus animation, or by holding the focus target. UpdateLocations always runs
        /// afterwards.
        /// </summary>
        private void Update()
        {
            if (IsModeGeneralMap)
            {
                if (IsDragging)
                {
                    Vector3 oldDragPosition = DragPosition.Value;
                    Vector3 dragPosition = GetMapTouchPos();

                    Vector3 v = _mapRoot.localPosition;
                    // The root follows the finger's y movement and is clamped to [TopScrollLimit -
                    // MapLength, BottomScrollLimit]. Example: top 8, bottom -2, length 21 gives
                    // [-13, -2].
                    float y = v.y + (dragPosition.y - oldDragPosition.y);
                    v.y = Mathf.Clamp(y, TopScrollLimit - MapLength, BottomScrollLimit);
                    _mapRoot.localPosition = v;

                    // Averages the previous velocity with this frame's; DragPosition still holds
                    // the old point here. Example: previous 4 and a 0.3 move in 0.05 s (6 per
                    // second) give 5.
                    SlideVelocity = SlideVelocity * 0.5f + (dragPosition.y - DragPosition.Value.y) / Time.deltaTime * 0.5f;
                    DragPosition = dragPosition;
                }
                else
                {
                    Vector3 v = _mapRoot.localPosition;
                    float y = v.y + SlideVelocity * Time.deltaTime;
                    v.y = Mathf.Clamp(y, TopScrollLimit - MapLength, BottomScrollLimit);
                    _mapRoot.localPosition = v;

                    float currentFriction = GetFrictionForVelocity(SlideVelocity);

                    // Friction reduces speed by at most its current magnitude, so velocity stops
                    // at zero and never flips sign. Example: speed 3 with friction 100 over 0.05 s
                    // gives 0.
                    SlideVelocity = SlideVelocity - Mathf.Sign(SlideVelocity) * Mathf.Min(currentFriction * Time.deltaTime, Mathf.Abs(SlideVelocity));
                }
            }
            else if (LocationDetailScrollAnimated)
            {
                // Elapsed time is capped at ZoomInOutAnimationTime and the zoom curve gives the
                // fraction of the distance covered from the start position.
                float animationElapsedTimeNormalized = AnimationElapsedTime > ZoomInOutAnimationTime ? ZoomInOutAnimationTime : AnimationElapsedTime;
                float distPctDone = LocationDetailZoomInCurve.Evaluate(animationElapsedTimeNormalized * ZoomInOutAnimationTime);
                Vector3 newPos = LocationDetailInitialScrollPos + (LocationDetailScrollTarget - LocationDetailInitialScrollPos) * distPctDone;
                _mapRoot.localPosition = newPos;
                AnimationElapsedTime += Time.deltaTime;
            }
            else
            {
                // A non-animated focus pins the root to the target every frame, overriding any
                // other movement.
                _mapRoot.localPosition = LocationDetailScrollTarget;
            }

            UpdateLocations(false);
        }
    }
}
