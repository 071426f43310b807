/*
 * Holds analytics enums for build type, event priority and event type, plus a static class of
 * numeric limits. Enum members take implicit values from zero.
 */
namespace Cymetec
{
    public enum AnalyticsBuildType
    {
        Debug,
        Production,
        AdHoc
    }

    /// <summary>
    /// Class that holds analytics-related numeric limits
    /// </summary>
    public static class AnalyticsConstants
    {
        /// <summary>
        /// 100 * 1024 is folded to 102400 bytes at compile time.
        /// </summary>
        public const int MaxBatchSize = 100 * 1024; // In bytes
        public const int MaxRetries = 5;
    }

    public enum AnalyticsEventPriority
    {
        Low,
        Medium,
        High
    }

    public enum AnalyticsEventType
    {
        Game,
        DeviceProperty,
        UnregisterDeviceProperty,
        ClearDeviceProperties,
        ABTest,
        Business,
        Advertisement,
        Error,
        Custom
    }

}
