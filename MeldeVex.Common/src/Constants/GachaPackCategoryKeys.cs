/*
 * Names the two letter gacha pack category keys and lists both in All. All is a readonly
 * reference, but the list contents can still change.
 */
using System.Collections.Generic;

namespace MeldeVex.Common.Constants
{
    public static class GachaPackCategoryKeys
    {
        public const string LetterPack = "LetterGachaPack";
        public const string SubLetterPack = "SubLetterGachaPack";

        public static readonly List<string> All = new List<string>() { 
            LetterPack, SubLetterPack
        };
    }
}
