/*
 * Extension methods that classify shows by location and show type. The show-type checks decide
 * which shows get gift boxes and ads. GetGameTransactionContext maps a show to the transaction
 * context used for its purchases, which for tournaments depends on the show's location.
 */
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Shows;
using TorneVik.Common;


namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class ShowExtensions
    {
        public static bool IsTutorial(this Show show)
        {
            // A show counts as the tutorial when its location id equals the value of the tutorial
            // location key.
            return show.LocationId == LocationKey.Tutorial.Value;
        }

        /// <summary>
        /// Only world-tour-random and special-destination shows return true.
        /// </summary>
        public static bool HasGiftBox(this ShowType showType)
        {
            return showType.EqualsAny(ShowType.WorldTourRandom, ShowType.SpecialDestination);
        }

        /// <summary>
        /// Uses the same two show types as HasGiftBox, so the two checks agree unless one of them
        /// is changed.
        /// </summary>
        public static bool AreAdsAllowed(this ShowType showType)
        {
            return showType.EqualsAny(ShowType.WorldTourRandom, ShowType.SpecialDestination);
        }
        
        /// <summary>
        /// Any show type without a case here, and any tournament whose location matches none of the
        /// three tournament keys, gives GameTransactionContext.None.
        /// </summary>
        public static GameTransactionContext GetGameTransactionContext(this ShowModel show)
        {
            switch (show.ShowType)
            {
                case ShowType.WorldTourRandom:
                    return GameTransactionContext.WorldTour;
                case ShowType.SocialChallenge:
                    return GameTransactionContext.SocialChallenge;
                case ShowType.Tournament:
                    // Tournaments share one show type, so the location key resolved through the
                    // location service singleton tells the daily, premium and fast kinds apart.
                    LocationKey locationKey = LocationService.Instance.GetLocationKeyForId(show.Show.LocationId);
                    if (locationKey == LocationKey.FreeTournament)
                    {
                        return GameTransactionContext.DailyTournament;
                    }

                    if (locationKey == LocationKey.PremiumTournament)
                    {
                        return GameTransactionContext.PremiumTournament;
                    }

                    if (locationKey == LocationKey.FastTournament)
                    {
                        return GameTransactionContext.FastTournament;
                    }

                    // An unmatched tournament leaves the switch and reaches the None return below.
                    break;
                case ShowType.PuzzleShareTossUp:
                    return GameTransactionContext.PuzzleShare;
            }
            return GameTransactionContext.None;
        }
    }
}
