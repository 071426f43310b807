/*
 * View for the subscription renewed popup. It shows a banner cell built from the subscription
 * store listing and exposes two events. The action button raises ActionButtonPressed, while the
 * cancel button and the hardware back button raise BackButtonPressed.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionRenewedPopupView : View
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

        public SubscriptionRenewedPopupView()
        {
        }

        internal event EventHandler ActionButtonPressed;
        internal event EventHandler BackButtonPressed;

        private SubscriptionBannerCell SubscriptionBanner
        {
            get;
            set;
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }

        /// <summary>
        /// Each call registers the click delegates again and instantiates a new banner cell under
        /// the container, so it runs once per view, from the controller's ExecuteWhenLoaded
        /// callback. Depth 900 is the same as the controller's panel.
        /// </summary>
        internal void Init(SubscriptionBannerDescription subscriptionBannerDescription)
        {
            BasePanelDepth = 900;
            _actionButton.RegisterOnClickDelegate(OnActionButtonPressed);
            _cancelButton.RegisterOnClickDelegate(OnBackButtonPressed);

            SubscriptionBanner = _subscriptionBannerCellPrefab.InstantiateWithParent(_subscriptionBannerCellContainer.transform, true);
            SubscriptionBanner.Init(subscriptionBannerDescription.SubscriptionStoreListing);
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Unlike OnBackButtonPressed, which overrides the base view's hardware back hook, this is
        /// internal. The controller sends this event to the same dismiss handler as back.
        /// </summary>
        internal void OnActionButtonPressed()
        {
            ActionButtonPressed.InvokeIfNotNull(this);
        }
    }
}
