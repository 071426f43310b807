
/*
 * Format patterns for hint labels: formatting with 5 gives "BUY 5 HINTS" and "HINT (5)".
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Hints
{
    public static class HintsConstants
    {
        public static class GetMore
        {
            public const string BuyPackageButtonText = "BUY {0} HINTS";
        }

        public static class ShowUI
        {
            public const string HintButtonText = "HINT ({0})";
        }
    }
}
