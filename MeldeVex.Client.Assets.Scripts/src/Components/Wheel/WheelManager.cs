/*
 * Runs the 3D wheel through one spin: it lazily creates a wheel view controller, loads a wheel
 * into it, shows it and turns the controller's landing event into a WheelSpinResult.
 * ShowWheelForSpin stores the desired-result function, the surprise weighting function and the
 * completion callback. A swipe starts the spin with the first of these. The landing handler uses
 * CurrentWheel from LoadWheel and the weighting function to choose any replacement slice, then
 * clears and invokes the callback. CleanUp unhooks events and drops the controller so the next
 * call builds a fresh one.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Transitions.SceneCamera;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class WheelSpinResult
    {
        public WheelSpinResult(Slice slice, float landedAngle, bool simulated, Slice replacementSlice = null, int? subsliceIndex = null,  bool showAnimatedSlice = true, bool ignoreActionTimer = false)
        {
            OriginalSlice = slice;
            LandedAngle = landedAngle;
            Simulated = simulated;
            ReplacementSlice = replacementSlice;
            SubSliceIndex = subsliceIndex;
            ShowAnimatedSlice = showAnimatedSlice;
            IgnoreActionTimer = ignoreActionTimer;
        }

        public bool IgnoreActionTimer { get; set; }
        public Slice OriginalSlice { get; private set; }
        public float LandedAngle { get; private set; }
        public Slice ReplacementSlice { get; private set; }

        /// <summary>
        /// The slice that actually pays out. A protected slice replaced by a 900 money slice
        /// reports the money slice here, while OriginalSlice keeps the protected one.
        /// </summary>
        public Slice FinalSlice { get { return ReplacementSlice ?? OriginalSlice; } }

        /// <summary>
        /// Checks the original slice, so it stays true after a surprise wedge has been replaced.
        /// </summary>
        public bool IsSurpriseSlice { get { return OriginalSlice.Type == SliceType.Surprise; } }

        public int? SubSliceIndex { get; private set; }
        public bool Simulated { get; private set; }

        public bool ShowAnimatedSlice { get; set; }
    }

    public partial class WheelManager
    {
        #region Private Members
        private WheelViewController WheelVC { get; set; }
        private ShowCameraTransitionAgent CameraTransitionAgent { get; set; }
        #endregion

        #region Constructors
        public WheelManager(ShowCameraTransitionAgent cameraTransitionAgent)
        {
            CameraTransitionAgent = cameraTransitionAgent;
        }
        #endregion

        #region Public Members
        public Common.Models.Game.Wheel CurrentWheel { get; private set; }

        public bool IsPaused
        {
            set { WheelVC.IsPaused = value; }
        }

        private Func<int, DesiredWheelSpinResult> GetDesiredSpinResultFunc { get; set; }

        private Func<SurpriseWedgeReplacement, int> SurpriseWedgeReplacementWeightFunc { get; set; }

        private Action<WheelSpinResult> ShowWheelForSpinCallback { get; set; }



        public int CurrentSliceIndex
        {
            get { return WheelVC.CurrentSliceIndex; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Creates the controller only once; repeat calls return at once without invoking onDone.
        /// The controller is assigned and hooked synchronously so callers can use it right away.
        /// Init with the world-space camera, and onDone, run in the callback given to
        /// AddViewController.
        /// </summary>
        protected virtual void ConfigureWheelVC(Action onDone = null)
        {
            if (WheelVC != null) return;

            WheelVC = ViewControllerExtensions.InstantiateRoot3DViewController<WheelViewController>(defaultViewVisibility: false);

            WheelVC.WheelSpinStarted += WheelSpinStartedHandler;
            WheelVC.WheelLandedOnSlice += WheelLandedOnSliceHandler;
            WheelVC.WheelShook += WheelShookHandler;
            WheelVC.WheelSwiped += WheelSwipedHandler;

            var viewManager = Singleton<ViewManager>.Instance;
            viewManager.AddViewController(WheelVC, () =>
            {
                WheelVC.Init(Singleton<UIService>.Instance.WorldSpaceCamera);
                onDone.SafeCall();
            });
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Unsubscribes all four handlers before removing the view, then nulls the reference so
        /// ConfigureWheelVC builds a new controller next time. With no controller, onComplete is
        /// invoked directly.
        /// </summary>
        public virtual void CleanUp(Action onComplete = null)
        {
            if (WheelVC == null)
            {
                onComplete.SafeCall();
                return;
            }

            WheelVC.WheelSpinStarted -= WheelSpinStartedHandler;
            WheelVC.WheelLandedOnSlice -= WheelLandedOnSliceHandler;
            WheelVC.WheelShook -= WheelShookHandler;
            WheelVC.WheelSwiped -= WheelSwipedHandler;

            Singleton<ViewManager>.Instance.RemoveViewController(WheelVC, onComplete);
            WheelVC = null;
        }

        public void ShowWheelForSpin(Func<int, DesiredWheelSpinResult> desiredSpinFunc, Func<SurpriseWedgeReplacement, int> surpriseWedgeReplacementWeightFunc,
            Action<WheelSpinResult> onComplete)
        {
            // Only one spin may be pending. The landing handler clears the callback before
            // invoking it, so that callback can start the next spin without tripping this assert.
            WoFDebug.Assert(ShowWheelForSpinCallback == null, "ShowWheelForSpinCallback is not null!");
            ConfigureWheelVC();
            ShowWheelForSpinCallback = onComplete;
            GetDesiredSpinResultFunc = desiredSpinFunc;
            SurpriseWedgeReplacementWeightFunc = surpriseWedgeReplacementWeightFunc;
            WheelVC.SetViewIsVisible(true);
        }

        /// <summary>
        /// The animation is forced for simulated results or when forceAnimation is set. Special
        /// wedges use the exciting style and others the quick-spin style. The wheel is hidden
        /// before onComplete runs.
        /// </summary>
        public void AnimateLandedOnSlice(WheelSpinResult result, bool forceAnimation, bool isSpecialWedge, Action onComplete, Action replacementAnimationStarted)
        {
            ConfigureWheelVC();

            WheelVC.AnimateLandedOnSlice(result.OriginalSlice, result.SubSliceIndex, () =>
            {
                HideWheel();
                onComplete.SafeCall();
            }, result.ReplacementSlice, replacementAnimationStarted, result.Simulated || forceAnimation, isSpecialWedge ? Constants.WheelSettings.Slice.SliceAnimationType.Exciting : Constants.WheelSettings.Slice.SliceAnimationType.QuickSpin);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Simulated quick spins only dispatch the quick magic moment; real spins also zoom the
        /// camera in on the spin.
        /// </summary>
        protected virtual void WheelSpinStartedHandler(object sender, WheelSpinStartedArgs e)
        {
            if (e.Spin.Simulated)
            {
                MagicMomentManager.Dispatch(MagicMomentType.WheelQuickSpun);
            }
            else
            {
                CameraTransitionAgent.StartWheelZoomIn(e.Spin);
                MagicMomentManager.Dispatch(MagicMomentType.WheelSpun);
            }
        }

        protected virtual void WheelLandedOnSliceHandler(object sender, WheelLandedOnSliceArgs e)
        {
            if (e.Simulated)
            {
                MagicMomentManager.Dispatch(MagicMomentType.WheelQuickStopped);
            }
            else
            {
                CameraTransitionAgent.StartWheelZoomOut();
                MagicMomentManager.Dispatch(MagicMomentType.WheelStopped);
            }

            var landedAngle = e.Angle;
            var landedSlice = e.WheelSlice;

            int? landedSliceSubsliceIndex = null;
            Slice replacementSlice = null;

            var subSlice = landedSlice.HasSubSlices()
                ? CurrentWheel.GetSliceOrSubSlice(landedAngle)
                : null;

            // Replacement order: a protection buff wins unless the landed sub-slice lacks one,
            // then a sub-slice, then a surprise wedge. Otherwise there is no replacement and
            // FinalSlice is the landed slice.
            if (landedSlice.HasProtectionBuff && (subSlice == null || subSlice.HasProtectionBuff))
            {
                // A protected slice pays the TotalAmount of a random money slice on the wheel,
                // e.g. 900, as a plain Money slice with its buff amount and both buff flags
                // cleared.
                var moneySlice = CurrentWheel.GetRandomSliceOfType(SliceType.Money);
                var replacementAmount = moneySlice.TotalAmount;

                replacementSlice = landedSlice.Clone();
                replacementSlice.Type = SliceType.Money;
                replacementSlice.Amount = replacementAmount;
                replacementSlice.BuffAmount = 0;
                replacementSlice.HasPrizeBuff = false;
                replacementSlice.HasProtectionBuff = false;
            }
            else if (subSlice != null)
            {
                // The sub-slice keeps its own type and amount but inherits the parent's cash buff.
                // Its index travels with the result to AnimateLandedOnSlice.
                landedSliceSubsliceIndex = CurrentWheel.GetSubSliceIndex(landedAngle);

                replacementSlice = subSlice.Clone();
                replacementSlice.BuffAmount = landedSlice.BuffAmount;
            }
            else if (landedSlice.Type == SliceType.Surprise)
            {
                var replacementWeightFunc = SurpriseWedgeReplacementWeightFunc;
                // The weighting function stored by ShowWheelForSpin weighs the candidate
                // replacements. The chosen type and amount overwrite the clone, and its buffs are
                // cleared.
                var surpriseReplacement = CurrentWheel.GetSurpriseWedgeReplacement(RandomUtil.Random, replacementWeightFunc);

                replacementSlice = landedSlice.Clone();

                replacementSlice.Type = surpriseReplacement.Type;
                replacementSlice.Amount = surpriseReplacement.Amount;
                replacementSlice.BuffAmount = 0;
                replacementSlice.HasPrizeBuff = false;
                replacementSlice.HasProtectionBuff = false;
            }

            var result = new WheelSpinResult(landedSlice, landedAngle, e.Simulated, replacementSlice, landedSliceSubsliceIndex);

            // The pending callback is read and cleared before the wheel is hidden and the callback
            // invoked. The action runs immediately.
            Action onDone = () =>
            {
                var callback = ShowWheelForSpinCallback;

                ShowWheelForSpinCallback = null;

                HideWheel();
                callback.SafeCall(result);

            };
            onDone.SafeCall();
        }

        protected void WheelSwipedHandler(object sender, WheelSwipeEventArgs e)
        {
            // StartWheelSpin returns the target landing angle. For a quick spin, the round's
            // QuickSpins counter is bumped and, after a 0.25 delay, the controller finishes the
            // spin at that angle. Real spins get no further step here.
            float landingAngle = WheelVC.StartWheelSpin(e.WheelSwipeInfo, GetDesiredSpinResultFunc);

            if (e.WheelSwipeInfo.Simulated)
            {
                Singleton<ShowService>.Instance.CurrentShow.CurrentRound.QuickSpins++;
                CoEx.Instance.WaitAndCallback(0.25f, () =>
                {
                    WheelVC.TransitionOutAndFinishQuickSpin(landingAngle);
                });
            }
        }

        /// <summary>
        /// Empty hook that overrides can fill.
        /// </summary>
        protected virtual void WheelShookHandler(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Stores the wheel as CurrentWheel for the landing handler and hands it, with slice
        /// definitions and currency symbol, to the controller. Quick spin is set after loading.
        /// </summary>
        public void LoadWheel(Common.Models.Game.Wheel wheel, WheelTypes type, bool autoSpin, SliceDefinitionCollection sliceDefinitionCollection = null, bool allowQuickSpin = false, CurrencySymbolType currencySymbol = CurrencySymbolType.DollarSign)
        {
            ConfigureWheelVC();

            CurrentWheel = wheel;
            WheelVC.LoadWheel(wheel, type, autoSpin, sliceDefinitionCollection, currencySymbol);
            WheelVC.AllowQuickSpin = allowQuickSpin;
        }

        /// <summary>
        /// Needs a configured controller. Before ConfigureWheelVC, or after CleanUp, WheelVC is
        /// null and this throws NullReferenceException.
        /// </summary>
        public void HideWheel()
        {
            WheelVC.SetViewIsVisible(false);
        }

        public void SetWheelToSlice(Slice slice)
        {
            WheelVC.SetWheelToSlice(slice);
        }
    }
}
