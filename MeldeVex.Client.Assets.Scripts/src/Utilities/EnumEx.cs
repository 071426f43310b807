using System;
using System.Linq;
using System.ComponentModel;


namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public static class EnumEx
    {
        /// <summary>
        /// Returns the description of the enum value from the description field. Returns the name if there is no description specified on the value.
        /// </summary>
        /// <param name="value"> The enum value</param>
        public static string GetStringFromEnum(Enum value)
        {
            // This returns the Description attribute's text, or the name. Flags combinations with
            // no matching field make GetField return null.
            DescriptionAttribute attribute = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).SingleOrDefault() as DescriptionAttribute;
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
