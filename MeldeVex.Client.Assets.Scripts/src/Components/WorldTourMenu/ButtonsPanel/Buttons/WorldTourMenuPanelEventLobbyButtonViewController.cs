/*
 * Event Lobby button, gated by the configured unlock level and always showing a badge count of
 * zero. On press it hides any tutorial prompt, requests the EventLobby state and records an
 * analytics entry marked as coming from the World Tour.
 */
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.EventLobby;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelEventLobbyButtonViewController : WorldTourMenuPanelButtonViewController
    {
        public WorldTourMenuPanelEventLobbyButtonViewController()
        {
        }

        public override string FeatureName
        {
            get { return "Event Lobby"; }
        }

        public override int FeatureLevelGate
        {
            get { return GameConfigurations.EventLobby.UnlockLevel; }
        }

        public override string ButtonIconSpriteName
        {
            get { return "tab_icon_tournaments"; }
        }

        public override int BadgeCount
        {
            // Always zero; this button has no count of its own to show.
            get { return 0; }
        }

        public override void GoToFeature()
        {
            TutorialService.Instance.HidePrompt();
            GameManager.Instance.RequestState("EventLobby");
            // The path value records World Tour as the place the lobby was entered from.
            AnalyticsService.Instance.TrackEventLobbyEnter(Path.WorldTour);
        }
    }
}
