/*
 * Classifies platforms: IsDesktop is true only for Windows and Mac, and PrimaryPlatforms lists
 * All, iOS, Android and Facebook.
 */
using System.Linq;

namespace TorneVik.Common
{
    public static class PlatformExtensions
    {
        public static bool IsDesktop(this Platform platform)
        {
            return platform == Platform.Windows || platform == Platform.Mac;
        }

        public static Platform[] PrimaryPlatforms = new[] { Platform.All, Platform.iOS, Platform.Android, Platform.Facebook };
    }
}
