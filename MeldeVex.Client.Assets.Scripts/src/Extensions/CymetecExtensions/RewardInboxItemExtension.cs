/*
 * Turns a reward inbox entry's item type into a game transaction context with a single switch.
 */
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class RewardInboxItemExtension
    {
        /// <summary>
        /// The entry must not be null, because ItemType is read directly and a null entry throws
        /// NullReferenceException.
        /// </summary>
        public static GameTransactionContext GetGameTransactionContext(this RewardInboxEntryModel item)
        {
            // Any inbox type not listed here maps to Other.
            switch (item.ItemType)
            {
                case RewardInboxItemType.PremiumTournament:
                    return GameTransactionContext.PremiumTournament;

                case RewardInboxItemType.RegularTournament:
                    // The names differ here: a RegularTournament entry reports as DailyTournament.
                    return GameTransactionContext.DailyTournament;

                case RewardInboxItemType.CustomerService:
                    return GameTransactionContext.CustomerService;

                case RewardInboxItemType.SpecialEvent:
                    return GameTransactionContext.SpecialEvent;

                case RewardInboxItemType.SitAndGo:
                    // A SitAndGo entry reports as FastTournament.
                    return GameTransactionContext.FastTournament;

                case RewardInboxItemType.Leagues:
                    // A Leagues entry reports as WorldTourLeague.
                    return GameTransactionContext.WorldTourLeague;

                default:
                    return GameTransactionContext.Other;
            }
        }
    }
}
