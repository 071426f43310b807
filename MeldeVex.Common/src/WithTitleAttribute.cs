using System;

namespace MeldeVex.Common
{
    /// <summary>
    /// Documentation metadata for a contract class or member: a display title, a flag, a
    /// description, and for dictionaries the titles of their keys and values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class WithTitleAttribute : Attribute
    {
        public WithTitleAttribute(string title = null, bool isVisible = true, string description = null, string keyTitle = null, string valueTitle = null)
        {
            Title = title;
            IsVisible = isVisible;
            Description = description;
            KeyTitle = keyTitle;
            ValueTitle = valueTitle;
        }

        public string Title { get; private set; }
        public bool IsVisible { get; private set; }
        public string Description { get; private set; }
        public string KeyTitle { get; private set; }
        public string ValueTitle { get; private set; }
    }
}
