/*
 * A dialog view for buying a hint package: the controller writes the package size and price
 * through write-only properties, which go straight into labels and currency icons. The Get More
 * and Cancel buttons are wired in OnAwake and surface as the two events, and the hardware back
 * button takes the Cancel path. StartVideoAdsEventArgs carries a completion callback that takes a
 * bool.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Hints
{
    public class GetMoreHintsView : View
    {
        [SerializeField]
        private UIButton    _getMoreButton;
        [SerializeField]
        private UILabel     _getMoreLabel;
        [SerializeField]
        private UILabel     _getMorePriceLabel;
        /// <summary>
        /// Every icon is set to the same commodity sprite.
        /// </summary>
        [SerializeField]
        private UISprite[]  _getMoreCurrencyIcons;
        [SerializeField]
        private UIButton    _cancelButton;
        [SerializeField]
        private UIWidget    _watchAdsButtonWidget;
        [SerializeField]
        private UISprite    _hintsIconSprite;

        internal event EventHandler GetMoreButtonPressed;
        internal event EventHandler CancelButtonPressed;

        /// <summary>
        /// The view only exposes this widget and wires no handler for it, so any watch-ads
        /// behaviour is set up by whoever reads it.
        /// </summary>
        internal UIWidget WatchAdsButtonWidget { get { return _watchAdsButtonWidget; } }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        /// <summary>
        /// The hardware back button works the same as Cancel.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            OnCancelButtonClicked();
        }

        internal int NumberOfHintsInPackage
        {
            // Write-only, so the label text is the only record kept; for example, setting 5 shows
            // "BUY 5 HINTS".
            set { _getMoreLabel.text = string.Format("BUY {0} HINTS", value); }
        }

        internal Cost Cost
        {
            set
            {
                // The price always shows decimals.
                _getMorePriceLabel.text = value.Quantity.CurrencyFormat(forceDisplayDecimal: true);
                // The sprite lookup is repeated for each icon, so an empty icon array just leaves
                // the price label set.
                foreach(var icon in _getMoreCurrencyIcons)
                {
                    icon.spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(value.CommodityKey);
                }
            }
        }

        protected override void OnAwake()
        {
            // Fixed base depth, so this dialog draws above lower-depth UI.
            BaseDepth = UISettings.BaseDepths.ShowDepths.GetMoreHintsViewDepth;
            // Click delegates are registered once per Awake, and the handlers only forward to the
            // events.
            _getMoreButton.RegisterOnClickDelegate(OnGetMoreButtonClicked);
            _cancelButton.RegisterOnClickDelegate(OnCancelButtonClicked);
        }

        private void OnCancelButtonClicked()
        {
            CancelButtonPressed.InvokeIfNotNull(this);
        }

        private void OnGetMoreButtonClicked()
        {
            GetMoreButtonPressed.InvokeIfNotNull(this);
        }
    }

    public class StartVideoAdsEventArgs : EventArgs
    {
        /// <summary>
        /// OnComplete can only be set here, so the callback is fixed for the life of the args.
        /// </summary>
        public StartVideoAdsEventArgs(Action<bool> onComplete)
        {
            OnComplete = onComplete;
        }
        public Action<bool> OnComplete { get; private set; }
    }
}
