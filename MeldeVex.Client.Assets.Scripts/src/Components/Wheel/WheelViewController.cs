/*
 * Drives the spinning wheel. Swipe and shake input from the view, and fake swipes from a
 * quick-spin UI controller when that is allowed, are re-raised as this controller's events. When a
 * spin starts, the physically computed outcome is replaced by a landing angle on a slice chosen by
 * a caller-supplied function. The view animates that spin, and on completion the stored angle is
 * updated and the landed slice is reported through WheelLandedOnSlice. LoadWheel must run before
 * anything that reads Wheel, since every slice lookup goes through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel {
    /// <summary>
    /// SpinDirection is derived from the swipe speed once, in the constructor. It is not recomputed
    /// if SwipeSpeed is assigned later, because it has no public setter.
    /// </summary>
    public struct WheelSwipeInfo {
        public WheelSwipeInfo(float startAngle, float swipeSpeed, WheelSpin.SpinSpeedType spinSpeedType = WheelSpin.SpinSpeedType.Medium, bool simulated = false) {
            StartAngle = startAngle;
            SwipeSpeed = swipeSpeed;
            SpinSpeedType = spinSpeedType;
            SpinDirection = swipeSpeed.GetSpinDirection();
            Simulated = simulated;
        }

        public float StartAngle { get; set; }
        public float SwipeSpeed { get; set; }
        public WheelSpin.SpinSpeedType SpinSpeedType { get; set; }
        public SpinDirection SpinDirection { get; private set; }
        public bool Simulated { get; private set; } 
    }

    /// <summary>
    /// Carries the weighted spin that is actually animated, not the spin implied by the raw swipe.
    /// </summary>
    public class WheelSpinStartedArgs : EventArgs {
        public WheelSpinStartedArgs(WheelSpin spin) {
            Spin = spin;
        }

        public WheelSpin Spin { get; private set; }
    }

    public class WheelLandedOnSliceArgs : EventArgs {
        public WheelLandedOnSliceArgs(Slice slice, float angle, bool simulated) {
            WheelSlice = slice;
            Angle = angle;
            Simulated = simulated;
        }

        public Slice WheelSlice {get; private set;}
        public float Angle {get; private set;}
        public bool Simulated {get; private set;}

    }

    public class WheelViewController : ViewController {
        public event EventHandler SliceAnimationStarted;

        public event EventHandler<WheelSpinStartedArgs> WheelSpinStarted;

        public event EventHandler<WheelLandedOnSliceArgs> WheelLandedOnSlice;

        public event EventHandler<WheelSwipeEventArgs> WheelSwiped;

        public event EventHandler WheelShook;

        private MeldeVex.Common.Models.Game.Wheel Wheel { get; set; }
        private WheelUIViewController WheelUIVC { get; set; }

        public float WheelAngle { get; private set; }

        /// <summary>
        /// WheelAngle changes only when a spin starts and when it completes. After SetWheelAngle or
        /// SetWheelToSlice, this index can differ from what the view shows.
        /// </summary>
        public int CurrentSliceIndex {
            get {
                return Wheel.GetSliceIndex(WheelAngle);
            }
        }

        public Slice CurrentSlice {
            get {
                return Wheel.GetSlice(WheelAngle);
            }
        }

        /// <summary>
        /// Read only in ViewDidAppear, so changing it later does not create or remove the UI
        /// controller. AnimateToState also checks it when showing that controller, and Init resets
        /// it to false.
        /// </summary>
        public bool AllowQuickSpin { get; set; }

        ///////////////////////////////////////////////////////////////////////////
        #region BaseViewController

        protected override bool LookForOrphanViewInScene { get { return true; } }

        public void Init(Camera cam) {
            GetView<WheelView>().Init(cam);
            AllowQuickSpin = false;
        }

        /// <summary>
        /// Fake swipes from the UI controller go through the same handler as real swipes, so
        /// listeners see both kinds of swipe through WheelSwiped alone.
        /// </summary>
        protected override void ViewDidAppear() {
            GetView<WheelView>().WheelSwiped += WheelSwipedHandler;
            GetView<WheelView>().WheelShook += WheelShookHandler;

            if (AllowQuickSpin) {
                WheelUIVC = ViewControllerExtensions.InstantiateUiViewController<WheelUIViewController>();
                WheelUIVC.Init(this);
                Singleton<ViewManager>.Instance.AddViewController(WheelUIVC);
                WheelUIVC.WheelFakeSwiped += WheelSwipedHandler;
            }
        }

        /// <summary>
        /// The UI controller is created each time the view appears, so it is unsubscribed, removed
        /// and dropped here. Without this, the next appearance would add a second one.
        /// </summary>
        protected override void ViewWillDisappear() {
            if (WheelUIVC != null) {
                WheelUIVC.WheelFakeSwiped -= WheelSwipedHandler;
                Singleton<ViewManager>.Instance.RemoveViewController(WheelUIVC);
                WheelUIVC = null;
            }
        }

        /// <summary>
        /// Pairs with the subscriptions in ViewDidAppear. Without these removals, each reappearance
        /// would raise WheelSwiped and WheelShook once more per event.
        /// </summary>
        protected override void ViewDidDisappear() {
            GetView<WheelView>().WheelSwiped -= WheelSwipedHandler;
            GetView<WheelView>().WheelShook -= WheelShookHandler;
        }

        protected override void ViewDidBecomeVisible() {
            if (WheelUIVC != null) {
                WheelUIVC.SetViewIsVisible(true, true);
            }
        }

        protected override void ViewDidBecomeInvisible() {
            if (WheelUIVC != null) {
                WheelUIVC.SetViewIsVisible(false, true);
            }
        }

        #endregion
        ///////////////////////////////////////////////////////////////////////////

        ///////////////////////////////////////////////////////////////////////////
        #region Interface

        private void WheelSwipedHandler(object sender, WheelSwipeEventArgs args) {
            // The view is prepared before WheelSwiped is raised, so listeners that start the spin
            // find the view already in simulated mode.
            if (args.WheelSwipeInfo.Simulated) {
                GetView<WheelView>().PrepareForSimulatedSpin();
            }

            WheelSwiped.InvokeIfNotNull(this, args);
        }

        private void WheelShookHandler(object sender, EventArgs args) {
            WheelShook.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Only moves the view; WheelAngle and the properties derived from it keep their old value.
        /// </summary>
        public void SetWheelAngle(float angle) {
            GetView<WheelView>().SetWheelAngle(angle);
        }

        public bool IsPaused {
            set {
                GetView<WheelView>().IsPaused = value;
            }
        }

        /// <summary>
        /// The slice is resolved from the angle it is given; StartWheelSpin passes the adjusted
        /// landing angle here.
        /// </summary>
        private void WheelStopped(float angle, bool simulated) {
            Slice landedOnSlice = Wheel.GetSlice(angle);
            WheelLandedOnSlice.InvokeIfNotNull(this, new WheelLandedOnSliceArgs(landedOnSlice, angle, simulated));
        }

        /// <summary>
        /// Animates only when forceAnimation is set. Otherwise onComplete, if present, is called at
        /// once and SliceAnimationStarted is not raised. A sub-slice index selects the sub-slice
        /// animation, and in that case the replacement slice and its callback are not used.
        /// </summary>
        public void AnimateLandedOnSlice(Slice landedSlice, int? subSliceIndex = null, Action onComplete = null, Slice replacementSlice = null, Action replacementAnimationStarted = null, bool forceAnimation = false, WheelSettings.Slice.SliceAnimationType animType = WheelSettings.Slice.SliceAnimationType.Exciting) {
            int index = Wheel.GetSliceIndex(landedSlice);
            if(forceAnimation) {
                SliceAnimationStarted.InvokeIfNotNull(this);

                if(subSliceIndex.HasValue) {
                    GetView<WheelView>().AnimateSubSlice(index, subSliceIndex.Value, onComplete, animType);
                } else {
                    GetView<WheelView>().AnimateSlice(index, onComplete, replacementAnimationStarted, replacementSlice, animType);
                }
                SetViewIsVisible(false);
            } else if (onComplete != null) {
                onComplete();
            }
        }

        /// <summary>
        /// Returns endAngle for simulated spins. For other spins it returns the start angle of the
        /// chosen slice, not the exact angle where the wheel stops.
        /// </summary>
        public float StartWheelSpin(WheelSwipeInfo swipeInfo, Func<int, DesiredWheelSpinResult> getDesiredSpinFunc) {
            if(WheelUIVC != null) {
                WheelUIVC.SetViewIsVisible(false);
            }

            WheelAngle = swipeInfo.StartAngle;
            WheelSpin origSpin = new WheelSpin(WheelAngle, swipeInfo.SwipeSpeed, swipeInfo.SpinSpeedType);
            // The slice the unmodified spin would reach is handed to the caller, which can keep it
            // or pick another.
            var origLandedSliceIndex = Wheel.GetSliceIndex(origSpin.GetEndAngle());
            DesiredWheelSpinResult desiredResult = getDesiredSpinFunc.Invoke(origLandedSliceIndex);
            var desiredSliceIndex = desiredResult.SliceIndex;
            // Calculate the angle we need to land on to match the returned slice
            float desiredSliceAngle = Wheel.GetSliceAngle(desiredSliceIndex);
            // Keeps only whole turns of the original travel once it exceeds one turn. For example,
            // 1000 becomes 1000 - 280 = 720, and -1000 becomes -1000 - (-280) = -720. A travel of
            // 300 stays 300.
            float angleDelta = origSpin.GetEndAngle() - origSpin.StartAngle;
            if(Mathf.Abs(angleDelta) > 360) {
                angleDelta -= angleDelta % 360;
            }

            var desiredSlice = Wheel.GetSlice(desiredSliceIndex);
            // The near-miss effect both shapes where a slice without sub-slices is landed on and
            // is passed into the weighted spin.
            var nearMissEffect = Wheel.GetNearMissEffect(RandomUtil.Random, desiredSlice, swipeInfo.SpinDirection);

            float randomAngle;
            // Slices with sub-slices are landed at the centre of one sub-slice, and a requested
            // index is clamped into range. For example, a 30 degree slice with 3 sub-slices gives
            // 10 degrees each, so sub-slice 2 lands at 2 * 10 + 5 = 25 degrees into the slice.
            if(desiredSlice.HasSubSlices()) {
                int subSliceCount = desiredSlice.Type.GetSubSliceCount();
                int subSliceToLandOn;
                if (desiredResult.SubSliceIndex.HasValue) {
                    subSliceToLandOn = Mathf.Clamp(desiredResult.SubSliceIndex.Value, 0, subSliceCount - 1);
                } else {
                    subSliceToLandOn = RandomUtil.Int(0, subSliceCount);
                }

                float anglePerSubSlice = Wheel.GetAnglePerSlice() / subSliceCount;
                randomAngle = subSliceToLandOn * anglePerSubSlice + anglePerSubSlice * .5f;
            } else {
                // We can't land on the ticker tip for simulated spins because it's already at the tip.  Force it to land in the middle
                if(swipeInfo.Simulated) {
                    randomAngle = Wheel.GetAnglePerSlice() * .5f;
                } else {
                    // Move within 20% to 80% range of desired slice
                    randomAngle = Wheel.GetRandomDistanceAlongSlice(swipeInfo.SpinDirection, nearMissEffect, .2f, .8f);
                }
            }

            //add a random distance to land along the slice
            var endAngle = Wheel.GetSliceAngle(desiredSliceIndex) + randomAngle;

            //modify our spin with this new weighted endAngle
            WheelSpin weightedSpin = WheelSpin.ToAngle(WheelAngle, endAngle, angleDelta, swipeInfo.SpinSpeedType, swipeInfo.SpinDirection, nearMissEffect);
            // Copied onto the spin so the view and WheelSpinStarted listeners can tell simulated
            // spins apart.
            weightedSpin.Simulated = swipeInfo.Simulated;

            // For simulated spins, the computed endAngle is used as the final angle instead of
            // reading the view, and it is also the return value.
            float? adjustedAngleOverride = null;
            if(swipeInfo.Simulated) {
                adjustedAngleOverride = endAngle;
            }

            WheelSpinStarted.InvokeIfNotNull(this, new WheelSpinStartedArgs(weightedSpin));
            // On completion, the slice under the spin's end angle is checked against the slice at
            // the ticker tip (or the override). The adjusted angle is then the one reported, so
            // real spins report where the view's ticker actually points.
            GetView<WheelView>().StartSpin(weightedSpin, onComplete: () => {
                float angle = adjustedAngleOverride.HasValue ? adjustedAngleOverride.Value : weightedSpin.GetEndAngle();
                WheelAngle = angle;

                int landedSliceIndex = Wheel.GetSliceIndex(angle);

                // If we're doing a simulated spin, make sure we're landing in the correct position.
                var adjustedAngle = adjustedAngleOverride.HasValue ? adjustedAngleOverride.Value : GetView<WheelView>().AngleAtTickerTip;
                int adjustedLandSliceIndex = Wheel.GetSliceIndex(adjustedAngle);
                WoFDebug.AssertFormatted(landedSliceIndex == adjustedLandSliceIndex, "Adjusted angle landed in a different wedge index!\n(Original) angle: {0} index: {1}\n(Adjusted) angle: {2} index: {3}", angle, landedSliceIndex, adjustedAngle, adjustedLandSliceIndex);
                
                WheelStopped(adjustedAngle, swipeInfo.Simulated);

                // The near-miss sound plays only when a near-miss effect was applied and the
                // chosen slice is a bad wedge.
                if (weightedSpin.WheelNearMissEffect != NearMissEffect.NoEffect) {
                    if (desiredSlice.IsBadWedge) {
                        Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.StandardWedgeNearMiss);
                    }
                }
            });

            // Runs as soon as StartSpin returns, without waiting for the spin's completion
            // callback.
            Singleton<TutorialService>.Instance.HidePrompt();

            return adjustedAngleOverride.HasValue ? adjustedAngleOverride.Value : desiredSliceAngle;
        }

        public void TransitionOutAndFinishQuickSpin(float angle) {
            GetView<WheelView>().TransitionOutAndFinishQuickSpin(angle);
        }

        /// <summary>
        /// Wheel is assigned first, so slice lookups work as soon as the view has loaded. Each
        /// BeginSample is matched by an EndSample in reverse order, giving the profiler nested
        /// samples.
        /// </summary>
        public void LoadWheel(MeldeVex.Common.Models.Game.Wheel wheel, WheelTypes type, bool autoSpin, SliceDefinitionCollection sliceDefinitionCollection = null, CurrencySymbolType currencySymbol = CurrencySymbolType.DollarSign) {
            WoFDebug.Profiler.BeginSample("CUSTOM:WheelViewController.LoadWheel()");
            Wheel = wheel;

            WoFDebug.Profiler.BeginSample("CUSTOM:WheelViewController.LoadWheel():LoadPrefab");
            var prefab = GetWheelModelPrefab(type);
            WoFDebug.Profiler.EndSample();

                WoFDebug.Profiler.BeginSample("CUSTOM:WheelViewController.LoadWheel():LoadWheel");
                GetView<WheelView>().LoadWheel(wheel, type, prefab, autoSpin, sliceDefinitionCollection, currencySymbol);
                WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// Places the wheel at a random angle inside the slice matching the given one. Like
        /// SetWheelAngle, it does not update WheelAngle.
        /// </summary>
        public void SetWheelToSlice(Slice targetSliceInfo) {
            Slice theMatchingSlice = Wheel.GetMatchingSlice(targetSliceInfo);
            float randomAngleOnSlice = Wheel.GetRandomAngleOnSlice(theMatchingSlice);
            SetWheelAngle(randomAngleOnSlice);
        }

        #region Wheel Placement & Animation

        /// <summary>
        /// The view is made visible before animating. The quick-spin UI is shown only in the Normal
        /// state, and only while AllowQuickSpin is set.
        /// </summary>
        public void AnimateToState(WheelAnimation.State state, Action onComplete = null) {
            if (!IsViewVisible) {
                SetViewIsVisible(true, false);
            }

            GetView<WheelView>().AnimateToState(state, onComplete);

            if(WheelUIVC != null) {
                var isVisible = state == WheelAnimation.State.Normal;
                WheelUIVC.SetViewIsVisible(isVisible && AllowQuickSpin);
            }
        }

        #endregion

        #endregion
        ///////////////////////////////////////////////////////////////////////////

        private static WheelModelSetup GetWheelModelPrefab(WheelTypes wheelType) {
            // Loaded synchronously from Resources; the cast yields null if the loaded asset is not
            // a WheelModelSetup.
            var path = GetWheelModelPrefabPath(wheelType);
            return Resources.Load(path, typeof(WheelModelSetup)) as WheelModelSetup;
        }

        /// <summary>
        /// Runs on this component's coroutine, so onFinished is called on a later frame.
        /// </summary>
        private void GetWheelModelPrefabAsync(WheelTypes wheelType, Action<WheelModelSetup> onFinished) {
            StartCoroutine(Co_GetWheelModelPrefabAsync(wheelType, onFinished));
        }

        private IEnumerator Co_GetWheelModelPrefabAsync(WheelTypes wheelType, Action<WheelModelSetup> onFinished) {
            var prefabPath = GetWheelModelPrefabPath(wheelType);
            var request = Resources.LoadAsync<WheelModelSetup>(prefabPath);

            // Yielding the request suspends the coroutine until loading finishes; the cast asset
            // passed on may be null.
            yield return request;

            onFinished(request.asset as WheelModelSetup);
        }

        /// <summary>
        /// The path is relative to a Resources folder, for example "Wheels/StandardWheel".
        /// </summary>
        private static string GetWheelModelPrefabPath(WheelTypes wheelType) {
            return "Wheels/" + GetWheelModelPrefabName(wheelType);
        }

        /// <summary>
        /// Only Standard maps to a prefab name; any other type is passed to
        /// WoFDebug.ThrowException.
        /// </summary>
        private static string GetWheelModelPrefabName(WheelTypes wheelType) {
            switch (wheelType) {
                case WheelTypes.Standard:
                    return "StandardWheel";
                default:
                    WoFDebug.ThrowException("No wheel prefab for wheelType: " + wheelType);
                    break;
            }

            return null;
        }
    }
}
