/*
 * String keys for vanity frame metadata. Three values differ from their constant names:
 * SocialVanityFrameIconName is "SocialFrameIcon", FrameFeaturedFlag is "FrameFeatured" and
 * FrameHiddenInProfileFlag is "FrameHiddenInProfile".
 */
namespace MeldeVex.Common.Constants
{
    public static class VanityFrameMetadataKeys
    {
        public const string FrameLevel = "FrameLevel";
        public const string Description = "Description";
        public const string SocialVanityFrameIconName = "SocialFrameIcon";
        public const string FrameCategory = "FrameCategory";
        public const string FrameFeaturedFlag = "FrameFeatured";
        public const string SortOrder = "SortOrder";
        public const string LocationTierLevel = "LocationTierLevel";
        public const string FrameHiddenInProfileFlag = "FrameHiddenInProfile";
    }
}
