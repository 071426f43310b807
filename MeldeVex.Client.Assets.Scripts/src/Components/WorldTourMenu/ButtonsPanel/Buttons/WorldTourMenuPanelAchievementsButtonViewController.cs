/*
 * Sets up the achievements button of the world tour menu panel. It has fixed text and icon, a
 * level gate of 0, a badge count read live from the achievement service, and a press action that
 * opens the achievements menu. Each view-state update also clears the service's list of new
 * achievements to show.
 */
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelAchievementsButtonViewController : WorldTourMenuPanelButtonViewController
    {
        public override string FeatureName { get { return "\nGoals"; } }
        public override int FeatureLevelGate { get { return 0; } }
        public override string ButtonIconSpriteName { get { return "tab_icon_achiv"; } }

        public override int BadgeCount { get { return Singleton<AchievementService>.Instance.AchievementsToClaim; } }

        public override void GoToFeature()
        {
            GameManager.Instance.StartAchievementsMenu();
        }

        protected override void UpdateViewState()
        {
            base.UpdateViewState();

            Singleton<AchievementService>.Instance.ClearNewAchievementsToShow();
        }
    }
}
