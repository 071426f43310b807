/*
 * Carries a tile's position on its row and its index into the event list. The constructor takes
 * the position first.
 */
using System; 

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
	public class EventTileEventArgs : EventArgs
	{
		public int EventIndex { get; private set; }
		public int IndexOnRow { get; private set; }
		
		public EventTileEventArgs(int indexOnRow, int eventIndex)
		{
			EventIndex = eventIndex;
			IndexOnRow = indexOnRow;
		}
	}
}           
