/*
 * Carries the data for opening the store: the player's diamond, coin and energy balances, the
 * context that led to the store, and the tab to show. The nested enum names each entry point into
 * the store. GetContextByStoreTriggerSource converts a PurchaseInfo trigger source into the
 * matching out-of-item popup context, so callers that only know the trigger source can still
 * record a context.
 */
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    public class StoreEnterInfo
    {
        /// <summary>
        /// Context defaults to Unknown and category to Diamonds, so a caller that passes only
        /// balances opens the diamonds tab with no recorded entry point.
        /// </summary>
        public StoreEnterInfo(int diamondsBalance, int coinsBalance, int energyBalance, StoreEnterContext context = StoreEnterContext.Unknown, StoreSettings.StoreTabCategory category = StoreSettings.StoreTabCategory.Diamonds)
		{
			DiamondsBalance = diamondsBalance;
			CoinsBalance = coinsBalance;
            EnergyBalance = energyBalance;
			Context = context;
            Category = category;
		}

        public int DiamondsBalance { get; set; }
		public int CoinsBalance { get; set; }
	    public int EnergyBalance { get; set; }
        public StoreEnterContext Context { get; set; }
        /// <summary>
        /// Neither this nor Banner is set by the constructor; both stay null until a caller assigns
        /// them.
        /// </summary>
        public string DiamondStoreName { get; set; }
        public string Banner { get; set; }
        public StoreSettings.StoreTabCategory Category { get; set; }

        /// <summary>
        /// Only Unknown has an explicit value (0); the others are numbered in declaration order, so
        /// inserting a member changes the numbers of every member after it.
        /// </summary>
        public enum StoreEnterContext
        {
            Unknown = 0,
            DiamondBalance,
            EventLobby,
            OutOfItemPopup_ShowStart_WorldTour,
            OutOfItemPopup_ShowStart_SocialChallenge,
            OutOfItemPopup_ShowStart_DailyTournament,
            OutOfItemPopup_EnterFastTournament,
            OutOfItemPopup_EnterPremiumTournament,
            OutOfItemPopup_BonusRoundAccess,
            OutOfItemPopup_BonusRoundReplay,
            OutOfItemPopup_TicketsPurchase,
            OutOfItemPopup_ShowStart_SpecialDestination,
            OutOfItemPopup_VanityFramePurchase_SpecialDestination,
            OutOfItemPopup_HintsPurchase,
            OutOfItemPopup_GiftBoxPurchase,
            OutOfItemPopup_CategoryChange,
            OutOfItemPopup_CraftingGachaPurchase,
            CancelPayment,
            HomeScreen,
            OTO,
            DeepLink,
            StoreBanner,
            CraftingMenu,
            CraftingGachasStore,
            RestorePurchase,
            SubscriptionPopup
        };

        /// <summary>
        /// Each listed trigger source maps to exactly one OutOfItemPopup_ context; for example
        /// BonusRoundReplay yields OutOfItemPopup_BonusRoundReplay. Contexts such as HomeScreen or
        /// DeepLink are never produced here.
        /// </summary>
        public static StoreEnterContext GetContextByStoreTriggerSource(PurchaseInfo.StoreTriggerSource storeTriggerSource)
        {
            switch (storeTriggerSource)
            {
                case PurchaseInfo.StoreTriggerSource.BonusRoundAccess:
                    return StoreEnterContext.OutOfItemPopup_BonusRoundAccess;

                case PurchaseInfo.StoreTriggerSource.BonusRoundReplay:
                    return StoreEnterContext.OutOfItemPopup_BonusRoundReplay;

                case PurchaseInfo.StoreTriggerSource.EnterFastTournament:
                    return StoreEnterContext.OutOfItemPopup_EnterFastTournament;

                case PurchaseInfo.StoreTriggerSource.EnterPremiumTournament:
                    return StoreEnterContext.OutOfItemPopup_EnterPremiumTournament;

                case PurchaseInfo.StoreTriggerSource.ShowStart_DailyTournament:
                    return StoreEnterContext.OutOfItemPopup_ShowStart_DailyTournament;

                case PurchaseInfo.StoreTriggerSource.ShowStart_SocialChallenge:
                    return StoreEnterContext.OutOfItemPopup_ShowStart_SocialChallenge;

                case PurchaseInfo.StoreTriggerSource.ShowStart_WorldTour:
                    return StoreEnterContext.OutOfItemPopup_ShowStart_WorldTour;

                case PurchaseInfo.StoreTriggerSource.TicketsPurchase:
                    return StoreEnterContext.OutOfItemPopup_TicketsPurchase;

                case PurchaseInfo.StoreTriggerSource.ShowStart_SpecialDestination:
                    return StoreEnterContext.OutOfItemPopup_ShowStart_SpecialDestination;

                // The names differ here: SpecialDestinationVanityFrame maps to
                // OutOfItemPopup_VanityFramePurchase_SpecialDestination.
                case PurchaseInfo.StoreTriggerSource.SpecialDestinationVanityFrame:
                    return StoreEnterContext.OutOfItemPopup_VanityFramePurchase_SpecialDestination;

                case PurchaseInfo.StoreTriggerSource.HintsPurchase:
                    return StoreEnterContext.OutOfItemPopup_HintsPurchase;

                case PurchaseInfo.StoreTriggerSource.GiftBoxPurchase:
                    return StoreEnterContext.OutOfItemPopup_GiftBoxPurchase;

                case PurchaseInfo.StoreTriggerSource.CategoryChange:
                    return StoreEnterContext.OutOfItemPopup_CategoryChange;

                case PurchaseInfo.StoreTriggerSource.CraftingGachaPurchase:
                    return StoreEnterContext.OutOfItemPopup_CraftingGachaPurchase;

                // Any source not listed above falls back to Unknown without an error or assertion.
                default:
                    return StoreEnterContext.Unknown;
            }
        }
    }
}
