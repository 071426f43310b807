using System;
using System.Linq;

namespace MeldeVex.Common.Net45Ports
{
    /// <summary>
    /// Kept as a local copy of string.IsNullOrWhiteSpace.
    /// </summary>
    public static class String45
    {
        /// <summary>
        /// Indicates whether a specified string is null, empty, or consists only of white-space characters.
        /// </summary>
        /// <returns>
        /// true if the <paramref name="value" /> parameter is null or <see cref="F:System.String.Empty" />, or if <paramref name="value" />
        /// consists exclusively of white-space characters.
        /// </returns>
        /// <param name="value">The string to test.</param>
        public static bool IsNullOrWhiteSpace(string value)
        {
            // An empty string passes, because All returns true for an empty sequence.
            return (value == null || value.All(char.IsWhiteSpace));
        }
    }
}
