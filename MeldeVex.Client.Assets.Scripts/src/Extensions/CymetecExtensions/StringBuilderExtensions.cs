/*
 * Appends each given value to a StringBuilder in order and returns the same builder for chaining;
 * null values append nothing.
 */
using System.Text;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder AppendMany(this StringBuilder builder, params object[] values)
        {
            foreach (object value in values)
            {
                builder.Append(value);
            }
            return builder;
        }
    }
}
