/*
 * Holds the slot transforms that the tiles on one row are parented to.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using System.Collections.Generic;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
	public class EventTileRowView : View
	{
		[SerializeField] private List<Transform> _tileTransforms;

		/// <summary>
		/// Returns the slot for an index from zero up to the slot count minus one. Any other index
		/// fails an assertion and returns null.
		/// </summary>
		internal Transform GetParentForTile(int index)
		{
			if (index < _tileTransforms.Count && index >= 0)
			{
				return _tileTransforms[index];
			}
			
			WoFDebug.Assert(false, "Tile count on a row is not two. Sam promised!");
			return null;
		}
		public override HardwareBackButtonSupport HardwareBackButtonResponse => HardwareBackButtonSupport.Ignore;
	}
}
