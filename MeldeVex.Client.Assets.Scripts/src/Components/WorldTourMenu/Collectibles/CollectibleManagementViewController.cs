/*
 * Controls the collectibles management view and relays its two button presses to its own
 * subscribers. Init stores the button text, and ViewDidLoad applies it together with the badge,
 * ribbon and icon. From appearance until disappearance the controller listens for inventory and
 * store domain events to keep the badge and ribbon current. It also opens a single gift box store
 * view controller on request. That store is removed when this view disappears, or when the store
 * closes itself through the callback it was given.
 */
using System;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
	public partial class CollectibleManagementViewController :
		ViewController,
		ICollectibleManagement,
		ICollapsableCollectibleManagement,
		IDomainEventHandler<EntireInventoryUpdatedEvent>,
		IDomainEventHandler<InventoryItemUpdatedEvent>,
		IDomainEventHandler<StoreUpdatedEvent>
	{
		
		#region Public Interface

		public event EventHandler ClaimButtonPressed;
		public event EventHandler MoreCollectiblesButtonPressed;	

		GiftBoxStoreViewController GiftBoxStoreVC
		{
			get;
			set;
		}

		string ButtonText
		{
			get;
			set;
		}

		int StoredBoxesCountBadge
		{
			set
			{
				var view = GetView<CollectibleManagementView>();
				if (view == null)
					return;
				
				view.StoredBoxesCountBadge = value;
			}
		}

		string RibbonText
		{
			set
			{
				var view = GetView<CollectibleManagementView>();
				if (view == null)
					return;
				
				view.RibbonText = value;
			}
		}

		#endregion Public Interface

		#region Public Interface

		public string GiftBoxCommodityKey
		{
			get { return GameConfigurations.GiftBoxes.MoreCollectiblesIconCommodityKey; }
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Call before the view loads, because ButtonText is only read in ViewDidLoad. The depth
		/// waits in ExecuteWhenLoaded until a view exists to take it.
		/// </summary>
		internal void Init(int depth, string buttonText = "GET MORE SOUVENIRS")
		{
			ButtonText = buttonText;

			ExecuteWhenLoaded(() => {
				BaseDepth = depth;
			});
		}

		/// <summary>
		/// All three refreshes run here because the badge and ribbon setters ignore calls made
		/// while no view exists.
		/// </summary>
		protected override void ViewDidLoad()
		{
			var view = GetView<CollectibleManagementView>();
			view.Init(ButtonText);
			
			UpdateGiftBoxCountBadge();
			UpdateRibbon();
			UpdateGiftBoxIcon();
		}

		/// <summary>
		/// Paired with ViewWillDisappear, so each appearance adds exactly one registration and one
		/// subscription per event that the disappearance later removes.
		/// </summary>
		protected override void ViewDidAppear()
		{
			DomainEvents.RegisterDomainEventHandler(this);

			var view = GetView<CollectibleManagementView>();
			view.MoreCollectiblesButtonPressed += MoreCollectiblesButtonPressedHandler;
			view.ClaimButtonPressed += ClaimButtonPressedHandler;
		}

		/// <summary>
		/// Also closes any open gift box store, so the store does not outlive this view.
		/// </summary>
		protected override void ViewWillDisappear()
		{
			DomainEvents.UnregisterDomainEventHandler(this);
			CloseGiftBoxStore();

			var view = GetView<CollectibleManagementView>();
			view.MoreCollectiblesButtonPressed -= MoreCollectiblesButtonPressedHandler;
			view.ClaimButtonPressed -= ClaimButtonPressedHandler;
		}

		/// <summary>
		/// Exactly one button is shown. If mustClaimCollection is true, only Claim appears. If it
		/// is false, only More Collectibles appears.
		/// </summary>
		public void ShowButtons(bool mustClaimCollection, bool animated, Action onComplete = null)
		{
			ShowButtonsInternal(
				mustClaimCollection, 
				!mustClaimCollection, 
				animated, 
				onComplete
			);
		}

		public void HideButtons()
		{
			ShowButtonsInternal(false, false, false, null);
		}

		#endregion Public Methods

		#region Private Methods

		private void MoreCollectiblesButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			MoreCollectiblesButtonPressed.InvokeIfNotNull(this);
		}

		private void ClaimButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			ClaimButtonPressed.InvokeIfNotNull(this);
		}

		/// <summary>
		/// Sets both buttons at once; onComplete runs once each button has finished showing or
		/// hiding.
		/// </summary>
		private void ShowButtonsInternal(bool showClaimButton, bool showMoreCollectiblesButton, bool animated, Action onComplete)
		{
			// Without a view there are no animations to wait on, so onComplete runs immediately.
			var view = GetView<CollectibleManagementView>();
			if (view == null)
			{
				onComplete.SafeCall();
				return;
			}

			var callbackCollector = new CallbackCollector();
			view.ShowClaimButton(showClaimButton, animated, callbackCollector.AddCallback());
			view.ShowMoreCollectiblesButton(showMoreCollectiblesButton, animated, callbackCollector.AddCallback());
			// Both AddCallback calls happen before SetReady. An unanimated or hiding call
			// completes its callback straight away.
			callbackCollector.SetReady(() => onComplete.SafeCall());
		}

		/// <summary>
		/// A second call while a store is open does nothing, so the first locationInfo and depth
		/// are kept. The store gets CloseGiftBoxStore as its close callback, which clears
		/// GiftBoxStoreVC so a later call can open a new one.
		/// </summary>
		public void OpenGiftBoxStore(LocationInfo locationInfo, int? panelDepth)
		{
			//Opens only one store 
			if (GiftBoxStoreVC == null)
			{
				GiftBoxStoreVC = ViewControllerExtensions.InstantiateUiViewController<GiftBoxStoreViewController>(null, true);
				GiftBoxStoreVC.Init(locationInfo, CloseGiftBoxStore);
				Singleton<ViewManager>.Instance.AddViewController(GiftBoxStoreVC);
				if (panelDepth.HasValue)
					GiftBoxStoreVC.BasePanelDepth = panelDepth.Value;
			}
		}

		public void OpenGiftBoxStore(LocationInfo locationInfo)
		{
			OpenGiftBoxStore(locationInfo, null);
		}
		
		public void CloseGiftBoxStore()
		{
			// Clearing the reference after removal is what allows OpenGiftBoxStore to create a
			// store again.
			if (GiftBoxStoreVC != null)
			{
				Singleton<ViewManager>.Instance.RemoveViewController(GiftBoxStoreVC);
				GiftBoxStoreVC = null;
			}
		}
			
		public void Handle(InventoryItemUpdatedEvent evt)
		{
			// Only single-item updates for gift box keys refresh the badge here. When the flag
			// marks an entire-inventory update, the EntireInventoryUpdatedEvent handler recomputes
			// the full count instead.
			if (!evt.EntireInventoryUpdated && evt.CommodityKey.IsCommodityKeyGiftBox())
			{
				UpdateGiftBoxCountBadge();
			}
		}

		public void Handle(EntireInventoryUpdatedEvent evt)
		{
			UpdateGiftBoxCountBadge();
		}

		public void Handle(StoreUpdatedEvent evt)
		{
			UpdateRibbon();
		}

		void UpdateGiftBoxCountBadge()
		{
			// The setter drops the value if no view exists yet.
			StoredBoxesCountBadge = Singleton<InventoryService>.Instance.GetAllGiftBoxesCount();
		}

		/// <summary>
		/// Sale takes priority over new boxes. If one box is on sale and another is new, the ribbon
		/// reads "Sale". With neither, String.Empty is passed.
		/// </summary>
		void UpdateRibbon()
		{
			if (IsGiftBoxSaleActive())
			{
				RibbonText = "Sale";
			}
			else if (AreThereNewBoxes())
			{
				RibbonText = GetNewBoxRibbonText();
			}
			else
			{
				RibbonText = String.Empty;
			}
		}

		void UpdateGiftBoxIcon()
		{
			var commodityKey = GiftBoxCommodityKey;
			if (!String.IsNullOrEmpty(commodityKey))
			{
				// The loaded texture arrives in a callback, so the callback checks both the
				// controller and the view before assigning it.
				Components.WorldTourMenu.ShowRewardSummaryView.GiftBoxAssetHelper.GetIcon(commodityKey, (Texture asset) => {
					if (this.IsInvalidOrDestroyed())
						return;

					var view = GetView<CollectibleManagementView>();
					if (view != null)
					{
						view.GiftBoxTexture = asset;
					}
				});
			}
		}

		bool IsGiftBoxSaleActive()
		{
			return Singleton<GiftBoxService>.Instance.GetPurchasableBoxes().Any(box => box.IsOnSale);
		}

		bool AreThereNewBoxes()
		{
			return Singleton<GiftBoxService>.Instance.GetPurchasableBoxes().Any(box => box.IsNewItem);
		}

		/// <summary>
		/// Uses the first new box found. If it has no banner text, or no box is found, the ribbon
		/// falls back to "New Box".
		/// </summary>
		string GetNewBoxRibbonText()
		{
			var listing = Singleton<GiftBoxService>.Instance.GetPurchasableBoxes().Find(box => box.IsNewItem);
			return (listing != null && !String.IsNullOrEmpty(listing.BannerText)) ? listing.BannerText : "New Box";
		}

		#endregion Private Methods
	}
}
