/*
 * Configures the app for the current device and manages the Google Play Games sign-in.
 * ConfigureForDevice raises the frame rate, picks a quality level and shader LOD by device class,
 * initializes and activates Play Games, and then registers this instance for logout events. Handle
 * runs on logout and signs out of Google Play when the user service says so. A persisted
 * PlayerPrefs flag records whether automatic authentication is still enabled.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine;

using static MeldeVex.Client.Assets.Scripts.Utilities.AndroidHelper;

using TorneVik.Client.Services;
using TorneVik.Common;

using UISettings = MeldeVex.Client.Assets.Scripts.Constants.UISettings;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public class DeviceManagement : Singleton<DeviceManagement>, IDomainEventHandler<UserLoggedOutEvent>
    {

        public DeviceManagement()
        {
        }

        public void AuthenticateGameService(bool showUi = false)
        {
            WoFDebug.Log(">>>>> DeviceManagement.AuthenticateGameService()", null);
            AuthHelper.GoogleAuth.Authenticate(showUi, null);

            // After any explicit authentication call, whether or not it shows UI,
            // auto-authentication stays off across sessions because PlayerPrefs persists the flag.
            IsAutoAuthenticationEnabled = false;
        }

        public bool IsGooglePlayAuthenticated
        {
            get
            {
                var authenticated = false;
                authenticated = GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
                return authenticated;
            }
        }

        public bool IsAutoAuthenticationEnabled
        {
            // A missing key defaults to 1, so auto-authentication is on until
            // AuthenticateGameService first runs.
            get { return PlayerPrefs.GetInt("ENABLE_AUTO_AUTHENTICATE", 1) == 1; }
            private set
            {
                PlayerPrefs.SetInt("ENABLE_AUTO_AUTHENTICATE", value ? 1 : 0);
            }
        }

        /// <summary>
        /// This method is to adjust Application settings, based on device specific.
        /// </summary>
        public void ConfigureForDevice()
        {
            //Raise the target frame rate to at least 60 fps.
            if (Application.targetFrameRate < UISettings.DesiredFps)
            {
                Application.targetFrameRate = UISettings.DesiredFps;
            }

            // Low-end devices choose their quality index by screen resolution and then cap shader
            // LOD at the low-end value.
            if (UISettings.IsLowEndDevice)
            {
                ConfigureForLowEndDevice();
            }
            else
            {
                ConfigureForHighEndDevice();
            }

            ConfigureGooglePlayService();

            // Registration comes last, so Handle receives logout events only after
            // ConfigureForDevice has run.
            DomainEvents.RegisterDomainEventHandler<UserLoggedOutEvent>(this);
        }


        private static void ConfigureForLowEndDevice()
        {
            if (UISettings.IsLowResScreen)
            {
                QualitySettings.SetQualityLevel(UISettings.LowEndQualityLowResIdx);
            }
            else
            {
                QualitySettings.SetQualityLevel(UISettings.LowEndQualityIdx);
            }

            Shader.globalMaximumLOD = UISettings.LowEndShaderLod;
        }


        private static void ConfigureForHighEndDevice()
        {
            // Without anti-aliasing support, the current quality level is kept and only the shader
            // LOD is reset.
            if (UISettings.SupportsAntiAliasing)
            {
                //Enable Anti-Aliasing in order to improve the Image Quality.
                QualitySettings.SetQualityLevel(UISettings.HighEndQualityIdx);
            }

            Shader.globalMaximumLOD = UISettings.DefaultShaderLod;
        }

        public static void ConfigureGooglePlayService()
        {
            // Create the default config with no leaderboards or achievements.
            bool debugLog = false;
            // The builder adds nothing, giving the default configuration.
            var configuration = new PlayGamesClientConfiguration.Builder().Build();

            // Initialize and activate the platform
            PlayGamesPlatform.InitializeInstance(configuration);
            PlayGamesPlatform.DebugLogEnabled = debugLog;

            // Activate follows InitializeInstance so the platform starts with the configuration
            // built above.
            PlayGamesPlatform.Activate();
        }


        public void SignOutGooglePlayService()
        {
            PlayGamesPlatform.Instance.SignOut();
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            // A logout signs out of Google Play only when the user service reports that the Google
            // Play account needs it.
            if (Services.Users.UserService.Instance.NeedLogout(Services.Users.AccountType.GooglePlay))
            {
                SignOutGooglePlayService();
            }
        }

    }
}
