/*
 * Popup shown when a subscription has ended. It hosts one SubscriptionBannerCell built from the
 * supplied description and turns button presses and the banner's purchase into its own events.
 * Init must run before CleanUp, because CleanUp removes the handler that Init attached to the
 * banner.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Managers;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SubscriptionExpiredPopupView : View
    {
        [SerializeField]
        private UILabel _descriptionLabel;

        [SerializeField]
        private UIButton _actionButton;

        [SerializeField]
        private UIButton _cancelButton;

        [SerializeField]
        private GameObject _subscriptionBannerCellContainer;

        [SerializeField]
        private SubscriptionBannerCell _subscriptionBannerCellPrefab;

        #region Event Handlers

        internal event EventHandler PurchaseMade;

        internal event EventHandler ActionButtonPressed;

        internal event EventHandler BackButtonPressed;

        #endregion

        #region Properties

        private SubscriptionBannerCell SubscriptionBanner
        {
            get;
            set;
        }

        /// <summary>
        /// Declares that this view handles the hardware back button; its OnBackButtonPressed raises
        /// BackButtonPressed, the same event the cancel button raises.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }

        #endregion
        internal void Init(SubscriptionBannerDescription subscriptionBannerDescription)
        {
            // Depth 900 matches the panel depth the controller adds in ViewDidLoad.
            BasePanelDepth = 900;

            _actionButton.RegisterOnClickDelegate(OnActionButtonPressed);
            _cancelButton.RegisterOnClickDelegate(OnBackButtonPressed);

            // A new banner is created under its container on each Init and is given the listing
            // from the description.
            SubscriptionBanner = _subscriptionBannerCellPrefab.InstantiateWithParent(_subscriptionBannerCellContainer.transform, true);
            SubscriptionBanner.Init(subscriptionBannerDescription.SubscriptionStoreListing);
            // The banner's purchase is raised again as PurchaseMade, with this view as sender.
            SubscriptionBanner.PurchaseMade += PurchaseMadeHandler;
        }

        internal void CleanUp()
        {
            // Expects Init to have run, since it reads the banner that Init created.
            SubscriptionBanner.PurchaseMade -= PurchaseMadeHandler;
        }

        private void PurchaseMadeHandler(object sender, EventArgs e)
        {
            PurchaseMade.InvokeIfNotNull(this);
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        internal void OnActionButtonPressed()
        {
            ActionButtonPressed.InvokeIfNotNull(this);
        }
    }
}
