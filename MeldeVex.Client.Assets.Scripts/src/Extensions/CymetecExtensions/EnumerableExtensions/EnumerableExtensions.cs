/*
 * IsNullOrEmpty treats null as empty and otherwise uses Any, which looks at no more than the first
 * element.
 */
using System.Collections.Generic;
using System.Linq;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions
{
    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            return enumerable == null || !enumerable.Any();
        }
    }
}
