/*
 * Domain events for inventory changes: one carries no data, while the other carries the changed
 * item, the quantity it had before the change, and a flag whose default is false.
 */
using System;
using UnityEngine;
using TorneVik.Common;
using Math = System.Math;

namespace TorneVik.Client.Services
{
    public class InventoryUpdatedEvent : IDomainEvent
    {
    }

    public class InventoryItemUpdatedEvent : IDomainEvent
    {
        public InventoryItem InventoryItem { get; private set; }
        /// <summary>
        /// The quantity before the change, set once by the constructor; the properties have private
        /// setters, so they cannot change after construction.
        /// </summary>
        public int PreviousQuantity { get; private set; }
        public bool EntireInventoryUpdated { get; private set; }

        public InventoryItemUpdatedEvent(InventoryItem inventoryItem, int previousQuantity, bool entireInventoryUpdated = false)
        {
            this.InventoryItem = inventoryItem;
            this.PreviousQuantity = previousQuantity;
            this.EntireInventoryUpdated = entireInventoryUpdated;
        }
    }
}
