/*
 * Tracks the player's puzzle vote while the vote view is shown and sends it once the view has
 * gone. Handlers are attached in ViewDidAppear and detached in ViewWillDisappear, so presses only
 * count while the view is up. Each press toggles CurrentVoteType the same way the view toggles its
 * highlight. ViewDidDisappear sends the held vote through ShowService. If the request returns no
 * error, the vote is also reported to AnalyticsService.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleVote
{
    public class PuzzleVoteViewController : ViewController
    {
        #region Properties
        /// <summary>
        /// Null means no vote is held.
        /// </summary>
        private PuzzleVoteType? CurrentVoteType { get; set; }
        #endregion

        #region Methods
        protected override void ViewDidAppear()
        {
            PuzzleVoteView view = GetView<PuzzleVoteView>();
            // Init runs before the subscriptions are added, so the buttons are wired before any
            // press can reach these handlers.
            view.Init();
            view.VoteUpButtonPressed += VoteUpButtonPressedHandler;
            view.VoteDownButtonPressed += VoteDownButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            PuzzleVoteView view = GetView<PuzzleVoteView>();
            view.VoteUpButtonPressed -= VoteUpButtonPressedHandler;
            view.VoteDownButtonPressed -= VoteDownButtonPressedHandler;
        }

        protected override void ViewDidDisappear()
        {
            // No vote held means no request: none was pressed, or the chosen one was pressed again,
            // which clears it as it clears the view's highlight.
            if (CurrentVoteType != null)
            {
                // The puzzle id is read from the current show's current round at the moment the
                // view disappears.
                Singleton<ShowService>.Instance.VotePuzzle(Singleton<ShowService>.Instance.CurrentShow.CurrentRound.Puzzle.PuzzleId, CurrentVoteType.Value, error =>
                {
                    if (error == null)
                    {
                        //Analytics
                        Singleton<AnalyticsService>.Instance.TrackPuzzleVote(CurrentVoteType.Value, Singleton<ShowService>.Instance.CurrentShow);
                    }
                });
            }
        }

        private void VoteDownButtonPressedHandler(object sender, EventArgs e)
        {
            // A press toggles the vote. Example: with ThumbDown held, pressing down sets null.
            // With ThumbUp or nothing held, it sets ThumbDown.
            CurrentVoteType = CurrentVoteType == PuzzleVoteType.ThumbDown ? (PuzzleVoteType?)null : PuzzleVoteType.ThumbDown;
        }

        private void VoteUpButtonPressedHandler(object sender, EventArgs e)
        {
            // Mirror of the down handler. ThumbUp held becomes null, and anything else becomes
            // ThumbUp.
            CurrentVoteType = CurrentVoteType == PuzzleVoteType.ThumbUp ? (PuzzleVoteType?)null : PuzzleVoteType.ThumbUp;
        }
        #endregion
    }
}
