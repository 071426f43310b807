/*
 * Holds shared string constants: the generic buff category name and the metadata keys for a
 * subscription's description, duration and grace period.
 */
namespace TorneVik.Common.Constants;

public class Constants
{
    public class BuffCategories
    {
        public const string Generic = "Generic";
    }

    public class SubscriptionMetadataKeys
    {
        public const string Description = "SubscriptionDescription";
        public const string Duration = "SubscriptionDuration";
        public const string GracePeriod = "SubscriptionGracePeriod";
    }
}
