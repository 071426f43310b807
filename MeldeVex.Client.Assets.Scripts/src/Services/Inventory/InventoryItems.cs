/*
 * Wraps a string-keyed dictionary of cloneable inventory entries and keeps four filtered views in
 * step with it: vanity frames, collectibles, gift boxes and ingredients. Assigning AllItems
 * rebuilds every view from scratch. Add inserts a clone and appends it to at most one view. Named
 * accessors look up fixed commodity keys and return null when the key is absent. The whole
 * dictionary can be saved to and restored from a disk cache under a CacheKey.
 */
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using System.Linq;
using System;
using System.Collections;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Services.Inventory
{
	public class InventoryItems<T> : IEnumerable, IEnumerable<KeyValuePair<string, T>> where T : class, ICloneable
	{
		Dictionary<string, T> _allItems;

		internal InventoryItems()
		{
			AllItems = new Dictionary<string, T>();
		}

		/// <summary>
		/// Keeps the passed dictionary itself, not a copy, so later edits by the caller change
		/// AllItems but not the filtered views.
		/// </summary>
		internal InventoryItems(Dictionary<string, T> items)
		{
			AllItems = items;
		}

		/// <summary>
		/// Copies the other instance's dictionary shallowly, so the T values are shared rather than
		/// cloned, then rebuilds the views.
		/// </summary>
		internal InventoryItems(InventoryItems<T> other)
		{
			AllItems = new Dictionary<string, T>(other.AllItems);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		Dictionary<string, T> AllItems
		{
			get
			{
				return _allItems;
			}

			set
			{
				// A null value becomes an empty dictionary, so AllItems is never null and the
				// views can always be rebuilt.
				_allItems = value ?? new Dictionary<string, T>();
				MakeSpecificCollections();
			}
		}

		public static InventoryItems<T> RestoreFromDisc(CacheKey cacheKey)
		{
			// A cache miss returns null here and yields an empty inventory instead of a null one.
			return new InventoryItems<T>(DiskBasedCache.Get<Dictionary<string, T>>(cacheKey) ?? new Dictionary<string, T>());
		}

		public bool IsEmpty
		{
			get
			{
				return AllItems.IsNullOrEmpty();
			}
		}

		public T this[string key]
		{
			get
			{
				T logs;
				// TryGetValue leaves logs at default, so a missing key returns null. A null key
				// throws from the dictionary.
				AllItems.TryGetValue(key, out logs);
				return logs;
			}
		}

		public void Add(string key, T newItem)
		{
			// A duplicate key is ignored and the existing entry is kept. The stored value is
			// newItem.Clone(), not newItem itself.
			if (!AllItems.ContainsKey(key))
			{
				_allItems.Add(key, newItem.Clone() as T);
				AddToCorrespondingCollection(key);
			}
		}

		public T Tickets
		{
			get
			{
				return AllItems.ContainsKey( "Energy" ) ? AllItems[ "Energy" ] : null;
			}
		}

		public T Dollars
		{
			get
			{
				return AllItems.ContainsKey( "Coins" ) ? AllItems[ "Coins" ] : null;
			}
		}

		public T XP
		{
			get
			{
				return AllItems.ContainsKey( "Stars" ) ? AllItems[ "Stars" ] : null;
			}
		}

		public Dictionary<string, T> Collectibles { get; private set; }

		public T Diamonds
		{
			get
			{
				return AllItems.ContainsKey("Diamonds") ? AllItems["Diamonds"] : null;
			}
		}

		public T Hints
		{
			get
			{
				return AllItems.ContainsKey("Hints") ? AllItems["Hints"] : null;
			}
		}

		public T TicketCapIncrease
		{
			get
			{
				return AllItems.ContainsKey( "EnergyCap_11" ) ? AllItems[ "EnergyCap_11" ] : null;
			}
		}

		public T RemoveAds
		{
			get
			{
				return AllItems.ContainsKey( "NoAds" ) ? AllItems[ "NoAds" ] : null;
			}
		}

		public Dictionary<string, T> VanityFrames { get; private set; }

		public Dictionary<string, T> GiftBoxes { get; private set; }

		public T H2HCurrency
		{
			get
			{
				return AllItems.ContainsKey("H2HCurrency") ? AllItems["H2HCurrency"] : null;
			}
		}

		public Dictionary<string, T> Ingredients { get; private set; }

		public void SaveToDisk(CacheKey cacheKey)
		{
			DiskBasedCache.Set(cacheKey, AllItems);
		}

		void MakeSpecificCollections()
		{
			// Empty input still gets four fresh dictionaries, so the view properties are not null
			// after AllItems is set.
			if (AllItems.IsNullOrEmpty())
			{
				VanityFrames = new Dictionary<string, T>();
				Collectibles = new Dictionary<string, T>();
				GiftBoxes = new Dictionary<string, T>();
				Ingredients = new Dictionary<string, T>();
			}
			else
			{
				// Each view is filtered on its own, so a key that passes several tests appears in
				// several views here, unlike in AddToCorrespondingCollection.
				VanityFrames = AllItems.Where(item => item.Key.IsCommodityKeyVanityFrame()).ToDictionary();
				Collectibles = AllItems.Where(item => item.Key.IsCommodityKeyCollectibles()).ToDictionary();
				GiftBoxes = AllItems.Where(item => item.Key.IsCommodityKeyGiftBox()).ToDictionary();
				Ingredients = AllItems.Where(item => item.Key.IsCommodityKeyLetter()).ToDictionary();
			}
		}

		void AddToCorrespondingCollection(string key)
		{
			// The else-if chain places the key only in the first view whose test matches. A key
			// that matches none stays only in AllItems.
			if (key.IsCommodityKeyVanityFrame()) VanityFrames.Add(key, AllItems[key]);
			else if (key.IsCommodityKeyCollectibles()) Collectibles.Add(key, AllItems[key]);
			else if (key.IsCommodityKeyGiftBox()) GiftBoxes.Add(key, AllItems[key]);
			else if (key.IsCommodityKeyLetter()) Ingredients.Add(key, AllItems[key]);
		}

		public IEnumerator<KeyValuePair<string, T>> GetEnumerator()
		{
			// Yields pairs from the full backing dictionary, not from the filtered views.
			return AllItems.GetEnumerator();
		}
	}
}
