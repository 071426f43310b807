/*
 * Turns gacha purchase results into an on-screen pack-opening animation. Three public overloads
 * take a gacha commodity, a store listing or a banner listing. Each loads a pack texture
 * asynchronously, then forwards pack and diamond counts to a private overload. The commodity
 * overload passes zero for both counts and always hides buy-again. The private overload expands
 * inventory adjustments into a flat ingredient list. The last overload creates the animation view
 * controller and adds it to ViewManager. On completion it removes the controller, calls
 * onComplete, and raises CraftingGachasOpeningAnimationComplete unless a repeat purchase was
 * requested.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using TorneVik.Client.Services;
using TorneVik.Common;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;

namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha
{
    #region Gacha opened event

    /// <summary>
    /// Carries no data. It is raised after the opening view has been removed and no repeat purchase
    /// was requested.
    /// </summary>
    public class CraftingGachasOpeningAnimationComplete : IDomainEvent
    {
    }

    #endregion

    /// <summary>
    /// Holds no state. Every call builds and shows its own animation view controller.
    /// </summary>
    public class CraftingGachaManager : Singleton<CraftingGachaManager>
    {

        #region Play gacha opening diamond animation

        public void PlayGachaPackOpeningAnimation(
            Models.Commodities.CraftingGacha gacha,
            IEnumerable<InventoryAdjustmentDto> adjustments,
            Action<bool/*needPurchaseAgain*/> onComplete = null)
        {
            // The texture arrives in a callback. The commodity has no cost here, so both counts
            // are 0 and the buy-again button is off.
            CraftingGachaAssetHelper.GetGachaClosedIconHigh(gacha, (Texture2D texture) =>
            {
                PlayGachaPackOpeningAnimation(0, 0, texture, adjustments, onComplete, false);
            });
        }

        public void PlayGachaPackOpeningAnimation(
            CraftingGachaStoreListing gachaStoreListing,
            IEnumerable<InventoryAdjustmentDto> adjustments,
            Action<bool/*needPurchaseAgain*/> onComplete = null,
            bool needShowBuyAgainButton = true)
        {
            CraftingGachaAssetHelper.GetGachaIcon(gachaStoreListing, (Texture texture) =>
            {
                // The pack count comes from the first credited item's quantity and the diamond
                // count from the cost quantity; for example, 3 packs for 50 diamonds gives 3 and
                // 50.
                int packsCount = gachaStoreListing.FirstCreditedItem.Quantity;
                int diamondsCount = gachaStoreListing.Cost.Quantity;
                PlayGachaPackOpeningAnimation(packsCount, diamondsCount, texture, adjustments, onComplete, needShowBuyAgainButton);
            });
        }

        /// <summary>
        /// Works exactly like the store-listing overload, but for banner listings.
        /// </summary>
        public void PlayGachaPackOpeningAnimation(
            CraftingGachaBannerStoreListing gachaBannerStoreListing,
            IEnumerable<InventoryAdjustmentDto> adjustments,
            Action<bool/*needPurchaseAgain*/> onComplete = null,
            bool needShowBuyAgainButton = true)
        {
            CraftingGachaAssetHelper.GetGachaIcon(gachaBannerStoreListing, (Texture texture) =>
            {
                int packsCount = gachaBannerStoreListing.FirstCreditedItem.Quantity;
                int diamondsCount = gachaBannerStoreListing.Cost.Quantity;
                PlayGachaPackOpeningAnimation(packsCount, diamondsCount, texture, adjustments, onComplete, needShowBuyAgainButton);
            });
        }

        private void PlayGachaPackOpeningAnimation(
            int packsCount,
            int diamondsCount,
            Texture packTexture,
            IEnumerable<InventoryAdjustmentDto> adjustments,
            Action<bool/*needPurchaseAgain*/> onComplete = null,
            bool needShowBuyAgainButton = true)
        {
            // calc all ingredients to disaplay
            List<Ingredient> ingredients = new List<Ingredient>();
            foreach (var adjustment in adjustments)
            {
                foreach (LineItemAdjustmentDto dtoIngredient in adjustment.Adjustments)
                {
                    Ingredient ingredient = InventoryService.Instance.FindCommodity(dtoIngredient.CommodityKey) as Ingredient;
                    if (ingredient == null)
                    {
                        continue;   // it's possible when we get diamonds
                    }
                    // Each unit becomes its own list entry, so a quantity of 3 adds the same
                    // ingredient three times. A quantity of 0 or below adds nothing.
                    for (int i = 0; i < dtoIngredient.Quantity; i++)
                    {
                        ingredients.Add(ingredient);
                    }
                }
            }
            // show animation
            PlayGachaPackOpeningAnimation(packsCount, diamondsCount, packTexture, ingredients, onComplete, needShowBuyAgainButton);
        }

        private void PlayGachaPackOpeningAnimation(
            int packsCount,
            int diamondsCount,
            Texture packTexture,
            IEnumerable<Ingredient> ingredients,
            Action<bool/*needPurchaseAgain*/> onComplete = null,
            bool needShowBuyAgainButton = true)
        {
            // A new controller is instantiated for each animation.
            CraftingGachaPackOpeningAnimationViewController openingAnimationController = ViewControllerExtensions.InstantiateUiViewController<CraftingGachaPackOpeningAnimationViewController>();
            openingAnimationController.Init(needShowBuyAgainButton, packsCount, diamondsCount, packTexture, ingredients, (bool needPurchaseAgain) =>
            {
                // The controller is removed first. onComplete and the event run only in the
                // removal callback, so callers act after the view is gone.
                ViewManager.Instance.RemoveViewController(
                    openingAnimationController,
                    () =>
                    {
                        // onComplete may be null, which is its default, and it is invoked through
                        // CoEx.SafeCall.
                        CoEx.SafeCall(onComplete, needPurchaseAgain);
                        // The event is held back while another purchase follows, so listeners hear
                        // it only when a run of purchases ends.
                        if (!needPurchaseAgain)
                        {
                            DomainEvents.Raise(new CraftingGachasOpeningAnimationComplete());
                        }
                    });
            });
            // Added after Init, so the completion callback is wired before the view appears.
            ViewManager.Instance.AddViewController(openingAnimationController, null);
        }

        #endregion

    }
}
