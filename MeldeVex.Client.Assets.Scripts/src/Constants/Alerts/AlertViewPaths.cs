/*
 * Holds the resource names for alert view prefabs as public const strings, so values are compiled
 * into callers. Each name ends in AlertView, and one is paired with the matching text group in
 * AlertUISettings.
 */
namespace MeldeVex.Client.Assets.Scripts.Constants.Alerts
{
    public class AlertViewPaths
    {
        public const string Default = "DefaultAlertView";
        public const string FBIncentivize = "FBIncentivizeAlertView";
        public const string FBConnectReward = "FBConnectRewardAlertView";
        public const string OutOfItem = "OutOfItemAlertView";
        public const string TournamentEnd = "TournamentEndAlertView";
        public const string FailedTodaysPuzzle = "FailedTodaysPuzzleAlertView";
        public const string Reward = "RewardAlertView";
        /// <summary>
        /// Its value carries the full PassportOrLevelRequired name, the same name as the text group
        /// in AlertUISettings.
        /// </summary>
        public const string PassportRequired = "PassportOrLevelRequiredAlertView";
        public const string RedeemPassport = "RedeemPassportAlertView";
        public const string iOSNotificationPrePrompt = "iOSNotificationPrePromptAlertView";
        public const string PatSays = "PatSaysAlertView";
        public const string EventLobbyPrompt = "EventLobbyPromptAlertView";
        public const string GiveUpPrompt = "GiveUpAlertView";
        public const string OfferwallRewards = "OfferwallRewardsAlertView";
        public const string LogoutPrompt = "LogoutAlertView";
    }
}
