/*
 * Presents a scrollable chat list made of a scroll view, a table of rows and a trailing load-more
 * button, plus an empty-state panel shown in the list's place. Button presses are only turned into
 * LoadMoreButtonPressed and BackButtonPressed events. Whoever holds the view fills the table,
 * calls Reposition after changing rows, and toggles the load-more button and the empty indicator.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Effects;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using HardwareBackButtonSupport = MeldeVex.Client.Assets.Scripts.ViewManagement.View.HardwareBackButtonSupport;

    public class SocialChatListView : View
    {
        #region *** public events ***
        internal event EventHandler LoadMoreButtonPressed;
        internal event EventHandler BackButtonPressed;
        #endregion

        #region *** public properties ***
        internal UIWidget HelpButtonSpawnContainer { get { return this._helpButtonSpawnContainer; } }
        internal UIScrollView ScrollView { get { return this._scrollView; } }
        internal UITable Table { get { return this._table; } }
        internal UIButton LoadMoreButton { get { return this._loadMoreButton; } }

        #endregion

        #region *** private SocialChatListView components ***

        #region *** transition ***
        [SerializeField]
        private AnimaticCollection _transitionAnimaticCollection;
        #endregion

        #region *** Message Listing ***
        [SerializeField]
        private UIWidget _helpButtonSpawnContainer;
        [Header("Scroll View")]
        [SerializeField]
        private Transform _scrollViewContainer;
        [SerializeField]
        private UIScrollView _scrollView;
        [SerializeField]
        private UITable _table;
        [SerializeField]
        private UIButton _loadMoreButton;
        [Header("Empty Indicator")]
        [SerializeField]
        private Transform _emptyIndicatorContainer;
        [SerializeField]
        private UILabel _emptyIndicatorLabel;
        #endregion

        #endregion
        #region *** SocialChatListView properties ***

        /// <summary>
        /// Write-only. The text goes to the empty-state label through SafeSetText.
        /// </summary>
        internal string EmptyIndicatorText
        {
            set { this._emptyIndicatorLabel.SafeSetText(value); }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return this._transitionAnimaticCollection;
            }
        }
        #endregion

        #region *** SocialChatListView methods ***

        /// <summary>
        /// Only raises BackButtonPressed for subscribers; the view does not hide or close itself
        /// here.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            this.BackButtonPressed.InvokeIfNotNull(this);
        }

        protected override void OnAwake()
        {
            // these are the default values, but we have to initialize them to the correct values
            // so make sure they are initialized before the first onShow.
            this.BaseDepth = 300;
            this.BasePanelDepth = 305;

            // (de)register for events
            this._loadMoreButton.RegisterOnClickDelegateIfButtonNotNull(this.OnLoadMoreButtonPressed);

            // The view starts with the scroll view container visible and the empty panel hidden.
            this.ToggleEmptyIndicator(false);
        }

        private void OnLoadMoreButtonPressed()
        {
            this.LoadMoreButtonPressed.InvokeIfNotNull(this);
        }

        internal void ToggleLoadMoreButton(Boolean isEnabled)
        {
            this._loadMoreButton.SafeSetActive(isEnabled);
        }

        internal void Reposition()
        {
            // The load-more button is moved to the last child before the table lays out its
            // children, so rows added after it still come before the button.
            this._loadMoreButton.gameObject.transform.SetAsLastSibling();

            this._table.Reposition();
        }

        internal void ToggleEmptyIndicator(Boolean isEnabled)
        {
            // The two containers are set to opposite states, so only one of the list and the empty
            // panel is shown at a time.
            this._scrollViewContainer.SafeSetActive(!isEnabled);
            this._emptyIndicatorContainer.SafeSetActive(isEnabled);
        }
        #endregion
    }
}
