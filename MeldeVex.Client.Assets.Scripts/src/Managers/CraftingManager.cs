/*
 * Drives the crafting screens: the crafting menu, a prize-plan popup and a letter-description
 * popup, each held in a property that is non-null only while that view is on screen, and it offers
 * a world tour menu prompt. As a prompt provider, GetPromptsReady refreshes the available prize
 * plans, and ShowPrompt shows the newest unlocked plans (at most four) in the prize-plan popup and
 * then clears the unlocked list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Models.Crafting;
using System;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public class CraftingManager : Singleton<CraftingManager>, IWorldTourMenuPromptProvider
    {
        #region Properties

        private CraftingViewController CraftingVC { get; set; }
        private CraftingPrizePlanPopupViewController CraftingPrizePlanPopupVC { get; set; }
        private CraftingLetterDescriptionPopupViewController CraftingLetterDescriptionPopupVC { get; set; }

        /// <summary>
        /// Keeps only the last four entries. With 6 plans, itemsToSkip is 2 and the entries at
        /// indexes 2 to 5 come back as a new list. With fewer than four, the service's own list
        /// instance is returned, not a copy.
        /// </summary>
        private List<PrizePlanDto> PrizePlansToDisplay
        {
            get
            {
                const int maxToDisplay = 4;
                List<PrizePlanDto> prizePlanDtos = CraftingService.Instance.NewlyUnlockedPrizePlans;
                if (prizePlanDtos.Count < maxToDisplay)
                {
                    return prizePlanDtos;
                }

                int itemsToSkip = Mathf.Max(0, prizePlanDtos.Count - maxToDisplay);
                return prizePlanDtos.Skip(itemsToSkip).ToList();
            }
        }

        #endregion

        #region Crafting Menu View

        /// <summary>
        /// The guard blocks a second menu while CraftingVC is set, so CloseCraftingMenu must run
        /// before the menu can open again. The menu always opens on the PrizePlans tab.
        /// </summary>
        internal void OpenCraftingMenu(bool openedFromWorldTourMenu, string openContext)
        {
            if (CraftingVC != null)
            {
                WoFDebug.Assert(false, "Crafting Menu already opened.");
                return;
            }

            CraftingConstants.CraftingTabCategory openToTab = CraftingConstants.CraftingTabCategory.PrizePlans;

            CraftingVC = ViewControllerExtensions.InstantiateUiViewController<CraftingViewController>();
            CraftingVC.Init(openToTab, CloseCraftingView, openContext);

            if (openedFromWorldTourMenu)
            {
                ViewManager.Instance.TransitionToViewController(CraftingVC);
            }
            else
            {
                ViewManager.Instance.AddViewController(CraftingVC);
            }
        }

        /// <summary>
        /// Given to the menu as its close callback. It does not remove the view or clear
        /// CraftingVC; it only starts a manual transition back to the root game state without the
        /// intro animation.
        /// </summary>
        private void CloseCraftingView()
        {
            if (CraftingVC == null)
                return;

            ViewManager.Instance.ManualTransition(() => GameManager.Instance.ReturnToRootState(showIntroAnimation:false));
        }

        /// <summary>
        /// Clearing CraftingVC after removing the view lets a later OpenCraftingMenu pass its
        /// guard.
        /// </summary>
        internal void CloseCraftingMenu()
        {
            if (CraftingVC == null)
                return;

            ViewManager.Instance.RemoveViewController(CraftingVC);
            CraftingVC = null;
        }

        /// <summary>
        /// The regular inventory is checked before the buff inventory, so a key found in both gets
        /// the regular commodity's icon. Returns null when neither inventory knows the key.
        /// </summary>
        public string GetPrizeRewardIconName(string commodityKey)
        {
            var commodity = InventoryService.Instance.FindCommodity(commodityKey);
            if (commodity != null)
            {
                return commodity.IconName;
            }

            var buffCommodity = BuffInventoryService.Instance.FindBuffCommodity(commodityKey);
            if (buffCommodity != null)
            {
                return buffCommodity.IconName;
            }

            return null;
        }
        #endregion

        #region Prize Plan Batch Details Popup

        /// <summary>
        /// Only one popup exists at a time. If one is already showing, the new plans are not shown
        /// and onComplete runs at once.
        /// </summary>
        public void ShowPrizePlansPopup(List<PrizePlanDto> prizePlans,Action onComplete = null)
        {
            if (CraftingPrizePlanPopupVC == null)
            {
                CraftingPrizePlanPopupVC = ViewControllerExtensions
                    .InstantiateUiViewController<CraftingPrizePlanPopupViewController>();

                ViewManager.Instance.AddViewController(CraftingPrizePlanPopupVC);

                // The popup is removed before onComplete runs, so the callback can open another
                // popup.
                CraftingPrizePlanPopupVC.Init(prizePlans, () =>
                {
                    ClosePrizePlanPopup();
                    CoEx.SafeCall(onComplete);
                });
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }

        private void ClosePrizePlanPopup()
        {
            if (CraftingPrizePlanPopupVC != null)
            {
                ViewManager.Instance.RemoveViewController(CraftingPrizePlanPopupVC);
                CraftingPrizePlanPopupVC = null;
            }
        }

        #endregion

        #region Letter Description Popup

        /// <summary>
        /// While a popup is already open, further calls do nothing and the new ingredient is
        /// ignored.
        /// </summary>
        public void ShowLetterDescriptionPopup(Ingredient ingredient)
        {
            if (CraftingLetterDescriptionPopupVC == null)
            {
                CraftingLetterDescriptionPopupVC = ViewControllerExtensions
                    .InstantiateUiViewController<CraftingLetterDescriptionPopupViewController>();

                ViewManager.Instance.AddViewController(CraftingLetterDescriptionPopupVC);

                CraftingLetterDescriptionPopupVC.Init(ingredient, CloseLetterDescriptionPopup);
            }
        }

        public void CloseLetterDescriptionPopup()
        {
            if (CraftingLetterDescriptionPopupVC != null)
            {
                ViewManager.Instance.RemoveViewController(CraftingLetterDescriptionPopupVC);
                CraftingLetterDescriptionPopupVC = null;
            }
        }
        #endregion

        #region IWorldTourMenuPromptProvider

        public WorldTourMenuPromptProviderPriority Priority => WorldTourMenuPromptProviderPriority.Major;

        public void GetPromptsReady(Action onComplete)
        {
            // onComplete runs whether or not the update fails, because the error is dropped.
            CraftingService.Instance.UpdateAvailablePrizePlans(error => CoEx.SafeCall(onComplete), priority: NetworkRequestPriority.High);
        }

        public void ShowPrompt(Action<WorldTourMenuPromptProviderResults> onComplete)
        {
            List<PrizePlanDto> prizePlanDtos = PrizePlansToDisplay;
            // With nothing to show, the result's first flag is false; after the popup closes it is
            // true.
            if (prizePlanDtos.IsNullOrEmpty())
            {
                CoEx.SafeCall(onComplete, new WorldTourMenuPromptProviderResults(false, true, false));
                return;
            }

            ShowPrizePlansPopup(prizePlanDtos, () =>
            {
                CoEx.SafeCall(onComplete, new WorldTourMenuPromptProviderResults(true, true, false));
                // Runs after onComplete, so the unlocked list is cleared only once the popup has
                // closed, and the next ShowPrompt finds nothing unless more plans unlock.
                CraftingService.Instance.ResetUnlockedPrizePlans();
            });
        }

        #endregion
    }
}
