/*
 * Wraps a Location so menus can ask whether all of its collectibles are gathered, and carries such
 * a wrapper in event arguments. Completion is never stored: each read fetches the location's
 * collection from the inventory manager singleton by the location's Key.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Locations;
using Location = MeldeVex.Common.Models.Locations.Location;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations {
	public class LocationInfoEventArgs : EventArgs {
		public LocationInfo Location;
		
		public LocationInfoEventArgs(LocationInfo location) {
			Location = location;
		}
	}
	
    public class LocationInfo {
		public LocationInfo(Location location) {
			Location = location;
        }
		
		public Location Location {
			get;
			private set;
		}
		
		private CollectibleCollection CollectibleCollection {
			get {
                return Singleton<InventoryManager>.Instance.GetCollectibleCollection(Location.Key);
            }
		}
		
		/// <summary>
		/// Reflects the inventory at the moment of reading, so two reads can differ if collectibles
		/// are added in between.
		/// </summary>
		public bool CollectionComplete {
			get {
                return CollectibleCollection.IsComplete;
            }
        }
	}
}
