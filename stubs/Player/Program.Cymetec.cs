// Stand-in for the Unity player: the Cymetec platform's settings asset (Resources/CymetecPlatformConfig), filled as its
// config window fills it: from the app key, the platform's ids as JSON in Base64, which the config's Init reads. The
// ids are placeholders; none is a key for a licence or a purchase check.
using System;
using System.Text;
using Cymetec;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Program
    {
        /// <summary>The ids the config checks (the analytics key, the attribution tokens) and the experiments' Leanplum ids.</summary>
        private const string CymetecIds = @"{
            ""TitanKey"": ""standin"",
            ""AdjustIosAppToken"": ""standin-ios-app"", ""AdjustIosSetPropsToken"": ""standin-ios-props"", ""AdjustIosSetUserIdToken"": ""standin-ios-user"",
            ""AdjustAndroidAppToken"": ""standin-android-app"", ""AdjustAndroidSetPropsToken"": ""standin-android-props"", ""AdjustAndroidSetUserIdToken"": ""standin-android-user"",
            ""MatAdvertiserId"": ""standin-advertiser"", ""MatConversionKey"": ""standin-conversion"",
            ""LeanplumAppId"": ""standin-app"", ""LeanplumDevKey"": ""standin-dev"", ""LeanplumProdKey"": ""standin-prod"", ""LeanplumGcmSenderId"": ""standin-sender""
        }";

        private static void ConfigureCymetecPlatform()
        {
            // The platform's plugin answers with the app's package, which names its remote config, and an advertising id.
            Device.JavaAnswers["com.cymetec.unity.AndroidNativeInfo.getPackageName"] = "com.example.standin";
            Device.JavaAnswers["com.cymetec.unity.UnitySupport.getGAID"] = "00000000-0000-0000-0000-000000000001";
            Resources.Load<CymetecPlatformConfig>("CymetecPlatformConfig").Init(Convert.ToBase64String(Encoding.UTF8.GetBytes(CymetecIds)));
        }
    }
}
