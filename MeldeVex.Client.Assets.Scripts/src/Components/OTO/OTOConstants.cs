/*
 * Format strings used by OTOPopupViewController, plus a view name string.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.OTO
{
	public static class OTOConstants
	{
		public static class Popup
		{
			/// <summary>
			/// {0} receives the old price and {1} the current price.
			/// </summary>
			public static string PriceDescriptionFormatted = "Normally a {0} value, now just {1}!";
			public static string DiscountFormatted = "{0}% off!";
		}

		public static class RewardMoment
		{
			public static string RewardMomentViewName = "OneTimeOfferPurchaseRewardView";
		}
	}
}
