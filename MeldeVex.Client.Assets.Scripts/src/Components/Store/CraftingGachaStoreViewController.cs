/*
 * Fills the crafting-gacha store tab with two kinds of rows built as child view controllers under
 * the view's items table: owned gachas that cannot be bought, and store listings that can. A
 * refresh first asks CraftingGachaService to update the user's gachas, then fetches the
 * purchasable listings, drops owned gachas that a listing credits, and rebuilds every row.
 * StoreUpdatedEvent and CraftingGachasOpeningAnimationComplete start the same refresh, or set a
 * flag that delays it until the view becomes visible. Row events for an expired timer or a last
 * opened item remove just that row. Domain events are received only between ViewDidAppear and
 * ViewWillDisappear.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using static MeldeVex.Client.Assets.Scripts.Constants.StoreSettings;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    using CraftingGacha = MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha;

    public class CraftingGachaStoreViewController : StoreTabContentViewController, IDomainEventHandler,
                                                    IDomainEventHandler<StoreUpdatedEvent>,
                                                    IDomainEventHandler<CraftingGachasOpeningAnimationComplete>
    {
        /// <summary>
        /// Prefab name passed when instantiating owned, non-purchasable rows; purchasable rows are
        /// instantiated without a name.
        /// </summary>
        const string NonPurchasableItemViewPrefabName = "CraftingGachaItemView";

        #region Public Methods

        public CraftingGachaStoreViewController():base()
        {
        }

        public override StoreTabCategory TabCategory
        {
            get
            {
                return StoreTabCategory.Gachas;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Created in ViewDidLoad; they track every row added so the rows can be unsubscribed and
        /// removed as a group or one at a time.
        /// </summary>
        List<CraftingGachaItemViewController> CraftingGachaItemViewControllers { get; set; }

        List<CraftingGachaNonPurchasableItemViewController> CraftingGachaNonPurchasableItemViewControllers { get; set; }

        /// <summary>
        /// Set when a refresh is requested while the view is hidden; ViewDidBecomeVisible checks it
        /// and UpdateGachasItems clears it.
        /// </summary>
        bool WaitingViewReadyToUpdateItems { get; set; }

        void SetupGachaItemsViewControllers()
        {            
            // On error the callback does nothing, so the rows already shown stay as they were.
            GetItemsToDisplay((Error error, List<CraftingGacha> ownedItems, List<CraftingGachaStoreListing> storeItems) => {

                if (error == null)
                {
                    // Existing rows are cleared first so that repeated refreshes don't add
                    // duplicates.
                    RemoveItems();

                    // The empty-state message appears only when both lists are empty; for example,
                    // zero owned gachas and two listings gives two rows and no message.
                    bool showNoContent = ownedItems.IsNullOrEmpty() && storeItems.IsNullOrEmpty();

                    SetupNoContentView(showNoContent);

                    if (!showNoContent) // If showign no content, no items are shown
                    {
                        // Owned rows are added before store listings.
                        AddItems(ownedItems);
                        AddItems(storeItems);
                    }

                    this.GetView<CraftingGachaStoreView>().ResetScrollPosition();
                }
            });
        }

        /// <summary>
        /// When visible is true, both message texts come from the store configuration; when false,
        /// the message is hidden.
        /// </summary>
        void SetupNoContentView (bool visible)
        {
            if (!visible)
            {
                this.GetView<CraftingGachaStoreView>().HideNoContent();
            }
            else
            {
                string message = StoreConfigurations.Crafting.Gacha.Store.NoContentToShowDescription;
                string messageTop = StoreConfigurations.Crafting.Gacha.Store.NoContentToShowDescriptionTop;

                this.GetView<CraftingGachaStoreView>().ShowNoContent(message, messageTop);
            }
        }

        /// <summary>
        /// Each row is unsubscribed before removal so that a removed row can no longer call back
        /// into this controller.
        /// </summary>
        void RemoveItems()
        {            
            foreach (CraftingGachaItemViewController vc in CraftingGachaItemViewControllers)
            {
                UnregisterItemEventHandlers(vc);
                RemoveChild(vc);
            }

            foreach (CraftingGachaNonPurchasableItemViewController vc in CraftingGachaNonPurchasableItemViewControllers)
            {
                UnregisterItemEventHandlers(vc);
                RemoveChild(vc);
            }

            CraftingGachaItemViewControllers.Clear();
            CraftingGachaNonPurchasableItemViewControllers.Clear();
        }

        /// <summary>
        /// Removes a single row and leaves the others in place; the row event handlers use it.
        /// </summary>
        void RemoveItem(CraftingGachaItemViewController vc)
        {
            UnregisterItemEventHandlers(vc);
            RemoveChild(vc);
            CraftingGachaItemViewControllers.Remove(vc);
        }

        void RemoveItem(CraftingGachaNonPurchasableItemViewController vc)
        {
            UnregisterItemEventHandlers(vc);
            RemoveChild(vc);
            CraftingGachaNonPurchasableItemViewControllers.Remove(vc);
        }

        /// <summary>
        /// Null entries are skipped, so a null listing never creates an empty row.
        /// </summary>
        void AddItems(List<CraftingGachaStoreListing> items)
        {
            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                AddItem(item);
            }
        }

        void AddItems(List<CraftingGacha> items)
        {
            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                AddNonPurchasableItem(item);
            }
        }

        /// <summary>
        /// Steps run in order: parent the row under the items table, give it its listing, enable
        /// deferred removal, attach it as a child, raise its widget depth by this controller's
        /// BaseDepth, then subscribe and track it.
        /// </summary>
        void AddItem(CraftingGachaStoreListing item)
        {
            CraftingGachaItemViewController vc = ViewControllerExtensions.InstantiateUiViewController<CraftingGachaItemViewController>();
            vc.gameObject.InitTransform(this.GetView<CraftingGachaStoreView>().ItemsTableTransform);
            vc.Init(item);
            vc.DeferRemovalUntilParentDidDisappear = true;
            AddChild(vc, null, false);            
            vc.AddWidgetDepth(BaseDepth);
            RegisterItemEventHandlers(vc);
            CraftingGachaItemViewControllers.Add(vc);
        }

        void AddNonPurchasableItem(CraftingGacha item)
        {
            CraftingGachaNonPurchasableItemViewController vc = ViewControllerExtensions.InstantiateUiViewController<CraftingGachaNonPurchasableItemViewController>(NonPurchasableItemViewPrefabName);
            vc.gameObject.InitTransform(this.GetView<CraftingGachaStoreView>().ItemsTableTransform);
            vc.Init(item);
            vc.DeferRemovalUntilParentDidDisappear = true;
            AddChild(vc, null, false);
            vc.AddWidgetDepth(BaseDepth);
            RegisterItemEventHandlers(vc);
            CraftingGachaNonPurchasableItemViewControllers.Add(vc);
        }

        /// <summary>
        /// Only unsubscribes; the rows stay as children and in the lists until ViewDidDisappear
        /// removes them.
        /// </summary>
        void UnregisterItemsEventHandlers()
        {
            foreach (CraftingGachaItemViewController vc in CraftingGachaItemViewControllers)
            {
                UnregisterItemEventHandlers(vc);
            }

            foreach (CraftingGachaNonPurchasableItemViewController vc in CraftingGachaNonPurchasableItemViewControllers)
            {
                UnregisterItemEventHandlers(vc);
            }
        }

        void RegisterItemEventHandlers(CraftingGachaItemViewController item)
        {
            item.TimerExpired += TimerExpiredHandler;
        }

        void RegisterItemEventHandlers(CraftingGachaNonPurchasableItemViewController item)
        {
            item.LastItemOpened += LastNonPurchasableItemOpenedHandler;
        }

        void UnregisterItemEventHandlers(CraftingGachaItemViewController item)
        {
            item.TimerExpired -= TimerExpiredHandler;
        }

        void UnregisterItemEventHandlers(CraftingGachaNonPurchasableItemViewController item)
        {
            item.LastItemOpened -= LastNonPurchasableItemOpenedHandler;
        }

        /// <summary>
        /// Fetches listings first and reads owned unique gachas only on success. For each credited
        /// item of each listing, the first owned gacha with a matching Key is removed. For example,
        /// owned A and B with a listing crediting B leaves only A as an owned row, and B appears
        /// only through the listing. On error, both lists passed on are null.
        /// </summary>
        void GetItemsToDisplay(Action<Error, List<CraftingGacha>, List<CraftingGachaStoreListing>> onComplete)
        {
            CraftingGachaService.Instance.GetPurchasableCraftingGachas((List<CraftingGachaStoreListing> storeItems, Error error) => {

                if (error == null)
                {
                    List<CraftingGacha> ownedItems = CraftingGachaService.Instance.GetOwnedUniqueGachas();

                    foreach(var storeItem in storeItems)
                    {
                    	foreach(var creditedItem in storeItem.CreditedItems)
                    	{
                    		CraftingGacha ownedItem = ownedItems.Find( item=> item.Key == creditedItem.CommodityKey);
                            if (ownedItem != null)
                            {
                                ownedItems.Remove(ownedItem);
                            }
                    	}    
                    }

                    onComplete.SafeCall(error, ownedItems, storeItems);
                }
                else
                {
                    onComplete.SafeCall(error, null, null);
                }
            });
        }

        /// <summary>
        /// Refreshes now if the view is visible; otherwise the refresh waits for
        /// ViewDidBecomeVisible.
        /// </summary>
        void UpdateGachaItemsWhenVisible()
        {
            View view = GetView<CraftingGachaStoreView>();
            if (view.IsVisible)
            {
                UpdateGachasItems();
            }
            else
            {
                // Will update things when the view becomes visible.
                WaitingViewReadyToUpdateItems = true;
            }
        }

        /// <summary>
        /// Clears the pending flag first, so a refresh already under way is not run a second time
        /// when the view becomes visible.
        /// </summary>
        void UpdateGachasItems()
        {
            WaitingViewReadyToUpdateItems = false;
            UIService.Instance.ShowActivityIndicator("Loading");
            CraftingGachaService.Instance.UpdateUserGachas((Error error) =>
                { 
                    // The indicator is hidden before the destroyed-view check, so it is dismissed
                    // even when the result is thrown away.
                    UIService.Instance.HideActivityIndicator();
                    // The request can finish after the view is gone; returning here keeps the
                    // rebuild from touching a destroyed view.
                    if (GetView<CraftingGachaStoreView>().IsInvalidOrDestroyed())
                    {
                        return;
                    }

                    if (error == null)
                    {
                        SetupGachaItemsViewControllers();
                    }
                    else
                    {
                        // On failure the user sees a network alert and the current rows are left
                        // unchanged.
                        AlertService.Instance.AlertGenericNetworkError(error);
                    }
                }, NetworkRequestPriority.High);
        }
        
        #endregion
        
        #region ViewController Lifecycle methods

        /// <summary>
        /// Both lists must exist before UpdateGachasItems runs, because its callback goes through
        /// RemoveItems, which iterates over them.
        /// </summary>
        protected override void ViewDidLoad()
        {
            CraftingGachaItemViewControllers = new List<CraftingGachaItemViewController>();
            CraftingGachaNonPurchasableItemViewControllers = new List<CraftingGachaNonPurchasableItemViewController>();

            GetView<CraftingGachaStoreView>().Init();

            UpdateGachasItems(); // Will populate childs             
        }

        protected override void ViewDidAppear()
        {            
            this.GetView<CraftingGachaStoreView>().ResetScrollPosition();
            // Paired with the unregister call in ViewWillDisappear, so store and animation events
            // are handled only while the view is shown.
            DomainEvents.RegisterDomainEventHandler(this);
        }              

        protected override void ViewDidBecomeVisible()
        {
            if (WaitingViewReadyToUpdateItems)
            {
                // A user gacha distributed event was received when the view was not visible, now it is visible we update the gachas.
                UpdateGachasItems();                
            }
        }

        /// <summary>
        /// Row and domain handlers are removed before the view goes away; the rows themselves are
        /// cleared later in ViewDidDisappear.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            UnregisterItemsEventHandlers();
            DomainEvents.UnregisterDomainEventHandler(this);
        }

        protected override void ViewDidDisappear()
        {
            RemoveItems();
            CraftingGachaItemViewControllers = null;
        }


        #endregion

        #region TabContents Lifecycle methods

        /// <summary>
        /// Tolerates a null view and resets scrolling each time the tab is about to show.
        /// </summary>
        public override void TabContentsWillShow()
        {
            CraftingGachaStoreView v = GetView<CraftingGachaStoreView>();
            if (v!=null)
            {
                v.ResetScrollPosition();
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A store change leads to a full refresh, not to updating single rows.
        /// </summary>
        public void Handle(StoreUpdatedEvent evt)
        {
            UpdateGachaItemsWhenVisible();
        }

        /// <summary>
        /// The sender is the row whose timer expired; the scroll reset then repositions the table
        /// around the gap the row leaves.
        /// </summary>
        void TimerExpiredHandler(object sender, EventArgs args)
        {
            CraftingGachaItemViewController vc = sender as CraftingGachaItemViewController;

            // Will remove component with animation when parent (e.g. contents view) will disappear
            RemoveItem(vc);

            CraftingGachaStoreView view = GetView<CraftingGachaStoreView>();
            if (view != null)
            {
                view.ResetScrollPosition();
            }
        }        

        /// <summary>
        /// After gachas are opened, the owned and listed sets may have changed, so the whole tab is
        /// refreshed.
        /// </summary>
        public void Handle(CraftingGachasOpeningAnimationComplete evt)
        {
            UpdateGachaItemsWhenVisible();
        }

        /// <summary>
        /// Fired by an owned row once its last gacha is opened; that row is removed and the table
        /// repositioned, like an expired listing.
        /// </summary>
        void LastNonPurchasableItemOpenedHandler(object sender, EventArgs args)
        {
            CraftingGachaNonPurchasableItemViewController vc = sender as CraftingGachaNonPurchasableItemViewController;
            RemoveItem(vc);

            CraftingGachaStoreView view = GetView<CraftingGachaStoreView>();
            if (view != null)
            {
                view.ResetScrollPosition();
            }
        }
        #endregion
    }
}
