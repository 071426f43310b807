namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    using System;

    using MeldeVex.Client.Assets.Scripts.Constants;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Models.Store;

    using UnityEngine;

    /// <summary>
    /// Template for any button which presents a price sell price, as well as the currency to be purchased
    /// on the resultant sale.
    /// </summary>
    public class PurchaseButton : MonoBehaviour
    {
        /// <summary>
        /// This is the header Label for the button, usually specifying the amout of item that will be bought
        /// </summary>
        [SerializeField]
        private UILabel _buttonHeaderNoCostLabel;

        [SerializeField]
        protected UILabel _buttonHeaderCostLabel;

        [SerializeField]
        private UISprite _commoditySprite;

        /// <summary>
        /// Label that shows what the cost of this item is
        /// </summary>
        [SerializeField]
        private UILabel _costLabel;

        /// <summary>
        /// Label that shows item cost suffix (e.g. '/min' when buying tokens)
        /// </summary>
        [SerializeField]
        private UILabel _costSuffixLabel;

        /// <summary>
        /// Shows the sale cost of this item (if available)
        /// </summary>
        [Header("Sale Cost")]
        [SerializeField]
        private UILabel _saleCostLabel;

        /// <summary>
        /// The sale cost icon
        /// </summary>
        [SerializeField]
        private GameObject _saleIcon;

        /// <summary>
        /// Backing field for the Cost property.
        /// </summary>
        private Cost _cost;

        [SerializeField]
        protected UIButton _button;

        //Do we show this button as a "green theme" button cost-available, or "blue theme" no-cost button version? -- true by default:
        [SerializeField]
        private bool _useNoCostVariant = true;

        [Header("Button Sprite States")]
        [SerializeField]
        private string _costNormalSpriteName = "btn_green";

        [SerializeField]
        private string _costPressedSpriteName = "btn_green_pressed";

        [SerializeField]
        private string _noCostNormalSpriteName = "btn_blue";

        [SerializeField]
        private string _noCostPressedSpriteName = "btn_blue_pressed";

        public UILabel CostLabel { get { return _costLabel; } }

        public UIButton Button { get { return _button; } }

        /// <summary>
        /// Has a commodity sprite?
        /// </summary>
        public bool HasSpriteForCurrentCommodity
        {
            get { return _commoditySprite != null && !string.IsNullOrEmpty(_commoditySprite.spriteName); }
        }

        /// <summary>
        /// The cost of this ShopButton, if any
        /// </summary>
        public Cost Cost
        {
            get
            {
                return _cost;
            }
            set
            {
                _cost = value;
                // A null or non-positive cost shows the no-cost look only when _useNoCostVariant
                // is set; otherwise a null cost reaches _cost.CommodityKey below.
                if(_useNoCostVariant && (_cost == null || _cost.Quantity <= 0)) {
                    SetNoCostState();
                    return;
                }

                _button.normalSprite = _costNormalSpriteName;
                _button.pressedSprite = _costPressedSpriteName;
                _buttonHeaderNoCostLabel.SafeDeactivate();
                // Header, commodity sprite and cost label are toggled together, mirroring
                // SetNoCostState.
                GameObjectExtensions.Activate(_buttonHeaderCostLabel, _commoditySprite, _costLabel);

                if (_commoditySprite != null)
                {
                    _commoditySprite.spriteName = UISettings.CommoditySprites.GetButtonSpriteNameForCommodity(_cost.CommodityKey);
                }

                var moneyFormat = _cost.CommodityKey.IsCommodityKeyMoneyFormat();
                var symbol = _cost.CommodityKey.GetCurrencySymbolTypeForCommodityKey();

                // Money-format commodities get 2 as the last argument, others 1.
                _costLabel.text = _cost.Quantity.CurrencyFormat(
                                          DecimalExtensions.CurrencyFormatLength.Medium, symbol, true,
                                          moneyFormat ? 2 : 1);
            }
        }

        /// <summary>
        /// The sale cost of this ShopButton, if any (hidden by default)
        /// </summary>
        public Cost SaleCost
        {
            set
            {
                // A sale price is shown only over a positive regular cost, so Cost must be set
                // first.
                if (value == null ||
                    value.Quantity <= 0 ||
                    _cost == null ||
                    _cost.Quantity <= 0)
                {
                    return;
                }

                // A sale equal to the regular price in commodity and quantity is not shown as a
                // sale.
                if (Cost != null &&
                    value.CommodityKey == Cost.CommodityKey &&
                    value.Quantity == Cost.Quantity)
                {
                    return;
                }

                // The sale elements are never hidden here; once shown they stay until changed
                // elsewhere.
                WoFDebug.Assert(_saleIcon != null && _saleCostLabel != null, "No object references to display sale cost!");

                _saleIcon.SafeActivate();
                _saleCostLabel.SafeActivate();
                // The suffix label is hidden while a sale price is shown.
                _costSuffixLabel.SafeDeactivate();

                var moneyFormat = value.CommodityKey.IsCommodityKeyMoneyFormat();
                var symbol = value.CommodityKey.GetCurrencySymbolTypeForCommodityKey();

                _saleCostLabel.text = value.Quantity.CurrencyFormat(
                    DecimalExtensions.CurrencyFormatLength.Medium, symbol, true, moneyFormat ? 2 : 1);

            }
        }

        public void SetLabelReplayShow(int show)
        {
            _buttonHeaderCostLabel.text = String.Format("REPLAY SHOW {0}", show);
        }

        private void SetNoCostState()
        {
            _button.normalSprite = _noCostNormalSpriteName;
            _button.pressedSprite = _noCostPressedSpriteName;
            _buttonHeaderNoCostLabel.SafeActivate();
            GameObjectExtensions.Deactivate(_buttonHeaderCostLabel, _commoditySprite, _costLabel);
        }
    }
}
