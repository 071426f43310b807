namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Constants related to Localization
    /// </summary>
    public static class LocalizationSettings
    {
        /// <summary>
        /// Where our Editor puts the Language Asset Table.
        /// </summary>
        public const string LanguageTableAssetPath = "Assets/Resources/Localization/";

        /// <summary>
        /// Where our Editor source CSVs are found.  This file is packed into the Localization folder when our
        /// Editor pre-build tasks are run.
        /// </summary>
        public const string LanguageTableCSVPath = "Assets/Art/Resources/Localization/";
        /// <summary>
        /// Delta file that holds new strings before they are merged into the main table.
        /// </summary>
        public const string LanguageTableDeltaCSVName = "NewStrings.csv";

        /// <summary>
        /// name of our default Language CSV file.  The LocalizationTable is created from it in the editor.
        /// </summary>
        public const string LanguageTableCSVName = "Strings.csv";

        /// <summary>
        /// All Localization Asset Tables are stored in the Resources folder at this path.
        /// </summary>
        public const string LanguageTableRuntimePath = "Localization/";
        /// <summary>
        /// Prefix that marks a string as a localization key.
        /// </summary>
        public const string LocalizationKeyPrefix = "LION_";

        /// <summary>
        /// CSV cells are split on tabs and rows end with CRLF; a file saved with other separators
        /// will not parse.
        /// </summary>
        public const char LocalizationCSVDelimiter = '\t';
        public const string LocalizationCSVTerminator = "\r\n";
    }
}
