/*
 * View for the subscription renewal reminder popup. It shows a banner cell built from the
 * subscription's store listing and turns button presses into two events. The action button raises
 * ActionButtonPressed. The decline button, the cancel button and the hardware back button all
 * raise BackButtonPressed, which the controller treats as a dismissal.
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
    public class SubscriptionRenewalReminderPopupView : View
    {
        [SerializeField]
        private UILabel _descriptionLabel;

        [SerializeField]
        private UIButton _actionButton;

        [SerializeField]
        private UIButton _declineButton;

        [SerializeField]
        private UIButton _cancelButton;

        [SerializeField]
        private GameObject _subscriptionBannerCellContainer;

        [SerializeField]
        private SubscriptionBannerCell _subscriptionBannerCellPrefab;

        public SubscriptionRenewalReminderPopupView()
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
        /// Each call registers the click delegates and instantiates a fresh banner cell under the
        /// container, so it is meant to run once per view; the controller calls it from its
        /// ExecuteWhenLoaded callback. BasePanelDepth 900 matches the depth the controller uses for
        /// its panel.
        /// </summary>
        internal void Init(SubscriptionBannerDescription subscriptionBannerDescription)
        {
            BasePanelDepth = 900;
            _actionButton.RegisterOnClickDelegate(OnActionButtonPressed);
            _declineButton.RegisterOnClickDelegate(OnBackButtonPressed);
            _cancelButton.RegisterOnClickDelegate(OnBackButtonPressed);

            SubscriptionBanner = _subscriptionBannerCellPrefab.InstantiateWithParent(_subscriptionBannerCellContainer.transform, true);
            SubscriptionBanner.Init(subscriptionBannerDescription.SubscriptionStoreListing);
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
