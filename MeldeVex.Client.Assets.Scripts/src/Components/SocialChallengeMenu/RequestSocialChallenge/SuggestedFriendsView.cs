/*
 * Presents the suggested-friend card. It holds a swipe selector carrying the suggested player, a
 * trait area and a name label. A fallback panel shows either a coming-soon message with a
 * countdown label or a button to turn suggestions on. OnAwake wires the selector's tap, press,
 * release, swipe-began and swipe-complete events to private handlers, which re-raise them with
 * this view as sender, so a controller subscribes only here. Setting SuggestedFriendAvailability
 * switches which widget and containers are active, and GlobalBottomAnchorPoint reads the anchor of
 * whichever widget that state shows.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.SwipeSelector;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge
{
    public class SuggestedFriendsView : View
    {
        /// <summary>
        /// Available shows the swipe selector widget; NotAvailable shows the disabled widget with
        /// the coming-soon container; Disabled shows the disabled widget with the enable-button
        /// container.
        /// </summary>
        public enum SuggestedFriendsState
        {
            Available,
            NotAvailable,
            Disabled,
        }

        #region serialized
        [SerializeField] private SwipeSelector.SwipeSelector _swipeSelector = null;
        [SerializeField] private Transform _traitSpawnContainer;
        [SerializeField] private UILabel _playerName;
        [SerializeField] private SingleAnimation _newSuggestedFriendIntro;
        [SerializeField] private UIWidget _viewWidget;
        [SerializeField] private UIWidget _swipeSelectorEnabledWidget;
        [SerializeField] private Transform _enabledBottomAnchor;
        [Header("Swipe Selector Disabled")]
        [SerializeField] private AnimaticCollection _swipeSelectorDisabledAnimatics;
        [SerializeField] private GameObject _comingSoonContainer;
        [SerializeField] private GameObject _toggleSuggestedFriendsContainer;
        [SerializeField] private UIButton _enableButton;
        [SerializeField] private UILabel _timerLabel;
        [SerializeField] private UIWidget _swipeSelectorDisabledWidget;
        [SerializeField] private Transform _disabledBottomAnchor;
        #endregion serialized

        #region public interface

        internal event EventHandler SwipeSelectorTapped;
        internal event EventHandler<SwipeSelectionDecisionEventArgs> SwipeSelectionBegan;
        internal event EventHandler<SwipeSelectionDecisionEventArgs> SwipeSelectionComplete;
        internal event EventHandler EnableSuggestedFriends;
        internal event EventHandler SwipeSelectorPressed;
        internal event EventHandler SwipeSelectorReleased;

        /// <summary>
        /// Only Available picks the enabled anchor, so NotAvailable, Disabled and an unset (null)
        /// state all return the disabled anchor's world position.
        /// </summary>
        internal Vector3 GlobalBottomAnchorPoint
        {
            get
            {
                var availability = SuggestedFriendAvailability;
                return availability == SuggestedFriendsState.Available
                    ? _enabledBottomAnchor.position
                    : _disabledBottomAnchor.position;
            }
        }

        internal string TimerString { set { _timerLabel.text = value; } }

        /// <summary>
        /// Starts null; OnAwake lays out the widgets without assigning this field.
        /// </summary>
        private SuggestedFriendsState? _suggestedFriendAvailability;

        internal SuggestedFriendsState? SuggestedFriendAvailability
        {
            get
            {
                return _suggestedFriendAvailability;
            }

            set
            {
                // Value and HasValue are compared separately because GetValueOrDefault of null is
                // Available, the enum's first member; null versus Available differs only in
                // HasValue, so that change is still applied. A repeat of the current state returns
                // before touching any widget, and since the field starts null, assigning null
                // first changes nothing and keeps the OnAwake layout.
                if (_suggestedFriendAvailability.GetValueOrDefault() == value.GetValueOrDefault() && _suggestedFriendAvailability.HasValue == value.HasValue)
                {
                    return;
                }

                _suggestedFriendAvailability = value;
                // Each flag also needs HasValue, so a null state leaves all three false: the
                // disabled widget shows with both containers hidden. Example: going from Disabled
                // to NotAvailable turns the toggle container off and the coming-soon container on,
                // while the enabled widget stays hidden.
                var isAvailable = value.GetValueOrDefault() == SuggestedFriendsState.Available && value.HasValue;
                var isDisabled = value.GetValueOrDefault() == SuggestedFriendsState.Disabled && value.HasValue;
                var isComingSoon = value.GetValueOrDefault() == SuggestedFriendsState.NotAvailable && value.HasValue;

                _swipeSelectorEnabledWidget.SafeSetActive(isAvailable);
                _swipeSelectorDisabledWidget.SafeSetActive(!isAvailable);
                _toggleSuggestedFriendsContainer.SafeSetActive(isDisabled);
                _comingSoonContainer.SafeSetActive(isComingSoon);
            }
        }

        /// <summary>
        /// The player card is spawned under the selector's drag-object container, so deactivating
        /// this hides the dragged card.
        /// </summary>
        internal Transform PlayerContainer { get { return _swipeSelector.DragObjectSpawnContainer.transform; } }

        internal Transform TraitContainer { get { return _traitSpawnContainer; } }

        internal string PlayerName { set { _playerName.text = value; } }
        internal bool IsSwipeSelectorEnabled { set { _swipeSelector.IsEnabled = value; } }

        internal bool IsSwipeSelectorInUse { get { return _swipeSelector.IsInUse; } }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        #endregion public interface


        #region unity events

        /// <summary>
        /// Sets this view's base depth and passes 2 to the selector's AddPanelDepth, subscribes to
        /// the selector events and the enable button, then shows the disabled widget with the
        /// coming-soon container. That matches the NotAvailable layout while
        /// SuggestedFriendAvailability is still null.
        /// </summary>
        protected override void OnAwake()
        {
            this.BaseDepth = 10;
            _swipeSelector.AddPanelDepth(2);

            _swipeSelector.SwipeSelectionBegan += SwipeSelectionBeganHandler;
            _swipeSelector.SwipeSelectionComplete += SwipeSelectionCompleteHandler;
            _swipeSelector.SelectorTapped += SwipeSelectionSelectorTappedHandler;
            _swipeSelector.SelectorPressed += SwipeSelectoPressedHandler;
            _swipeSelector.SelectorReleased += SwipeSelectoReleasedHandler;

            _enableButton.RegisterOnClickDelegate(OnEnableSuggestedFriends);

            _swipeSelectorEnabledWidget.SafeDeactivate();
            _swipeSelectorDisabledWidget.SafeActivate();

            _comingSoonContainer.SafeActivate();
            _toggleSuggestedFriendsContainer.SafeDeactivate();
        }

        #endregion unity events

        internal void AnimateNewSuggestedPlayer(Action onComplete = null)
        {
            _newSuggestedFriendIntro.Play(onComplete);
        }

        /// <summary>
        /// This and the other forwarding handlers re-raise with this view as sender;
        /// InvokeIfNotNull lets them fire with no subscribers.
        /// </summary>
        private void SwipeSelectionSelectorTappedHandler(object sender, EventArgs eventArgs)
        {
            SwipeSelectorTapped.InvokeIfNotNull(this);
        }

        /// <summary>
        /// The player container is hidden and the dragged object reset first; subscribers get
        /// SwipeSelectionComplete with the same args only at the end of the frame, not inside the
        /// selector's own callback.
        /// </summary>
        private void SwipeSelectionCompleteHandler(object sender, SwipeSelectionDecisionEventArgs args)
        {
            PlayerContainer.SafeDeactivate();
            _swipeSelector.ResetDragObject();

            GameManager.Instance.DeferToEndOfFrame(() =>
                {
                    SwipeSelectionComplete.InvokeIfNotNull(this, args);
                });
        }

        private void SwipeSelectionBeganHandler(object sender, SwipeSelectionDecisionEventArgs args)
        {
            SwipeSelectionBegan.InvokeIfNotNull(this, args);
        }

        private void OnEnableSuggestedFriends()
        {
            EnableSuggestedFriends.InvokeIfNotNull(this);
        }

        private void SwipeSelectoPressedHandler(object sender, EventArgs eventArgs)
        {
            SwipeSelectorPressed.InvokeIfNotNull(this);
        }

        private void SwipeSelectoReleasedHandler(object senders, EventArgs eventArgs)
        {
            SwipeSelectorReleased.InvokeIfNotNull(this);
        }
    }
}
