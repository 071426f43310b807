/*
 * Settings that name the time zone and the hour when gifting resets.
 */
namespace MeldeVex.Common.Models.Social.Config
{
    public class TimingConfig
    {
        public string GiftingResetTimeZone { get; set; }
        public int GiftingResetHour { get; set; }
    }
}
