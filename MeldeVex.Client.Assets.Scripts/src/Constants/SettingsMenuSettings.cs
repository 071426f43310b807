namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Texts for Settings Menu
    /// </summary>
    public static class SettingsMenuSettings
    {
        /// <summary>
        /// Button labels for the login and connect states.
        /// </summary>
        public const string LoginText = "LOGIN";
        public const string LogoutText = "LOGOUT";
        public const string ConnectText = "CONNECT";
        public const string ConnectedText = "CONNECTED";

        /// <summary>
        /// {0} - Version Name '1.0.7'
        /// {1} - Version Code '1078'
        /// </summary>
        public const string FullVersionFormat = "MeldeVex®, version {0} ({1}),\n© 2017 Cymetec, Inc";

        /// <summary>
        /// {0} - Version Name '1.0.7'
        /// </summary>
        public const string ShortVersionFormat = "MeldeVex®, version {0},\n© 2017 Cymetec, Inc";
    }
}
