/*
 * Gives arrays and any other IList the same null-or-empty test that List has.
 */
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class IListExtensions
    {
        public static bool IsNullOrEmpty<T>(this IList<T> list)
        {
            return list == null || list.Count == 0;
        }
    }
}
