/*
 * Crafting showcase button. Its badge adds unseen prize plans, unseen redeemable prize plans and
 * owned crafting gachas. It refreshes the button whenever inventory, prize plans or gacha counts
 * change, on top of the base class's achievement refresh. Pressing it hides any tutorial prompt
 * and requests the crafting menu state.
 */
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelCraftingButtonViewController : WorldTourMenuPanelButtonViewController,
        IDomainEventHandler<EntireInventoryUpdatedEvent>,
        IDomainEventHandler<CraftingPrizePlansUpdatedEvent>,
        IDomainEventHandler<OwnedCraftingGachasCountUpdatedEvent>
    {
        public WorldTourMenuPanelCraftingButtonViewController()
        {
        }

        public override string FeatureName
        {
            get { return "Vanna's Showcase"; }
        }

        public override int FeatureLevelGate
        {
            get { return GameConfigurations.Crafting.MenuEntryElevel; }
        }

        public override string ButtonIconSpriteName
        {
            get { return "icon_showcase"; }
        }

        public override int BadgeCount
        {
            // Re-summed on each read: 2 unseen plans, 1 unseen redeemable plan and 3 gachas give a
            // badge of 6.
            get { return CraftingService.Instance.UnseenPrizePlans.Count +
                         CraftingService.Instance.UnseenRedeemablePrizePlans.Count +
                         CraftingGachaService.Instance.GetPlayerCraftingGachaCount();
            }
        }

        public override void GoToFeature()
        {
            // Any open tutorial prompt is hidden before the state change.
            TutorialService.Instance.HidePrompt();
            GameManager.Instance.RequestState("CraftingMenu");
        }

        /// <summary>
        /// Each of these handlers recomputes the whole view state; none of them reads its event
        /// payload.
        /// </summary>
        public void Handle(CraftingPrizePlansUpdatedEvent evt)
        {
            UpdateViewState();
        }

        public void Handle(EntireInventoryUpdatedEvent evt)
        {
            UpdateViewState();
        }

		public void Handle(OwnedCraftingGachasCountUpdatedEvent evt)
		{
			UpdateViewState();
		}
    }
}
