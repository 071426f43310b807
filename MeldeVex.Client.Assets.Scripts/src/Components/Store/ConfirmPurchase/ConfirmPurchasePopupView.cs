/*
 * Builds and runs the popup that asks the player to confirm a purchase. Setup fills the title,
 * body, the player's current currency amounts and one buy button per price option from a
 * PurchasePopupInfo. Each nested PriceOptionDisplay holds one button's widgets and reports clicks
 * back to the view. The view then raises PurchaseAccepted or PurchaseCanceled for the controller.
 * Both the buttons and the currency rows map a commodity key to an icon name through
 * GetPriceSpriteName.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Controls.Popup;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase
{
    public class ConfirmPurchasePopupView : PopupScreenView
    {
        #region inspector

        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UILabel _messageLabel;

        /// <summary>
        /// Display i shows PurchaseInfo.PriceOptions[i], so the order of this array sets the order
        /// of the offered prices.
        /// </summary>
        [SerializeField]

        // if you update this, update static string GetPriceSpriteName()
        private PriceOptionDisplay[] _priceOptionDisplays;

        /// <summary>
        /// Paired by index with _currentAmountSprites; row i shows CurrentAmounts[i] next to the
        /// icon for PriceCategories[i].
        /// </summary>
        [SerializeField]
        private UILabel[] _currentAmountLabels;

        [SerializeField]
        private UISprite[] _currentAmountSprites;

        [SerializeField]
        protected UIButton _cancelButton;

        #endregion

        /// <summary>
        /// Raised when a price button is clicked. Clicks from this view always pass SkipDialog as
        /// false.
        /// </summary>
        public class PurchaseAcceptedEventArgs : EventArgs
        {
            public PurchaseAcceptedEventArgs(PurchaseInfo.PriceOption priceOption, bool skipDialog)
            {
                PriceOption = priceOption;
                SkipDialog = skipDialog;
            }

            public PurchaseInfo.PriceOption PriceOption { get; private set; }
            public bool SkipDialog { get; private set; }
        }

        // child class for each buy button, belongs to UIPrefab_BuyButton.prefab
        [Serializable]
        private class PriceOptionDisplay
        {
            [SerializeField]
            private UISprite _priceIconSprite;
            [SerializeField]
            private UILabel _priceLabel;
            [SerializeField]
            private UIButton _priceButton;

            [SerializeField]
            private UILabel _rewardDescriptionLabel;
            [SerializeField]
            private UILabel _rewardNumberLabel;

            public PurchaseInfo.PriceOption PriceOption { get; private set; }
            public Action<PriceOptionDisplay> OnClickAction { get; set; }

            /// <summary>
            /// Stores the click callback before registering OnClick on the button, so the callback
            /// is in place before any click can reach OnClick. It then fills the price text, icon
            /// and reward labels from the option.
            /// </summary>
            public void SetPriceOption(PurchaseInfo.PriceOption priceOption, Action<PriceOptionDisplay> onClick)
            {
                OnClickAction = onClick;
                SetVisible(true);

                PriceOption = priceOption;
                SetPriceLabel();
                SetPriceSprite();
                SetRewardLabels();

                _priceButton.RegisterOnClickDelegate(OnClick);
            }

            /// <summary>
            /// Only the icon, price label and button are switched; the two reward labels are left
            /// as they are.
            /// </summary>
            public void SetVisible(bool visible)
            {
                Action<MonoBehaviour> setActive = o => o.SafeSetActive(visible);
                ObjectExtensions.DoToAll(setActive, new MonoBehaviour[] {_priceIconSprite, _priceLabel, _priceButton});
            }

            private void SetPriceSprite()
            {
                string spriteName = GetPriceSpriteName(PriceOption.Cost.CommodityKey);
                SetSprite(_priceIconSprite, spriteName);
            }

            protected virtual void SetPriceLabel()
            {
                SetLabel(_priceLabel, PriceOption.Cost.Quantity.ToString());
            }

            private void SetRewardLabels()
            {
                SetLabel(_rewardDescriptionLabel, PriceOption.RewardName);
                SetLabel(_rewardNumberLabel, PriceOption.RewardNumber.ToString());
            }

            /// <summary>
            /// Passes this display back so the view can read which PriceOption was chosen.
            /// </summary>
            private void OnClick()
            {
                OnClickAction(this);
            }

            private static void SetLabel(UILabel label, string text)
            {
                label.SetTextOrDeactivate(text);
            }

            private static void SetSprite(UISprite sprite, string spriteName)
            {
                sprite.SafeSetSpriteOrDeactivate(spriteName);
            }
        }

        internal event EventHandler<PurchaseAcceptedEventArgs> PurchaseAccepted;

        internal event EventHandler PurchaseCanceled;

        /// <summary>
        /// Runs before the controller makes the view visible. The depth is set first, then text,
        /// currency rows and price buttons are filled.
        /// </summary>
        public virtual void Setup(PurchasePopupInfo data)
        {
            SetDepth(905);
            SetBodyText(data.PurchaseInfo.BodyMessage);
            SetHeaderText(data.PurchaseInfo.TitleMessage);
            SetCurrentAmounts(data);
            SetPriceOptions(data);

            // Leaves the GameObject inactive; OpenPopup calls SetViewIsVisible(true) right after
            // Setup returns.
            gameObject.SetActive(false);
            SafeSetButtonCallback(_cancelButton, OnBackButtonPressed);
        }

        // shows text at the top saying what you are trying to buy
        protected void SetHeaderText(string text)
        {
            _titleLabel.SetTextOrDeactivate(text);
        }

        protected void SetBodyText(string text)
        {
            _messageLabel.SetTextOrDeactivate(text);
        }

        // this method takes the PurchaseInfo and uses that and the prefabs we have that represent price options
        // to set up the interface for the player to buy stuff
        protected void SetPriceOptions(PurchasePopupInfo data)
        {
            // Walks the displays, not the options. With 3 displays and 2 options, displays 0 and 1
            // get options 0 and 1 and display 2 is hidden. Options beyond the display count are
            // never shown.
            for (int i = 0; i < _priceOptionDisplays.Length; i++)
            {
                if (i < data.PurchaseInfo.PriceOptions.Length)
                {
                    _priceOptionDisplays[i].SetPriceOption(data.PurchaseInfo.PriceOptions[i], OnPurchaseButtonClicked);
                }
                else
                {
                    _priceOptionDisplays[i].SetVisible(false);
                }
            }
        }

        // shows how much of each currency the player currently has
        protected void SetCurrentAmounts(PurchasePopupInfo data)
        {
            // If the arrays differ in size a warning is logged and the loop runs to the longer
            // length. For example, 3 labels and 2 sprites give count 3, and the per-index actions
            // go through DoActionIfInBounds.
            int count = _currentAmountLabels.Length;
            if (_currentAmountLabels.Length != _currentAmountSprites.Length)
            {
                WoFDebug.LogWarning("unequal number of current amount sprites and labels", this);
                count = Mathf.Max(_currentAmountLabels.Length, _currentAmountSprites.Length);
            }

            for (int i = 0; i < count; i++)
            {
                // Rows with an amount get its text and the icon for the matching PriceCategories
                // entry. The remaining rows have both label and sprite deactivated.
                if (i < data.CurrentAmounts.Length)
                {
                    string amountText = data.CurrentAmounts[i].ToString();
                    string spriteName = GetPriceSpriteName(data.PriceCategories[i]);
                    ObjectExtensions.DoActionIfInBounds(_currentAmountLabels, i, l => l.SetTextOrDeactivate(amountText));
                    ObjectExtensions.DoActionIfInBounds(_currentAmountSprites, i, s => s.SafeSetSpriteOrDeactivate(spriteName));
                }
                else
                {
                    ObjectExtensions.DoActionIfInBounds(_currentAmountLabels, i, l => GameObjectExtensions.Deactivate(l.gameObject));
                    ObjectExtensions.DoActionIfInBounds(_currentAmountSprites, i, s => GameObjectExtensions.Deactivate(s.gameObject));
                }
            }
        }

        private void OnPurchaseButtonClicked(PriceOptionDisplay priceOptionDisplay)
        {
            // Clicks are ignored while button input is disallowed or the popup is not visible.
            if (AllowButtonInput && IsVisible)
            {
                PurchaseAccepted.InvokeIfNotNull(this, new PurchaseAcceptedEventArgs(priceOptionDisplay.PriceOption, false));
            }
        }

        // if you update this, update "priceOptionDisplays" on the ConfirmPurchasePopupAnimatic prefab
        private static string GetPriceSpriteName(string priceCommodityKey)
        {
            // Keys other than these three give string.Empty.
            switch (priceCommodityKey)
            {
                case "Diamonds":
                    return "icon_button_diamond";

                case "Coins":
                    return "icon_button_dollars";

                case "Energy":
                    return "icon_button_ticket";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Both the hardware back button and the cancel button registered in Setup end here and
        /// raise PurchaseCanceled.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            PurchaseCanceled.InvokeIfNotNull(this);
        }
    }
}
