/*
 * Fixed values for the crafting popup and screen. They cover how many prize plans the popup shows
 * and which cell slots they occupy, the display titles of the prize-plan type filters, and the
 * loading messages.
 */
using System.Collections.Generic;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingConstants
    {
        public static class CraftingPopup
        {
            /// <summary>
            /// Matches the four entries in PrizePlansOrder, whose last entry uses all four slots 0
            /// to 3.
            /// </summary>
            public const int MaxPrizePlansToDisplay = 4;

            //Each list in this variable represents the index (in the Unity Game Object) of the Crafting Cell that will be set on screen,
            //Based on the number of prize plans available. 
            public static List<List<int>> PrizePlansOrder = new List<List<int>>
                {
                    new List<int>{1},
                    new List<int>{1, 2},
                    new List<int>{0, 1, 2},
                    new List<int>{0, 1, 2, 3}
                };
        }

        public static class CraftingScreen
        {

            /// <summary>
            /// The filter labels. Undefined is the entry that reads "ALL".
            /// </summary>
            private static readonly Dictionary<PrizePlanType, string> PrizePlanTypeFilterStrings = new Dictionary<PrizePlanType, string>()
                {
                    { PrizePlanType.Undefined, "ALL" },
                    { PrizePlanType.GamePlay, "GAMEPLAY" },
                    { PrizePlanType.Wedge, "WEDGES" },
                    { PrizePlanType.VanityFrame, "PROFILE FRAMES" }
                };

            public static string CraftingTutorialPrizePlanLoadingText = "Loading tutorial prize plan";
            public static string CraftingTutorialIngredientsLoadingText = "Loading tutorial ingredients";
            public static string CraftingPrizePlanLoadingText = "Loading prize plans";

            /// <summary>
            /// Returns null for a type with no label in the dictionary, so callers must handle a
            /// missing title.
            /// </summary>
            public static string GetPrizePlanTypeFilterTitle(PrizePlanType prizePlanType)
            {
                if(PrizePlanTypeFilterStrings.ContainsKey(prizePlanType))
                {
                    return PrizePlanTypeFilterStrings[prizePlanType];
                }

                return null;
            }
        }

        /// <summary>
        /// The two tabs of the crafting screen.
        /// </summary>
        public enum CraftingTabCategory { PrizePlans, RedeemedPrizes }
    }
}
