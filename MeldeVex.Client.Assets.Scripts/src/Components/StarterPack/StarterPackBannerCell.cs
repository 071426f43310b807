/*
 * Shows a starter-pack offer as a store marquee banner. Init wires the buy button, stores the
 * listing, starts a countdown when the listing has an end time, and fills the title, prices,
 * discount and buff labels from computed texts. Each countdown tick writes "<remaining> left" to
 * the timer label; when the countdown expires the cell raises TimerExpired, and OnDestroy releases
 * the timer. A button press hands the listing to the base class's PurchaseStoreItem. The Purchase
 * override buys through StarterPackService and reports the error, together with the listing, to
 * onComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.StarterPack;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;

using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.StarterPack
{
    public class StarterPackBannerCell : StoreMarqueeCell
    {
        [SerializeField] private UITexture _background;
        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private GameObject _timerContainer;
        [SerializeField] private UILabel _timerLabel;
        [SerializeField] private GameObject _discountContainer;
        [SerializeField] private UILabel _discountLabel;
        [SerializeField] private UILabel _priceOldLabel;
        [SerializeField] private UILabel _priceNewLabel;
        [SerializeField] private List<UILabel> _buffLabels;
        [SerializeField] private UITable _buffsContainer;
        [SerializeField] private UIButton _buyButton;
        /// <summary>
        /// Raised with this cell as sender when the countdown ends, so the owner can react to an
        /// expired offer.
        /// </summary>
        internal event EventHandler TimerExpired;

        private StarterPackStoreListing StoreItem
        {
            get;
            set;
        }

        private DayLeftTimer Timer
        {
            get;
            set;
        }

        private string TitleText
        {
            get
            {
                // A fixed title is used when the listing has none.
                return StoreItem.Title ?? "SAJAK'S STARTER PACK!";
            }
        }

        private string OldPriceText
        {
            get
            {
                // Null when the listing has no original listing; the OldPrice setter passes that
                // to SafeSetTextOrDeactivate.
                return StoreItem.OriginalListing == null ? null : StoreItem.OriginalListing.GetDisplayPriceFormatted(true);
            }
        }

        private string DiscountText
        {
            get
            {
                var percentage = StoreItem.DiscountPercentage;
                // Zero gives an empty string, which makes the Discount setter hide the discount
                // container. For example, 30 gives "30% " and "off!" on two lines.
                return percentage == 0 ? String.Empty : string.Format("{0}% \noff!", percentage);
            }
        }

        private string Title
        {
            set
            {
                _titleLabel.SafeSetText(value);
            }
        }

        private string Discount
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _discountContainer.SafeDeactivate();
                }
                else
                {
                    _discountContainer.SafeActivate();
                    _discountLabel.SafeSetText(value);
                }
            }
        }

        private string OldPrice
        {
            set
            {
                _priceOldLabel.SafeSetTextOrDeactivate(value);
            }
        }

        private string NewPrice
        {
            set
            {
                _priceNewLabel.SafeSetTextOrDeactivate(value);
            }
        }

        /// <summary>
        /// Fills one label per buff text in order and deactivates the remaining labels. Texts
        /// beyond the number of labels are dropped. The table is repositioned afterwards because
        /// visibility changed.
        /// </summary>
        private List<string> Buffs
        {
            set
            {
                for (var i = 0; i < _buffLabels.Count; i++)
                {
                    if (i < value.Count)
                    {
                        _buffLabels[i].SafeActivate();
                        _buffLabels[i].SafeSetText(value[i]);
                    }
                    else
                    {
                        _buffLabels[i].SafeDeactivate();
                    }
                }

                _buffsContainer.SafeReposition();
            }
        }

        protected override Texture2D Background
        {
            set
            {
                _background.SafeSetTexture(value);
            }
        }

        protected override string BannerUrl
        {
            get
            {
                // Null until Init has stored a listing.
                return StoreItem == null ? null : StoreItem.StoreBannerImageUrl;
            }
        }

        /// <summary>
        /// StoreItem is assigned before anything else reads it, because the text getters and the
        /// timer check all dereference it.
        /// </summary>
        internal void Init(StarterPackStoreListing storeItem)
        {
            _buyButton.RegisterOnClickDelegate(OnBuyButtonPressed);
            StoreItem = storeItem;
            if (StoreItem.EndTime.HasValue)
            {
                _timerContainer.SafeActivate();
                // The timer runs only when the listing has an end time; otherwise the timer
                // container is hidden and no timer exists.
                StartTimer(StoreItem.EndTime.Value);
            }
            else
            {
                _timerContainer.SafeDeactivate();
            }

            Title = TitleText;
            NewPrice = StoreItem.GetDisplayPriceFormatted(true);
            OldPrice = OldPriceText;
            Discount = DiscountText;
            Buffs = storeItem.GetTextsForBundleBuffs();
        }

        /// <summary>
        /// Stops and unhooks the countdown so it no longer touches this cell's labels after
        /// destruction.
        /// </summary>
        private void OnDestroy()
        {
            CleanUpTimer();
        }

        /// <summary>
        /// Any earlier timer is cleaned up first, so a repeated Init cannot leave two timers
        /// writing to the label. The label is blank until the first tick.
        /// </summary>
        private void StartTimer(DateTime endTime)
        {
            CleanUpTimer();

            Timer = new DayLeftTimer(24, null, null, " : ", false);
            Timer.TimerTick += TimerTickHandler;
            Timer.TimerExpired += TimerExpiredHandler;
            Timer.Start(endTime);
            _timerLabel.SafeSetText(string.Empty);
        }

        /// <summary>
        /// Returns early when no timer exists, so it can be called repeatedly, as Init and
        /// OnDestroy both do.
        /// </summary>
        private void CleanUpTimer()
        {
            if (Timer == null)
            {
                return;
            }

            Timer.TimerTick -= TimerTickHandler;
            Timer.TimerExpired -= TimerExpiredHandler;
            Timer.Reset();
            Timer = null;
        }

        protected void OnBuyButtonPressed()
        {
            PurchaseStoreItem(StoreItem);
        }

        /// <summary>
        /// The purchase is made for StoreItem; the storeListing argument is only passed back to
        /// onComplete along with the error.
        /// </summary>
        protected override void Purchase(StoreListingSku storeListing, Action<Error, StoreListingSku> onComplete)
        {
            StarterPackService.Instance.PurchaseStarterPack(StoreItem, (error) => onComplete.SafeCall(error, storeListing), false);
        }

        protected void TimerExpiredHandler(object sender, EventArgs eventArgs)
        {
            TimerExpired.InvokeIfNotNull(this);
        }

        private void TimerTickHandler(object sender, EventArgs eventArgs)
        {
            // Example output: the timer's formatted remaining time followed by " left".
            _timerLabel.SafeSetText(string.Format("{0} left", Timer.FormattedTimeRemaining()));
        }
    }
}
