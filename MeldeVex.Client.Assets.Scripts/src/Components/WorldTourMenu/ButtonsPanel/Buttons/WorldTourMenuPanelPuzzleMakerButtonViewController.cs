/*
 * Puzzle Maker button, gated by the configured unlock level. It shows the number of new pending
 * shared puzzles as its badge, refreshes that badge whenever the puzzle share play list is
 * updated, and on press requests the PuzzleShareMenu state.
 */
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelPuzzleMakerButtonViewController : WorldTourMenuPanelButtonViewController,
        IDomainEventHandler<PuzzleSharePlayListUpdatedEvent>
    {
        public WorldTourMenuPanelPuzzleMakerButtonViewController()
        {
        }

        public override string FeatureName
        {
            get { return "Puzzle Maker"; }
        }

        public override int FeatureLevelGate
        {
            get { return GameConfigurations.PuzzleShare.UnlockLevel; }
        }

        public override string ButtonIconSpriteName
        {
            get { return "icon_puzzle_share"; }
        }

        public override int BadgeCount
        {
            // Read fresh on each view update, so the play list event is what brings a new count
            // onto the view.
            get { return PuzzleShareService.Instance.NewPendingPuzzlesCount; }
        }

        public override void GoToFeature()
        {
            GameManager.Instance.RequestState("PuzzleShareMenu");
        }

        public void Handle(PuzzleSharePlayListUpdatedEvent evt)
        {
            UpdateViewState();
        }
    }
}
