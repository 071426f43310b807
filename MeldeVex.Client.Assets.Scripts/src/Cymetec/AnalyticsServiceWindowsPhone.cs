/*
 * Windows Phone analytics service that adds nothing to the inherited behaviour.
 */
namespace Cymetec
{
    public class AnalyticsServiceWindowsPhone : AnalyticsService
    {
        public AnalyticsServiceWindowsPhone() : base()
        {
        }
    }
}
