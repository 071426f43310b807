/*
 * Holds string key constants for achievement metadata; each value spells its own constant name
 * exactly.
 */
namespace MeldeVex.Common.Models.Achievements
{
    public static class AchievementMetadataKeys
    {
        public const string LeagueTier = "LeagueTier";
        public const string IconSpriteName = "IconSpriteName";
        public const string LocationKey = "LocationKey";
        public const string Level = "Level";
    }
}
