/*
 * Works out which one-time store offer, for hints and for the box, the player may see right now.
 * It reads four remote experiment variables: defaults are registered in Initialize, and the
 * variables are read back each time they load. Offers whose listing name is already in the shown
 * list, which is kept in the disk cache, are dropped, and one is then picked by player level. The
 * choice is recomputed when configs load, when achievements update and after an offer is recorded
 * as shown. Purchases set analytics contexts first, then pass success through the reward moment
 * and failure through standard purchase error handling before the caller's callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cymetec;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using AnalyticsService = MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.LeanplumConfigurations;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.OTO
{
	public class OTOService: Singleton<OTOService>, IDomainEventHandler, 
		IDomainEventHandler<AchievementsUpdatedEvent>, IDomainEventHandler<UserLoggedOutEvent>
	{
		#region private consts

		private const string HintsOtoConfigName = "Hints OTO";
		private const string HintsTrialConfigName = "Hints Trial";
		private const string BoxOtoConfigName = "Box OTO";
		private const string BoxTrialConfigName = "Box Trial";

		/// <summary>
		/// An offer with LevelGate g matches player levels g through g+4; for example, gate 10
		/// matches levels 10 to 14 but not 15.
		/// </summary>
		private const int UpperLevelLimitOffset = 5;
		#endregion

		#region Properties

		public bool IsBoxTrialEnabled
		{
			get
			{
				// True only when the config has loaded, is enabled, and the player's level is at
				// or above its LevelGate.
				return BoxTrialConfigs != null && BoxTrialConfigs.IsEnabled && 
					!(AchievementService.Instance.AchievementData.Level < BoxTrialConfigs.LevelGate);
			}
		}

		public bool IsBoxOneTimeOfferAvailable 
		{
			get 
			{
				// Stays false until configs have loaded and UpdateAvailableOneTimeOffers has
				// picked a hints or box listing.
				if (BoxOneTimeOffersConfigs == null || !BoxOneTimeOffersConfigs.IsEnabled || BoxOneTimeOffer == null) 
				{
					return false;
				}

				// If BoxTrial is enabled, OTO is available only after Magic Box tutorial has been completed and closed
				if (BoxTrialConfigs != null && BoxTrialConfigs.IsEnabled) 
				{
					return TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.MagicBoxAnticipation);
				} 

				return true;
			}
		}

		public bool IsHintsTrialEnabled
		{
			get
			{
				return HintsTrialConfigs != null && HintsTrialConfigs.IsEnabled && 
					!(AchievementService.Instance.AchievementData.Level < HintsTrialConfigs.LevelGate);
			}
		}

		public bool IsHintsOneTimeOfferAvailable 
		{
			get 
			{
				if (HintsOneTimeOffersConfigs == null || !HintsOneTimeOffersConfigs.IsEnabled || HintsOneTimeOffer == null) 
				{
					return false;
				}
					
				// If HintsTrial is enabled, OTO is available only after Hint tutorial has been completed and closed
				if (HintsTrialConfigs != null && HintsTrialConfigs.IsEnabled) 
				{
					return TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.HintsTrial);
				} 

				return true;
			}
		}

		public OneTimeOfferStoreListing BoxOneTimeOffer 
		{
			get;
			set;
		}

		public OneTimeOfferStoreListing HintsOneTimeOffer
		{
			get;
			set;
		}

		private TrialLeanplumConfiguration HintsTrialConfigs
		{
			get;
			set;
		}
		private TrialLeanplumConfiguration BoxTrialConfigs
		{
			get;
			set;
		}

		private StoreOffersLeanplumConfiguration HintsOneTimeOffersConfigs
		{
			get;
			set;
		}

		private StoreOffersLeanplumConfiguration BoxOneTimeOffersConfigs
		{
			get;
			set;
		}

		/// <summary>
		/// Names of listings already shown. The constructor loads the list from the disk cache, and
		/// the same list object is changed and written back on each save.
		/// </summary>
		private List<string> ShownOneTimeOffers
		{
			get;
			set;
		}
		#endregion

		/// <summary>
		/// Loads the shown list and registers for domain events at construction, so the achievement
		/// and logout handlers work even before Initialize is called.
		/// </summary>
		[Obsolete("Use instance property to access singleton", true)]
		public OTOService()
		{
			ShownOneTimeOffers = DiskBasedCache.GetOrCreate<List<string>>(WheelCacheKeys.ShownOTO, () => new List<string>());
			DomainEvents.RegisterDomainEventHandler(this);
		}

		#region Public methods
		/// <summary>
		/// Registers defaults under the same four names that GetLeanplumConfigurations reads, then
		/// subscribes so the configs are rebuilt every time variables load. Until that first load
		/// the config properties are null, and both availability checks return false.
		/// </summary>
		public void Initialize()
		{
			InitDefaultLeanplumConfigurations();
			CymetecPlatform.Instance.OnVariablesLoaded += GetLeanplumConfigurations;
		}

		/// <summary>
		/// The analytics contexts are set before the purchase starts. LastGameTransactionContext is
		/// reset in the callback on both outcomes. onComplete receives null after the reward moment
		/// on success, or the error after standard handling on failure.
		/// </summary>
		public void PurchaseOneTimeOffer(OneTimeOfferStoreListing oto, Action<Error> onComplete)
		{
			WoFDebug.Assert(oto != null, "Trying to purchase null OTO");

			AnalyticsService.Instance.LastTransactionContext = TransactionInfo.TransactionContext.OTO;
			AnalyticsService.Instance.LastGameTransactionContext = GameTransactionContext.OTO;
			AnalyticsService.Instance.LastStoreOpenningContext = MeldeVex.Client.Assets.Scripts.Components.Store.StoreEnterInfo.StoreEnterContext.OTO;

			PurchaseService.Instance.Purchase(oto, (error, sku) => 
			{
				AnalyticsService.Instance.LastGameTransactionContext = null;

				if (error == null)
				{
					OTOManager.Instance.ShowOTORewardMoment(sku, () => 
					{
						onComplete.SafeCall(null);
					});
					return;
				}

				error.HandleStandardPurchaseErrors(() => 
				{
					onComplete.SafeCall(error);
				});
			});
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Rebuilds all four configs and then recomputes the offers, so the public offer properties
		/// never refer to a listing from an older config.
		/// </summary>
		private void GetLeanplumConfigurations()
		{
			var hintsOtoVariable = CymetecPlatform.Instance.GetVariableValue<Dictionary<string, object>>(HintsOtoConfigName);
			HintsOneTimeOffersConfigs = LeanplumConfigurationsHelperService.Instance.GetStoreOffersConfiguration(hintsOtoVariable, "HintsOneTimeOffer");

			var hintsTrialsVariable = CymetecPlatform.Instance.GetVariableValue<Dictionary<string, object>>(HintsTrialConfigName);
			HintsTrialConfigs = LeanplumConfigurationsHelperService.Instance.GetTrialConfiguration(hintsTrialsVariable);


			var boxOtoVariable = CymetecPlatform.Instance.GetVariableValue<Dictionary<string, object>>(BoxOtoConfigName);
			BoxOneTimeOffersConfigs = LeanplumConfigurationsHelperService.Instance.GetStoreOffersConfiguration(boxOtoVariable, "GiftBoxOneTimeOffer");

			var boxTrialsVariable = CymetecPlatform.Instance.GetVariableValue<Dictionary<string, object>>(BoxTrialConfigName);
			BoxTrialConfigs = LeanplumConfigurationsHelperService.Instance.GetTrialConfiguration(boxTrialsVariable);

			UpdateAvailableOneTimeOffers();
		}

		private void InitDefaultLeanplumConfigurations()
		{
			var defaultHintsOtoConfig = LeanplumConfigurationsHelperService.Instance.GetDefaultStoreOffersConfig();
			CymetecPlatform.Instance.AddExperimentVariable(HintsOtoConfigName, defaultHintsOtoConfig);

			var defaultHintsTrialConfig = LeanplumConfigurationsHelperService.Instance.GetDefaultTrialConfiguration();
			CymetecPlatform.Instance.AddExperimentVariable(HintsTrialConfigName, defaultHintsTrialConfig);

			var defaultBoxOtoConfig = LeanplumConfigurationsHelperService.Instance.GetDefaultStoreOffersConfig();
			CymetecPlatform.Instance.AddExperimentVariable(BoxOtoConfigName, defaultBoxOtoConfig);

			var defaultBoxTrialConfig = LeanplumConfigurationsHelperService.Instance.GetDefaultTrialConfiguration();
			CymetecPlatform.Instance.AddExperimentVariable(BoxTrialConfigName, defaultBoxTrialConfig);
		}

		/// <summary>
		/// Stores the listing name, saves the whole list and recomputes at once, so the offer just
		/// shown drops out of the next pick. Adding a name twice stores it twice, and Contains
		/// still matches it.
		/// </summary>
		public void SaveShownOneTimeOffer(OneTimeOfferStoreListing oto)
		{
			ShownOneTimeOffers.Add(oto.Name);
			DiskBasedCache.Set(WheelCacheKeys.ShownOTO, ShownOneTimeOffers);
			UpdateAvailableOneTimeOffers();
		}

		private void UpdateAvailableOneTimeOffers()
		{
			HintsOneTimeOffer = GetOneTimeOfferFromConfig(HintsOneTimeOffersConfigs);
			BoxOneTimeOffer = GetOneTimeOfferFromConfig(BoxOneTimeOffersConfigs);
		}
		/// <summary>
		/// Example: unshown enabled offers have gates 20, 5 and 10, and the player is at level 12.
		/// Sorting gives 5, 10, 20. Gate 5 fails because 5+5=10 is not above 12. Gate 10 matches
		/// (10≤12, 15&gt;12) if it can be purchased. Returns null on an empty config, when nothing
		/// matches, or when the sku is not a OneTimeOfferStoreListing.
		/// </summary>
		private OneTimeOfferStoreListing GetOneTimeOfferFromConfig(StoreOffersLeanplumConfiguration config)
		{
			if (config == null || config.Offers.IsNullOrEmpty()) 
			{
				return null;
			}

			var playerLevel = AchievementService.Instance.AchievementData.Level;

			var validOffers = config.Offers.FindAll(oto => oto.IsEnabled && oto.StoreListingSku != null && 
				!ShownOneTimeOffers.Contains(oto.StoreListingSku.Name));
			// Sorting in ascending order makes the lowest eligible gate win when level windows
			// overlap.
			validOffers.Sort((x, y) => x.LevelGate.CompareTo(y.LevelGate));

			var offer = validOffers.FirstOrDefault(oto => oto.LevelGate <= playerLevel &&
				oto.LevelGate + UpperLevelLimitOffset > playerLevel && oto.StoreListingSku.CanBePurchased);

			return offer != null ? offer.StoreListingSku as OneTimeOfferStoreListing : null;
		}
		#endregion

		#region IDomainEventHandler
		/// <summary>
		/// Clears the list in memory and in the disk cache, so offers shown before logout can be
		/// picked again.
		/// </summary>
		public void Handle(UserLoggedOutEvent evt)
		{
			ShownOneTimeOffers.Clear();
			DiskBasedCache.Set(WheelCacheKeys.ShownOTO, new List<string>());
		}

		/// <summary>
		/// A level change shifts which level window an offer falls in, so both offers are picked
		/// again.
		/// </summary>
		public void Handle(AchievementsUpdatedEvent evt)
		{
			UpdateAvailableOneTimeOffers();
		}
		#endregion
	}
}
