/*
 * Constant string keys for device-level analytics properties, so every caller shares one spelling
 * of each key.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    public static class AnalyticDeviceProperty
    {
        public const string InstallDate = "Install_Date";
        public const string NetworkState = "NetworkState";
        public const string BuildType = "BuildType"; // "internal" or "external" build
        public const string PlayerLevel = "PlayerLevel";
    }
}
