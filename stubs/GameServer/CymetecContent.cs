// Stand-in for the Cymetec platform's hosts: the content they hand every game, as plain data: the SDK's remote config
// (its freshness, the heartbeat and FPS reporting, both off, and no ad network settings).
namespace GameServer
{
    internal static class CymetecContent
    {
        /// <summary>The SDK config for a game's package on a platform, with the three sections the SDK needs.</summary>
        public static string SdkConfig(string package, string platform) =>
            "{\"general\": {\"config_freshness\": 60}," +
            " \"heartbeat\": {\"enabled\": false, \"interval\": 10, \"backfill_threshold\": 60, \"samplingPercentage\": 0}," +
            " \"performance_reporting\": {\"fps_reporting_enabled\": false, \"fps_reporting_interval\": 60}}";
    }
}
