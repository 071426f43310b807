/*
 * Runs the first-time crafting tutorial in order: the crafting-menu prompt, then a server grant of
 * tutorial ingredients, an inventory refresh, a reward animation, and finally the
 * first-crafting-item prompt. ShowCraftingTutorial must be called first, because it stores the
 * Config that later steps read. Network failures show a retry alert. Accept repeats the failed
 * call, and any other button stops the chain without calling onComplete. A redeemed tutorial
 * recipe skips the animation and goes straight to the item prompt.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Common.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;
using Errors = MeldeVex.Common.Constants.Errors;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public partial class CraftingPrizePlanTutorialManager
    {
        #region Properties

        private CraftingPrizePlanTutorialConfig Config { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// When the plan was already granted, the menu prompt is completed without being shown, and
        /// the ingredient step still runs.
        /// </summary>
        public void ShowCraftingTutorial(CraftingPrizePlanTutorialConfig config)
        {
            Config = config;

            if (!Config.PrizePlanAlreadyGranted)
            {
                ShowCraftingMenuTutorial(GetIngredientsAndShowFirstCraftingItemTutorial);
            }
            else
            {
                TutorialService.Instance.CompletePrompt(TutorialPrompt.OpenedCraftingMenu, true);
                // Deferred to the end of the next frame, after the OpenedCraftingMenu prompt has been
                // marked complete.
                GameManager.Instance.DeferToEndOfNextFrame(GetIngredientsAndShowFirstCraftingItemTutorial);
            }
        }

        private void ShowCraftingMenuTutorial(System.Action onComplete = null)
        {
            TutorialService.Instance.ShowPrompt("Tut_OpenedCraftingMenu", 
                () =>
                {
                    TutorialService.Instance.CompletePrompt(TutorialPrompt.OpenedCraftingMenu, true);
                    // The prompt is marked complete before the next step starts.
                    onComplete.SafeCall();
                });
        }

        private void GetTutorialIngredients(System.Action<InventoryAdjustmentDto> onComplete = null)
        {
            CraftingService.Instance.GetTutorialIngredients((_, error) =>
            {
                if (error != null)
                {
                    // An already-redeemed tutorial recipe is not an error here. It reports null,
                    // which the caller treats as having nothing to animate.
                    if (error.ErrorCode == Errors.Crafting.FtueRecipeAlreadyRedeemed.ErrorCode)
                    {
                        onComplete.SafeCall(null);
                        return;
                    }

                    AlertService.Instance.AlertGenericNetworkErrorWithRetryDecision(error, alertResponse =>
                    {
                        if (alertResponse.ButtonTypePressed == AlertButtonType.Accept)
                        {
                            GetTutorialIngredients(onComplete);
                        }
                    });

                    return;
                }

                // The ingredients are granted, but the adjustments are handed on only after the
                // inventory refresh succeeds.
                UpdateInventory(_, onComplete);
            });
        }

        /// <summary>
        /// response is captured, so retries after a failed refresh still pass on the adjustments
        /// from the original grant.
        /// </summary>
        private void UpdateInventory(InventoryTransactionResponse response, System.Action<InventoryAdjustmentDto> onComplete = null)
        {
            InventoryService.Instance.UpdateInventory(error =>
            {
                if (error != null)
                {
                    AlertService.Instance.AlertGenericNetworkErrorWithRetryDecision(error, alertResponse =>
                    {
                        if (alertResponse.ButtonTypePressed == AlertButtonType.Accept)
                        {
                            UpdateInventory(response, onComplete);
                        }
                    });

                    return;
                }

                onComplete.SafeCall(response.Adjustments);
            });
        }

        private void GetIngredientsAndShowFirstCraftingItemTutorial()
        {
            // Bail out early if the tutorial is complete in case the system is calling the tutorial near the end but the flags didn't update yet
            if (TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.FirstCraftingItem))
            {
                return;
            }

            // The indicator is hidden once the input blocker is in place on the animation path, or
            // at once when there is nothing to animate.
            UIService.Instance.ShowActivityIndicator(CraftingConstants.CraftingScreen.CraftingTutorialIngredientsLoadingText, true);

            GetTutorialIngredients(adjustments =>
            {
                if (adjustments != null)
                {
                    // Blocks input during the reward animation. It is removed in the animation's
                    // completion callback, just before the item prompt.
                    var inputBlocker = ViewControllerExtensions.InstantiateUiViewController<InputBlockerViewController>();
                    ViewManager.Instance.AddViewController(inputBlocker, () =>
                    {
                        UIService.Instance.HideActivityIndicator();
                    });

                    PlayTutorialRewardAnimation(adjustments, () =>
                    {
                        ViewManager.Instance.RemoveViewController(inputBlocker);
                        ShowFirstCraftingItemTutorial();
                    });
                }
                else
                {
                    UIService.Instance.HideActivityIndicator();
                    ShowFirstCraftingItemTutorial();
                }
            });
        }

        /// <summary>
        /// Hands the granted letters to the screen's reward animation, one entry per unit granted.
        /// Granted commodities that are not ingredients are left out.
        /// </summary>
        private void PlayTutorialRewardAnimation(InventoryAdjustmentDto adjustments, System.Action onComplete)
        {
            var ingredients = new List<Ingredient>();
            foreach (var adjustment in adjustments.Adjustments)
            {
                var ingredient = InventoryService.Instance.FindCommodity(adjustment.CommodityKey) as Ingredient;
                if (ingredient == null)
                {
                    continue;
                }

                // Each unit becomes its own entry. For example, an adjustment of 3 for one letter
                // adds that letter three times, and a quantity of zero or less adds none.
                for (int i = 0; i < adjustment.Quantity; i++)
                {
                    ingredients.Add(ingredient);
                }
            }

            // Config must supply this callback, and it has to call onComplete for the tutorial to
            // continue.
            Config.PlayTutorialRewardAnimation(ingredients, onComplete);
        }

        /// <summary>
        /// Returns true, meaning the prompt should be treated as done, if the config id is missing,
        /// if any prize-plan prizes exist, or if the tutorial plan cannot be redeemed. It returns
        /// false only when none of these hold.
        /// </summary>
        private bool TutorialPrizePlanIsAlreadyCrafted()
        {
            var tutorialPrizePlanId = GameConfigurations.Crafting.TutorialPrizePlanId;
            if (tutorialPrizePlanId == null)
            {
                WoFDebug.Assert(false, "Tutorial prize plan id config must not be null!");
                return true;
            }

            if (CraftingService.Instance.PrizePlanPrizes.Count > 0)
            {
                return true;
            }

            var isRedeemable = CraftingService.Instance.IsPrizePlanRedeemable(tutorialPrizePlanId);
            if (!isRedeemable)
            {
                return true;
            }

            return false;    
        }

        private void ShowFirstCraftingItemTutorial()
        {
            var tutorialPrizePlanId = GameConfigurations.Crafting.TutorialPrizePlanId;
            // A missing id stops here without completing the prompt, unlike the already-crafted
            // case below.
            if (tutorialPrizePlanId == null)
            {
                WoFDebug.Assert(false, "Tutorial prize plan id config must not be null!");
                return;
            }

            if (TutorialPrizePlanIsAlreadyCrafted())
            {
                TutorialService.Instance.CompletePrompt(TutorialPrompt.FirstCraftingItem, true);
                return;
            }

            // TutorialPromptPreInit is called without a null check, so a config with a target
            // transform must also set it. Closing the targeted prompt completes it. Without a
            // target the prompt is completed without being shown.
            if (Config.TutorialPromptTransform != null)
            {
                Config.TutorialPromptPreInit();
                TutorialService.Instance.ShowPromptWithTarget("Tut_FirstCraftingItem",
                    Config.TutorialPromptTransform,
                    Config.TutorialPromptCustomArrowPosition, null, null, () =>
                    {
                        TutorialService.Instance.CompletePrompt(TutorialPrompt.FirstCraftingItem, true);
                    });
            }
            else
            {
                TutorialService.Instance.CompletePrompt(TutorialPrompt.FirstCraftingItem, true);
            }
        }

        #endregion
    }
}
