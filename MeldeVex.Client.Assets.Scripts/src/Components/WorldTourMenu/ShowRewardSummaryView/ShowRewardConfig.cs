using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Shows;
using TorneVik.Client.Services;
using TorneVik.Common;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
	/// <summary>
	/// Settings for one reward summary: which sequences run, the prizes, and the three display
	/// lists those prizes are sorted into.
	/// </summary>
	public class ShowRewardConfig
	{
		public ShowRewardConfig()
		{
			// Every sequence is enabled by default; callers clear flags to skip steps.
			RewardAnimationSequences = ShowRewardSequence.All;
			Prizes = new List<Prize>();
			// The lists must exist before anything calls Add on them.
			ClearRewardLists();
			ShowTransferParticles = true;
		}

		/// <summary>
		/// The animation sequences shown in the reward summary
		/// </summary>
		public ShowRewardSequence RewardAnimationSequences { get; set; }

		public IShowRewardViewController RewardViewController { get; set; }


		/// <summary>
		/// The prizes to show for this reward summary
		/// </summary>
		public List<Prize> Prizes { get; set; }

		/// <summary>
		/// Flag to update the inventory at the end of the reward summary
		/// Use true when reward summary is shown from elsewhere than game end; e.g. a show ended in error, or the collections screen
		/// Should rarely be true if CameFromGame is true since the game end request will also update the inventory
		/// </summary>
		public bool UpdateInventoryOnComplete { get; set; }

		/// <summary>
		/// Check if user has leveled up or unlocked level gates
		/// Use true when reward summary is shown from elsewhere than game end
		/// </summary>
		public bool CheckForLevelUp { get; set; }

		/// <summary>
		/// Flag to disable the control over the player header during reward sequences.
		/// Set to true for shows where the header is part of a parent view controller.
		/// </summary>
		public bool DisablePlayerHeaderControl { get; set; }

		/// <summary>
		/// Show the dollar or star icon animation flying to the player
		/// </summary>
		public bool ShowTransferParticles { get; set; }


		/// <summary>
		/// Rewards that appear in the souvenir screen
		/// </summary>
		public List<Reward> RewardSouvenirs { get; set; }

		/// <summary>
		/// Rewards that appear in the card shoe screen
		/// </summary>
		public List<Reward> RewardCommodities { get; set; }

		/// <summary>
		/// Rewards that appear in the lifetime dollar screen
		/// </summary>
		public List<Reward> LifetimeDollarRewards { get; set; }

		/// <summary>
		/// Flag to indicate whether we need to get the level info for a non-game flow. Used to start the full reward sequence but skip over actually showing the reward
		/// </summary>
		public bool IsClaimCollectionSummary { get; set; }

		/// <summary>
		/// Whether and how the player leveled up
		/// </summary>
		public LevelUpInfo LevelUpInfo { get; set; }

		/// <summary>
		/// Whether we're coming from show end flow
		/// </summary>
		public bool CameFromShowEnd
		{
			// True whenever a show end response is attached, even if it carries no prizes.
			get { return ShowEndResponseBase != null; }
		}

		public bool ShouldPresentAllCommodityRewards
		{
			// Without a show end response, every commodity reward is presented here.
			get { return ShowEndResponseBase == null; }
		}

		/// <summary>
		/// Whether the user should see level-up-related dialogs and sequences.
		/// </summary>
		public bool ShouldPresentLevelUpRewards
		{
			// Needs LevelUpInfo to be set, which UpdatePrizes does. A pending level gate unlock
			// takes precedence over the level-up presentation.
			get { return !LevelUpInfo.ShouldUnlockLevelGate && LevelUpInfo.LeveledUp; }
		}

		/// <summary>
		/// The world tour manager for the reward summary
		/// </summary>
		public WorldTourMenuManager WorldTourManager { get; set; }

		/// <summary>
		/// The location where the user just got the reward
		/// </summary>
		public LocationInfo LocationJustPlayed { get; set; }

		/// <summary>
		/// THe results of the last show
		/// </summary>
		public ShowEndResponseBase ShowEndResponseBase { get; set; }

		public GiftBoxRewardsInfo GiftBoxInfo { get; set; }

		public List<Prize> GiftBoxPrizes { get { return GiftBoxInfo == null ? null : GiftBoxInfo.Prizes; } }

		public bool AllowLevelUpDialogues
		{
			get
			{
				// Level-up dialogs are allowed on the world tour map, in a special destination, or
				// when stars appear among the direct or gift box prizes.
				return WorldTourManager != null || IsShowingSpecialDestinationReward || 
					Prizes.Any(p => p.CommodityKey == CommodityKeys.XP) || (GiftBoxPrizes != null && GiftBoxPrizes.Any(p => p.CommodityKey == CommodityKeys.XP));
			}
		}

		/// <summary>
		/// Looks up the location for the old level on each read.
		/// </summary>
		public LocationInfo OldLocation { get { return InventoryManager.Instance.GetLocationForLevel(LevelUpInfo.OldLevel); } }

		/// <summary>
		/// Null when the old location is the last one.
		/// </summary>
		public LocationInfo NewLocation { get { return InventoryManager.Instance.GetNextLocationForLocationOrNullIfLast(OldLocation.Location); } }

		public bool IsShowingSpecialDestinationReward { get { return GameManager.Instance.IsInSpecialDestination; } }

		public bool IsRewardSequenceEnabled(ShowRewardSequence sequence)
		{
			// True only if every bit of the given flags is set, so a combined value needs all of
			// its parts enabled.
			return (RewardAnimationSequences & sequence) == sequence;
		}

		/// <summary>
		/// Are we nested inside another reward workflow, e.g. special destination
		/// </summary>
		public bool IsNestedRewardSummary { get; set; }

		protected void ClearRewardLists()
		{
			RewardCommodities = new List<Reward>();
			RewardSouvenirs = new List<Reward>();
			LifetimeDollarRewards = new List<Reward>();
		}

		/// <summary>
		/// Prizes and GiftBoxInfo must be set before this call, because UpdatePrizes reads them and
		/// may work out LevelUpInfo from them.
		/// </summary>
		public void Init(IShowRewardViewController rewardViewController)
		{
			RewardViewController = rewardViewController;
			UpdatePrizes();
		}

		/// <summary>
		/// Returns the location of the first collectible prize that has a location key, or null if
		/// there is none.
		/// </summary>
		public LocationInfo GetLocationFromPrizes(List<Prize> prizes)
		{
			foreach (Prize prize in prizes)
			{
				if (prize.IsCollectible())
				{
					// Prizes whose commodity is not a Collectible are skipped.
					var collectible = InventoryService.Instance.FindCommodity(prize.CommodityKey) as Collectible;
					if (collectible != null && collectible.LocationKey != null)
						return InventoryManager.Instance.GetLocationInfo(collectible.LocationKey);
				}
			}

			return null;
		}

		/// <summary>
		/// Add all prizes to their relevant list, so we group them correctly
		/// This method filters dollars from the prizes
		/// </summary>
		/// <param name = "prizes">The list of prizes to add.</param>
        /// <param name = "includeCommodities">Flag to avoid adding the prize if it's a commodity. Used for removing already added prizes that are still in the prize list</param>
		protected void AddPrizesToRewardLists(List<Prize> prizes, bool includeCommodities = true)
		{
            if (!prizes.IsNullOrEmpty())
            {
				foreach (Prize prize in prizes)
				{
					// On the gift box pass, diamonds, energy and hints are left out of the lists.
					if(!includeCommodities && prize.CommodityKey.EqualsAny(CommodityKeys.Diamonds, CommodityKeys.Tickets, CommodityKeys.Hint))
					{
						continue;
					}
	                AddPrizeToRewardLists(prize);
				}
            }
		}

		/// <summary>
		/// Method to add a prize to its relevant reward list
		/// This method filters dollars from the prizes
		/// </summary>
		/// <param name = "prize">The prize to add.</param>
		protected void AddPrizeToRewardLists(Prize prize)
		{
			var reward = prize.ToReward();

			if (reward.Commodity is Collectible)
			{
				RewardSouvenirs.Add(reward);
			}
			else if (reward.Commodity is Dollar)
			{
				LifetimeDollarRewards.Add(reward);
			}
			else if (reward.Commodity.Key != CommodityKeys.XP && !reward.Commodity.Key.IsCommodityKeyLetter())
			{
				RewardCommodities.Add(reward);
			}
		}

		/// <summary>
		/// Processes the prize info and divides it into the appropriate reward lists
		/// </summary>
		protected void UpdatePrizes()
		{
			// Clearing first lets this run again without adding duplicates.
			ClearRewardLists();

			AddPrizesToRewardLists(Prizes, true);
			// Gift box prizes go in second, with commodities excluded.
			AddPrizesToRewardLists(GiftBoxPrizes, false);

			// If LevelUpInfo is already set, it is kept and not worked out again.
			if (LevelUpInfo == null)
			{
				var allRewardsAndPrizes = new List<Prize>();

				if (Prizes != null)
				{
					allRewardsAndPrizes.AddRange(Prizes);
				}

				if (GiftBoxPrizes != null)
				{
					allRewardsAndPrizes.AddRange(GiftBoxPrizes);
				}

				// Level-up is worked out from direct and gift box prizes together.
				LevelUpInfo = AchievementService.Instance.GetLevelUpInfo(allRewardsAndPrizes, IsClaimCollectionSummary);
			}
		}
	}
}
