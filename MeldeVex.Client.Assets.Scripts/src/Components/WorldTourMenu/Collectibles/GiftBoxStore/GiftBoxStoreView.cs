/*
 * Unity view for the gift box store window. It holds the title, the close button, the intro and
 * outro animations, and a scroll view whose items sit under either a table or a grid. The
 * controller places item views under StoreItemsContainer and calls ResetScrollPosition after
 * rebuilding them. The close button and the hardware back button both raise CloseButtonPressed for
 * the controller to handle.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore
{
    public class GiftBoxStoreView : View
    {
        [SerializeField]
        private UILabel _titleLabel;
        [SerializeField]
        private UIButton _closeButton;
        [SerializeField]
        private AnimaticCollection _animaticCollection;
        [SerializeField]
        private UIScrollView _scrollView;
        /// <summary>
        /// Only one of the table and the grid is meant to be assigned; StoreItemsContainer and
        /// ResetItemsContainerPosition check the table first and skip whichever is null.
        /// </summary>
        [SerializeField, Header("Items container (use only one of them)")]
        private UITable _storeItemsTable;
        [SerializeField]
        private UIGrid _storeItemsGrid;

        /// <summary>
        /// Raised by both the close button and the hardware back button; the store controller
        /// subscribes in ViewDidAppear and unsubscribes in ViewWillDisappear.
        /// </summary>
        internal event EventHandler CloseButtonPressed;

        /// <summary>
        /// Write-only; the value is dropped when no scroll view is assigned.
        /// </summary>
        internal UIWidget.Pivot ScrollViewContentPivot
        {
            set
            {
                if (_scrollView == null)
                {
                    return;
                }
                _scrollView.contentPivot = value;
            }
        }

        public override bool BlockInputWhileAnimating
        {
            get
            {
                return true;
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }

        public override void OnBackButtonPressed() // Virtual method override for Android back button
        {
            OnCloseButtonPressed();
        }

        private void OnCloseButtonPressed()
        {
            CloseButtonPressed.InvokeIfNotNull(this);
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                // The same animatic collection serves as the skippable intro and outro.
                return _animaticCollection;
            }
        }

        protected override void OnAwake()
        {
            // Panel and widget depths are fixed at 300, and the close button is wired once at
            // awake rather than on each appearance.
            BasePanelDepth = 300;
            BaseDepth = 300;
            _closeButton.RegisterOnClickDelegateIfButtonNotNull(OnCloseButtonPressed);
        }

        private void ResetItemsContainerPosition()
        {
            if (_storeItemsTable != null)
            {
                _storeItemsTable.Reposition();
            }
            if (_storeItemsGrid != null)
            {
                _storeItemsGrid.Reposition();
            }
        }

        internal virtual void ResetScrollPosition()
        {
            // Container layout is queued for the end of this frame and the scroll view reset for
            // the end of the next one, so the reset is scheduled after the items are repositioned.
            GameManager.Instance.DeferToEndOfFrame(ResetItemsContainerPosition);
            if (_scrollView != null)
            {
                GameManager.Instance.DeferToEndOfNextFrame(_scrollView.ResetPosition);
            }
        }

        internal Transform StoreItemsContainer
        {
            get
            {
                if (_storeItemsTable != null)
                {
                    return _storeItemsTable.transform;
                }
                if (_storeItemsGrid != null)
                {
                    return _storeItemsGrid.transform;
                }
                // Null when neither container is assigned; the table wins when both are.
                return null;
            }
        }
    }
}
