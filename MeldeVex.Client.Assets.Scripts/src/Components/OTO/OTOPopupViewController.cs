/*
 * Fills an OTOPopupView from a OneTimeOfferStoreListing and routes its buttons to callbacks
 * supplied by the caller. Init stores the listing and callbacks right away but defers view work
 * until the view is loaded, then sets the texture and labels through SetupPopup. The view's three
 * events are subscribed in ViewDidAppear and removed in ViewWillDisappear, and both cancel and
 * back lead to the same onCancel action.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.OTO
{
	public class OTOPopupViewController : ViewController
	{
		private OneTimeOfferStoreListing StoreListing { get; set; }
		private bool IsCancellationPopup { get; set; }
		private Action PurchaseOffer { get; set; }
		private Action PopupCancel { get; set; }

		public override NavigationHeaderStateRequest GetHeaderStateRequest()
		{
			return new NavigationHeaderStateRequest(HeaderConfig.Collapsed(), false);
		}

		internal void Init(OneTimeOfferStoreListing storeListing, Texture2D popupTexture,
			bool isCancellationPopup, Action onAction, Action onCancel)
		{
			this.StoreListing = storeListing;
			this.PopupCancel = onCancel;
			this.PurchaseOffer = onAction;
			ExecuteWhenLoaded(() =>
			{
				OTOPopupView view = this.GetView<OTOPopupView>();
				view.Init();
				view.Texture = popupTexture;
				this.SetupPopup(isCancellationPopup);
			});
		}

		private void SetupPopup(bool isCancellationPopup)
		{
			var view = this.GetView<OTOPopupView>();
			string price = StoreListing.GetDisplayPriceFormatted(true);
			view.Price = price;
			
			// A listing with a non-null OriginalListing counts as on sale, and the sale labels are
			// filled from both listings. For example, an old price of $9.99, a new price of $4.99
			// and DiscountPercentage 50 give "50% off!" and "Normally a $9.99 value, now just
			// $4.99!".
			bool isOnSale = (StoreListing.OriginalListing != null);
			view.IsOnSale = isOnSale;
			
			if (isOnSale)
			{
				string oldPrice = StoreListing.OriginalListing.GetDisplayPriceFormatted(true);
				view.OldPrice = oldPrice;
				view.Discount = string.Format(OTOConstants.Popup.DiscountFormatted, StoreListing.DiscountPercentage);
				
				// Cancellation popups skip the price description and popup description, so those
				// labels keep whatever text they already had.
				if (!isCancellationPopup)
				{
					view.PriceDescription = string.Format(OTOConstants.Popup.PriceDescriptionFormatted, oldPrice, price);
				}
			}
			
			if (!isCancellationPopup)
			{
				view.PopupDescription = StoreListing.PopupDescription;
			}
		}

		protected override void ViewDidLoad()
		{
			AddViewControllerPanel(UISettings.BaseDepths.OTODepths.OTOPopupDepth, true);
		}

		protected override void ViewDidAppear()
		{
			OTOPopupView view = this.GetView<OTOPopupView>();
			view.ActionButtonPressed += ActionButtonPressedHandler;
			view.CancelButtonPressed += CancelButtonPressedHandler;
			view.BackButtonPressed += BackButtonPressedHandler;
		}

		/// <summary>
		/// Unsubscribing here pairs with ViewDidAppear, so a view that appears again does not get a
		/// second copy of each handler.
		/// </summary>
		protected override void ViewWillDisappear()
		{
			OTOPopupView view = this.GetView<OTOPopupView>();
			view.ActionButtonPressed -= ActionButtonPressedHandler;
			view.CancelButtonPressed -= CancelButtonPressedHandler;
			view.BackButtonPressed -= BackButtonPressedHandler;
		}

		protected virtual void ActionButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			PurchaseOffer.SafeCall();
		}

		protected virtual void CancelButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			this.PopupCancel.SafeCall();
		}

		protected virtual void BackButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			this.PopupCancel.SafeCall();
		}
	}
}
