/*
 * Runs the bonus round of a shared-puzzle show on top of the base bonus round flow. Starting the
 * round clears the service's first-show flag. Once the intro transition finishes, the puzzle's
 * creator, if the current shared puzzle has one, is added as an extra player view. Ending play
 * shows the solve moment and hands it EndRound as its completion callback; EndRound fades audio,
 * reports the round to ShowService and starts the outro. A failed solve plays sounds and, unless
 * letters are forced onto the board, clears the typed solve letters.
 */
#region

using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PlayerUI;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

#endregion

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.PuzzleShare
{
    public class PuzzleShareBonusRoundManager : BonusRoundManager
    {
        private MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.PuzzleShareCreatorPlayerViewController PuzzleShareCreatorPlayerVC { get; set; }

        /// <summary>
        /// Overridden to false, so this round does not allow the show to end before its round
        /// outro.
        /// </summary>
        protected override bool AllowEndShowBeforeRoundOutro
        {
            get { return false; }
        }

        protected override PatAudioClip PatStartRoundAudioClip
        {
            get { return PatAudioClip.Show.StandardRound.Start; }
        }

        #region Round life cycle

        public override void BeginRound()
        {
            base.BeginRound();

            // The flag is cleared only after the base round start, so any code inside
            // base.BeginRound still sees the first-show value.
            if (Singleton<PuzzleShareService>.Instance.IsFirstPuzzleShareShow)
                Singleton<PuzzleShareService>.Instance.IsFirstPuzzleShareShow = false;

        }

        protected override void IntroTransitionDidFinish()
        {
            base.IntroTransitionDidFinish();

            var showModel = Singleton<ShowService>.Instance.CurrentShow;
            // A shared puzzle without a creator gets no extra player view, and
            // PuzzleShareCreatorPlayerVC stays null.
            if (showModel.CurrentSharedPuzzle.Creator != null)
            {
                PuzzleShareCreatorPlayerVC = ViewControllerExtensions.InstantiateUiViewController<MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.PuzzleShareCreatorPlayerViewController>();
                RoundPlayersUiVC.AddPlayerViewController(PuzzleShareCreatorPlayerVC, showModel.CurrentSharedPuzzle.Creator, 1);
                PuzzleShareCreatorPlayerVC.PlayIntroAnimation(DisplayMode.Bonus, 1, true);
            }       
        }

        protected override void EndRoundPlayInternal()
        {
            // The cast throws if the current round is not a BonusModel.
            BonusModel model = (BonusModel) Singleton<ShowService>.Instance.CurrentShow.CurrentRound;
            // EndRound is passed as a callback rather than called here, so the round ends when the
            // solve moment completes; the board effect and notification below are issued once this
            // call returns.
            ShowEndingSolveMoment(model.PlayerSolvedPuzzle, EndRound);
            BoardManager.ApplyRoundEndBoardEffect(model.PlayerSolvedPuzzle);
            NotifyMagicMomentRoundEnd(model.PlayerSolvedPuzzle);
        }

        private void EndRound()
        {
            Singleton<AudioManager>.Instance.FadeAllAudio(AudioManagerSettings.Bonus.FadeTargetVolume, AudioManagerSettings.Bonus.FadeOutTime);

            // The round model is read again from ShowService when the callback runs, rather than
            // being carried over from EndRoundPlayInternal.
            BonusModel bonusModel = (BonusModel) Singleton<ShowService>.Instance.CurrentShow.CurrentRound;
            Singleton<ShowService>.Instance.EndRound(bonusModel);

            EndRoundOutro();
        }

        protected override void BoardSolveFailed(bool forceLettersAppearOnBoard, bool playFailedAnimation = false)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.TossupGuessBadsolve);

            // When letters are forced onto the board they stay in place, and only the bad-solve
            // sound plays.
            if (!forceLettersAppearOnBoard)
            {
                BoardManager.BoardClearSolveLetters(false);
                Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.LetterIncorrect);
            }
        }

        public override void CleanUpRound()
        {
            base.CleanUpRound();
        }

        #endregion
    }
}
