using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Clue
{
    /// <summary>
    /// Shows the current round's clue, the puzzle's category. The round managers hide the label
    /// while the board's tiles come in and show it once they are in.
    /// </summary>
    public class ClueViewController : ViewController
    {
        /// <summary>
        /// Reads the clue from the show's current round, so call it again after the round changes
        /// (a category change swaps the puzzle).
        /// </summary>
        public void UpdateClue()
        {
            var clue = ShowService.Instance.CurrentShow.CurrentRound.Puzzle.Category;
            ExecuteWhenLoaded(() => GetView<ClueView>().SetClue(clue));
        }

        public void SetLabelIsVisible(bool visible)
        {
            ExecuteWhenLoaded(() => GetView<ClueView>().SetLabelIsVisible(visible));
        }
    }
}
