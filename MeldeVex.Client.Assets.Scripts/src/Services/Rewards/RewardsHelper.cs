/*
 * Collapses a prize list so each commodity key appears once, with its quantities accumulated by
 * the dictionary Increase extension.
 */
using System.Collections.Generic;
using System.Linq;

using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Services.Rewards
{
	public static class RewardsHelper
	{
		public static List<Prize> ConsolidatePrizeList(List<Prize> prizes)
		{
			if(!prizes.IsNullOrEmpty())
			{
				var groups = new Dictionary<string, int>();
				
				foreach(var prize in prizes)
				{
					groups.Increase(prize.CommodityKey, prize.Quantity);
				}
				
				// Fewer keys than prizes means some key repeated; otherwise the same list instance
				// comes back, as it does for null or empty input.
				if(groups.Count < prizes.Count)
				{
					var consolidatedPrizes = new List<Prize>();
					
					foreach(var group in groups)
					{
						consolidatedPrizes.Add(new Prize(group.Key, group.Value));
					}
					
					return consolidatedPrizes;
				}
			}
			
			return prizes;
		}
	}
}
