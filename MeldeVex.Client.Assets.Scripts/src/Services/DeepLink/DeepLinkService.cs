using System;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.DeepLink
{
    public class DeepLinkService : Singleton<DeepLinkService>
    {
        public DeepLinkService()
        {
        }

        public void OpenDeepLinkUri(string uri, bool appendDeviceInformation = false)
        {
            if (string.IsNullOrEmpty(uri))
            {
                WoFDebug.LogError("DeepLink Uri string is null or empty.");

                return;
            }

            var deepLinkUriString = uri.Clone() as string;

            if (appendDeviceInformation)
            {
                deepLinkUriString += (uri.Contains("?") ? "&" : "?") + NetworkService.DefaultQueryString;
            }

            DomainEvents.Raise(new DeepLinkActionTakenEvent(new Uri(deepLinkUriString)));
        }

        /// <summary>
        /// Validates if a DeepLink can be opened by when based on a set a criteria
        /// </summary>
        /// <param name="uri">DeepLink Uri</param>
        /// <param name="onComplete">Callback with a bool indicating if the uri was validate</param>
        public void ValidateDeepLink(string uri, Action<bool> onComplete)
        {
            var accessAlertText = GetDeepLinkValidationAlertText(uri);

            if (!string.IsNullOrEmpty(accessAlertText))
            {
                PatSaysViewController.ShowPatSays(PatAssetHelper.PatSpriteType.Neutral, accessAlertText, () => { CoEx.SafeCall(onComplete, false); });
            }
            else
            {
                CoEx.SafeCall(onComplete, true);
            }
        }

        /// <summary>
        /// Performs the same validation as ValidateDeepLink but returns immediately
        /// </summary>
        /// <param name="uri">DeepLink Uri</param>
        /// <returns>Returns true if the Uri is good to go</returns>
        public bool ValidateDeepLink(string uri)
        {
            var accessAlertText = GetDeepLinkValidationAlertText(uri);

            var isGoodToGo = string.IsNullOrEmpty(accessAlertText);

            return isGoodToGo;
        }

        private string GetDeepLinkValidationAlertText(string uri)
        {
            string accessAlertText = null;

            if (IsWorldTourLeaderboardUri(uri) && !CanAccessWorldTourLeaderboard)
            {
                accessAlertText = DeepLinks.InaccessibleAlertText.WorldTourLeaderboardHasEnded;
            }
            else if (IsTournamentUri(uri) && !CanAccessTournament)
            {
                accessAlertText = string.Format(DeepLinks.InaccessibleAlertText.NeedLevelForTournament, GameConfigurations.Tournament.UnlockLevel);
            }
            else if (IsPremiumTournamentUri(uri) && !CanAccessPremiumTournament)
            {
                accessAlertText = DeepLinks.InaccessibleAlertText.NeedTutorialForTournament;
            }
            else if (IsSocialChallengeUri(uri) && !CanAccessSocialChallenge)
            {
                accessAlertText = string.Format(DeepLinks.InaccessibleAlertText.NeedLevelForSocialChallenge, GameConfigurations.SocialChallenge.UnlockLevel);
            }
            else if (IsEventLobbyUri(uri) && !CanAccessEventLobby)
            {
                accessAlertText = string.Format(DeepLinks.InaccessibleAlertText.NeedLevelForEventLobby, GameConfigurations.EventLobby.UnlockLevel);
            }

            return accessAlertText;
        }

        /// <summary>
        /// Validates if Social Challenge can be loaded with alert based on a set of criteria
        /// </summary>
        /// <param name="onComplete">Callback with a bool indicating if the Social Challenge can be loaded</param>
        public void ValidateSocialChallenge(Action<bool> onComplete)
        {
            if (CanAccessSocialChallenge)
            {
                CoEx.SafeCall(onComplete, true);
                return;
            }

            var accessAlertText = string.Format(DeepLinks.InaccessibleAlertText.NeedLevelForSocialChallenge, GameConfigurations.SocialChallenge.UnlockLevel);

            PatSaysViewController.ShowPatSays(PatAssetHelper.PatSpriteType.Neutral, accessAlertText, () => { CoEx.SafeCall(onComplete, false); });
        }

        public bool CanAccessWorldTourLeaderboard
        {
            get { return Singleton<WorldTourLeaderboardsService>.Instance.IsAccessToLeaderboardsAllowed; }
        }

        public bool CanAccessTournament
        {
            get
            {
                var unlockLevel = GameConfigurations.Tournament.UnlockLevel;
                var userLevel = Singleton<AchievementService>.Instance.AchievementData.Level;
                var userHasEnoughLevel = userLevel >= unlockLevel;

                return userHasEnoughLevel;
            }
        }

        public bool CanAccessPremiumTournament
        {
            get
            {
                var hasUserFinishedPrerequisiteTutorialPrompt = TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.PremiumTournament);

                var canAccessPremiumTournament = hasUserFinishedPrerequisiteTutorialPrompt && CanAccessTournament;

                return canAccessPremiumTournament;
            }
        }

        public bool CanAccessSocialChallenge
        {
            get
            {
                var unlockLevel = GameConfigurations.SocialChallenge.UnlockLevel;
                var userLevel = Singleton<AchievementService>.Instance.AchievementData.Level;
                var userHasEnoughLevel = userLevel >= unlockLevel;
                return userHasEnoughLevel;
            }
        }

        public bool CanAccessEventLobby
        {
            get { return Singleton<EventLobbyService>.Instance.IsEventLobbyUnlocked; }
        }

        public bool IsWorldTourLeaderboardUri(string uri)
        {
            return !string.IsNullOrEmpty(uri) && uri.Contains(DeepLinks.UriKeys.WorldTourLeaderboard);
        }

        public bool IsTournamentUri(string uri)
        {
            return !string.IsNullOrEmpty(uri) && uri.Contains(DeepLinks.UriKeys.Tournament);
        }

        /// <summary>
        /// Checks if uri contains premium tournament uri code, which is expected to be: tournaments/t5
        /// </summary>
        public bool IsPremiumTournamentUri(string uri)
        {
            var premiumTournamentCode = DeepLinks.UriKeys.PremiumTournamentPrefix + 5;
            return !string.IsNullOrEmpty(uri) && uri.Contains(DeepLinks.UriKeys.Tournament) && uri.Contains(premiumTournamentCode);
        }

        public bool IsFastPlayTournamentUri(string uri)
        {
            return !string.IsNullOrEmpty(uri) && uri.Contains(DeepLinks.UriKeys.FastPlayTournament);
        }

        public bool IsSocialChallengeUri(string uri)
        {
            return !string.IsNullOrEmpty(uri) && uri.ContainsAny(DeepLinks.UriKeys.Social);
        }

        /// <summary>
        /// Returns true if the deeplink calls indicates to open the social challenge menu and not the game itself
        /// </summary>
        public bool IsSocialChallengeMenuUri(string uri)
        {
            return IsSocialChallengeUri(uri) && !uri.Contains(DeepLinks.UriKeys.SocialGame);
        }

        public bool IsSocialChallengeGameUri(string uri)
        {
            return IsSocialChallengeUri(uri) && uri.Contains(DeepLinks.UriKeys.SocialGame);
        }

        public bool IsEventLobbyUri(string uri)
        {
            return !string.IsNullOrEmpty(uri) && uri.Contains(DeepLinks.UriKeys.EventLobby);
        }
    }
}
