/*
 * Reads the ranked reward dictionaries for the world tour and special destination streak locations
 * from a gift box list response. Each returns null when the response itself is null or has no
 * entry for that location, so callers must check for null either way.
 */
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.GiftBox;
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Services.GiftBox {
	public static class GiftBoxListResponseExtensions {
		
		public static Dictionary<int, string> WorldTourGiftBoxList(this GiftBoxListResponse listResponse)
		{
			Dictionary<int, string> rankedRewards;
			if (listResponse != null && listResponse.StreaksGiftBoxes.TryGetValue (StreakLocationType.WorldTour, out rankedRewards)) {
				return rankedRewards;
			}

			return null;
		}

		public static Dictionary<int, string> SpecialDestinationGiftBoxList(this GiftBoxListResponse listResponse)
		{
			Dictionary<int, string> rankedRewards;
			if (listResponse != null && listResponse.StreaksGiftBoxes.TryGetValue (StreakLocationType.SpecialDestination, out rankedRewards)) {
				return rankedRewards;
			}
			
			return null;
		}
	}
}
