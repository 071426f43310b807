/*
 * Holds a three-part client version, built from numbers or from a dotted string, and orders two
 * versions through one shared comparison that both operators call.
 */
namespace TorneVik.Common
{
    /// <summary>
    /// A client version as major.minor.build, compared part by part: 1.10.0 is above 1.9.5.
    /// </summary>
    public class ClientVersion
    {
        public ClientVersion(int major, int minor, int build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        /// <summary>
        /// Reads "major.minor.build"; missing parts are 0, so "3.12" is 3.12.0.
        /// </summary>
        public ClientVersion(string version)
        {
            // int.Parse throws on an empty or non-numeric part, and any parts past the third are
            // ignored.
            var parts = version.Split('.');
            Major = int.Parse(parts[0]);
            Minor = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            Build = parts.Length > 2 ? int.Parse(parts[2]) : 0;
        }

        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Build { get; private set; }

        /// <summary>
        /// Gives negative, zero or positive. The first part that differs decides, so 2.0.9 against
        /// 2.1.0 stops at Minor and gives negative.
        /// </summary>
        private static int Compare(ClientVersion a, ClientVersion b)
        {
            if (a.Major != b.Major)
                return a.Major.CompareTo(b.Major);
            if (a.Minor != b.Minor)
                return a.Minor.CompareTo(b.Minor);
            return a.Build.CompareTo(b.Build);
        }

        public static bool operator <=(ClientVersion a, ClientVersion b)
        {
            return Compare(a, b) <= 0;
        }

        public static bool operator >=(ClientVersion a, ClientVersion b)
        {
            return Compare(a, b) >= 0;
        }
    }
}
