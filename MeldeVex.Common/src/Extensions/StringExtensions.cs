using System;
using System.Text;
using System.Text.RegularExpressions;

namespace MeldeVex.Common.Extensions
{
    public static class StringExtensions
    {
        public static string ReplaceFirst(this string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        public static string RemoveAllWhiteSpace(this string s)
        {
            return s == null ? String.Empty : s.Replace(" ", String.Empty);
        }

        public static string RemoveNonLetters(this string s)
        {
            if (s == null)
                return String.Empty;

            Regex rgx = new Regex("[^a-zA-Z]");
            return rgx.Replace(s, String.Empty);
        }

        public static string RemoveExcessiveWhiteSpace(this string s)
        {
            if (s == null) return String.Empty;
            s = s.Trim();            
            var result = new StringBuilder();

            var index = 0;
            var spaceIndex = s.IndexOf(' ');

            while (spaceIndex >= 0)
            {
                var sub = s.Substring(index, spaceIndex - index);
                result.Append(sub);
                result.Append(' ');
                index = spaceIndex;

                while (index == spaceIndex)
                {
                    index++;
                    spaceIndex = s.IndexOf(' ', index);
                }
            }

            if (index < s.Length)
            {
                result.Append(s.Substring(index, s.Length - index));
            }

            return result.ToString();
        }
        
#if __IOS__
        public static bool NullOrEmpty(this String str)
#else
        public static bool NullOrEmpty(this string str)
#endif
        {
            return String.IsNullOrEmpty(str);
        }
    }
}
