/*
 * Carries the LocationInfo for a location-selection event; the value is set once in the
 * constructor and is read-only afterwards.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
	public class LocationSelectedEventArgs : EventArgs
	{
		public LocationSelectedEventArgs(LocationInfo locationInfo)
		{
			LocationInfo = locationInfo;
		}

		public LocationInfo LocationInfo { get; private set; }
	}
}
