namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Static class to contain values used to format text. 
    /// </summary>
    public static class Formatting
    {
        /// <summary>
        /// Display names longer than 10 characters are cut down and end with Elipsis.
        /// </summary>
        public const int MaxCharsInDisplayName = 10;
        //UTF character
        public const string Elipsis = "";
    }
}
