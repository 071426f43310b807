using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
	public class EventTileSpec
	{
		/// <summary>
		/// Selects which tile on a row gets this spec; the row controller only handles 0 and 1.
		/// </summary>
		public int IndexOnRow { get; set; }		//This is how we control the spawning of components on a row of tiles.
        public int EventIndex { get; set; }		//This is for the row controllers (or maybe just daily meme page) needing a reference to the index into the meme list (for cooldowns).
		
		//These are all used by the TileView to populate our display information
		
		public string Description { get; set; }
		public string ImageURL { get; set; }
		public string Counter { get; set; }
		public LocationKey LocationKey { get; set; }
        public string LeagueIconURI { get; set; }
	}
}
