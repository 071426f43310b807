/*
 * Drives the profile button in the side panel. The button is always unlocked and opens the player
 * profile on press. BadgeCount is not stored; every refresh asks the frame service again. Both
 * event handlers rerun the base UpdateViewState, which reads that count again, and they only fire
 * while the view is shown, because the base registers on appear.
 */
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.PlayerProfileInfo;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    /// <summary>
    /// The badge counts newly unlocked frames only while the frame service says that badge should
    /// display; otherwise it is 0.
    /// </summary>
    public class WorldTourMenuPanelPlayerProfileButtonViewController : WorldTourMenuPanelButtonViewController,
        IDomainEventHandler<VanityFramesStateUpdated>,
        IDomainEventHandler<HomeNumberBadgeUpdatedEvent>
    {
        public WorldTourMenuPanelPlayerProfileButtonViewController()
        {
        }

        public override string FeatureName
        {
            get { return "Player Profile"; }
        }

        public override int FeatureLevelGate
        {
            get { return 0; }
        }

        public override string ButtonIconSpriteName
        {
            get { return "tab_icon_profile"; }
        }

        public override int BadgeCount
        {
            get
            {
                // Both values are read on each call, so the badge follows the service state at the
                // time of the latest refresh.
                return VanityFrameService.Instance.ShouldDisplayNewFramesBadge ? VanityFrameService.Instance.GetNewUnlockedVanityFramesCount() : 0;
            }
        }

        public override void GoToFeature()
        {
            // Always opens the device user's own profile.
            PlayerProfileManager.Instance.OpenPlayerProfile(
				UserService.Instance.DeviceUserDtoId,
				OpenContext.MainMenu);
        }

		/// <summary>
		/// The event data is unused; only the refresh it triggers matters.
		/// </summary>
		public void Handle(HomeNumberBadgeUpdatedEvent evt)
		{
			UpdateViewState();
		}

        public void Handle(VanityFramesStateUpdated evt)
        {
            UpdateViewState();
        }
    }
}
