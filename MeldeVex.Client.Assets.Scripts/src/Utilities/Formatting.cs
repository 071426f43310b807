/*
 * Cuts a display name to at most maxLen characters and returns an empty string for null; with the
 * default 10, "ABCDEFGHIJKL" becomes "ABCDEFGHIJ".
 */
namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public static class Formatting
    {
        public static string FormatDisplayName(string name, int maxLen = 10)
        {
            string displayText = string.Empty;
            
            if (name != null)
            {
                if (name.Length > maxLen)
                {
                    displayText = name.Substring(0, maxLen) + string.Empty;
                }
                else
                {
                    displayText = name;
                }
            }
            
            return displayText; 
        }
    }
}
