/*
 * Exposes tuning values for wheel shaking and auto or quick spin. Each value is read from
 * ConfigurationService on every access, under a WheelConfigurations key, with a built-in default.
 * Nothing is cached, and the code does not state the units of the float values.
 */
namespace MeldeVex.Client.Assets.Scripts.Configuration
{
    using MeldeVex.Client.Assets.Scripts.Services.Configuration;

    public static class WheelConfigurations
    {
        public static float ShakeDuration
        {
            get
            {
                return ConfigurationService.Instance.GetValue<float>("WheelConfigurations.ShakeDuration", 0.5f);
            }
        }

        public static float InitialShakeTime
        {
            get
            {
                return ConfigurationService.Instance.GetValue<float>("WheelConfigurations.InitialShakeTime", 8f);
            }
        }

        public static float ShakeInterval
        {
            get
            {
                return ConfigurationService.Instance.GetValue<float>("WheelConfigurations.ShakeInterval", 5f);
            }
        }

        /// <summary>
        /// Integer count with default 2, read fresh on each access.
        /// </summary>
        public static int NumOfShakesBeforeAutoSpin
        {
            get
            {
                return ConfigurationService.Instance.GetValue<int>("WheelConfigurations.NumOfShakesBeforeAutoSpin", 2);
            }
        }

        public static int NumOfShowsBeforeAllowQuickSpin
        {
            get
            {
                // Integer count with default 5.
                return ConfigurationService.Instance.GetValue<int>("WheelConfigurations.NumOfShowsBeforeAllowQuickSpin", 5);
            }
        }
    }
}
