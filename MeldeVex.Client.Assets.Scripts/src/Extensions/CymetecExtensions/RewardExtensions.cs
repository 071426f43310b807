/*
 * Builds the label and icon name shown for a reward. The text is chosen by the commodity's runtime
 * type, falling back to count and name, or to currency formatting for coins.
 */
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
	public static class RewardExtensions
	{
		public static string GetRewardDisplayText(this Reward reward, bool needAbbreviate = false, bool isSpecialDestinationReward = false, string locationName = "")
		{
			if (reward != null)
			{
				// The type checks run in order, so a commodity matching an earlier type never
				// reaches the later ones. The passport label uses only locationName.
				if (reward.Commodity is Passport)
				{
					return string.Format("{0} Passport", locationName);
				}
				if (reward.Commodity is VanityFrame)
				{
					return isSpecialDestinationReward ? "Profile Frame" : "Resident Frame";
				}
				if (reward.Commodity is Collectible)
				{
					var countString = string.Empty;
					// A zero or negative count drops the number and shows just the name.
					if (reward.Count > 0)
					{
						countString = reward.Count + " ";
					}
					return countString + reward.Commodity.Name;
				}
				if (reward.Commodity is Ingredient)
				{
					return "Showcase Letters";
				}
				if (reward.Commodity is CraftingGacha)
				{
					// A single gacha shows the bare name, while a count of 3 shows "3 " followed
					// by the name pluralized for 3.
					return reward.Count == 1 ? reward.Commodity.Name : string.Format("{0} {1}", reward.Count, reward.Commodity.Name.Pluralize(reward.Count));
				}
				if (reward.Commodity.Key != "Coins")
				{
					return reward.Count + " " + reward.Commodity.Name;
				}
				// Only the "Coins" key reaches currency formatting, in short or long form
				// depending on needAbbreviate.
				return reward.Count.CurrencyFormat(needAbbreviate ? DecimalExtensions.CurrencyFormatLength.Short : DecimalExtensions.CurrencyFormatLength.Long);
			}
			return null;
		}

		public static string GetRewardSpriteName(this Reward reward)
		{
			if (reward != null)
			{
				// A null reward and a null icon name both give an empty string.
				return reward.Commodity.IconName ?? string.Empty;
			}
			return string.Empty;
		}
	}
}
