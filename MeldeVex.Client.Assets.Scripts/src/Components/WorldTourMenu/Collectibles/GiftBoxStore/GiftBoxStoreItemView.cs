/*
 * Displays one gift box tile in the store: icon, name, description, stored count badge, sale or
 * subscription ribbon, bonus text, expiry timer and a purchase or open button.
 * GiftBoxStoreItemViewController drives it through Init, SetupButtons and the write-only
 * properties, and hears about clicks through two Action fields. Ribbon state is split in two
 * steps: RibbonText writes the same text to both ribbon labels, and UpdateRibbonVisibility then
 * decides which one stays visible, so it must run after RibbonText and BonusAmount.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore
{
    public class GiftBoxStoreItemView : View
    {
        #pragma warning disable 649
        [SerializeField]
        UITexture _boxTexture;

        [SerializeField]
        GameObject _boxInfoContainer;

        [SerializeField]
        Transform _boxInfoMoveUpTransform;

        [SerializeField]
        UILabel _boxName;

        [SerializeField]
        UILabel _boxDescription;

        [SerializeField]
        PurchaseButton _purchaseButton;

        [SerializeField]
        UIButton _openButton;

        [SerializeField]
        UILabel _openButtonLabel;

        [SerializeField]
        UILabel _storedBoxesBadge;

        [SerializeField]
        UILabel _ribbon;

        [SerializeField]
        UILabel _substriptionRibbon;

        [SerializeField]
        GameObject _subscriptionsContainer;

        [SerializeField]
        UILabel _subscriptionsLabel;

        [SerializeField]
        UILabel _timerLabel;
#pragma warning restore 649

        internal Action GiftBoxPurchaseButtonPressed;
        internal Action GiftBoxOpenButtonPressed;

        internal int StoredBoxesCountBadge { set
        {
            // A count of 0 or less hides the badge and leaves its old text alone; e.g. 4 shows
            // "4".
            _storedBoxesBadge.SafeSetActive(value > 0);
            if (value > 0)
            {
                _storedBoxesBadge.SafeSetText(value.ToString());
            }
        } }

        internal string RibbonText { set
        {
            // Only one ribbon can be active at a time (Active Subscription or On Sale)
            _substriptionRibbon.SafeSetTextOrDeactivate(value);
            _ribbon.SafeSetTextOrDeactivate(value);
        } }

        internal int? BonusAmount { set
        {
            // A null bonus returns early, so the container hidden by Init stays hidden and the box
            // info keeps its place.
            if(value == null)
            {
                return;
            }

            // E.g. a bonus of 5 gives "+5 MORE".
            var substriptionString = string.Format("+{0} MORE", value);

            // The move-up anchor is optional; when it is set, the info container jumps to its
            // world position to make room for the bonus line.
            if (_boxInfoMoveUpTransform != null)
            {
                _boxInfoContainer.transform.position = _boxInfoMoveUpTransform.position;
            }

            _subscriptionsLabel.SafeSetText(substriptionString);
            _subscriptionsContainer.SafeActivate();
        } }

        internal void UpdateRibbonVisibility(bool isSubscriptionActive, bool hasRibbon)
        {
            // Always deactivate subscription ribbon - It's set to be inactive in Unity
            _substriptionRibbon.SafeDeactivate();

            // With no bonus or no ribbon text, the subscription ribbon stays hidden and the
            // regular ribbon and container keep their current state.
            if (isSubscriptionActive && hasRibbon)
            {
                // whether to use the subscription ribbon or the regular ribbon (regular Ribbon for bundles with a valid ribbon)
                var hasSubscriptionRibbon = _substriptionRibbon != null;
                // When the subscription ribbon is assigned it replaces both the regular ribbon and
                // the bonus container; without it, the regular ribbon and the container are shown
                // instead.
                _substriptionRibbon.SafeSetActive(hasSubscriptionRibbon);
                _ribbon.SafeSetActive(!hasSubscriptionRibbon);
                _subscriptionsContainer.SafeSetActive(!hasSubscriptionRibbon);

            }
        }

        internal string TimerText
        {
            set
            {
                _timerLabel.SafeSetTextOrDeactivate(value);
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        internal void Init(string title, string description, Cost cost, string boxCommodityKey)
        {
            _boxName.SafeSetTextOrDeactivate(title);
            _boxDescription.SafeSetTextOrDeactivate(description);
            _subscriptionsContainer.SafeDeactivate();

            // The icon loads through a callback, and the check drops the result if the view was
            // destroyed before it arrived.
            GiftBoxAssetHelper.GetIcon(boxCommodityKey, (asset) =>
            {
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }

                _boxTexture.mainTexture = asset;
            });

            _purchaseButton.Cost = cost;
            // Click delegates are registered on every Init call.
            _purchaseButton.RegisterOnClickDelegateIfButtonNotNull(PurchaseButtonPressedHandler);
            _openButton.RegisterOnClickDelegateIfButtonNotNull(OpenButtonPressedHandler);
        }

        internal void SetupButtons(bool enableOpenButton, bool purchaseButtonEnabled = true)
        {
            _openButton.SafeSetActive(enableOpenButton);
            _purchaseButton.SafeSetActive(!enableOpenButton);
            // The enabled state is applied whether or not the purchase button is shown; the
            // controller passes false for inventory-only boxes and after expiry.
            _purchaseButton.Button.isEnabled = purchaseButtonEnabled;

            if (enableOpenButton)
            {
                _openButtonLabel.text = "OPEN";
            }
        }

        void PurchaseButtonPressedHandler()
        {
            GiftBoxPurchaseButtonPressed.SafeCall();
        }

        void OpenButtonPressedHandler()
        {
            GiftBoxOpenButtonPressed.SafeCall();
        }
    }
}
