/*
 * Shows the accumulated subscription rewards popup: header and description labels, a grid that the
 * controller fills with reward items, a dismiss button, a tap-to-skip cell and an optional extra
 * animation. The controller calls Init once and polls IsAnimating while the popup's own intro
 * plays. After that, the controller drives the grid, the tap-to-skip cell and the extra animation
 * itself, so the view holds no reward data. The dismiss button and OnBackButtonPressed both raise
 * DismissButtonPressed, so one handler covers both.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities.TapToSkip;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionAccumulatedRewardsPopupView : View
    {
        #region Serialized Data Members

        [SerializeField]
        private UILabel _headerLabel;

        [SerializeField]
        private UILabel _descriptionLabel;

        [SerializeField]
        private UIGrid _rewardItemGrid;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        [SerializeField]
        private UIButton _dismissButton;

        [SerializeField]
        private Transform _dismissButtonTransform;

        [SerializeField]
        private UIWidget _background;

        [SerializeField]
        private bool _hideBackground;

        [SerializeField]
        private TapToSkipAnimationCell _tapToSkipAnimationCell;

        [SerializeField]
        private UIAnimation _extraAnimation;

        [SerializeField]
        private float _delayBetweenItemAnimations;

        [SerializeField]
        private int _maxNumberOfItemsForAnimation;

        #endregion

        #region Event Declaration

        internal event EventHandler DismissButtonPressed;

        #endregion

        #region Setter / Getter Properties

        internal Transform RewardTableTransform { get { return _rewardItemGrid.transform; } }

        internal UIGrid RewardGrid { get { return _rewardItemGrid; } }

        internal string DescriptionLabelText { set { _descriptionLabel.SafeSetText(value); } }

        internal string HeaderLabelText
        {
            set { _headerLabel.SafeSetText(value); }
        }

        /// <summary>
        /// Seconds the controller waits between starting one reward item's intro and starting the
        /// next.
        /// </summary>
        internal float DelayBetweenAnimations { get { return _delayBetweenItemAnimations; } }

        internal Transform DismissButtonTransform
        {
            get { return _dismissButtonTransform; }
        }

        /// <summary>
        /// Reward count at or below which the controller plays the extra animation before showing
        /// the dismiss button.
        /// </summary>
        internal int MaxItemCountToPlayAnimation { get { return _maxNumberOfItemsForAnimation; } }

        internal bool DismissButtonEnabled { set { _dismissButton.isEnabled = value; } }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _animaticCollection; }
        }

        #endregion

        /// <summary>
        /// The click delegate is registered only here, so the dismiss button raises nothing until
        /// Init runs. When _hideBackground is set, the background widget is deactivated; otherwise
        /// it is wrapped in a parent panel at depth 1040.
        /// </summary>
        internal void Init()
        {
            _dismissButton.RegisterOnClickDelegate(OnDismissButtonPressed);

            if (_hideBackground)
            {
                _background.SafeDeactivate();
            }
            else
            {
                _background.InsertParentPanel(1040);
            }
        }

        /// <summary>
        /// True while the popup's own intro plays.
        /// </summary>
        internal bool IsAnimating { get; private set; }

        /// <summary>
        /// IsAnimating is set before the base intro starts. It is cleared in the completion
        /// callback before onComplete runs, so a caller that polls it sees false only after the
        /// intro has finished.
        /// </summary>
        public override void PlayIntroAnimations(Action onComplete)
        {
            IsAnimating = true;
            base.PlayIntroAnimations(() =>
            {
                IsAnimating = false;
                onComplete.SafeCall();
            });
        }

        /// <summary>
        /// The extra animation's object is activated first so that PlayIntro runs on an active
        /// object.
        /// </summary>
        internal void PlayExtraAnimation(Action onComplete)
        {
            _extraAnimation.gameObject.SafeActivate();
            _extraAnimation.PlayIntro(onComplete);
        }

        public void OnDismissButtonPressed()
        {
            DismissButtonPressed.InvokeIfNotNull(this);
        }

        public override void OnBackButtonPressed()
        {
            DismissButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Setting repositionNow makes NGUI's UIGrid lay out its children again on its next update,
        /// not immediately.
        /// </summary>
        internal void RepositionTable()
        {
            _rewardItemGrid.repositionNow = true;
        }

        internal void SetUpTapToSkipCell(Action onComplete)
        {
            _tapToSkipAnimationCell.Show(onComplete);
        }

        internal void TurnOffTapToSkipCell()
        {
            _tapToSkipAnimationCell.SafeDeactivate();
        }
    }
}
