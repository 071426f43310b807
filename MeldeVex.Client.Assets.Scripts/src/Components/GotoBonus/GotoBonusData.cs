/*
 * Settable holder of four values: the PlayerSolved and ForceFree flags, a Cost and a GiftBox
 * string.
 */
using MeldeVex.Client.Assets.Scripts.Models.Store;

namespace MeldeVex.Client.Assets.Scripts.Components.GotoBonus
{
	public class GotoBonusData
	{
		public bool PlayerSolved { get; set; }
		public Cost Cost { get; set; }
		public bool ForceFree { get; set; }
		public string GiftBox { get; set; }
	}
}
