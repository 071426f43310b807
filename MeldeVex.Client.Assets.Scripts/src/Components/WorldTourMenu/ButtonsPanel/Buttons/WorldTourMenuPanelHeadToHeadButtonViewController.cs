/*
 * Head to Head button. Its badge counts social challenge games in which the player can act and has
 * not yet acknowledged their turn. The count is cached in a field and changes only when a game
 * list update arrives. Even then it changes only after the player has completed the social
 * challenges tutorial prompt and friend games are accessible. Pressing it hides any tutorial
 * prompt and opens the social challenge games list with World Tour as the analytics source.
 */
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelHeadToHeadButtonViewController : WorldTourMenuPanelButtonViewController,
        IDomainEventHandler<SocialChallengeGameListStateModelUpdatedEvent>
    {
        /// <summary>
        /// Starts at zero and keeps its last value whenever an update is ignored.
        /// </summary>
        private int _badgeCount;

        public WorldTourMenuPanelHeadToHeadButtonViewController()
        {
        }

        public override string FeatureName
        {
            get { return "Head to Head"; }
        }

        public override int FeatureLevelGate
        {
            get { return GameConfigurations.SocialChallenge.UnlockLevel; }
        }

        public override string ButtonIconSpriteName
        {
            get { return "tab_icon_headtohead"; }
        }

        public override int BadgeCount
        {
            get { return _badgeCount; }
        }

        public override void GoToFeature()
        {
            TutorialService.Instance.HidePrompt();
            GameManager.Instance.ShowSocialChallengeMenuGamesList(
                SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.WorldTour);
        }

        public void Handle(SocialChallengeGameListStateModelUpdatedEvent evt)
        {
            // Updates that arrive before both conditions hold are dropped entirely, without even
            // refreshing the view.
            if (!TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.OpenedSocialChallenges) ||
                !SocialChallengeGamesService.Instance.IsFriendGameAccessible)
            {
                return;
            }

            // A game counts only if it is playable, awaits this device's player and is not in the
            // acknowledged set. For example, four games with three awaiting a move, one of them
            // acknowledged, give a badge of 2.
            _badgeCount = evt.Model.Games.Values.Count(item => item.IsGamePlayable() &&
                                                               item.DevicePlayerHasActionToPerform() &&
                                                               !SocialChallengeGamesService.Instance
                                                                   .YourTurnAcknowledgedGameIds.Contains(item.GameId));
            UpdateViewState();
        }
    }
}
