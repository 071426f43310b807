/*
 * Binds an InventoryCounterView to the inventory service. While the view is on screen, the
 * controller listens for inventory item events and for the view's plus button. It refreshes the
 * counter when an event's commodity key matches the view's, and it re-raises presses as
 * CommodityPurchaseButtonPressed, with CommodityPurchaseButtonEventArgs carrying that key. The
 * property setters forward straight to the view, so they need it loaded.
 * SuppressInventoryUpdateEventHandler lets a caller hold the display still while inventory
 * changes, and AnimateCounterFrom can then show the change from a chosen old value.
 */
using System;

using UnityEngine;

using TorneVik.Client.Services;

using TorneVik.Common;

using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;



namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{   
    public class CommodityPurchaseButtonEventArgs : EventArgs
    {
        public CommodityPurchaseButtonEventArgs(string commodityKey)
        {
            CommodityKey = commodityKey;
        }    

        public string CommodityKey { get; private set; }
    }

    public class InventoryCounterViewController : ViewController, IDomainEventHandler, IDomainEventHandler<EntireInventoryUpdatedEvent>, IDomainEventHandler<InventoryItemUpdatedEvent>
    {


        public event EventHandler<CommodityPurchaseButtonEventArgs> CommodityPurchaseButtonPressed;

        public bool  ShortCurrency 
        {
            set
            {
                this.GetView<InventoryCounterView>().ShortCurrency = value;
            }
        }

        /// <summary>
        /// While true, item update events are ignored and the counter keeps its current text until
        /// UpdateCounterDisplay is called.
        /// </summary>
        public bool SuppressInventoryUpdateEventHandler { get; set;}

        public bool ButtonEnabled 
        {
            get 
            {
                return this.GetView<InventoryCounterView>().ButtonEnabled;
            }
            set
            {
                this.GetView<InventoryCounterView>().ButtonEnabled = value;
            }
        }

        public bool SaleBadgeEnabled
        {
            set
            {
                this.GetView<InventoryCounterView>().SaleBadgeEnabled = value;
            }
        }


        protected override void ViewDidLoad()
        {
            // Later members call GetView without a null check, so this checks early that the view
            // exists.
            WoFDebug.Assert(GetView<InventoryCounterView>());
        }


        protected override void ViewWillAppear ()
        {
            DomainEvents.RegisterDomainEventHandler (this);
			GetView<InventoryCounterView>().InventoryItemButtonHandler += InventoryItemButtonHandler;
			// Refreshes after subscribing so the counter is current on appearance, covering any
			// events missed while it was off screen.
			UpdateCounterDisplay();
        }

        protected override void ViewDidDisappear ()
        {
            // Mirrors ViewWillAppear, so repeated appear and disappear cycles do not stack
            // handlers.
            DomainEvents.UnregisterDomainEventHandler (this);
			GetView<InventoryCounterView>().InventoryItemButtonHandler -= InventoryItemButtonHandler;
        }


        public virtual void Handle (InventoryItemUpdatedEvent evt)
        {
            if(SuppressInventoryUpdateEventHandler)
            {
                return;
            }

			// Events for other commodities are ignored, so several counters can listen to the same
			// event stream.
			if(evt.CommodityKey ==  GetView<InventoryCounterView>().CommodityKey)
            {
                UpdateCounterDisplay();
            }
        }

        /// <summary>
        /// Does nothing here. Subclasses can override it, since the method is virtual.
        /// </summary>
        public virtual void Handle (EntireInventoryUpdatedEvent evt)
        {
        }



		public virtual void UpdateCounterDisplay()
		{
			InventoryCounterView counterView = GetView<InventoryCounterView>();
			
			// Assigning InventoryItem leaves the choice between writing the text and morphing it
			// to the view's setter.
			counterView.InventoryItem = Singleton< InventoryService >.Instance.FindCommodity(counterView.CommodityKey);
		}

        /// <summary>
        /// Shows previousQuantity and refreshes, so a visible counter morphs from it to the
        /// current count.
        /// </summary>
        public void AnimateCounterFrom(int previousQuantity)
        {
            // Setting Quantity gives the view a known earlier value. Example: with
            // previousQuantity 40 and 100 owned, a visible counter counts from 40 up to 100 and
            // plays the update animation, while a hidden one just shows 100.
            GetView<InventoryCounterView>().Quantity = previousQuantity;
            UpdateCounterDisplay();
        }

        protected virtual void InventoryItemButtonHandler (object sender, EventArgs args)
        {
			// Wraps the view's plain press in args holding this counter's commodity key. The
			// sender passes through unchanged.
			CommodityPurchaseButtonHandler (sender, new CommodityPurchaseButtonEventArgs (GetView<InventoryCounterView>().CommodityKey));
        }

        protected void CommodityPurchaseButtonHandler (object sender, CommodityPurchaseButtonEventArgs args)
        {
            CommodityPurchaseButtonPressed.InvokeIfNotNull(sender, args);            
        }


        #region Self Orienting

        public OrientationInfo IconOrientation
        {
            get
            {
				return GetView<InventoryCounterView>().IconOrientation;
            }
        }

        public OrientationInfo WidgetOrientation
        {
            get
            {
                // Uses the whole view's transform, whereas IconOrientation covers the icon alone.
                return GetView<InventoryCounterView>().transform.GetOrientationInfo();
            }
        }
        #endregion
    }
}
