/*
 * Holds one icon name key, "WorldTourFrame", for the world tour vanity frame.
 */
namespace MeldeVex.Common.Constants
{
    public static class IconKeys
    {
        public const string WorldTourVanityFrameIconName = "WorldTourFrame";
    }
}
