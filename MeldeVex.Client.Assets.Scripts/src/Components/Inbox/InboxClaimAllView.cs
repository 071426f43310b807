using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities.TapToSkip;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    using System;

    using UnityEngine;

    /// <summary>
    /// Container screen for claim-all: header, grid of reward items, tap-to-skip and dismiss. The
    /// controller is expected to drive the item animations using the delay and count exposed here.
    /// </summary>
    public class InboxClaimAllView : View
    {
        [SerializeField]
        private UILabel _headerLabel;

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

        /// <summary>
        /// How long the last reward's intro runs after it starts, before the sequence completes.
        /// </summary>
        [SerializeField]
        private float _totalRewardsRemoverTime;

        /// <summary>
        /// Caps how many items get the grow or fly-in animation; what happens to the rest is left
        /// to the caller.
        /// </summary>
        [SerializeField]
        private int _maxNumberOfItemsForAnimation;

        /// <summary>
        /// Event handler for dismiss button's pressed event 
        /// </summary>
        internal event EventHandler DismissButtonPressed;

        /// <summary>
        /// Gets the transform of the grid holding the reward items
        /// </summary>
        internal Transform RewardTableTransform
        {
            get
            {
                return _rewardItemGrid.transform;
            }
        }

        /// <summary>
        /// Gets the UIGrid containing the reward item
        /// </summary>
        internal UIGrid RewardGrid
        {
            get
            {
                return _rewardItemGrid;
            }
        }

        /// <summary>
        /// Gets the amount of delay time between two reward item's animation
        /// </summary>
        internal float DelayBetweenAnimations
        {
            get
            {
                return _delayBetweenItemAnimations;
            }
        }
        
        /// <summary>
        /// Gets the time waited after the last reward intro starts before the sequence completes
        /// </summary>
        internal float TotalRewardsRemoverTimeInSeconds
        {
            get
            {
                return _totalRewardsRemoverTime;
            }
        }

        /// <summary>
        /// Gets the dismiss button's transform
        /// </summary>
        internal Transform DismissButtonTransform
        {
            get
            {
                return _dismissButtonTransform;
            }
        }

        /// <summary>
        /// Gets the max number of items who will play either a grow animation or a fly in animation 
        /// </summary>
        internal int MaxItemCountToPlayAnimation
        {
            get
            {
                return _maxNumberOfItemsForAnimation;
            }
        }
        
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return View.HardwareBackButtonSupport.Respond;
            }
        }

        /// <summary>
        /// Registers the dismiss click each time it is called, so calling it more than once adds
        /// duplicate delegates.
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
                // The background gets its own panel at depth 750, beneath the reward items at 831.
                _background.InsertParentPanel(UISettings.BaseDepths.InboxDepths.ClaimAllBackgroundPanelDepth);
            }
        }

        /// <param name="onComplete">
        /// Called after all the intro animations are done
        /// </param>
        public override void PlayIntroAnimations(Action onComplete)
        {
            // Although the AnimaticCollection is wired with UIAnimations, because there is no
            // out-the-box animatic type for Grid, we have to use AnimaticCollection here to 
            // play grid's tween animation and tween scale animation at the same time
            _animaticCollection.PlayIntros(onComplete);
        }

        /// <param name="onComplete">
        /// Called after all the outro animations are done
        /// </param>
        public override void PlayOutroAnimations(Action onComplete)
        {
            _animaticCollection.PlayOutros(onComplete);
        }

        /// <summary>
        /// Plays the extra animation
        /// </summary>
        /// <param name="onComplete">The action invoked when the extra animation is done</param>
        internal void PlayExtraAnimation(Action onComplete)
        {
            // The object is activated first, because the intro could not play on an inactive
            // object.
            _extraAnimation.gameObject.SafeActivate();
            _extraAnimation.PlayIntro(onComplete);
        }

        public void OnDismissButtonPressed()
        {
            DismissButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// The back button dismisses through the same event as the dismiss button.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            DismissButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Reset the reward item grid's position
        /// </summary>
        internal void RepositionTable()
        {
            // NGUI applies repositionNow on its next update, not straight away, so positions stay
            // stale until then.
            _rewardItemGrid.repositionNow = true;
        }

        /// <summary>
        /// Sets up the 'tap to skip' cell
        /// </summary>
        /// <param name="onComplete">The action invoked when the 'tap to skip' action is done</param>
        internal void SetUpTapToSkipCell(Action onComplete)
        {
            _tapToSkipAnimationCell.Show(onComplete);
        }

        /// <summary>
        /// Hide the 'tap to skip' cell 
        /// </summary>
        internal void TurnOffTapToSkipCell()
        {
            _tapToSkipAnimationCell.SafeDeactivate();
        }
    }
}
