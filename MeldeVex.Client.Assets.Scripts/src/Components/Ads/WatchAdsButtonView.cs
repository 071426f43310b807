/*
 * A watch-ads button that takes its depth and size from a parent widget and shows itself only
 * while IsIncentAdsAvailable is true. It re-raises clicks as WatchButtonClicked, and Init must run
 * before clicks reach that event.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Ads
{
    using UnityEngine;

    public class WatchAdsButtonView : View
    {
        [SerializeField]
        private UIButton _watchAdsButton;

        [SerializeField]
        private UILabel _watchAdsButtonLabel;

        private bool _isIncentAdsAvailable;

        internal event EventHandler WatchButtonClicked;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        internal bool IsIncentAdsAvailable
        {
            get
            {
                return this._isIncentAdsAvailable;
            }
            set
            {
                this._isIncentAdsAvailable = value;
                // The stored flag and the button's active state are always set together.
                this._watchAdsButton.SafeSetActive(value);
            }
        }

        internal void Init(UIWidget parentWidget, string buttonText)
        {
            this.BaseDepth = parentWidget.depth;
            this._watchAdsButton.RegisterOnClickDelegateIfButtonNotNull(this.OnWatchButtonClicked);
            this._watchAdsButtonLabel.text = buttonText;

            // The button widget is sized to exactly the parent widget's width and height; a button
            // without a widget fails the assertion.
            this.SetButtonSize(parentWidget);
        }

        private void SetButtonSize(UIWidget widget)
        {
            var buttonWidget = this._watchAdsButton.GetComponent<UIWidget>();
            WoFDebug.Assert(buttonWidget != null, "Button must have a widget, something wrong with the prefab?");
            buttonWidget.width = widget.width;
            buttonWidget.height = widget.height;
        }

        /// <summary>
        /// Raised with this view as the sender, for the controller to forward.
        /// </summary>
        private void OnWatchButtonClicked()
        {
            this.WatchButtonClicked.InvokeIfNotNull(this);
        }
    }
}
