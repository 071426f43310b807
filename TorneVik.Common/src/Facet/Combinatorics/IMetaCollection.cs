/*
 * Internal contract for a collection of generated lists, exposing a long count, its repetition
 * mode and index bounds.
 */
using System.Collections.Generic;

namespace Facet.Combinatorics
{
    internal interface IMetaCollection<T> : IEnumerable<IList<T>>
    {
        long Count { get; }

        GenerateOption Type { get; }

        int UpperIndex { get; }

        int LowerIndex { get; }
    }
}
