/*
 * Drives the bonus prize reveal screen. Init turns raw prizes into BonusPrizeInfo entries,
 * ViewDidLoad hands them to the view and builds the watch-ads button, and PlayPrizeAnimation runs
 * the reveal and stores the callback for dismissal. The screen ends through ViewDismissed, reached
 * either from the view's continue button or from the completion of a requested video ad. Event
 * subscriptions are added in ViewDidAppear and removed in ViewWillDisappear, and both rely on
 * WatchAdsButtonVC created during ViewDidLoad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Ads;
using MeldeVex.Client.Assets.Scripts.Components.Background;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Components.WinStreak;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Components.BonusPrizeReveal {
    public class BonusPrizeRevealUIViewController : ViewController {
        internal event EventHandler<StartVideoAdsEventArgs> StartVideoAds;

        /// <summary>
        /// Ordered as the view shows them: the puzzle-round prize, then the bonus-round prize, then
        /// one combined gift-box entry.
        /// </summary>
        private List<BonusPrizeInfo> PrizeInfoList {
            get;
            set;
        }

        private string Title {
            get;
            set;
        }

        private string RoundTitle {
            get;
            set;
        }

        private bool Solved {
            get;
            set;
        }

        private bool IsFirstBonusRoundComplete {
            get;
            set;
        }

        /// <summary>
        /// Callback saved by PlayPrizeAnimation, then run and cleared by ViewDismissed.
        /// </summary>
        private Action Continue {
            get;
            set;
        }

        private WatchAdsButtonViewController WatchAdsButtonVC {
            get;
            set;
        }

        private bool AllowShowAds {
            get;
            set;
        }

        /// <summary>
        /// Builds at most three entries, since each source adds no more than one. For example, a
        /// puzzle prize, one bonus prize and two gift-box keys give three entries.
        /// </summary>
        public void Init( Prize puzzleRoundPrize, List<Prize> bonusRoundPrizes, string title, string roundTitle, bool solved, List<string> giftBoxes = null, bool allowShowAds = false, bool isFirstBonusRoundComplete = false ) {
            PrizeInfoList = new List<BonusPrizeInfo>();

            if( puzzleRoundPrize != null ) {
                PrizeInfoList.Add( GetPrizeInfo( puzzleRoundPrize ) );
            }

            if( !bonusRoundPrizes.IsNullOrEmpty() ) {
                // Extra bonus prizes are logged as an error and cut down to the first one, so the
                // list holds at most one bonus entry.
                if( bonusRoundPrizes.Count > 1 ) {
                    WoFDebug.LogError( "We should only be getting one prize for the bonus round, please yell at Dana" );
                    bonusRoundPrizes = bonusRoundPrizes.GetRange( 0, 1 );
                }

                PrizeInfoList.AddRange( bonusRoundPrizes.Select( ( Prize prize ) => {
                    return GetPrizeInfo( prize );
                } ).ToList() );
            }

            // All gift-box keys collapse into a single entry rather than one entry per box.
            if( !giftBoxes.IsNullOrEmpty() ) {
                PrizeInfoList.Add( GetPrizeInfo( giftBoxes ) );
            }

            Title = title;
            RoundTitle = roundTitle;
            Solved = solved;
            IsFirstBonusRoundComplete = isFirstBonusRoundComplete;
            AllowShowAds = allowShowAds;
        }

        protected override void ViewDidLoad() {
            BonusPrizeRevealUIView view = GetView<BonusPrizeRevealUIView>();
            view.Init( PrizeInfoList, Title, RoundTitle, Solved, IsFirstBonusRoundComplete );

            // The ad button text falls back to an empty name when the incentivized gift-box
            // commodity is not found in inventory.
            string giftBoxName = string.Empty;
            WheelCommodity giftBoxData = TorneVik.Common.Singleton<InventoryService>.Instance.FindCommodity( StoreConfigurations.IncentivizedItem.GiftBoxCommodityKey );

            if( giftBoxData != null ) {
                giftBoxName = AdsSettings.GetAdsButtonTextByGiftBox( giftBoxData.Name );
            }

            WatchAdsButtonVC = ViewControllerExtensions.InstantiateUiViewController<WatchAdsButtonViewController>();
            WatchAdsButtonVC.Setup( view.WatchAdsButtonWidget, giftBoxName );
            // The ad button is enabled only if the caller allows ads and an incentivized video is
            // available for the gift box (bronzebox) placement.
            WatchAdsButtonVC.AllowShowAds = AllowShowAds && TorneVik.Common.Singleton<AdsService>.Instance.IsIncentivizedVideoAvaliableByPlacement( IncentivizedVideoPlacement.bronzebox );
            // The button controller becomes a child placed under the view's ad-button widget.
            AddChild( WatchAdsButtonVC, view.WatchAdsButtonWidget.transform, false );
        }

        protected override void ViewDidAppear() {
            // The bonus entry music loop is stopped as the reveal appears.
            TorneVik.Common.Singleton<Audio.AudioManager>.Instance.StopMusic( Constants.AudioClipName.Tracks.BonusEntryLoop );
            BonusPrizeRevealUIView view = GetView<BonusPrizeRevealUIView>();
            view.ContinueButtonPressed += ContinueButtonClickedHandler;
            WatchAdsButtonVC.StartVideoAds += StartVideoAdsHandler;
        }

        protected override void ViewWillDisappear() {
            BonusPrizeRevealUIView view = GetView<BonusPrizeRevealUIView>();
            view.ContinueButtonPressed -= ContinueButtonClickedHandler;
            WatchAdsButtonVC.StartVideoAds -= StartVideoAdsHandler;
        }

        /// <summary>
        /// Shows the view with its background, then reveals the prizes. With a gift box, the
        /// win-streak progress plays first and its view hides, and only after that hide finishes
        /// does the prize animation start. onComplete is kept in Continue rather than passed to the
        /// view, so the screen waits for the player instead of closing when the animation ends.
        /// </summary>
        public void PlayPrizeAnimation( bool hasGiftBox, int winStreakLevelForCurrentShow, bool isSpecialDestinationShow, Action onComplete ) {
            SetViewIsVisible(true);
            BonusPrizeRevealUIView prizeView = GetView<BonusPrizeRevealUIView>();
            prizeView.BackgroundViewComponent.AddBackgroundView( this, prizeView );

            if( hasGiftBox ) {
                WinStreakViewController winStreakVC = ViewControllerExtensions.InstantiateUiViewController<WinStreakViewController>();
                winStreakVC.Init( winStreakLevelForCurrentShow, isSpecialDestinationShow, false, false );
                AddChild( winStreakVC, prizeView.WinStreakAnchor );
                winStreakVC.PlayProgressAnimation( Solved, () => {
                    winStreakVC.SetViewIsVisible( false, false, () => {
                        prizeView.PlayPrizeAnimation( null );
                    } );
                }, false );
            } else {
                prizeView.PlayPrizeAnimation( null );
            }

            Continue = onComplete;

            // A win plays both money sounds together. A loss plays the red-X sound only after the
            // money-shot sound finishes.
            if( Solved ) {
                PlaySoundEffect( Constants.AudioClipName.Effects.BonusWinMoneyShot );
                PlaySoundEffect( Constants.AudioClipName.Effects.BonusFallingMoney );
            } else {
                PlaySoundEffect( Constants.AudioClipName.Effects.BonusLoseMoneyShot, () => {
                    PlaySoundEffect( Constants.AudioClipName.Effects.BonusLoseRedX );
                } );
            }
        }

        /// <summary>
        /// Looks up the commodity for the prize key. A gift box gets quantity 1 and settings-based
        /// text. Any other commodity shows its quantity as medium-length currency text, with the
        /// symbol type taken from its key.
        /// </summary>
        private BonusPrizeInfo GetPrizeInfo( Prize prize ) {
            WheelCommodity inventoryItem = TorneVik.Common.Singleton<InventoryService>.Instance.FindCommodity( prize.CommodityKey );
            BonusPrizeInfo prizeInfo = new BonusPrizeInfo{ InventoryItem = inventoryItem };

            if( prizeInfo.IsGiftBox ) {
                prizeInfo.Quantity = 1;
                prizeInfo.Text = GameSettings.Bonus.GetGiftBoxPrizeText( prizeInfo.DisplayName );
            } else {
                CurrencySymbolType symbolType = inventoryItem.Key.GetCurrencySymbolTypeForCommodityKey();
                prizeInfo.Quantity = prize.Quantity;
                prizeInfo.Text = prize.Quantity.CurrencyFormat( DecimalExtensions.CurrencyFormatLength.Medium, symbolType );
            }
            return prizeInfo;
        }

        /// <summary>
        /// Uses the first key for the commodity and the number of keys as text, so three gift-box
        /// keys show "3" with the first box's icon.
        /// </summary>
        private BonusPrizeInfo GetPrizeInfo( List<string> giftBoxes ) {
            WheelCommodity inventoryItem = TorneVik.Common.Singleton<InventoryService>.Instance.FindCommodity( giftBoxes[0] );
            return new BonusPrizeInfo {
                Text = giftBoxes.Count.ToString(),
                Quantity = 1,
                InventoryItem = inventoryItem
            };
        }

        /// <summary>
        /// Plays the clip and runs onComplete from the playback callback, which is how the loss
        /// sounds are sequenced.
        /// </summary>
        private void PlaySoundEffect( Audio.AudioClipReference soundName, Action onComplete = null ) {
            TorneVik.Common.Singleton<Audio.AudioManager>.Instance.PlaySound( soundName, false, 1, ( evt ) => {
                onComplete.SafeCall();
            } );
        }

        private void ContinueButtonClickedHandler( object sender, EventArgs args ) {
            ViewDismissed();
        }

        /// <summary>
        /// Forwards the ad request with a callback that dismisses the screen whatever its bool
        /// result is.
        /// </summary>
        private void StartVideoAdsHandler( object obj, EventArgs args ) {
            StartVideoAds.InvokeIfNotNull( this, new StartVideoAdsEventArgs( ( bool b ) => {
                ViewDismissed();
            } ) );
        }

        /// <summary>
        /// Clearing Continue after calling it stops a later dismissal, from the button or an ad,
        /// from rerunning the same callback.
        /// </summary>
        private void ViewDismissed() {
            Continue.SafeCall();
            Continue = null;
        }
    }
}
