/*
 * Holds thirteen store front context names, covering gift boxes, diamonds, hint packs, vanity
 * frames, crafting gacha, a starter pack, subscriptions, one-time offers, a fallback banner and
 * deep links. In each one the string value equals the constant name.
 */
namespace MeldeVex.Common.Constants
{
    public static class StoreFrontContexts
    {
        public const string PurchaseableGiftBoxes = "PurchaseableGiftBoxes";
        public const string DiamondStore = "DiamondStore";
        public const string HintPacks = "HintPacks";
        public const string VanityFrames = "VanityFrames";
        public const string StoreFallBackBanner = "StoreFallBackBanner";
        public const string CraftingGachaStore = "CraftingGachaStore";
        public const string StarterPack = "StarterPack";
        public const string Subscriptions = "Subscriptions";
        public const string SubscriptionOffers = "SubscriptionOffers";
        public const string GiftBoxOneTimeOffer = "GiftBoxOneTimeOffer";
        public const string HintsOneTimeOffer = "HintsOneTimeOffer";
        public const string CraftingGachaBanner = "CraftingGachaBanner";
        public const string DirectPurchaseDeepLinks = "DirectPurchaseDeepLinks";
    }
}
