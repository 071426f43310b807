/*
 * Shows the ingredient collection screen. On load it adds a panel and a help button, takes every
 * ingredient from the inventory service sorted by SortOrder, and passes them to the view. While
 * the screen is visible, a tile press opens a description popup through the crafting manager and
 * back runs the dismiss callback given to Init. Hiding the screen closes that popup.
 */
using System;
using System.Linq;

using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
	public class IngredientsCollectionViewController : ViewController
	{
		#region Properties

		private Action DismissView { get; set; }

		#endregion
		#region NavigationRequestProvider

		public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

		public override NavigationHeaderStateRequest GetHeaderStateRequest()
		{
			return new NavigationHeaderStateRequest(HeaderConfig.MinimizedCurrencies());
		}

		#endregion
		#region Lifecycle
		public void Init(Action onDismiss)
		{
			DismissView = onDismiss;
		}

		protected override void ViewDidLoad()
		{
			AddViewControllerPanel(UISettings.BaseDepths.CraftingDepths.CraftingCollectionBasePanelDepth, true);

			var view = GetView<IngredientsCollectionView>();

			var helpButtonSpawnContainer = view.HelpButtonSpawnContainer;
			var helpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(helpButtonSpawnContainer.transform);
			helpButtonVC.Setup(HelpShiftSettings.CraftingId, helpButtonSpawnContainer, false, true);

			// Sorts ascending by SortOrder, for example 3, 1, 2 becomes 1, 2, 3; ingredients with
			// equal values keep their inventory order because OrderBy is stable.
			var ingredients = Singleton<InventoryService>.Instance.AllIngredients.OrderBy(item => item.SortOrder).ToList();
			view.Init(ingredients);
		}

		
		protected override void ViewDidAppear()
		{
			var view = GetView<IngredientsCollectionView>();
			view.BackButtonPressed += BackButtonPressedHandler;
			view.LetterPressed += ViewOnLetterPressed;
		}

		protected override void ViewWillDisappear()
		{
			var view = GetView<IngredientsCollectionView>();
			view.BackButtonPressed -= BackButtonPressedHandler;
			view.LetterPressed -= ViewOnLetterPressed;

			// Closes the description popup when the screen goes away so it does not linger over
			// the next screen.
			Singleton<CraftingManager>.Instance.CloseLetterDescriptionPopup();
		}

		private void ViewOnLetterPressed(object sender, LetterPressedEventArgs args)
		{
			// The key is looked up again here; if the result is not an Ingredient (or is null),
			// the cast gives null and no popup opens.
			var ingredient = Singleton<InventoryService>.Instance.FindCommodity(args.LetterCommodityKey) as Ingredient;

			if (ingredient != null)
			{
				Singleton<CraftingManager>.Instance.ShowLetterDescriptionPopup(ingredient);
			}
		}
		#endregion

		#region Event Handlers

		private void BackButtonPressedHandler(object sender, EventArgs args)
		{
			DismissView.SafeCall();
		}

		#endregion
	}
}
