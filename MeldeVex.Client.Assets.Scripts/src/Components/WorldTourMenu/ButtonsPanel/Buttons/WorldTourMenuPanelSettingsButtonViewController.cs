/*
 * Drives the settings button, which is always unlocked. Pressing it hides any tutorial prompt and
 * opens the settings menu. The badge shows the platform's help notification count.
 */
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    /// <summary>
    /// Always unlocked. The badge shows the help notification count from the platform.
    /// </summary>
    public class WorldTourMenuPanelSettingsButtonViewController : WorldTourMenuPanelButtonViewController,
        IDomainEventHandler<HomeNumberBadgeUpdatedEvent>
    {
        public WorldTourMenuPanelSettingsButtonViewController()
        {
        }

        public override string FeatureName
        {
            get { return "Settings"; }
        }

        public override int FeatureLevelGate
        {
            get { return 0; }
        }

        public override string ButtonIconSpriteName
        {
            get { return "btn_settings"; }
        }

        public override int BadgeCount
        {
            // Read directly on each refresh and never cached. A new count shows only after a
            // HomeNumberBadgeUpdatedEvent or when the view appears again.
            get { return Cymetec.CymetecPlatform.Instance.HelpShiftNotificationCount; }
        }

        public override void GoToFeature()
        {
            // The prompt is hidden before the menu opens, as in the event lobby and head to head
            // buttons.
            TutorialService.Instance.HidePrompt();
            UIService.Instance.CreateAndShowSettingsMenu();
        }

        /// <summary>
        /// Delivered only between appear and disappear, when the base class has this controller
        /// registered.
        /// </summary>
        public void Handle(HomeNumberBadgeUpdatedEvent evt)
        {
            UpdateViewState();
        }
    }
}
