/*
 * Plain data for the category list: an entry pairs a name with its category type and sorts by
 * name, and CategoryChosenArgs carries the name that was picked.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class CategoryEntry : IComparable<CategoryEntry>
    {
        public CategoryEntry(string name, CategoryType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; set; }
        public CategoryType Type { get; set; }

        /// <summary>
        /// Ordinal comparison orders by character code and ignores Type, so "Zoo" sorts before
        /// "apple" because 'Z' comes before 'a'.
        /// </summary>
        public int CompareTo(CategoryEntry other)
        {
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }
    }

    public class CategoryChosenArgs : EventArgs
    {
        public CategoryChosenArgs(string category)
        {
            Category = category;
        }

        public string Category { get; private set; }
    }
}
