/*
 * Runs the one-player bonus round: it loads the puzzle, reveals free, guessed and hint letters,
 * times the solve attempt, sells retries, handles giving up, and plays the prize-reveal outro.
 * BeginRound adds a transition view, and StartBonusPuzzle removes it with IntroTransitionDidFinish
 * as the callback, which is what starts the first player's turn. Solving and failing both call
 * EndRoundPlay; the EndRoundPlayInternal hook shows the ending solve moment, and that chains into
 * BonusOutroDidFinish and then the prize-reveal completion handlers. Every step reads the round
 * through ShowService.CurrentShow.CurrentRound, except when UseCachedModel freezes the round
 * object so the outro keeps seeing the same BonusModel around the call to ShowService.EndRound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.BonusLettersDisplay;
using MeldeVex.Client.Assets.Scripts.Components.BonusPrizeReveal;
using MeldeVex.Client.Assets.Scripts.Components.BonusRetry;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using MeldeVex.Client.Assets.Scripts.Components.LetterRevealCombo;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PlayerUI;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Components.Transitions.Bonus;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.OTO;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus
{
    public class BonusRoundManager : BaseRoundManager
    {
        /// <summary>
        /// Backing flag for UseCachedModel; it tells Model whether to return the snapshot or read
        /// the show's current round live.
        /// </summary>
        private bool _useCachedModel;
        /// <summary>
        /// Snapshot of the current round, taken when UseCachedModel is set to true; it is null
        /// whenever the flag is false.
        /// </summary>
        private BonusModel _cachedModelInfo;

        public BonusRoundManager()
        {
        }

        #region Properties
        BonusTransitionStarViewController BonusTransitionVC { get; set; }
        BonusLettersDisplayViewController BonusLettersDisplayVC { get { return RoundUIManager.BonusLettersDisplayVC; } }
        /// <summary>
        /// Setting true captures the current round reference, and setting false drops it. Setting
        /// true twice re-captures whatever round is current at the second call.
        /// </summary>
        bool UseCachedModel
        {
            get { return _useCachedModel; }
            set
            {
                _useCachedModel = value;
                _cachedModelInfo = value ? Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel : null;
            }
        }
        /// <summary>
        /// Returns null when the current round is not a BonusModel, because the cast uses "as".
        /// </summary>
        protected BonusModel Model { get { return UseCachedModel ? _cachedModelInfo : Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel; } }

        /// <summary>
        /// True only if a show exists, its show type allows ads, there is a bonus model, and the
        /// player did not solve the puzzle. For example, a lost round in an ad-enabled show gives
        /// true, and a solved round gives false.
        /// </summary>
        bool AllowShowAds
        {
            get
            {
                var show = Singleton<ShowService>.Instance.CurrentShow;

                return show != null && show.ShowType.AreAdsAllowed() && Model != null && !Model.PlayerSolvedPuzzle;
            }
        }

        /// <summary>
        /// When ads may be shown, ending the round is deferred until the prize reveal completes. By
        /// then StartVideoAdsHandler may have stored BonusPrizesWonFromAds on the show.
        /// </summary>
        protected override bool AllowEndShowBeforeRoundOutro
        {
            get { return !AllowShowAds; }
        }

        /// <summary>
        /// Virtual so that derived managers can change the clip that IntroTransitionDidFinish
        /// plays.
        /// </summary>
        protected virtual PatAudioClip PatStartRoundAudioClip
        {
            get { return PatAudioClip.Show.BonusRound.Start; }
        }

        BonusRetryViewController BonusRetryVC { get; set; }
        BonusPrizeRevealUIViewController BonusPrizeRevealUIVC { get; set; }
        /// <summary>
        /// Set once in BeginRound from the model's NextRetryCost and passed to each retry purchase
        /// view.
        /// </summary>
        Cost RetryCost { get; set; }
        #endregion Properties

        /// <summary>
        /// Selects what FindNextLettersToReveal returns: the player's original picks, revealed
        /// once, or one randomly chosen hint letter.
        /// </summary>
        protected enum LetterRevealType
        {
            OriginalLetterGuesses,
            HintLetter
        }

        /// <summary>
        /// The order matters here: the retry cost is fixed before anything reads it, the transition
        /// view exists before StartBonusPuzzle removes it, and the camera is already on the board
        /// when the puzzle loads.
        /// </summary>
        public override void BeginRound()
        {
            InitializeCoroutineHost();
            var roundModel = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel;
            // Puzzle-share rounds replace the retry cost list with a single configured value. This
            // must happen before the next line reads NextRetryCost.
            if (Singleton<ShowService>.Instance.IsPuzzleShareRound)
            {
                roundModel.RetryCostInDiamonds = new List<int> { GameConfigurations.PuzzleShare.RetryRoundCost };
            }
            RetryCost = new Cost("Diamonds", roundModel.NextRetryCost);
            PrepareForVisibilityState();
            SetUpGiveUpVC();
            ShowPuzzleVote = true;
            // This view stays up until StartBonusPuzzle removes it, and its removal callback is
            // what starts the turn.
            BonusTransitionVC = ViewControllerExtensions.Instantiate3DViewController<BonusTransitionStarViewController>();
            Singleton<ViewManager>.Instance.AddViewController(BonusTransitionVC);
            ConfigureActionTimerVC(false);
            ConfigureBoardVC();
            BoardManager.ApplyNewRoundBoardEffect();
            ConfigureVowelKeyboardVC(false);
            LetterRevealComboManager = new LetterRevealComboManager();
            RegisterEvents();
            // Switches immediately rather than animating, so the board is already in frame while
            // the transition view covers it.
            CameraTransitionAgent.TransitionToStateImmediate(CameraState.Board);
            StartBonusPuzzle();
            NotifyMagicMomentRoundStarted();
        }

        /// <summary>
        /// Declares which round UI pieces take part in visibility changes for this round, including
        /// the bonus letters display that other modes may not use.
        /// </summary>
        protected override void PrepareForVisibilityState()
        {
            RoundUIManager.PrepareForVisibilityStates(new RoundUIManager.VisibilityState
            {
                ActionPromptVC = true,
                ClueVC = true,
                PauseGameVC = true,
                RoundPlayersUiVC = true,
                BotTurnVC = true,
                BonusLettersDisplayVC = true
            });
        }

        /// <summary>
        /// Everything runs inside a manual view transition, so the solve moment view is removed and
        /// the prize view is added under the same transition.
        /// </summary>
        public void BonusOutroDidFinish()
        {
            Singleton<ViewManager>.Instance.ManualTransition(() =>
            {
                if (SolveMomentVC != null)
                {
                    Singleton<ViewManager>.Instance.RemoveViewController(SolveMomentVC);
                    SolveMomentVC = null;
                }

                var model = Model;
                // The coin prize comes from the device player's last round result, not from the
                // bonus model.
                var moneyPrize = new Prize("Coins", Singleton<ShowService>.Instance.DevicePlayerLastRoundResult.MoneyEarned);

                var sliceType = SliceType.Mystery;
                
                // Bonus prizes are drawn for the mystery slice type; in gift-box shows this set is
                // then replaced with an empty list.
                var prizesToWin = Singleton<ShowService>.Instance.CurrentShow.GetNextBonusPrizeSet(sliceType);

                List<string> giftBoxesToWin = null;

                // In gift-box shows the prize is a gift box chosen from the win streak level and
                // the special-destination flag, and the prize list is emptied so no other prizes
                // are shown.
                if (Singleton<ShowService>.Instance.CurrentShow.ShowType.HasGiftBox())
                {
                    prizesToWin = new List<Prize>();
                    int winStreak = Singleton<ShowService>.Instance.WinStreakLevelForCurrentShow;
                    bool boxForSpecialShow = Singleton<ShowService>.Instance.IsSpecialDestinationShow;
                    giftBoxesToWin = Singleton<GiftBoxService>.Instance.GiftBoxSupposedToWin(winStreak, boxForSpecialShow).ConvertElementToList();
                }

                var isPlayerWin = model.PlayerSolvedPuzzle;
                // The chosen prizes are stored on the model because PrizeRevealCompletedHandler
                // later checks them for collectibles.
                model.PrizesSupposedToWin = prizesToWin;

                // The box trial offer appears only while the one-time-offer trial is enabled and
                // the second box trial tutorial prompt is still incomplete.
                var isOneTimeOfferBoxTrialEnabled = Singleton<OTOService>.Instance.IsBoxTrialEnabled && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.GiveBoxTrial2);
                BonusPrizeRevealUIVC = ViewControllerExtensions.InstantiateUiViewController<BonusPrizeRevealUIViewController>();
                BonusPrizeRevealUIVC.Init(moneyPrize, prizesToWin, model.Puzzle.Answer.AddQuotes(),
                    "Bonus Round".ToUpper(), isPlayerWin, giftBoxesToWin, AllowShowAds, isOneTimeOfferBoxTrialEnabled);
                BonusPrizeRevealUIVC.StartVideoAds += StartVideoAdsHandler;

                Singleton<ViewManager>.Instance.AddViewController(BonusPrizeRevealUIVC);
                GameManager.Instance.ShowEnvironmentSetActive(false);
                BonusPrizeRevealUIVC.PlayPrizeAnimation(Singleton<ShowService>.Instance.CurrentShow.ShowType.HasGiftBox(),
                    Singleton<ShowService>.Instance.WinStreakLevelForCurrentShow, Singleton<ShowService>.Instance.IsSpecialDestinationShow,
                    PrizeRevealCompletedHandler);

                // When ads are not allowed, the round ends right away. The model is cached first
                // so that Model still returns this round in the later reveal handlers.
                if (AllowEndShowBeforeRoundOutro)
                {
                    UseCachedModel = true;
                    Singleton<ShowService>.Instance.EndRound(Model);
                }
                RoundOutroStarted();
            });
        }

        /// <summary>
        /// Runs a rewarded video; its callback unpauses the game, records a single gift-box
        /// commodity as the ad prize on the show, tracks the ad, and reports true back to the prize
        /// view.
        /// </summary>
        private void StartVideoAdsHandler(object obj, StartVideoAdsEventArgs args)
        {
            Singleton<AdsService>.Instance.StartIncentVideo(() =>
            {
                PauseGame(false, true);
                var prize = new List<Prize> { new Prize(StoreConfigurations.IncentivizedItem.GiftBoxCommodityKey, 1) };
                Singleton<ShowService>.Instance.CurrentShow.BonusPrizesWonFromAds = prize;
                Singleton<AnalyticsService>.Instance.TrackIncentAd(MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AdInfo.AdLocation.BonusPrizeReveal, null, prize);

                args.OnComplete.SafeCall(true);
            }, IncentivizedVideoPlacement.bronzebox);
        }

        /// <summary>
        /// Calls the base cleanup first, then removes this round's views. The retry view is removed
        /// only if a purchase prompt is still open.
        /// </summary>
        public override void CleanUpRound()
        {
            base.CleanUpRound();
            CleanUpActionTimerVC();
            CleanUpBoardVC();
            CleanUpVowelKeyboardVC();
            if (BonusRetryVC != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(BonusRetryVC);
                BonusRetryVC = null;
            }
            LetterRevealComboManager.CleanUp();
        }

        /// <summary>
        /// Loads the puzzle into the board, builds a fresh keyboard manager, and refreshes the
        /// clue. Removing the transition view passes IntroTransitionDidFinish as its callback, so
        /// the round continues from there.
        /// </summary>
        private void StartBonusPuzzle()
        {
            var roundModel = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel;
            BoardManager.LoadPuzzle(roundModel.Puzzle, true);

            KeyboardManager = new MeldeVex.Client.Assets.Scripts.Components.Keyboard.KeyboardManager();
            KeyboardManager.Init();
            ClueVC.UpdateClue();

            if (BonusTransitionVC != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(BonusTransitionVC, IntroTransitionDidFinish);
                BonusTransitionVC = null;
            }
        }

        /// <summary>
        /// Marks the show as having entered the bonus round and starts the audio. The entry track's
        /// completion delegate switches to the looping track.
        /// </summary>
        protected virtual void IntroTransitionDidFinish()
        {
            var roundModel = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel;

            Singleton<ShowService>.Instance.CurrentShow.EnteredBonusRound = true;
            Singleton<PatAudioManager>.Instance.PlayAudio(PatStartRoundAudioClip);
            Singleton<AudioManager>.Instance.PlayMusic(AudioClipName.Tracks.BonusEntryStart, false, 1, delegate
            {
                Singleton<AudioManager>.Instance.PlayMusic(AudioClipName.Tracks.BonusEntryLoop, true, 1);
            });

            // Only the first round player is shown and given the turn; the bonus round has a
            // single participant.
            RoundPlayersUiVC.Players = new List<Player> { roundModel.RoundPlayers[0] };
            RoundPlayersUiVC.DisplayMode = DisplayMode.Bonus;
            StartPlayerTurn(roundModel.RoundPlayers[0]);
        }

        /// <summary>
        /// The free letters are added to the guessed set before the reveal, then shown in the bonus
        /// letters display and revealed on the board.
        /// </summary>
        public override void RevealFreeBonusLetters(Action<bool> onComplete = null)
        {
            var roundModel = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel;

            BoardManager.AddLettersToGuessed(roundModel.GetFreeLetters());
            var letters = roundModel.GetFreeLetters();
            BonusLettersDisplayVC.RevealFreeBonusLetters(letters);
            RevealBonusLetters(letters, true, onComplete);
        }

        /// <summary>
        /// Filters out letters the board has already revealed and removes duplicates while keeping
        /// their first-seen order. For example, R, S, T, S with T already revealed gives R, S.
        /// After the left-to-right reveal, onComplete receives whether the board is now
        /// auto-solved.
        /// </summary>
        public override void RevealBonusLetters(IEnumerable<Letter> letters, bool free, Action<bool> onComplete = null)
        {
            var forReveal = new List<Letter>();
            foreach (var letter in letters)
            {
                if (BoardManager.RevealedLetters().Contains(letter))
                {
                    continue;
                }

                if (!forReveal.Contains(letter))
                {
                    forReveal.Add(letter);
                }
            }

            foreach (var letter in forReveal)
            {
                BoardManager.SelectLetter(letter);
            }
            BoardManager.RevealLettersLeftToRight(forReveal, () => onComplete.SafeCall(BoardManager.BoardIsAutoSolved()), null);
        }

        /// <summary>
        /// Picks a random answer letter that has not been guessed yet. Because candidates come from
        /// the answer's letter list, a letter that appears more often there is proportionally more
        /// likely to be picked. It records the letter as a retry guess on the model and marks it
        /// guessed on the board.
        /// </summary>
        private Letter GuessRandomNextLetter()
        {
            var roundModel = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel;

            var guessableLetters = roundModel.Puzzle.TrimmedAnswerAsList.Where(letter => !BoardManager.GuessedLetters().Contains(letter)).ToList();
            var letterToGuess = guessableLetters.GetRandomElement();
            roundModel.AddGuessedRetryLetter(letterToGuess);
            BoardManager.AddLetterToGuessed(letterToGuess, false);
            return letterToGuess;
        }

        /// <summary>
        /// Original guesses may be revealed only once. The assert checks this, and the model is
        /// then marked so that a second call is caught. A hint reveal returns exactly one letter.
        /// </summary>
        private List<Letter> FindNextLettersToReveal(LetterRevealType letterRevealType)
        {
            var roundModel = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel;

            var lettersToReveal = new List<Letter>();

            switch (letterRevealType)
            {
                case LetterRevealType.OriginalLetterGuesses:
                    WoFDebug.Assert(!roundModel.AreOriginalLettersRevealed, "Should only ever reveal original letters once!");
                    lettersToReveal.AddRange(roundModel.GetOriginalGuessedLetters(true));
                    roundModel.OriginalLettersRevealed();
                    break;
                case LetterRevealType.HintLetter:
                    var letter = GuessRandomNextLetter();
                    lettersToReveal.Add(letter);
                    break;
            }

            return lettersToReveal;
        }

        /// <summary>
        /// Updates the consonant slot in the bonus letters display, then records the guess.
        /// </summary>
        public override void AddBonusConsonant(Letter letter, bool isExtra = false)
        {
            RoundUIManager.BonusLettersDisplayVC.BonusConsonantSelected(letter.ToChar());
            AddBonusLetter(letter, isExtra);
        }

        /// <summary>
        /// Updates the vowel slot in the bonus letters display, then records the guess.
        /// </summary>
        public override void AddBonusVowel(Letter letter, bool isExtra = false)
        {
            RoundUIManager.BonusLettersDisplayVC.BonusVowelSelected(letter.ToChar());
            AddBonusLetter(letter, isExtra);
        }

        /// <summary>
        /// Marks the letter guessed on the board without revealing it. isExtra decides whether it
        /// counts as a retry letter or one of the player's original picks.
        /// </summary>
        private void AddBonusLetter(Letter letter, bool isExtra)
        {
            BoardManager.AddLetterToGuessed(letter, false);

            var roundModel = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel;
            if (isExtra)
            {
                roundModel.AddGuessedRetryLetter(letter);
            }
            else
            {
                roundModel.AddOriginalGuessedLetter(letter);
            }

        }

        /// <summary>
        /// The view's add-completion callback removes the view again before invoking onComplete, so
        /// the animation cleans itself up.
        /// </summary>
        public override void PlaySolveMomentAnimation(Action onComplete)
        {
            var solveMomentViewController = ViewControllerExtensions.InstantiateUiViewController<BonusSolveMomentViewController>(null, true);
            Singleton<ViewManager>.Instance.AddViewController(solveMomentViewController, () =>
            {
                Singleton<ViewManager>.Instance.RemoveViewController(solveMomentViewController);
                solveMomentViewController = null;
                onComplete.SafeCall();
            });
        }

        /// <summary>
        /// False for a null round; otherwise true if the model says the puzzle was solved or the
        /// board has every letter showing.
        /// </summary>
        protected bool IsRoundSolved(BonusModel round)
        {
            return round != null && (round.PlayerSolvedPuzzle || BoardManager.AllLettersRevealed());
        }

        /// <summary>
        /// The timer stops first, so the model records the stop time before the solve is marked a
        /// success and play ends.
        /// </summary>
        public override void BoardSolved(bool isBot, int? solverID)
        {
            StopTimer();
            var round = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel;
            round.OnPlayerSolveSuccess();

            EndRoundPlay();

            Singleton<AudioManager>.Instance.StopMusic(AudioClipName.Tracks.BonusClockLoop);
            Singleton<AudioManager>.Instance.PlayMusic(AudioClipName.Tracks.BonusWin);
            Singleton<PatAudioManager>.Instance.PlayAudio(PatAudioClip.Show.BonusRound.Win);
        }

        /// <summary>
        /// Always passes false for playAnimation, so the base failure animation never plays in this
        /// round, whatever the caller requests.
        /// </summary>
        protected override void BoardSolveFailed(bool forceLettersAppearOnBoard, bool playAnimation = false)
        {
            base.BoardSolveFailed(forceLettersAppearOnBoard, false);
        }

        public override void TrackIncorrectSolveAttempt()
        {
            var round = (BonusModel)Singleton<ShowService>.Instance.CurrentShow.CurrentRound;
            round.TrackIncorrectSolveAttempt();
        }

        /// <summary>
        /// Records Time.time on the model before the base timer starts, so the model can track how
        /// long the attempt took.
        /// </summary>
        public override void StartTimer(float length)
        {
            var round = (BonusModel)Singleton<ShowService>.Instance.CurrentShow.CurrentRound;
            round.StartTimer(Time.time);
            base.StartTimer(length);
        }

        /// <summary>
        /// Records the stop time on the model and then stops the base timer. The solve, fail and
        /// timeout paths all call this.
        /// </summary>
        public override void StopTimer()
        {
            var round = (BonusModel)Singleton<ShowService>.Instance.CurrentShow.CurrentRound;
            round.StopTimer(Time.time);
            base.StopTimer();
        }

        /// <summary>
        /// Replaces the base handler with a single ticking sound effect.
        /// </summary>
        protected override void TimerAboutToRunOutHandler(object sender, EventArgs args)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.BonusTickred);
        }

        /// <summary>
        /// Stops the timer first, so the model records the stop time before the out-of-time
        /// animation runs.
        /// </summary>
        public override void PlayOutOfTimeAnimation(Action onComplete)
        {
            StopTimer();
            base.PlayOutOfTimeAnimation(onComplete);
        }

        /// <summary>
        /// Only one retry prompt may be open at a time, which the assert checks. The view receives
        /// RetryCost, which was set in BeginRound.
        /// </summary>
        public override void AttemptBonusRetryPurchase(Action<bool> onComplete)
        {
            WoFDebug.Assert(BonusRetryVC == null, "There is already a BonusRetryVC");

            BonusRetryVC = ViewControllerExtensions.InstantiateUiViewController<BonusRetryViewController>(null, true);
            Singleton<ViewManager>.Instance.AddViewController(BonusRetryVC);
            BonusRetryVC.Init(RetryCost, result =>
            {
                // The property may already have been cleared, for example by CleanUpRound. In that
                // case the callback logs an error and does not forward the result.
                if (BonusRetryVC == null)
                {
                    WoFDebug.LogError("BonusRetryVC is null after invoking its OnComplete action. Something else must have destroyed it!");
                    return;
                }

                Singleton<ViewManager>.Instance.RemoveViewController(BonusRetryVC);
                BonusRetryVC = null;

                onComplete.SafeCall(result);
            });
        }

        /// <summary>
        /// Hides the cursor and all round UI and aborts both keyboards before stopping the timer
        /// and ending play. The music is then swapped for the losing track.
        /// </summary>
        public override void FailBonusRound()
        {
            BoardManager.SetCursorVisible(false);
            RoundUIManager.ApplyVisibilityState(RoundUIManager.VisibilityState.NoUI(), null);
            KeyboardManager.AbortInput();
            VowelKeyboardManager.Abort();
            StopTimer();
            EndRoundPlay();

            Singleton<AudioManager>.Instance.StopAllMusic();
            Singleton<AudioManager>.Instance.PlayMusic(AudioClipName.Tracks.BonusLose);
        }

        /// <summary>
        /// Plays the ending solve moment with the solved flag, using BonusOutroDidFinish as its
        /// completion. It also applies the end-of-round board effect and the round-end
        /// notification.
        /// </summary>
        protected override void EndRoundPlayInternal()
        {
            var model = Model;
            ShowEndingSolveMoment(model.PlayerSolvedPuzzle, BonusOutroDidFinish);
            BoardManager.ApplyRoundEndBoardEffect(model.PlayerSolvedPuzzle);
            NotifyMagicMomentRoundEnd(model.PlayerSolvedPuzzle);
        }

        /// <summary>
        /// The first-souvenir tutorial is shown only when the puzzle was solved, a stored prize is
        /// collectible, and the prompt is still incomplete. The prompt's close callback then
        /// continues the outro.
        /// </summary>
        void PrizeRevealCompletedHandler()
        {
            if (Model.PlayerSolvedPuzzle && Model.PrizesSupposedToWin.Exists(prize => prize.IsCollectible()) && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.FirstSouvenirGained))
            {
                Singleton<TutorialService>.Instance.ShowPrompt("Tut_SouvenirGained", () => {
                    Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.FirstSouvenirGained, true);
                    PrizeRevealCompletedInternal();
                });
            }
            else
            {
                PrizeRevealCompletedInternal();
            }
        }

        /// <summary>
        /// If the round was not ended earlier because ads were allowed, it ends here. This happens
        /// before the cache is cleared, so EndRound still receives this round's model.
        /// </summary>
        private void PrizeRevealCompletedInternal()
        {

            Singleton<ViewManager>.Instance.RemoveViewControllerPostTransition(BonusPrizeRevealUIVC);
            Singleton<AudioManager>.Instance.FadeAllAudio(AudioManagerSettings.Bonus.FadeTargetVolume, AudioManagerSettings.Bonus.FadeOutTime);

            if (!AllowEndShowBeforeRoundOutro)
            {
                Singleton<ShowService>.Instance.EndRound(Model);
            }

            UseCachedModel = false;

            EndRoundOutro();
        }

        /// <summary>
        /// Flags the current round as ended by giving up; the flag is set before FailBonusRound
        /// runs.
        /// </summary>
        static void QuitRound()
        {
            ((BonusModel)Singleton<ShowService>.Instance.CurrentShow.CurrentRound).EndedWithGiveup = true;
        }

        /// <summary>
        /// Giving up is handled as a failure after the give-up flag is set.
        /// </summary>
        protected override void GiveUpConfirmedHandler(object sender, EventArgs e)
        {
            QuitRound();
            FailBonusRound();
        }

        /// <summary>
        /// Only solved turns end the round here; the solver ID is the first round player's user ID.
        /// </summary>
        protected override void TurnEndedHandler(object sender, TurnEndArgs args)
        {
            if (args.Solved)
            {
                BoardSolved(false, Model.RoundPlayers[0].UserId);
            }
        }

        /// <summary>
        /// Applies the hint to the bonus model; the letter argument is not used here.
        /// </summary>
        protected override void HintUsed(Letter letter)
        {
            var round = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as BonusModel;
            round.ApplyBonusHint();
        }

        /// <summary>
        /// Each player's turn is driven by a bonus-specific controller bound to this manager.
        /// </summary>
        protected override TurnController CreateTurnController(Player player)
        {
            return new BonusTurnController(this, player);
        }

        /// <summary>
        /// Reads the retry count from the current round's model; the cast throws if the round is
        /// not a BonusModel.
        /// </summary>
        public override int GetBonusRetryCount()
        {
            BonusModel bonusRound = (BonusModel)Singleton<ShowService>.Instance.CurrentShow.CurrentRound;
            return bonusRound.BonusRetryCount;
        }
    }
}
