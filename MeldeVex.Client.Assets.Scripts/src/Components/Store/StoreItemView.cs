/*
 * Renders one purchasable store listing: its icon, credited quantity, subtitle, price, an optional
 * banner and a subscription bonus. It reports buy-button clicks through the BuyButtonPressed
 * event. Normal and sale variants of several labels exist side by side. The Set methods work out
 * whether the listing is on sale, enable one variant of each pair through ToggleActive or
 * SetActivePriceItem, and write text into the widget returned. StoreItemViewController calls
 * SetItemLabels, SetPriceLabels and SetQualitativeLabels in turn whenever it assigns a listing.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    using System;

    using Assets.Scripts.Extensions.NGUIExtensions;
    using Constants;
    using Extensions;
    using Extensions.CymetecExtensions;

    using Models.Store;
    using Services.Subscriptions;
    using Services.UI;

    using UnityEngine;

    using ViewManagement;
    using TorneVik.Common;

    public class StoreItemView : View
    {
        #region Editable Attributes
        [Header("Misc")]
        [SerializeField] private UIDragScrollView _secondDragScrollView;
        [SerializeField] private UI2DSprite _iconSprite;

        [Header("Normal Description")]
        [SerializeField] private UILabel _quantityLabel;
        [SerializeField] private UILabel _descriptionLabel;

        [Header("Sale Description")]
        [SerializeField] private UILabel _saleQuantityLabel;
        [SerializeField] private UILabel _oldQuantityLabel;
        [SerializeField] private UILabel _saleDescriptionLabel;

        [Header("Buy button")]
        [SerializeField] private UIButton _buyButton;
        [SerializeField] private Transform _buyButtonMoveUpTransform;

        [Header("Normal Price")]
        [SerializeField] private UILabel _currencyPriceLabel;
        [SerializeField] private UILabel _commodityPriceLabel;
        [SerializeField] private UISprite _priceIconSprite;

        [Header("Sale Price")]
        [SerializeField] private UILabel _saleCurrencyPriceLabel;
        [SerializeField] private UILabel _oldCurrencyPriceLabel;
        [SerializeField] private UILabel _saleCommodityPriceLabel;
        [SerializeField] private UILabel _oldCommodityPriceLabel;
        [SerializeField] private UISprite _salePriceIconSprite;

        [Header("Qualitative Label")]
        [SerializeField] private UISprite _qualitativeSprite;
        [SerializeField] private UILabel _qualitativeLabel;

        [Header("Subscription Bonus Label")]
        [SerializeField] private UIWidget _subscriptionBonusContainer;
        [SerializeField] private UILabel _subscriptionBonusLabel;
        #endregion

        #region Public Properties
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }
        #endregion

        #region Support
        internal void Init()
        {
            // Clicks are forwarded through OnBuyButtonPressed, so BuyButtonPressed is not raised
            // by the button until Init has run.
            _buyButton.RegisterOnClickDelegate(OnBuyButtonPressed);
        }

        internal event EventHandler BuyButtonPressed;

        internal void SetItemLabels(DiamondStoreListing storeItem)
        {
            // A listing is on sale when it has an OriginalListing whose cost differs from the
            // current cost. A changed credited quantity is tracked separately, so a listing can
            // show a sale quantity at a normal price, or the reverse.
            bool isSale = storeItem.OriginalListing != null
                          && !storeItem.OriginalListing.Cost.Quantity.Equals(storeItem.Cost.Quantity);
            bool isSaleQuantity = storeItem.OriginalListing != null
                                  && !storeItem.OriginalListing.FirstCreditedItem.Quantity.Equals(storeItem.FirstCreditedItem.Quantity);

            // The description follows the price sale flag while the quantity follows the quantity
            // flag. Each call shows one label of its pair and returns it for the text.
            UILabel descriptionLabel = ToggleActive(_saleDescriptionLabel, _descriptionLabel, isSale);
            descriptionLabel.text = storeItem.Subtitle;

            UILabel quantityLabel = ToggleActive(_saleQuantityLabel, _quantityLabel, isSaleQuantity);
            quantityLabel.text = storeItem.FirstCreditedItem.GetDisplayQuantity();

            // The old quantity is shown only for a quantity sale; otherwise its text is left
            // unchanged.
            _oldQuantityLabel.gameObject.SetActive(isSaleQuantity);
            if (isSaleQuantity)
            {
                _oldQuantityLabel.text = storeItem.OriginalListing.FirstCreditedItem.GetDisplayQuantity();
            }

            // The icon arrives through a callback that may run after this view has been destroyed,
            // hence the guard before touching the sprite.
            StoreAssetHelper.GetStoreIcon(storeItem, (asset) =>
            {
                if (this.IsInvalidOrDestroyed() || _iconSprite == null)
                {
                    return;
                }

                _iconSprite.sprite2D = asset;

                // MakePixelPerfect resizes the widget to the new sprite's native size. Restoring
                // the saved height with the aspect ratio tied to height keeps the layout height
                // fixed while the width follows the sprite's proportions.
                int height = _iconSprite.height;
                _iconSprite.MakePixelPerfect();
                _iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                _iconSprite.height = height;
            });

            SetSubscriptionBonusLabel(storeItem.FirstCreditedItem.Quantity);
        }
        #endregion

        #region Support
        internal void SetPriceLabels(DiamondStoreListing storeItem)
        {
            bool isSale = storeItem.OriginalListing != null
                          && !storeItem.OriginalListing.Cost.Quantity.Equals(storeItem.Cost.Quantity);

            bool isDollars = storeItem.IsDenominationUSP;

            UILabel currentPriceLabel = SetActivePriceItem(
                _currencyPriceLabel, _saleCurrencyPriceLabel,
                _commodityPriceLabel, _saleCommodityPriceLabel,
                isDollars, isSale);
            // A cost of zero or less is shown as FREE instead of a formatted price.
            currentPriceLabel.text = storeItem.Cost.Quantity <= 0
                ? "FREE"
                : storeItem.GetDisplayPriceFormatted(true);

            // Passing null for the normal slots means an old price exists only on sale. Without a
            // sale the chosen item is null, both old labels are hidden and null comes back, so no
            // text is set. On a dollar sale _oldCurrencyPriceLabel is shown; on a commodity sale,
            // _oldCommodityPriceLabel.
            UILabel oldPriceLabel = SetActivePriceItem(
                null, _oldCurrencyPriceLabel,
                null, _oldCommodityPriceLabel,
                isDollars, isSale);
            if (oldPriceLabel != null && storeItem.OriginalListing != null)
            {
                oldPriceLabel.text = storeItem.OriginalListing.GetDisplayPriceFormatted(true);
            }

            // Dollar prices get no icon: when isDollars is true the chosen item is null and both
            // icons are hidden. Otherwise the normal or the sale icon is shown according to the
            // sale flag.
            UISprite priceIconSprite = SetActivePriceItem(
                null, null,
                _priceIconSprite, _salePriceIconSprite,
                isDollars, isSale);
        }
        #endregion

        #region Support
        internal void SetQualitativeLabels(DiamondStoreListing storeItem)
        {
            string qualitativeText = storeItem.BannerText;

            // A null or empty BannerText hides both the banner sprite and its label.
            bool hasQualitativeText = !string.IsNullOrEmpty(qualitativeText);

            _qualitativeSprite.gameObject.SetActive(hasQualitativeText);
            _qualitativeLabel.gameObject.SetActive(hasQualitativeText);

            if (hasQualitativeText)
            {
                _qualitativeLabel.text = qualitativeText;
            }
        }
        #endregion

        #region Support
        internal bool IsQualitativeBannerActive
        {
            get
            {
                // False when the sprite reference is missing, or when the sprite or a parent is
                // inactive or disabled.
                return _qualitativeSprite != null && _qualitativeSprite.isActiveAndEnabled;
            }
        }

        internal void SetSubscriptionBonusLabel(int quantity)
        {
            // The bonus is an integer percentage of the credited quantity, computed with integer
            // division. For example, 20 percent of 150 gives 3000 / 100 = 30 and shows +30, while
            // 10 percent of 15 gives 150 / 100 = 1, dropping the fraction.
            int bonusAmount = SubscriptionsService.Instance.ActiveSubscriptionBonusPercent;

            if (bonusAmount > 0)
            {
                _subscriptionBonusContainer.SafeSetActive(true);
                _subscriptionBonusLabel.SafeSetText(string.Format("+{0}", (bonusAmount * quantity) / 100));

                // While a bonus is shown, the buy button is moved to _buyButtonMoveUpTransform's
                // position if that is assigned; the no-bonus branch leaves the button where it is.
                if (_buyButtonMoveUpTransform != null)
                {
                    _buyButton.transform.position = _buyButtonMoveUpTransform.position;
                }
            }
            else
            {
                _subscriptionBonusContainer.SafeSetActive(false);
            }
        }
        #endregion

        #region Support
        /// <summary>
        /// Picks one of four widgets from the currency and sale flags, activates only that one
        /// among the non-null arguments and returns it. A null slot lets a caller say that no
        /// widget applies in that case; every given widget is then hidden and null is returned.
        /// </summary>
        private T SetActivePriceItem<T>(T dollarsNormal, T dollarsSale, T commodityNormal, T commoditySale, bool isDollars, bool isSale) where T : MonoBehaviour
        {
            T activeItem = isDollars ? (isSale ? dollarsSale : dollarsNormal) : (isSale ? commoditySale : commodityNormal);
            Action<T> isActive = (thing) =>
            {
                if (thing != null)
                {
                    thing.gameObject.SetActive(thing == activeItem);
                }
            };

            isActive(dollarsNormal);
            isActive(dollarsSale);
            isActive(commodityNormal);
            isActive(commoditySale);

            return activeItem;
        }

        /// <summary>
        /// Two-way form of SetActivePriceItem: shows a when first is true and b otherwise, hides
        /// the other, and returns the one shown.
        /// </summary>
        private T ToggleActive<T>(T a, T b, bool first) where T : MonoBehaviour
        {
            T activeItem = first ? a : b;
            Action<T> isActive = (thing) =>
            {
                if (thing != null)
                {
                    thing.gameObject.SetActive(thing == activeItem);
                }
            };

            isActive(a);
            isActive(b);

            return activeItem;
        }

        private void OnBuyButtonPressed()
        {
            BuyButtonPressed.InvokeIfNotNull(this);
        }
        #endregion
    }
}
