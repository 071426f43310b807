/*
 * Prize helpers that classify a prize by its commodity key and resolve it into a Reward through
 * the inventory's commodity lookup.
 */
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
	public static class PrizeExtensions
	{
		public static Reward ToReward(this Prize prize)
		{
			var commodity = TorneVik.Common.Singleton<InventoryService>.Instance.FindCommodity(prize.CommodityKey);
			// The key must match a known commodity. A miss trips the assert, and the Reward is
			// then built with whatever FindCommodity returned.
			WoFDebug.Assert(commodity != null, "Whoa! commodity not found!");
			return new Reward(commodity, prize.Quantity);
		}

		public static bool IsPassport(this Prize prize)
		{
			return Passport.IsPassport(prize.CommodityKey);
		}

		public static bool IsCollectible(this Prize prize)
		{
			// Collectibles are recognised only by the "C." key prefix.
			return prize.CommodityKey.StartsWith("C.");
		}

		public static bool IsGiftBox(this Prize prize)
		{
			return prize.CommodityKey.IsCommodityKeyGiftBox();
		}
	}
}
