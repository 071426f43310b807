/*
 * Describes what a purchase costs and how the confirm popup should offer it. A PurchaseInfo holds
 * a title, a body, a skip-dialog flag and one or more PriceOptions. Each option carries a cost, a
 * reward label and count, how the wallet should be charged, and the trigger source. The
 * constructors differ only in what they feed the shared private Setup.
 */
using MeldeVex.Client.Assets.Scripts.Models.Store;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase
{
    public class PurchaseInfo
    {
        public enum CurrencyAdjustmentType
        {
            Normal,     // subtract from wallet
            LocalOnly,  // don't subtract from wallet, the game board takes care of subtracting from wallet, for cheat
            Skip        // IgnoreCurrency flag added to IAPService
        }

        public enum StoreTriggerSource
        {
            Unknown,
            ShowStart_WorldTour,
            ShowStart_SocialChallenge,
            ShowStart_DailyTournament,
            EnterPremiumTournament,
            BonusRoundAccess,
            BonusRoundReplay,
            TicketsPurchase,
            HintsPurchase,
            ShowStart_SpecialDestination,
            SpecialDestinationVanityFrame,
            GiftBoxPurchase,
            EnterFastTournament,
            CategoryChange,
            CraftingGachaPurchase
        }

        public class PriceOption
        {
            /// <summary>
            /// RewardNumber stays 0 here, while the cost-based constructor defaults it to 1.
            /// </summary>
            public PriceOption()
            {
                CurrencyAdjustment = CurrencyAdjustmentType.Normal;
            }

            public PriceOption(Cost cost, CurrencyAdjustmentType currencyAdjustment = CurrencyAdjustmentType.Normal, StoreTriggerSource triggerSource = StoreTriggerSource.Unknown, string rewardName = "", int rewardNumber = 1)
            {
                Cost = cost;
                RewardName = rewardName;
                RewardNumber = rewardNumber;
                CurrencyAdjustment = currencyAdjustment;
                TriggerSource = triggerSource;
            }

            /// <summary>
            /// Takes cost and name from the listing; RewardNumber is left at 0.
            /// </summary>
            public PriceOption(StoreListingSku storeListingSku, CurrencyAdjustmentType currencyAdjustment = CurrencyAdjustmentType.Normal, StoreTriggerSource triggerSource = StoreTriggerSource.Unknown)
            {
                Cost = storeListingSku.Cost;
                RewardName = storeListingSku.Name;
                CurrencyAdjustment = currencyAdjustment;
                TriggerSource = triggerSource;
            }

            public Cost Cost { get; set; }
            public int RewardNumber { get; set; }
            public string RewardName { get; set; }
            public CurrencyAdjustmentType CurrencyAdjustment { get; set; }
            public StoreTriggerSource TriggerSource { get; set; }
        }

        public PurchaseInfo()
        {
        }

        public PurchaseInfo(Cost cost, string title, string body, string rewardName = "", int rewardNumber = 1, CurrencyAdjustmentType currencyAdjustment = CurrencyAdjustmentType.Normal, StoreTriggerSource triggerSource = StoreTriggerSource.Unknown)
        {
            // A single-option purchase that still shows the dialog.
            Setup(false, title, body, new PriceOption(cost, currencyAdjustment, triggerSource, rewardName, rewardNumber));
        }

        public PurchaseInfo(Cost cost, CurrencyAdjustmentType currencyAdjustment, StoreTriggerSource triggerSource = StoreTriggerSource.Unknown)
        {
            // use this method when you want to skip the dialog and also specify where the purchase is coming from so you can send analytics
            Setup(true, string.Empty, string.Empty, new PriceOption(cost, currencyAdjustment, triggerSource));
        }

        /// <summary>
        /// Any number of options. With none, PriceOptions is empty and the popup hides every price
        /// button.
        /// </summary>
        public PurchaseInfo(string title, string body, params PriceOption[] priceOptions)
        {
            Setup(false, title, body, priceOptions);
        }

        public PriceOption[] PriceOptions { get; private set; }

        public bool SkipDialog { get; protected set; }

        public string TitleMessage { get; protected set; }

        public string BodyMessage { get; protected set; }

        private void Setup(bool skipDialog, string title, string body, params PriceOption[] priceOptions)
        {
            SkipDialog = skipDialog;
            TitleMessage = title;
            BodyMessage = body;
            PriceOptions = priceOptions;
        }
    }
}
