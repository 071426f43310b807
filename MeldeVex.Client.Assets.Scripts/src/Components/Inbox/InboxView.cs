/*
 * Main inbox screen: a scroll view holding a UITable of entries, an empty-state indicator, title
 * and filter labels, and filter and claim-all buttons. TableContents exposes the table's transform
 * to the owner, and RefreshTableLayout re-lays out whatever sits under it. Button clicks and the
 * hardware back button surface as events raised with this view as sender.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    public class InboxView : View
    {
        #region Events
        internal event EventHandler BackButtonPressed;
        internal event EventHandler ClaimAllButtonPressed;
        internal event EventHandler FilterInboxButtonPressed;
        #endregion

        #region Editor Fields
        [SerializeField]
        private UIWidget _helpButtonSpawnContainer;

        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private UIAnimation _contentIntroAnimation;
        
        [SerializeField]
        private UITable _table;

        [SerializeField]
        private Transform _emptyParent;

        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UILabel _emptyLabel;

        [SerializeField]
        private UILabel _filterLabel;

        [SerializeField]
        private UIButton _filterButton;

        [SerializeField]
        private UIButton _claimAllButton;

        #endregion

        #region Accessors
        internal Transform TableContents
        {
            get { return _table.transform; } 
        }

        internal UIWidget HelpButtonSpawnContainer
        {
            get { return _helpButtonSpawnContainer; }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            // Unlike the entry views, this returns Respond, and OnBackButtonPressed turns the back
            // press into BackButtonPressed.
            get { return HardwareBackButtonSupport.Respond; }
        }

        internal string FilterText
        {
            set { _filterLabel.text = value; }
        }

        internal string TitleText
        {
            set { _titleLabel.text = value; }
        }

        internal bool ShowClaimAll
        {
            // Changes the button's enabled state through SafeIsEnabled rather than its active
            // state.
            set { _claimAllButton.SafeIsEnabled(value); }
        }

        internal string EmptyText
        {
            set { _emptyLabel.text = value; }
        }

        internal Transform ClaimAllButtonTransform
        {
            get { return _claimAllButton.transform; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Buttons are wired here rather than in OnAwake, so the owner has to call Init before
        /// clicks raise events; claim-all starts disabled until ShowClaimAll is set to true.
        /// </summary>
        internal void Init()
        {
            _filterButton.RegisterOnClickDelegate(OnFilterInboxButtonPressed);
            _claimAllButton.RegisterOnClickDelegate(OnClaimAllButtonPressed);

            ShowClaimAll = false;
        }

        internal void ResetScrollView()
        {
            _scrollView.ResetScrollViewPanel();
        }

        internal void FadeInContent(bool show)
        {
            // Hiding sets the scroll view panel's alpha to 0 instead of deactivating it, so
            // entries stay laid out but invisible; showing plays the intro animation.
            if(show)
                _contentIntroAnimation.PlayIntro();
            else
                _scrollView.GetComponent<UIPanel>().alpha = 0.0f;
        }

        internal void RefreshTableLayout()
        {
            // The table is repositioned before the scroll view resets, so the reset sees the new
            // entry layout.
            _table.Reposition();
            _scrollView.ResetPosition();
        }

        internal void ShowEmptyIndicator(bool show)
        {
            // Toggles the whole empty-state parent, label included.
            _emptyParent.gameObject.SafeSetActive(show);
        }
        #endregion
        #region Override Methods
        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        #endregion

        #region Private Methods
        private void OnFilterInboxButtonPressed()
        {
            FilterInboxButtonPressed.InvokeIfNotNull(this);
        }

        private void OnClaimAllButtonPressed()
        {
            ClaimAllButtonPressed.InvokeIfNotNull(this);
        }
        #endregion

    }
}
