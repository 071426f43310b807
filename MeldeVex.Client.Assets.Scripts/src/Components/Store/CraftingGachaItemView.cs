/*
 * Shows one crafting-box store entry and passes its button presses on to whoever subscribed. A
 * controller fills it through the property setters, SetupButtons and the two SetXBuyButton
 * methods, then assigns the three Action fields, which the public handlers raise. The open
 * button's visibility is written both by SetupButtons and by GachasToOpenCountBadge, so whichever
 * runs last decides it. Only the badge setter toggles the whole buy grid.
 */
using System;
using UnityEngine;
using WebSocketSharp;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    /// <summary>
    /// Store entry for a crafting box. It has buy, discounted-buy and open buttons, plus an
    /// optional footer.
    /// </summary>
    public class CraftingGachaItemView : ViewManagement.View
    {
        /// <summary>
        /// These serialized references are set on the prefab in the Unity Inspector rather than in
        /// code.
        /// </summary>
        [Header("General")]

        [SerializeField]
        private UITexture _icon;
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UILabel _info;
        [SerializeField]
        private UIGrid _buyButtonsGrid;

        [Header("Buy Button")]

        [SerializeField]
        private UIButton _buyButton;
        [SerializeField]
        private UILabel _buyButtonLabel;
        [SerializeField]
        private UISprite _buyCommoditySprite;
        /// <summary>
        /// Sale badge drawn on the primary buy button, toggled only through SetPrimaryBuyButton.
        /// </summary>
        [SerializeField]
        private GameObject _primaryItemSaleObject;

        [Header("Buy Discount Button")]

        [SerializeField]
        private UIButton _buySecondaryButton;
        [SerializeField]
        private UILabel _buySecondaryButtonLabel;
        [SerializeField]
        private UISprite _buySecondaryCommoditySprite;
        [SerializeField]
        private GameObject _secondaryItemSaleObject;

        [Header("Open Button")]

        [SerializeField]
        private UIButton _openButton;
        [SerializeField]
        private UILabel _openButtonBadgeLabel;

        [Header("Footer")]

        [SerializeField]
        private UISprite _footer;
        [SerializeField]
        private UILabel _footerLabel;

        // EVENTS

        internal Action CraftingGachaPurchaseButtonPressed;
        /// <summary>
        /// These are plain Action fields rather than events, so assigning with = replaces any
        /// earlier subscriber instead of adding to it.
        /// </summary>
        internal Action CraftingGachaDiscountPurchaseButtonPressed;
        internal Action CraftingGachaOpenButtonPressed;

        // SETUP

        internal void SetupButtons(bool enableOpenButton, bool primaryBuyButtonActive = false, bool secondaryBuyButtonActive = false)
        {
            // Each button is toggled on its own, and both buy buttons default to hidden, so
            // SetupButtons(true) leaves only the open button. The buy grid is not touched here, so
            // buy buttons activated after a positive badge count stay invisible inside the hidden
            // grid.
            _openButton.SafeSetActive(enableOpenButton);
            _buyButton.SafeSetActive(primaryBuyButtonActive);
            _buySecondaryButton.SafeSetActive(secondaryBuyButtonActive);
        }

        // PROPERTIES

        internal int GachasToOpenCountBadge
        {
            // A positive count shows the open button and hides the whole buy grid. Zero or less
            // shows the buy grid instead. For example, 3 shows "3" on the badge and no buy
            // buttons.
            set
            {
                bool isOpenButtonActive = value > 0;
                _openButton.SafeSetActive(isOpenButtonActive);
                // The badge text is written even for zero or negative counts, while the open
                // button is hidden.
                _openButtonBadgeLabel.SafeSetText(value.ToString());
                _buyButtonsGrid.SafeSetActive(!isOpenButtonActive);
            }
        }

        internal string Title
        {
            set { _title.SafeSetTextOrDeactivate(value); }
        }

        internal string Info
        {
            set { _info.SafeSetTextOrDeactivate(value); }
        }

        internal Texture IconTexture
        {
            // The value goes straight to the UITexture's mainTexture, with none of the Safe
            // helpers the other setters use.
            set { _icon.mainTexture = value; }
        }

        internal string FooterText
        {
            set
            {
                if (_footer == null)
                {
                    // footer can be optionally part of the prefab...
                    return;
                }

                // An empty or null value hides the footer.
                bool show = !value.IsNullOrEmpty();
                // SetActive is only called when visibility actually changes. The label text is
                // updated every time.
                bool hasChange = _footer.gameObject.activeSelf != show;

                // The label is written before the visibility check, so a hidden footer still
                // receives the empty or null text.
                _footerLabel.SafeSetText(value);
                // hasChange compares activeSelf, so a footer under an inactive parent still counts
                // as shown and is not re-activated.
                if (hasChange)
                {
                    _footer.SafeSetActive(show);
                }
            }
        }

        internal void SetPrimaryBuyButton(string label, string spriteName, bool saleBadgeVisible)
        {
            _buyButtonLabel.SafeSetTextOrDeactivate(label);
            // An empty sprite name hides the icon.
            _buyCommoditySprite.SafeSetSpriteOrDeactivate(spriteName);
            _primaryItemSaleObject.SafeSetActive(saleBadgeVisible);
        }

        /// <summary>
        /// Same as SetPrimaryBuyButton, applied to the discount button's label, commodity sprite
        /// and sale badge.
        /// </summary>
        internal void SetSecondaryBuyButton(string label, string spriteName, bool saleBadgeVisible)
        {
            _buySecondaryButtonLabel.SafeSetTextOrDeactivate(label);
            _buySecondaryCommoditySprite.SafeSetSpriteOrDeactivate(spriteName);
            _secondaryItemSaleObject.SafeSetActive(saleBadgeVisible);
        }

        // OVERRIDES

        #region ViewManagement.View

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        #endregion

        // HANDLERS

        public void PurchaseButtonPressedHandler()
        {
            // Each handler only raises its matching Action. Any purchase or opening logic belongs
            // to the subscriber.
            CraftingGachaPurchaseButtonPressed.SafeCall();
        }

        public void DiscountPurchaseButtonPressedHandler()
        {
            CraftingGachaDiscountPurchaseButtonPressed.SafeCall();
        }

        public void OpenButtonPressedHandler()
        {
            CraftingGachaOpenButtonPressed.SafeCall();
        }
    }
}
