/*
 * Shows the subscription one-time rewards popup and dismisses it once the rewards have been
 * presented. Init chooses the header according to whether there are item adjustments. When the
 * view appears, a non-empty list becomes Prize entries for the quick reward summary, after which
 * inventories are refreshed and the dismiss action runs. An empty list instead waits one second
 * and then dismisses. DismissView hands control back through the stored onComplete action, which
 * runs at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionOneTimeRewardsPopupViewController : ViewController
    {
        private List<LineItemAdjustmentDto> ItemAdjustments
        {
            get;
            set;
        }

        private Action OnDismissAction
        {
            get;
            set;
        }

        /// <summary>
        /// Seconds to wait before auto-dismissing when there are no adjustments and the
        /// congratulations header is shown.
        /// </summary>
        private const float CongratulationsShowDelay = 1f;

        public SubscriptionOneTimeRewardsPopupViewController()
        {
        }

        public override NavigationContentType NavigationContentType
        {
            get
            {
                return NavigationContentType.Ignore;
            }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var headerConfig = HeaderConfig.OnlyCurrencies();
            return new NavigationHeaderStateRequest(headerConfig, true);
        }

        /// <summary>
        /// itemAdjustments must be non-null, because its Count is read here and again in
        /// ViewDidAppear. A Count above zero selects the reward header; otherwise the
        /// congratulations header is used.
        /// </summary>
        public void Init(List<LineItemAdjustmentDto> itemAdjustments, Action onComplete = null)
        {
            ItemAdjustments = itemAdjustments;

            var view = GetView<SubscriptionOneTimeRewardsPopupView>();
            view.HeaderLabelText = ItemAdjustments.Count > 0 ? MenuUISettings.SubscriptionUI.SubscriptionRewardHeader : MenuUISettings.SubscriptionUI.SubscriptionRewardCongratulations;
            view.Init();

            OnDismissAction = onComplete;
        }

        protected override void ViewDidLoad()
        {
            var panelDepth = 1060;
            AddViewControllerPanel(panelDepth, true);
            // The same depth is kept as BasePanelDepth as well as used for the controller panel.
            BasePanelDepth = panelDepth;
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SubscriptionOneTimeRewardsPopupView>();
            view.DismissButtonPressed += DismissButtonPressedHandler;

            // Both paths end in DismissView: either after the summary closes and the inventories
            // refresh, or after CongratulationsShowDelay.
            if (ItemAdjustments.Count > 0)
            {
                // The gifts spawn from the world origin.
                var position = Vector3.zero;
                ShowClaimedGifts(ItemAdjustments, position, () => { RefreshInventory(DismissView); });
            }
            else
            {
                CoEx.WaitAndCallback(CoEx.Instance, CongratulationsShowDelay, DismissView);
            }
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SubscriptionOneTimeRewardsPopupView>();
            view.DismissButtonPressed -= DismissButtonPressedHandler;
        }

        /// <summary>
        /// The action is cleared before it runs, so a dismiss-button press and the automatic path
        /// cannot both invoke it, and any later call does nothing.
        /// </summary>
        private void DismissView()
        {
            if (OnDismissAction != null)
            {
                var onDismissAction = OnDismissAction;
                OnDismissAction = null;
                CoEx.SafeCall(onDismissAction);
            }
        }
        private void DismissButtonPressedHandler(object sender, EventArgs e)
        {
            DismissView();
        }

        /// <summary>
        /// The buff update is started without waiting for it. onComplete follows only the general
        /// inventory update and runs whether or not that update reports an error.
        /// </summary>
        private void RefreshInventory(Action onComplete = null)
        {
            BuffInventoryService.Instance.UpdateAllPossibleBuffInventory();
            InventoryService.Instance.UpdateAllPossibleInventory(error => { CoEx.SafeCall(onComplete); });
        }

        /// <summary>
        /// Null or empty input yields an empty list. Otherwise each adjustment becomes one Prize
        /// with its commodity key and quantity, in order.
        /// </summary>
        private List<Prize> GetClaimedGiftPrizes(List<LineItemAdjustmentDto> adjustments)
        {
            var result = new List<Prize>();
            if (!adjustments.IsNullOrEmpty<LineItemAdjustmentDto>())
            {
                result = adjustments.Select(a => new Prize(a.CommodityKey, a.Quantity)).ToList();
            }
            return result;
        }

        private void ShowClaimedGifts(List<LineItemAdjustmentDto> adjustments, Vector3 giftSpawnPoint, Action onComplete)
        {
            var claimedGifts = GetClaimedGiftPrizes(adjustments);

            // With no prizes, no summary is shown and onComplete runs directly, so the dismissal
            // chain still continues.
            if (claimedGifts.Count > 0)
            {
                GameManager.Instance.ShowQuickRewardSummary(claimedGifts, giftSpawnPoint, onComplete);
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }
    }
}
