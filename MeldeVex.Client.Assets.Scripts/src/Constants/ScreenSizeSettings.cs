namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Screen Size Settings
    /// </summary>
    public static class ScreenSizeSettings
    {
        /// <summary>
        /// Screen width thresholds in inches. Multiply by 2.54 to get centimeters, so 3 in is 7.62
        /// cm.
        /// </summary>
        public const float MinInchWidthMedium = 3f;
        public const float MinInchWidthLarge = 5f;
        public const float InchesToCentimeters = 2.54f;

        /// <summary>
        /// DPI to fall back on when the device reports none.
        /// </summary>
        public const float DefaultDpi = 100f;

        /// <summary>
        /// Size Settings for UI
        /// </summary>
        public static class UI
        {
            /// <summary>
            /// Reference height the UI layout is built around.
            /// </summary>
            public const float ManualHeight = 1136f;
        }
    }
}
