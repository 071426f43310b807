/*
 * Drives a standard turn-based round on top of TurnBasedRoundManager and keeps a typed
 * StandardRoundModel read from ModelBase. The model is cached when the round begins and again on
 * each refresh. Ending play applies the board end effect and reports the round to ShowService
 * before the base end logic runs. A solved board records the solver and plays win or loss audio
 * before the base handling.
 */
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard
{
    public class StandardRoundManager : TurnBasedRoundManager
    {
        protected StandardRoundModel Model { get; set; }

        public override void BeginRound()
        {
            base.BeginRound();

            // The as-cast leaves Model null when ModelBase is not a StandardRoundModel, and the
            // members below then throw when they use it.
            Model = ModelBase as StandardRoundModel;

            // Puzzle voting is turned off in tutorial rounds.
            ShowPuzzleVote = !IsTutorial();
        }

        protected override void RefreshRound()
        {
            base.RefreshRound();

            // Read again after a refresh, so Model follows whatever ModelBase now holds.
            Model = ModelBase as StandardRoundModel;
        }

        protected override void EndRoundPlayInternal()
        {
            BoardManager.ApplyRoundEndBoardEffect(Model.PlayerSolvedPuzzle);
            Singleton<ShowService>.Instance.EndRound(Model);

            base.EndRoundPlayInternal();
        }

        public override void BoardSolved(bool isBot, int? solverID)
        {
            // If the solver ID is null or matches no player, the index is -1, and no player solve
            // is recorded.
            int solverIndex = Model.RoundPlayers.FindIndex(x => x.UserId == solverID && solverID != null);

            // Example: a solverID of 42 that matches the third round player gives index 2, which
            // is recorded as that player's successful solve.
            if (solverIndex >= 0)
            {
                Model.PlayerSolveSuccess(solverIndex);
            }

            AudioClipReference audioVO;
            PatAudioClip patAudioReference;
            // A bot solve selects the round-loss effect and the Lose clip; any other solve selects
            // the Win pair.
            if (isBot)
            {
                audioVO = AudioClipName.Effects.RoundLoss;
                patAudioReference = PatAudioClip.Show.StandardRound.Lose;
            }
            else
            {
                audioVO = AudioClipName.Effects.StandardGuessSolve;
                patAudioReference = PatAudioClip.Show.StandardRound.Win;
            }

            Singleton<AudioManager>.Instance.PlaySound(audioVO);
            Singleton<PatAudioManager>.Instance.PlayAudio(patAudioReference);

            base.BoardSolved(isBot, solverID);
        }
    }
}
