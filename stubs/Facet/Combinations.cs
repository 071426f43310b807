// Stand-in for Combinations<T> of the outside Facet.Combinatorics library (only GenerateOption and
// IMetaCollection of it are in the repo). Called members only: the constructor and enumeration.
using System.Collections;
using System.Collections.Generic;

namespace Facet.Combinatorics
{
    /// <summary>
    /// Every way to choose lowerIndex of the values without repetition, each as a list in the
    /// values' order; the sets come in lexicographic order of positions.
    /// </summary>
    public class Combinations<T> : IEnumerable<IList<T>>
    {
        private readonly List<T> _values;
        private readonly int _lowerIndex;

        public Combinations(IList<T> values, int lowerIndex)
        {
            _values = new List<T>(values);
            _lowerIndex = lowerIndex;
        }

        public IEnumerator<IList<T>> GetEnumerator()
        {
            if (_lowerIndex < 0 || _lowerIndex > _values.Count)
                yield break;

            var positions = new int[_lowerIndex];
            for (int i = 0; i < _lowerIndex; i++)
                positions[i] = i;

            while (true)
            {
                var set = new List<T>(_lowerIndex);
                foreach (var position in positions)
                    set.Add(_values[position]);
                yield return set;

                // Advance the rightmost position that can still move, then reset those after it.
                int k = _lowerIndex - 1;
                while (k >= 0 && positions[k] == _values.Count - _lowerIndex + k)
                    k--;
                if (k < 0)
                    yield break;
                positions[k]++;
                for (int i = k + 1; i < _lowerIndex; i++)
                    positions[i] = positions[i - 1] + 1;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
