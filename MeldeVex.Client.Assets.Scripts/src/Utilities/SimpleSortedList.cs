/*
 * Keeps a list in the order given by the comparison passed to the constructor. Add hides List.Add,
 * so it only sorts when called through this type.
 */
using System;
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public class SimpleSortedList<T> : List<T>
    {
        #region PROPERTIES

        private Comparison<T> CompareFunction { get; set; }

        #endregion PROPERTIES

        #region CONSTRUCTOR

        public SimpleSortedList(Comparison<T> compareFunction)
        {
            CompareFunction = compareFunction;
        }

        #endregion CONSTRUCTOR


        #region PUBLIC METHODS
        public void Add(T element)
        {
            int index = 0;
            // Scans past every element that compares less than or equal. Adding 3 to [1,3,3,5]
            // inserts at index 3, so equal items keep their insertion order.
            while (index < Count && CompareFunction(this[index], element) <= 0)
                ++index;

            Insert(index, element);
        }

        /// <summary>
        /// On an empty list, the List indexer throws here and in the other peek and pop methods.
        /// </summary>
        public T PeekFirst()
        {
            return this[0];
        }

        public T PeekLast()
        {
            return this[Count - 1];
        }

        public T PopFirst()
        {
            return RemoveAndReturn(0);
        }

        public T PopLast()
        {
            return RemoveAndReturn(Count - 1);
        }

        public T RemoveAndReturn(int index)
        {
            var element = this[index];
            RemoveAt(index);
            return element;
        }
        #endregion PUBLIC METHODS
    }
}
