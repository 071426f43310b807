/*
 * Presents the request-gift popup: a friend grid, title and description labels, and state
 * containers that write-only properties switch on and off. Button clicks are forwarded as events
 * for a controller to handle. Click handlers are attached only after the intro animation completes
 * and detached before the outro starts, so the buttons cannot fire while the popup animates in or
 * out. The close button, the background button and the hardware back button all raise the same
 * BackButtonPressed event.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;
    using UnityEngine;
    using Utilities;
    using Utilities.Animatics;
    using ViewManagement;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

    public class SocialSuiteRequestGiftPopupView : View
    {
        #region Serialized Fields
        [SerializeField] private UILabel _requestTitleLabel;
        [SerializeField] private UILabel _requestDescriptionLabel;

        [SerializeField] private UIButton _backgroundButton;
        [SerializeField] private UIButton _closeButton;
        [SerializeField] private UIButton _sendRequestButton;
        [SerializeField] private UIButton _selectAllButton;
        [SerializeField] private UIButton _gotoFriendsListButton;

        [SerializeField] private Transform _requestGiftContainer;
        [SerializeField] private Transform _noFriendsContainer;
        [SerializeField] private Transform _buttonPanelContainer;
        [SerializeField] private Transform _dailyMaximumReachedContainer;
        [SerializeField] private Transform _noFriendsForGiftRequestContainer;
        [SerializeField] private UIGrid _friendsGridContainer;
        // Backing Fields
        [SerializeField] private AnimaticCollection _animaticCollection;
        #endregion
        // Events
        internal event EventHandler BackButtonPressed;
        internal event EventHandler SelectAllButtonPressed;
        internal event EventHandler SendRequestButtonPressed;
        internal event EventHandler GoToFriendsListButtonPressed;

        /// <summary>
        /// Opts in to hardware back handling, and the OnBackButtonPressed override below treats
        /// that key exactly like the close button.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override Effects.ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _animaticCollection; }
        }

        /// <summary>
        /// Write-only switch between the request grid and the empty-state container. True shows
        /// only the no-friends container and false shows only the grid, so exactly one of the two
        /// is active after any assignment.
        /// </summary>
        internal bool IsFriendListEmpty
        {
            set
            {
                _requestGiftContainer.SafeSetActive(!value);
                _noFriendsContainer.SafeSetActive(value);
            }
        }

        internal bool IsSendRequestButtonEnabled
        {
            set { _sendRequestButton.SafeIsEnabled(value); }
        }

        internal bool IsSelectAllButtonEnabled
        {
            set { _selectAllButton.SafeIsEnabled(value); }
        }

        /// <summary>
        /// DailyMaximumReached and NoFriendsForRequest each show their own notice and hide the
        /// button panel. None, or any other value, hides both notices and shows the button panel.
        /// Each assignment replaces the previous state rather than combining with it.
        /// </summary>
        internal RequestGiftWarningType WarningType
        {
            set
            {
                _dailyMaximumReachedContainer.SafeSetActive(value == RequestGiftWarningType.DailyMaximumReached);
                _noFriendsForGiftRequestContainer.SafeSetActive(value == RequestGiftWarningType.NoFriendsForRequest);
                _buttonPanelContainer.SafeSetActive(value != RequestGiftWarningType.DailyMaximumReached && value != RequestGiftWarningType.NoFriendsForRequest);
            }
        }

        internal string RequestTitleLabel
        {
            set { _requestTitleLabel.SafeSetText(value); }
        }

        internal string RequestDescriptionLabel
        {
            set { _requestDescriptionLabel.SafeSetText(value); }
        }

        /// <summary>
        /// Places the entry under the grid's transform and sets repositionNow so NGUI re-lays out
        /// the grid's children on its next update; several entries added in one frame are arranged
        /// together.
        /// </summary>
        internal void AddToGrid(GameObject obj)
        {
            obj.InitTransform(_friendsGridContainer.transform);
            _friendsGridContainer.repositionNow = true;
        }

        #region Base Class Methods
        protected override void OnAwake()
        {
            BaseDepth = 0;
            BasePanelDepth = 2000;
        }
        #endregion
        #region Custom methods
        /// <summary>
        /// The background and close buttons share one handler, so tapping outside the popup closes
        /// it just like the close button.
        /// </summary>
        private void RegisterButtons()
        {
            _backgroundButton.RegisterOnClickDelegate(OnCloseButtonPressed);
            _closeButton.RegisterOnClickDelegate(OnCloseButtonPressed);
            _selectAllButton.RegisterOnClickDelegate(OnSelectAllButtonPressed);
            _sendRequestButton.RegisterOnClickDelegate(OnSendRequestButtonPressed);
            _gotoFriendsListButton.RegisterOnClickDelegate(OnGoToFriendListButtonPressed);
        }

        private void UnregisterButtons()
        {
            _backgroundButton.UnregisterOnClickDelegate(OnCloseButtonPressed);
            _closeButton.UnregisterOnClickDelegate(OnCloseButtonPressed);
            _selectAllButton.UnregisterOnClickDelegate(OnSelectAllButtonPressed);
            _sendRequestButton.UnregisterOnClickDelegate(OnSendRequestButtonPressed);
            _gotoFriendsListButton.UnregisterOnClickDelegate(OnGoToFriendListButtonPressed);
        }

        public override void OnBackButtonPressed()
        {
            OnCloseButtonPressed();
        }

        private void OnSelectAllButtonPressed()
        {
            SelectAllButtonPressed.InvokeIfNotNull(this);
        }

        private void OnSendRequestButtonPressed()
        {
            SendRequestButtonPressed.InvokeIfNotNull(this);
        }

        private void OnGoToFriendListButtonPressed()
        {
            GoToFriendsListButtonPressed.InvokeIfNotNull(this);
        }

        private void OnCloseButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }
        #endregion
        
        #region Animations

        /// <summary>
        /// Buttons are registered only in the completion callback, after the base intro has
        /// finished, so clicks during the intro do nothing. onComplete runs after registration, so
        /// the caller receives a popup that already responds to input.
        /// </summary>
        public override void PlayIntroAnimations(Action onComplete)
        {
            base.PlayIntroAnimations(() =>
            {
                RegisterButtons();
                onComplete.SafeCall();
            });
        }

        /// <summary>
        /// Unregistering before the outro begins stops clicks from raising events while the popup
        /// animates away or after it is gone.
        /// </summary>
        public override void PlayOutroAnimations(Action onComplete)
        {
            UnregisterButtons();
            base.PlayOutroAnimations(onComplete);
        }
        #endregion
    }
}
