/*
 * Fills a DeviceInfo with this app's values at construction. It first sets a fixed bundle, game
 * number and build type, then reads device details through NativeInfo and maps the store name to a
 * PlatformStore. The whole step is wrapped in a profiler sample so its cost shows under the launch
 * label.
 */
namespace MeldeVex.Client.Assets.Scripts.Infrastructure
{
    using TorneVik.Client.Services;
    using TorneVik.Common;
    using System.Runtime.InteropServices;

    public class WheelDeviceInfo : DeviceInfo
    {
        [DllImport("__Internal", EntryPoint = "GetDevice")]
        extern private static string GetDevice();

        /// <summary>
        /// The base constructor runs first, so each assignment below replaces whatever it set.
        /// </summary>
        public WheelDeviceInfo() : base()
        {
            // BeginSample is paired with the EndSample at the end of this constructor.
            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.BeginLaunchingInternal()::LoadDeviceInfo");
            this.Bundle = "MeldeVex";
            this.Game = 18;
            this.BuildType = BuildType.Production;
            this.Version = NativeInfo.GetAppVersion(false);
            this.MacAddress = NativeInfo.GetMacAddress(true);
            this.PlatformStore = GetPlatformStore();
            this.Platform = Platform.Android;
            this.OS = NativeInfo.GetOSVersionShort(true);
            this.Device = NativeInfo.GetAndroidDeviceModel(true);
            this.Locale = NativeInfo.GetLocale(true); ;
            this.PushEnabled = NativeInfo.GetPushNotificationsEnabled();
            this.AndroidId = NativeInfo.GetAndroidID(true);
            this.IMEI = NativeInfo.GetIMEI(true);
            WoFDebug.Profiler.EndSample();
        }

        private static PlatformStore GetPlatformStore()
        {
            // Any store string other than the three listed, including null, maps to
            // PlatformStore.Unknown.
            string store = NativeInfo.GetStore();

            // Matching is exact and case-sensitive: "google" gives GoogleCheckout, while "Google"
            // falls to Unknown.
            switch (store)
            {
                case "itunes":
                    return PlatformStore.AppleAppStore;
                case "amazon":
                    return PlatformStore.AmazonMarketplace;
                case "google":
                    return PlatformStore.GoogleCheckout;
                default:
                    return PlatformStore.Unknown;
            }
        }

    }


}
