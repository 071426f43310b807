/*
 * Social button, available from level 0 up. Its badge adds newly unlocked vanity frames, new
 * pending shared puzzles and unread chat messages, and it refreshes on updates to any of those
 * three sources. Pressing it enters the social landing menu and records a social page open from
 * the World Tour on the landing page.
 */
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.SocialSuiteInfo;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Chat;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelSocialButtonViewController : WorldTourMenuPanelButtonViewController,
        IDomainEventHandler<ConversationUpdatedEvent>,
        IDomainEventHandler<VanityFramesStateUpdated>,
        IDomainEventHandler<PuzzleSharePlayListUpdatedEvent>
    {
        public WorldTourMenuPanelSocialButtonViewController()
        {
        }

        public override string FeatureName
        {
            get { return "Social"; }
        }

        public override int FeatureLevelGate
        {
            get { return 0; }
        }

        public override string ButtonIconSpriteName
        {
            get { return "tab_icon_social"; }
        }

        public override int BadgeCount
        {
            // Summed fresh on each read: 1 new frame, 2 pending puzzles and 4 unread messages give
            // 7. The pending puzzle count is the same one the Puzzle Maker button shows.
            get { return VanityFrameService.Instance.GetNewUnlockedVanityFramesCount() + 
                         PuzzleShareService.Instance.NewPendingPuzzlesCount + 
                         ChatService.Instance.GetUnreadMessageCount(); }
        }

        public override void GoToFeature()
        {
            GameManager.Instance.EnterSocialLandingMenu(true);
            AnalyticsService.Instance.TrackSocialPageOpen(OpenContext.WorldTour, Page.Landing);
        }

        /// <summary>
        /// Each handler recomputes the full view state and ignores the event's contents.
        /// </summary>
        public void Handle(VanityFramesStateUpdated evt)
        {
            UpdateViewState();
        }

        public void Handle(PuzzleSharePlayListUpdatedEvent evt)
        {
            UpdateViewState();
        }

        public void Handle(ConversationUpdatedEvent evt)
        {
            UpdateViewState();
        }
    }
}
