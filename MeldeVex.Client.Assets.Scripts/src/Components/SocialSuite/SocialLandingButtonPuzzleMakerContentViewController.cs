/*
 * Previews the player's newest created puzzle, or shows a prompt when the player has none, and
 * reports the count of new pending puzzles as its badge. On load it resets the view and asks
 * PuzzleShareService for the player's puzzles at low network priority. When puzzles exist, it
 * renders a board-only thumbnail of the one with the highest Id. Play-list update events, handled
 * only while visible, refresh the badge.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;
    using System.Linq;

    using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare;
    using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Managers;
    using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Common;
    using MeldeVex.Common.Models.PuzzleShare;

    using TorneVik.Client.Services;
    using TorneVik.Common;

    public class SocialLandingButtonPuzzleMakerContentViewController : AbstractButtonContentViewController, IDomainEventHandler<PuzzleSharePlayListUpdatedEvent>
    {
        public override int NotificationBadgeValue
        {
            get
            {
                return Singleton<PuzzleShareService>.Instance.NewPendingPuzzlesCount;
            }
        }

        protected override void ViewDidLoad()
        {
            var puzzleMakerView = this.GetView<SocialLandingButtonPuzzleMakerContentView>();
            puzzleMakerView.Init();
            this.LoadMyPuzzlesListAndCreatePuzzleThumb();
        }

        protected override void ViewDidAppear()
        {
            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);
        }

        /// <summary>
        /// onComplete receives the error from the list request. It runs after thumbnail creation
        /// finishes, or straight away when there are no puzzles, and it may be left null.
        /// </summary>
        private void LoadMyPuzzlesListAndCreatePuzzleThumb(Action<Error> onComplete = null)
        {
            var view = this.GetView<SocialLandingButtonPuzzleMakerContentView>();
            Singleton<PuzzleShareService>.Instance.GetPuzzlesCreatedByMe(
                (myPuzzlesList, error) =>
                {
                    // A null or empty list, which includes a failed request that returns nothing,
                    // shows the prompt instead of a puzzle.
                    var hasPuzzles = !myPuzzlesList.IsNullOrEmpty();
                    view.ShowPromptToPuzzleMaker(!hasPuzzles);

                    if (hasPuzzles)
                    {
                        // Picks the puzzle with the highest Id. For Ids 3, 9 and 5, puzzle 9 is
                        // shown and its Clue becomes the category text.
                        var sharedPuzzle = myPuzzlesList.OrderBy(x => x.Id).Last();
                        view.Category = sharedPuzzle.Clue;

                        var puzzlesToCreateThumb = new[] { sharedPuzzle };

                        Singleton<PuzzleShareManager>.Instance.CreatePuzzleThumbs(
                                puzzlesToCreateThumb,
                                RenderType.OnlyBoard,
                                true,
                                (puzzle, texture) =>
                                {
                                    // The thumbnail may finish after the view is destroyed, so it
                                    // is applied only while the view is valid.
                                    if (!view.IsInvalidOrDestroyed())
                                    {
                                        view.PuzzleBoardImage = texture;
                                    }
                                },
                                () => onComplete.SafeCall(error));
                    }

                    else
                    {
                        onComplete.SafeCall(error);
                    }
                },
                NetworkRequestPriority.Low);
        }

        public void Handle(PuzzleSharePlayListUpdatedEvent evt)
        {
            RequestNotificationBadgeUpdate(NotificationBadgeValue, false);
        }
    }
}
