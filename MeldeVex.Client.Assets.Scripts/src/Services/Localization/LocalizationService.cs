/*
 * Looks up display strings by key in a table that Init creates empty. Any key missing from the
 * table is logged as an error and returned as "MISSING:" followed by the key.
 */
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Localization
{
    public class LocalizationService : Singleton<LocalizationService>
    {

        [System.Obsolete("Use instance property to access singleton", true)]
        public LocalizationService()
        {
            // Singleton Pattern disallows Public contructors
        }

        private Dictionary<string, string> LanguageTable { get; set; }

        public void Init()
        {
            LanguageTable = new Dictionary<string, string>();
        }

        /// <summary>
        /// Init must run before Localize, because LanguageTable is null until Init assigns it.
        /// </summary>
        public string Localize(string key)
        {
            if (!LanguageTable.ContainsKey(key))
            {
                WoFDebug.LogError("Missing localized string: " + key);
                return "MISSING:" + key;
            }

            return LanguageTable[key];
        }
    }
}
