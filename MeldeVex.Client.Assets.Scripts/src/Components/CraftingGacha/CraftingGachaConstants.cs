/*
 * Holds default texts for the crafting gacha banner, pack-opening moment and store screen, plus
 * the activity message shown while a pack opens and a config key pattern for the banner image.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha
{
    public static class CraftingGachaConstants
    {
        public const string GachaOpeningActivityMessage = "Opening";

        public static class Banner
        {
            public const string DefaultTitleText        = "SHOWCASE LETTER SALE!";
            public const string DefaultDescriptionText  = "Get \"Vanna's Choice\" showcase letter pack and select others for 40% off!";
            public const string DefaultActionLabel      = "VIEW PACKS";

            /// <summary>
            /// A string.Format pattern whose {0} fills one segment of a dotted config key;
            /// formatting with "X" gives StoreConfigurations.CraftingGacha.X.StoreBanner.
            /// </summary>
            public const string ImageConfigFormat = "StoreConfigurations.CraftingGacha.{0}.StoreBanner";
        }

        public static class PackOpeningMoment
        {
            public const string DefaultTitle    = "HERE ARE YOUR LETTERS!";
            public const string DefaultSubtitle = "They can be viewed in Vanna's Showcase";
        }

        public static class Store
        {
            public const string DefaultNoContentToShowDescriptionTop    = "Letter Packs unlock at Level 11";
            public const string DefaultNoContentToShowDescription       = "Letters are used in Vanna's Showcase for upgrades and prizes";
        }
    }
}
