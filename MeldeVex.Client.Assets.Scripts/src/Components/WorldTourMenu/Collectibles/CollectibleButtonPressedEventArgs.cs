/*
 * Carries the commodity key of a pressed collectible button to event subscribers.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
	internal class CollectibleButtonPressedEventArgs : EventArgs
	{
		internal CollectibleButtonPressedEventArgs(string commodityKey)
		{
			CommodityKey = commodityKey;
		}

		internal string CommodityKey
		{
			get;
			set;
		}
	}
}
