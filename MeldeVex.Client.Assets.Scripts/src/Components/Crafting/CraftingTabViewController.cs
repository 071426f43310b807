/*
 * Runs a crafting tab with a filter button that cycles through prize-plan types and a scroll list
 * that subclasses fill. ViewDidLoad sets the fixed filter order and labels the button. While the
 * view is shown, each press advances the index, relabels the button and schedules a scroll
 * refresh. UpdateScrollView waits until the end of the frame, calls the abstract
 * UpdateScrollViewItems with the current filter, then resets the scroll view and has the table
 * repositioned. Helper methods parent child controllers under the scroll table and move the
 * next-destination placeholder into or out of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Crafting;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public abstract class CraftingTabViewController : CraftingTabContentViewController
    {
        /// <summary>
        /// Presses step through the filters in this list's order. CurrentFilterIndex starts at 0,
        /// so Undefined is the first filter shown.
        /// </summary>
        private List<PrizePlanType> PrizePlanTypeFilters { get; set; }

        private int CurrentFilterIndex { get; set; }

        protected override void ViewDidLoad()
        {
            // We want filters in a particular order (left to right)
            PrizePlanTypeFilters = new List<PrizePlanType>()
            {
                PrizePlanType.Undefined,
                PrizePlanType.GamePlay,
                PrizePlanType.Wedge,
                PrizePlanType.VanityFrame
            };

            // The view's Init binds the button click to FilterButtonPressed, which ViewDidAppear
            // subscribes to.
            GetView<CraftingTabView>().Init();

            UpdateFilterButton();
        }

        protected override void ViewDidAppear()
        {
            // Subscribed on appear and removed on will-disappear, so presses only count while the
            // tab is shown and the handler is not added twice across repeated appearances.
            GetView<CraftingTabView>().FilterButtonPressed += FilterButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            GetView<CraftingTabView>().FilterButtonPressed -= FilterButtonPressedHandler;
        }

        private void FilterButtonPressedHandler(object sender, EventArgs args)
        {
            UpdateFilter();
        }

        /// <summary>
        /// Increments first, then takes the modulo: with four filters, index 3 becomes 4 % 4 = 0,
        /// wrapping from VanityFrame back to Undefined.
        /// </summary>
        private void UpdateFilter()
        {
            // Update the current filter index, and wrap if we reach the end
            CurrentFilterIndex = ++CurrentFilterIndex % PrizePlanTypeFilters.Count;

            // Update the filter button
            UpdateFilterButton();

            // Update the scroll view
            UpdateScrollView();
        }

        private void UpdateFilterButton()
        {
            PrizePlanType currentFilter = PrizePlanTypeFilters[CurrentFilterIndex];
            // Update the label
            CraftingTabView view = GetView<CraftingTabView>();
            view.FilterButtonType = currentFilter;
        }

        protected void UpdateScrollView(bool forceUpdate = false)
        {
            // The refresh runs at the end of the frame, so each call reads the filter index
            // current at that time, not the one when it was scheduled.
            GameManager.Instance.DeferToEndOfFrame(()=>
            {
                CraftingTabView view = GetView<CraftingTabView>();

                // View may have been destroyed by the time we get here
                if (view.IsInvalidOrDestroyed())
                {
                    return;
                }

                // forceUpdate is passed through unchanged; the subclass decides what it means.
                UpdateScrollViewItems(PrizePlanTypeFilters[CurrentFilterIndex], forceUpdate);

                // Runs after the items change so that NGUI's UITable lays out the added or toggled
                // children again on its next update.
                view.ResetScrollView();
                view.ScrollTable.repositionNow = true;
            });
        }
        
        protected abstract void UpdateScrollViewItems(PrizePlanType prizePlanType, bool forceUpdate = false);

        /// <summary>
        /// Reparents the item under the scroll table first so the table lays it out, then registers
        /// it as a child controller with its transform.
        /// </summary>
        protected void AddItemToScrollView(ViewController item)
        {
            CraftingTabView view = GetView<CraftingTabView>();
            item.ResetTransformToNewParent(view.ScrollTable.transform);
            AddChild(item, item.transform);
        }

        /// <summary>
        /// Only calls RemoveChild; whether the item also leaves the table's layout depends on that
        /// call.
        /// </summary>
        protected void RemoveItemFromScrollView(ViewController item)
        {
            RemoveChild(item);
        }

        /// <summary>
        /// Places the placeholder inside the table as a list entry, clears its local offset, shows
        /// it and resets the scroll view.
        /// </summary>
        protected void AddNextDestinationTransformToScrollView()
        {
            CraftingTabView view = GetView<CraftingTabView>();
            WoFDebug.Assert(view != null, "CraftingTabView is null");
            view.NextDestinationTransform.parent = view.ScrollTable.transform;
            view.NextDestinationTransform.ResetLocalTransform();
            view.NextDestinationTransform.SafeActivate();

            view.ResetScrollView();
        }

        /// <summary>
        /// The reverse of the add: parents the placeholder back under the view, outside the table,
        /// and hides it so it takes no room in the list.
        /// </summary>
        protected void RemoveNextDestinationTransformFromScrollView()
        {
            CraftingTabView view = GetView<CraftingTabView>();
            WoFDebug.Assert(view != null, "CraftingTabView is null");

            view.NextDestinationTransform.parent = view.transform;
            view.NextDestinationTransform.ResetLocalTransform();
            view.NextDestinationTransform.SafeDeactivate();

            view.ResetScrollView();
        }
    }
}
