/*
 * Drives the prize-plan popup. Init sorts each prize plan's reward into a buff or a wheel
 * commodity once the view has loaded, and hands both lists to the view. It subscribes to the
 * view's events only while the view is on screen. The action button moves the game to the crafting
 * menu and then runs the dismiss callback. Cancel only runs the dismiss callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Constants;
using MeldeVex.Common.Models.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using NavigationContentType = MeldeVex.Client.Assets.Scripts.Services.Rewards.NavigationContentType;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingPrizePlanPopupViewController : ViewController
    {
        #region Properties

        /// <summary>
        /// Supplied by Init and run when either button handler finishes.
        /// </summary>
        private Action DismissView { get; set; }

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        #endregion

        #region Methods
        
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            // The header keeps minimized currencies but hides its back button.
            var headerConfig = HeaderConfig.MinimizedCurrencies();
            headerConfig.HideButton(ButtonType.Back);
            return new NavigationHeaderStateRequest(headerConfig, false);
        }

        /// <summary>
        /// prizePlans is read only inside the deferred block, so changes made to the list before
        /// the view loads are still seen.
        /// </summary>
        internal void Init(List<PrizePlanDto> prizePlans, Action onDismiss)
        {
            DismissView = onDismiss;

            ExecuteWhenLoaded(() =>
            {
                // Separate buffs from commodities
                var buffs = new List<TorneVik.Common.Tuple<Models.Buffs.BuffCommodity, RecipeDto>>();
                var commodities = new List<WheelCommodity>();
                foreach (var prizePlan in prizePlans)
                {
                    // Only the first reward adjustment is used to classify a plan, so every recipe
                    // needs at least one adjustment. A buff match takes priority over an inventory
                    // commodity with the same key.
                    var commodityKey = prizePlan.Recipe.Rewards.Adjustments[0].CommodityKey;
                    var buff = BuffInventoryService.Instance.FindBuffCommodity(commodityKey);
                    if (buff != null)
                    {
                        buffs.Add(TorneVik.Common.Tuple.Create(buff, prizePlan.Recipe));
                    }
                    else
                    {
                        var commodity = InventoryService.Instance.FindCommodity(commodityKey);
                        if (commodity != null)
                        {
                            commodities.Add(commodity);
                        }
                        else
                        {
                            // A key found in neither service leaves the plan out of both lists,
                            // and the key is reported through the assertion.
                            WoFDebug.AssertFormatted(buff != null, "Crafted prize plan prize commodity is neither a buff nor commodity: {0}", commodityKey);
                        }
                    }
                }
                // The world-tour-menu flag decides the button set: inside that menu the popup
                // offers action and cancel, elsewhere only close.
                GetView<CraftingPrizePlanPopupView>().Init(buffs, commodities, GameManager.Instance.IsInWorldTourMenu);
            });
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(UISettings.BaseDepths.CraftingDepths.CraftingPopupDepth, true);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<CraftingPrizePlanPopupView>();
            // Handlers are attached here and removed in ViewWillDisappear, so button events reach
            // the controller only while the view is shown.
            view.ActionButtonPressed += ActionButtonPressedHandler;
            view.CancelButtonPressed += CancelButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<CraftingPrizePlanPopupView>();
            view.ActionButtonPressed -= ActionButtonPressedHandler;
            view.CancelButtonPressed -= CancelButtonPressedHandler;
        }

        private void ActionButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            // The state change is requested before the dismiss callback runs.
            GameManager.Instance.RequestState("CraftingMenu");
            CoEx.SafeCall(DismissView);
        }

        private void CancelButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            CoEx.SafeCall(DismissView);
        }

        #endregion
    }
}
