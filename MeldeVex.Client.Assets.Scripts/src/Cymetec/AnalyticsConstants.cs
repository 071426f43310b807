/*
 * Declares the enums for ad lifecycle events, ad formats and user gender. No member sets a value,
 * so each one's number is its position counting from zero; for example, Gender.Unknown is 0.
 */
namespace Cymetec
{

    public enum AdEvent
    {
        // Advertising event lifecycle constants
        AD_LOAD_REQUESTED,
        AD_LOAD_SUCCEEDED,
        AD_LOAD_FAILED,
        AD_DISPLAY_REQUESTED,
        AD_DISPLAYED,
        AD_DISPLAY_FAILED,
        AD_DISMISSED,
        AD_CLICKED,
        AD_IMPRESSION,
        AD_NETWORK_CONFIGURED,
        AD_NETWORK_CONFIGURE_FAILED,
        AD_LEAVE_APP
    }

    public enum AdType
    {
        // Advertising type constants
        NONE,
        BANNER,
        INTERSTITIAL,
        INCENTIVIZED,
        OFFERWALL
    }

    public enum Gender
    {
        Unknown,
        Male,
        Female,
        Other
    };
}
