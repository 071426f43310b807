/*
 * String keys for how a store listing is displayed: icon, tier, texts and duration, the IsNewItem
 * and IsLimitedTimeOffer markers, and a player level range given by PlayerLevelMin and
 * PlayerLevelMax.
 */
namespace MeldeVex.Common.Constants
{
    public static class StoreListingDisplayDetailsKeys
    {
        public const string Icon = "Icon";
        public const string Tier = "Tier";
        public const string Subtitle = "Subtitle";
        public const string BannerText = "BannerText";
        public const string Title = "Title";
        public const string PopupDescription = "PopupDescription";
        public const string Duration = "Duration";

        public const string IsNewItem = "IsNewItem";
        public const string IsLimitedTimeOffer = "IsLimitedTimeOffer";

        public const string PlayerLevelMin = "PlayerLevelMin";

        public const string PlayerLevelMax = "PlayerLevelMax";
    }
}
