/*
 * Runs one computer-controlled player's turn in a bot round, from choosing a move to animating it
 * and handing control back. DidInitialize fills three dispatch tables. DidStart asks a strategy
 * (the tutorial script, or the table entry for the bot's desired outcome) for a BotTurnParams,
 * turns it into a BotMove through the matching builder, and renders it. Co_RenderBotTurn shows a
 * "thinking" intro, runs the move's renderer, then runs the move's completion. For spins and
 * vowels, that completion reveals letters before EndBotControl reports back through
 * MoveCompletionHandler. Two static flags, BotsPaused and SolveSemaphore, are shared by every
 * instance and can stop turns from completing or starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Components.Rounds;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine.UI;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots
{
    public class BotAI : GameLogicModule<BotAISetup>
    {
        /// <summary>
        /// Scripted tutorial guess order. ChooseTutorialLetter walks it forward from
        /// BotModel.TutorialGuessIndex and skips any letter that can't be used at that moment.
        /// </summary>
        private static readonly Letter[] TutorialLetterGuesses = new Letter[] {
            Letter.H, Letter.G, Letter.L, Letter.E, Letter.N,
            Letter.E, Letter.W, Letter.U, Letter.F, Letter.O,
            Letter.R, Letter.T, Letter.M, Letter.S, Letter.P
        };

        /// <summary>
        /// Replaces the first list once the CompletedTutorialShow prompt has been completed; see
        /// CurrentTutorialGuessList.
        /// </summary>
        private static readonly Letter[] TutorialLetterGuesses2 = new Letter[] {
            Letter.S, Letter.A, Letter.D, Letter.H, Letter.A,
            Letter.C, Letter.T, Letter.R, Letter.E
        };

        /// <summary>
        /// Every tutorial spin asks the wheel for a money slice of this amount, whatever the other
        /// spin parameters request.
        /// </summary>
        private const int TutorialSliceAmount = 300;

        /// <summary>
        /// Builders keyed by move type, each turning strategy output into a BotMove; DidInitialize
        /// registers Spin, Vowel, Pass and Solve.
        /// </summary>
        private Dictionary<MoveType, Func<BotTurnParams, BotMove>> _responses;
        /// <summary>
        /// Only Spin, Solve and Vowel have renderers. For a Pass, Co_RenderBotTurn finds no entry
        /// and ends the turn through EndCurrentTurn instead.
        /// </summary>
        private Dictionary<MoveType, Func<BotMove, Action, IEnumerator>> _renderers;
        /// <summary>
        /// Only ShowOutcome.Fate is registered, so any other desired outcome fails the assert in
        /// DidStart unless the show is a tutorial.
        /// </summary>
        private Dictionary<ShowOutcome, Func<ShowOutcome, BotTurnParams>> _strategies;

        private bool IsTutorial => ShowService.Instance.CurrentShow.ShowType == ShowType.Tutorial;
        private BotTurnViewController BotTurnVC => RoundManagerAPI.RoundUIManager.BotTurnVC;
        private Show Show => ShowService.Instance.CurrentShow.Show;
        /// <summary>
        /// Round-level player record with the bot's id; ShowBot is the show-level record, and
        /// ShowMoneyBot adds the money of both.
        /// </summary>
        private Player Bot => Round.RoundPlayers.Find(p => p.UserId == BotModel.PlayerId);
        private MeldeVex.Common.Models.Game.Wheel CurrentWheel => RoundManagerAPI.WheelManager.CurrentWheel;
        private Player ShowBot => Show.Players.Find(p => p.UserId == BotModel.PlayerId);
        private BotRoundModel BotModel => RoundManagerAPI.CurrentBotModel;
        /// <summary>
        /// Recomputed from the board on every access, so each read reflects the latest reveals.
        /// </summary>
        private HashSet<Letter> ConsumedVowels => RoundManagerAPI.BoardManager.GuessedVowels();
        private HashSet<Letter> ConsumedConsonants => RoundManagerAPI.BoardManager.GuessedConsonants();
        /// <summary>
        /// Five vowels in total, so a count below 5 means at least one is still unguessed.
        /// </summary>
        private bool AreThereUnguessedVowelsLeft => ConsumedVowels.Count < 5;
        /// <summary>
        /// 21 consonants in total, so a count below 21 means at least one is still unguessed.
        /// </summary>
        private bool AreThereUnguessedConsonantsLeft => ConsumedConsonants.Count < 21;
        private int MaxTurnsWithNoVowel => GameConfigurations.Bots.MaxTurnsWithNoVowel;

        /// <summary>
        /// Move chosen in DidStart and read by Co_RenderBotTurn; set back to null once its
        /// completion has run, so null means no move is pending.
        /// </summary>
        private BotMove CurrentBotMove
        {
            get;
            set;
        }

        /// <summary>
        /// Handle kept only so a tap can skip the running render; the render's completion callback
        /// sets it back to null.
        /// </summary>
        private SkippableCoroutine RendererCoroutine
        {
            get;
            set;
        }

        /// <summary>
        /// Seeded from setup and forced true by a tap. It is passed on to MoveCompletionHandler, so
        /// the caller can skip animation on later turns too.
        /// </summary>
        private bool SkippingAnimation
        {
            get;
            set;
        }

        /// <summary>
        /// Seat index passed to the view controller in PrepareUIForStart.
        /// </summary>
        private int PlayerIndex
        {
            get;
            set;
        }

        private float MinBoardFillForSolve => GameConfigurations.Bots.MinBoardFillForSolve;
        private int MinBoardCountForSolve => GameConfigurations.Bots.MinBoardCountForSolve;
        private float MaxBoardFillForNoSolve => GameConfigurations.Bots.MaxBoardFillForNoSolve;
        private int MinFreeBoardCountForNoSolve => GameConfigurations.Bots.MinFreeBoardCountForNoSolve;
        private int CommonConsonantListHeadGuessRange => GameConfigurations.Bots.CommonConsonantListHeadGuessRange;
        private int CommonVowelListHeadGuessRange => GameConfigurations.Bots.CommonVowelListHeadGuessRange;

        private BoardManager BoardManager => RoundManagerAPI.BoardManager;

        /// <summary>
        /// Minimum number of filled tiles before a win-seeking solve is allowed. The fraction is
        /// truncated, then raised to the fixed minimum. Example: 20 revealed letters, fill 0.5 and
        /// minimum 6 give max(10, 6) = 10, so FullTileCount must be at least 10.
        /// </summary>
        private bool BoardStatePermissableForSolve
        {
            get
            {
                int requiredPlayed = Mathf.Max((int)(MinBoardFillForSolve * BoardManager.RevealedLetters().Count), MinBoardCountForSolve);
                return BoardManager.FullTileCount() >= requiredPlayed;
            }
        }

        /// <summary>
        /// True once few enough tiles are empty that a winning bot must solve now. Example: 20
        /// letters, MaxBoardFillForNoSolve 0.8 and minimum 3 give max(20 − 16, 3) = 4, so solving
        /// is required at 4 or fewer empty tiles.
        /// </summary>
        private bool BoardStateRequiresSolve
        {
            get
            {
                int requiredFree = Mathf.Max(BoardManager.RevealedLetters().Count - (int)(MaxBoardFillForNoSolve * BoardManager.RevealedLetters().Count), MinFreeBoardCountForNoSolve);
                return BoardManager.EmptyTileCount() <= requiredFree;
            }
        }

        private bool IsSecondTutorialShow => TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.CompletedTutorialShow);
        private Letter[] CurrentTutorialGuessList => IsSecondTutorialShow ? TutorialLetterGuesses2 : TutorialLetterGuesses;

        /// <summary>
        /// Returns the current round cast to IBotRound. The cast yields null for any other kind of
        /// round, and WoFDebug.Assert reports that case.
        /// </summary>
        private IBotRound Round
        {
            get
            {
                IBotRound round = ShowService.Instance.CurrentShow.CurrentRound as IBotRound;
                WoFDebug.Assert(round != null, "Why are bots running in a non-bot round?");
                return round;
            }
        }

        /// <summary>
        /// Static, so it applies to every bot. While it is set, EndCurrentTurn and Co_RenderBotTurn
        /// leave the pending move uncompleted.
        /// </summary>
        private static bool BotsPaused
        {
            get;
            set;
        }

        /// <summary>
        /// Static flag set by PrepareToSolve and cleared in DidInitialize; while it is set,
        /// DidStart returns without acting.
        /// </summary>
        private static bool SolveSemaphore
        {
            get;
            set;
        }

        /// <summary>
        /// Turn count the round gives for solving. StrategyNewWave only solves after a good spin
        /// once BotModel.TurnsPlayed reaches it.
        /// </summary>
        private int TargetTurnsToSolve => Round.BotTurnToSolve;

        /// <summary>
        /// Its absolute value is the amount the rubberband slice must be worse than in ChooseSlice.
        /// </summary>
        private int BotScoreThreshold => Show.BotTuning.ScoreThreshold;

        /// <summary>
        /// Show money plus money from this round; StrategyNewWave only treats a solve as a win
        /// while this total is positive.
        /// </summary>
        private int ShowMoneyBot => ShowBot.Money + Bot.Money;

        /// <summary>
        /// Caller's callback from setup, invoked as (moveAgain, SkippingAnimation) through
        /// SafeCall, so a null handler is tolerated.
        /// </summary>
        private Action<bool, bool> MoveCompletionHandler
        {
            get;
            set;
        }


        protected override RoundUIManager.VisibilityState InitialUIState
        {
            get
            {
                return RoundUIManager.VisibilityState.BotTurn();
            }
        }

        #region Initialization Code

        /// <summary>
        /// Resets the shared solve flag, copies the setup values and fills the lookup tables. Must
        /// run before DidStart, which indexes these tables.
        /// </summary>
        protected override void DidInitialize(BotAISetup setup)
        {
            SolveSemaphore = false;
            MoveCompletionHandler = setup.CompletionHandler;
            PlayerIndex = setup.PlayerIndex;
            SkippingAnimation = setup.SkipMoveAnimation;

            _responses = new Dictionary<MoveType, Func<BotTurnParams, BotMove>>();
            _responses[MoveType.Spin] = BuildSpinTurn;
            _responses[MoveType.Vowel] = BuildVowelTurn;
            _responses[MoveType.Pass] = BuildPassTurn;
            _responses[MoveType.Solve] = BuildSolveTurn;

            _renderers = new Dictionary<MoveType, Func<BotMove, Action, IEnumerator>>();
            _renderers[MoveType.Spin] = Co_RenderSpinTurn;
            _renderers[MoveType.Solve] = Co_RenderSolveTurn;
            _renderers[MoveType.Vowel] = Co_RenderVowelTurn;

            // STRATEGIES
            _strategies = new Dictionary<ShowOutcome, Func<ShowOutcome, BotTurnParams>>();
            _strategies[ShowOutcome.Fate] = StrategyNewWave;
        }

        /// <summary>
        /// Gives the view controller the bot player and its seat before the base class brings up
        /// the UI, so the bot turn view shows the right player.
        /// </summary>
        public override void PrepareUIForStart(Action onComplete = null)
        {
            BotTurnVC.BotPlayer = Bot;
            BotTurnVC.BotPlayerIndex = PlayerIndex;
            base.PrepareUIForStart(onComplete);
        }

        /// <summary>
        /// Returns early if the round is over or a bot has already committed to solving. Otherwise
        /// it subscribes to taps, gets turn parameters from the tutorial script or the outcome
        /// strategy, builds the move and starts rendering it. The move must be stored in
        /// CurrentBotMove before RenderBotTurn, because the render coroutine reads that property
        /// rather than its argument.
        /// </summary>
        protected override void DidStart()
        {
            if (Round.IsComplete || BotAI.SolveSemaphore == true)
            {
                Log("Skipping action because round is over");
                return;
            }
            // Removed again in WillEnd; removing a handler that was never added (the early-return
            // path) does nothing in C#.
            BotTurnVC.ViewTappedEvent += BotTurnViewTappedEventHandler;

            ShowOutcome outcome = BotModel.DesiredOutcome;
            WoFDebug.Assert(_strategies.ContainsKey(outcome), "Bot has no strategy for this game type. Must fix!");
            // In a tutorial show the scripted strategy is used whatever the desired outcome.
            var strategy = IsTutorial ? StrategyTutorial : _strategies[outcome];
            BotTurnParams response = strategy(outcome);
            // Wait parameters mean no move is built or rendered this time.
            if (response is WaitTurnParams)
            {
                return;
            }

            Log("[" + outcome + "] Response: " + response);
            WoFDebug.Assert(_responses.ContainsKey(response.MoveType), "Unimplemented AI response");
            var responseBuilder = _responses[response.MoveType];

            // Building runs before rendering. It chooses the slice and letter, moves the wheel and
            // records tracking, so everything shown afterwards is already decided.
            this.CurrentBotMove = responseBuilder(response);

            this.RenderBotTurn(response);
        }

        protected override void WillEnd()
        {
            BotTurnVC.ViewTappedEvent -= BotTurnViewTappedEventHandler;
        }

        /// <summary>
        /// A tap sets skip mode for the rest of this bot's control and skips the render in
        /// progress, if there is one.
        /// </summary>
        void BotTurnViewTappedEventHandler(object sender, EventArgs eventArgs)
        {
            SkippingAnimation = true;

            if (RendererCoroutine != null)
            {
                RendererCoroutine.Skip();
            }
        }

        /// <summary>
        /// Used when a move has no renderer. It plays the outro, then runs the move's completion.
        /// The move is copied to a local first because the property is cleared right away, before
        /// the outro's callback fires.
        /// </summary>
        void EndCurrentTurn()
        {
            if (BotAI.BotsPaused)
            {
                return;
            }

            if (CurrentBotMove != null)
            {
                BotMove move = CurrentBotMove;
                EndMoveRendering(() =>
                {
                    move.ExecuteMoveCompletion();
                });

                CurrentBotMove = null;
            }
        }

        /// <summary>
        /// Marks the turn ended in the bot model. If the bot moves again, the caller is told at
        /// once and the bot view stays up. Otherwise the bot and pause views are hidden first.
        /// After that, a solve is reported to the turn controller before the caller's handler runs,
        /// so the solve is registered before control moves on.
        /// </summary>
        void EndBotControl(bool moveAgain, bool solved)
        {
            BotModel.TurnEnded();

            if (moveAgain)
            {
                MoveCompletionHandler.SafeCall(moveAgain, SkippingAnimation);
            }
            else
            {
                var stateNoBotTurnVC = new RoundUIManager.VisibilityState
                {
                    PauseGameVC = false,
                    BotTurnVC = false
                };

                RoundManagerAPI.RoundUIManager.ApplyDeltaVisibilityState(stateNoBotTurnVC, () =>
                {
                    if (solved)
                    {
                        TurnControllerAPI.Solved();
                    }

                    MoveCompletionHandler.SafeCall(moveAgain, SkippingAnimation);
                });
            }
        }
        #endregion Initialization Code

        #region TURN COMPLETION METHODS
        /// <summary>
        /// Picks the slice the wheel will stop on, in priority order: the tutorial amount, a
        /// requested bad slice, a rubberband slice, then any money slice. If the chosen query
        /// returns null, it draws slices at random without replacement until it finds a money slice
        /// that isn't a bad wedge. Landing on any bad wedge is recorded in the bot model.
        /// </summary>
        Slice ChooseSlice(bool requestBadSlice, bool enforceRubberband)
        {
            Slice slice = null;
            if (IsTutorial)
            {
                slice = CurrentWheel.GetRandomMoneySliceOfAmount(TutorialSliceAmount);
            }
            else if (requestBadSlice)
            {
                slice = CurrentWheel.GetRandomBadSlice();
            }
            else if (enforceRubberband)
            {
                slice = CurrentWheel.GetRandomSliceWorseThan(allowBadSlices: false, amount: Mathf.Abs(BotScoreThreshold));
            }
            else
            {
                slice = CurrentWheel.GetRandomSliceOfType(SliceType.Money);
            }

            if (slice == null)
            {
                // Copied into a list so removing drawn slices leaves the wheel's own collection
                // untouched.
                List<Slice> randomPool = CurrentWheel.Slices.ToList();
                do
                {
                    int randomIndex = UnityEngine.Random.Range(0, randomPool.Count);
                    slice = randomPool[randomIndex];
                    randomPool.RemoveAt(randomIndex);
                    if (slice.Type == SliceType.Money && !slice.IsBadWedge)
                        break;
                } while (randomPool.Count > 0);

                // An empty pool can mean either that the last draw was accepted or that nothing
                // was, so the last slice is checked again before the exception is raised.
                if (randomPool.Count == 0)
                {
                    if (slice.Type != SliceType.Money || (slice.Type == SliceType.Money && slice.IsBadWedge))
                        WoFDebug.ThrowException("Could not find acceptable slice on wheel!");
                }
            }

            // Recorded for requested and fallback bad wedges alike; StrategyNewWave reads
            // BadWedgeLastTurn to avoid two in a row.
            if (slice.IsBadWedge)
            {
                BotModel.DidLandBadWedge();
            }

            return slice;
        }

        /// <summary>
        /// Chooses the consonant to call, trying in order: frequency mode, a deliberately wrong
        /// letter, the tutorial script, a common tentpole letter, then a scan of unrevealed tiles.
        /// NumCorrect is always read from the puzzle answer, so it is 0 for letters the answer
        /// doesn't contain.
        /// </summary>
        LetterResult ChooseConsonant(bool correct, bool requestMultiLetter, bool requestCommon, bool prioritizeFrequency)
        {

            // Frequency mode ignores the other flags. It sorts unguessed consonants by
            // WofFrequency, highest first, and picks at random among the first few. Example: with
            // a range of 3 and SmallInt returning 7, 7 % 3 = 1 picks the second most frequent.
            if (prioritizeFrequency)
            {
                HashSet<Letter> unguessed = new HashSet<Letter>(LetterExtensions.AllConsonants);
                HashSet<Letter> guessed = ConsumedConsonants;
                unguessed.ExceptWith(guessed);

                List<Letter> tempLetters = unguessed.ToList();
                tempLetters.Sort(delegate (Letter x1, Letter x2)
                {
                    return x2.WofFrequency().CompareTo(x1.WofFrequency());
                });

                int range = Math.Min(tempLetters.Count, CommonConsonantListHeadGuessRange); // In case we are running low on letters.

                int index = RandomUtil.SmallInt() % range;
                Letter guessLetter = tempLetters[index];
                int numCorrect = Round.Puzzle.GetLetterCountInAnswer(guessLetter);

                return new LetterResult()
                {
                    Letter = guessLetter,
                    NumCorrect = numCorrect,
                };
            }

            // A wrong guess takes consonants that are neither guessed yet nor in the answer. If
            // none are left, it falls through to the paths below, which pick a letter that is in
            // the answer.
            if (!correct)
            {
                HashSet<Letter> consonants = new HashSet<Letter>(LetterExtensions.AllConsonants);
                consonants.ExceptWith(ConsumedConsonants);
                HashSet<Letter> usedAnswerLetters = new HashSet<Letter>(Round.Puzzle.TrimmedAnswerAsList);
                consonants.ExceptWith(usedAnswerLetters);

                if (consonants.Count > 0)
                {
                    // Unused letters
                    List<Letter> bad = consonants.ToList();

                    // Choose common?
                    if (requestCommon)
                    {
                        // Requesting "common" makes the wrong guess predictable: the most frequent
                        // absent consonant by Frequency.
                        bad.Sort(delegate (Letter x1, Letter x2)
                        {
                            return x2.Frequency().CompareTo(x1.Frequency());
                        });

                        return new LetterResult
                        {
                            Letter = bad[0],
                            NumCorrect = 0
                        };
                    }

                    Letter guessLetter = bad.PickOne();

                    return new LetterResult
                    {
                        Letter = guessLetter,
                        NumCorrect = 0
                    };
                }
            }

            if (IsTutorial)
            {
                // The tutorial letter is found from the current script position; the index itself
                // isn't advanced here.
                Letter guessLetter = ChooseTutorialLetter(BotModel.TutorialGuessIndex, false);
                int numCorrect = Round.Puzzle.GetLetterCountInAnswer(guessLetter);
                return new LetterResult()
                {
                    Letter = guessLetter,
                    NumCorrect = numCorrect,
                };
            }

            // Revealed board indices
            List<int> randomBoardIndices = BoardManager.IndicesRemaining();
            // Shuffled so the board scan below lands on a random unrevealed tile rather than the
            // first one.
            randomBoardIndices.Shuffle();

            // Takes the puzzle's tentpole letters in descending Frequency order and returns the
            // first that is still among the board's remaining consonants. If none qualifies, the
            // tile scan below is used.
            if (requestCommon)
            {
                List<Letter> eligible = BoardManager.ConsonantsRemaining();

                List<Letter> possibilities = Round.Puzzle.TentpoleLetters();
                possibilities.Sort(delegate (Letter x1, Letter x2)
                {
                    return x2.Frequency().CompareTo(x1.Frequency());
                });

                foreach (var possibility in possibilities)
                {
                    if (!eligible.Contains(possibility))
                        continue;

                    int numCorrect = Round.Puzzle.GetLetterCountInAnswer(possibility);

                    return new LetterResult()
                    {
                        Letter = possibility,
                        NumCorrect = numCorrect,
                    };
                }
            }


            // The first pass honors the multi-letter and common filters. The second pass clears
            // both, so any consonant on an unrevealed tile is accepted. A letter count of 1 means
            // the letter appears once in the answer.
            for (int i = 0; i < 2; ++i)
            {
                foreach (int index in randomBoardIndices)
                {
                    Letter thisLetter = (Letter)BoardManager.TrimmedAnswer()[index];
                    int letterCount = Round.Puzzle.TrimmedAnswerAsList.FindAll(x => ((x == thisLetter))).Count;

                    if (thisLetter.IsVowel())
                    {
                        continue;
                    }

                    if (letterCount == 1 && requestMultiLetter)
                    {
                        continue;
                    }

                    if (!thisLetter.IsCommon() && requestCommon)
                    {
                        continue;
                    }

                    int numCorrect = Round.Puzzle.GetLetterCountInAnswer(thisLetter);

                    return new LetterResult()
                    {
                        Letter = thisLetter,
                        NumCorrect = numCorrect,
                    };
                }

                // Try not to reach here. This should ensure that we give up on the multiletter/common stuff if we can't find it.
                requestMultiLetter = false;
                requestCommon = false;
            }

            // Reached only when no remaining tile holds a consonant; the return after it gives
            // callers null.
            WoFDebug.ThrowException("Should never attempt to spin if no consonants are left. AI bug!");
            return null;
        }
        /// <summary>
        /// Chooses the vowel to buy, using the same order as ChooseConsonant but without the
        /// common-letter step. Each successful branch reports the pick to BotModel.DidChooseVowel.
        /// Frequency mode reports whether the answer really contains the letter; the wrong-guess
        /// branch reports false; the tutorial and tile-scan branches report true.
        /// </summary>
        LetterResult ChooseVowel(bool correct, bool prioritizeFrequency)
        {
            if (prioritizeFrequency)
            {
                HashSet<Letter> unguessed = new HashSet<Letter>(LetterExtensions.AllVowels);
                HashSet<Letter> guessed = ConsumedVowels;
                unguessed.ExceptWith(guessed);

                List<Letter> tempLetters = unguessed.ToList();
                tempLetters.Sort(delegate (Letter x1, Letter x2)
                {
                    return x2.WofFrequency().CompareTo(x1.WofFrequency());
                });

                // Caps the random range at the number of unguessed vowels; the pick works like the
                // consonant version but uses CommonVowelListHeadGuessRange.
                int range = Math.Min(tempLetters.Count, CommonVowelListHeadGuessRange); // In case we are running low on letters.

                int index = RandomUtil.SmallInt() % range;
                Letter guessLetter = tempLetters[index];
                int numCorrect = Round.Puzzle.GetLetterCountInAnswer(guessLetter);
                bool goodGuess = (numCorrect > 0);

                BotModel.DidChooseVowel(goodGuess);
                return new LetterResult()
                {
                    Letter = guessLetter,
                    NumCorrect = numCorrect,
                };
            }
            else if (!correct)
            {
                // Takes vowels that are neither guessed yet nor in the answer. If every absent
                // vowel is already used, it falls through to the correct-guess paths.
                HashSet<Letter> vowels = new HashSet<Letter>(LetterExtensions.AllVowels);
                vowels.ExceptWith(ConsumedVowels);
                HashSet<Letter> usedAnswerLetters = new HashSet<Letter>(Round.Puzzle.TrimmedAnswerAsList);
                vowels.ExceptWith(usedAnswerLetters);

                if (vowels.Count > 0)
                {
                    List<Letter> bad = vowels.ToList();
                    Letter guessLetter = bad.PickOne();
                    BotModel.DidChooseVowel(false);
                    int numCorrect = Round.Puzzle.GetLetterCountInAnswer(guessLetter);
                    return new LetterResult()
                    {
                        Letter = guessLetter,
                        NumCorrect = numCorrect,
                    };
                }
            }

            if (IsTutorial)
            {
                Letter guessLetter = ChooseTutorialLetter(BotModel.TutorialGuessIndex, true);
                BotModel.DidChooseVowel(true);
                int numCorrect = Round.Puzzle.GetLetterCountInAnswer(guessLetter);
                return new LetterResult()
                {
                    Letter = guessLetter,
                    NumCorrect = numCorrect,
                };
            }

            // Revealed board indices
            List<int> randomBoardIndices = BoardManager.IndicesRemaining();
            randomBoardIndices.Shuffle();

            // Returns the vowel on the first unrevealed tile in shuffled order, which is a random
            // vowel still hidden on the board.
            foreach (int index in randomBoardIndices)
            {
                Letter thisLetter = (Letter)BoardManager.TrimmedAnswer()[index];
                if (thisLetter.IsVowel())
                {
                    BotModel.DidChooseVowel(true);
                    int numCorrect = Round.Puzzle.GetLetterCountInAnswer(thisLetter);
                    return new LetterResult()
                    {
                        Letter = thisLetter,
                        NumCorrect = numCorrect,
                    };
                }
            }

            WoFDebug.ThrowException("Should never attempt to buy vowel if no vowels are left. AI bug!");
            return null;
        }

        /// <summary>
        /// Walks the guess list from fromIndex and returns the first usable letter. Vowels are
        /// skipped if already guessed, if the bot can't afford one, or if they aren't allowed;
        /// consonants are skipped if already guessed. If none is usable, the last entry examined is
        /// returned. Letter.None comes back only when fromIndex is at or past the end.
        /// </summary>
        Letter ChooseTutorialLetter(int fromIndex, bool allowVowels)
        {
            // Default term to space
            Letter nextGuess = Letter.None;

            for (int i = fromIndex; i < CurrentTutorialGuessList.Length; i++)
            {
                nextGuess = CurrentTutorialGuessList[i];


                if (nextGuess.IsVowel() && (ConsumedVowels.Contains(nextGuess) || !Bot.CanAffordVowel() || !allowVowels))
                {
                    continue;
                }
                else if (!nextGuess.IsVowel() && ConsumedConsonants.Contains(nextGuess))
                {
                    continue;
                }
                else
                {
                    break;
                }
            }

            return nextGuess;
        }
        #endregion TURN COMPLETION METHODS

        #region TURN DELEGATES
        /// <summary>
        /// Move for a bot that must not win. While consonants remain, it spins for a wrong, common
        /// consonant. Otherwise it buys a deliberately wrong vowel, but only if vowels remain, the
        /// bot can afford one and hasn't bought a good one this turn. If none of that applies, it
        /// solves.
        /// </summary>
        BotTurnParams ChooseSandbagMove()
        {
            if (AreThereUnguessedConsonantsLeft)
            {
                BotModel.WillLandBadWedge(false);
                return new SpinTurnParams
                {
                    RequestBadWedge = false,
                    EnforceRubberbanding = false,
                    RequestMultiLetter = true,
                    GoodConsonant = false,
                    RequestCommon = true,
                };
            }
            else
            {
                // Want to make sure vowels are more close to normal to maintain predictability
                if (AreThereUnguessedVowelsLeft && Bot.CanAffordVowel() && BotModel.GoodVowelsBoughtThisTurn == 0)
                {
                    return new VowelTurnParams
                    {
                        GoodVowel = false
                    };
                }
                else
                {
                    return PrepareToSolve();
                }
            }
        }

        /// <summary>
        /// Has side effects before any move is built: it tells the round manager this bot is
        /// solving and sets the shared flag that makes later DidStart calls return early.
        /// </summary>
        SolveTurnParams PrepareToSolve()
        {
            RoundManagerAPI.BotIsSolving(Bot.UserId);
            BotAI.SolveSemaphore = true;
            return new SolveTurnParams();
        }

        void Log(string text)
        {
        }

        /// <summary>
        /// Main strategy, checked in this order. Solve when winning and the board demands it. After
        /// a good spin, solve once the target turn is reached, otherwise pass. Make a sandbag move
        /// when one letter is left. Possibly buy a vowel. Spin while consonants remain. Finally
        /// sandbag or solve. A win means positive money, first place if solved now, and enough
        /// filled tiles.
        /// </summary>
        BotTurnParams StrategyNewWave(ShowOutcome requestedOutcome)
        {
            Player p = this.Bot;
            int rankIfSolveNow = ShowService.Instance.CurrentShowRankIfSolveNow(p);
            bool wouldWin = ShowMoneyBot > 0 && rankIfSolveNow == 1 && BoardStatePermissableForSolve;

            // Sandbagging cancels any win, so the solve branches below can't fire for this bot.
            if (BotService.Instance.NeedSandbaggingBot)
            {
                WoFDebug.LogFormatted("%-%-%-%-%-%-  Bot is sandbagging");
                wouldWin = false;
            }

            if (wouldWin && BoardStateRequiresSolve)
            {
                return PrepareToSolve();
            }

            if (BotModel.GoodSpunThisTurn)
            {
                // After a good spin, the bot solves only if it would win and has played enough
                // turns. Otherwise it clears the good-spin state and passes.
                if (wouldWin && BotModel.TurnsPlayed >= TargetTurnsToSolve)
                {
                    return PrepareToSolve();
                }
                else
                {
                    BotModel.ResetGoodTurnState();
                    return new PassTurnParams();
                }
            }

            if (BoardManager.OneLetterLeft() && BotService.Instance.NeedSandbaggingBot)
            {
                return ChooseSandbagMove();
            }

            // We know this round will be exciting. Lets do something exciting.

            if (BoardManager.AreVowelsAvailable() && Bot.CanAffordVowel() && BotModel.GoodVowelsBoughtThisTurn == 0)
            {
                // Roughly one time in BotNewWaveVowelGuessChance, or always once
                // MaxTurnsWithNoVowel turns have gone by without a vowel this round. Example: with
                // a chance of 4, a random 12 gives 12 % 4 = 0, so a vowel is bought.
                int randomNumber = RandomUtil.SmallInt();
                if ((randomNumber % Show.BotTuning.BotNewWaveVowelGuessChance == 0) || (BotModel.TurnsPlayed >= MaxTurnsWithNoVowel && BotModel.VowelsBoughtThisRound == 0))
                {
                    return new VowelTurnParams { PrioritizeFrequency = true };
                }
            }

            // The positive check guards the modulo. Requiring no bad wedge last turn stops two in
            // a row. The result is stored in the bot model before the spin is built.
            bool badWedge = (Show.BotTuning.BotNewWaveBadWedgeChance > 0) &&
                            ((RandomUtil.LargeInt()) % Show.BotTuning.BotNewWaveBadWedgeChance == 0) &&
                            !BotModel.BadWedgeLastTurn;

            if (BoardManager.AreConsonantsAvailable())
            {
                BotModel.WillLandBadWedge(badWedge);
                return new SpinTurnParams { RequestBadWedge = badWedge, PrioritizeFrequency = true };
            }

            if (BotService.Instance.NeedSandbaggingBot)
            {
                return ChooseSandbagMove();
            }

            return PrepareToSolve();
        }
        #endregion TURN DELEGATES

        #region RESPONSE DELEGATES

        /// <summary>
        /// Scripted tutorial play. After a good spin the bot passes. Once the index reaches the
        /// final list position, it solves. Otherwise the next usable letter decides between a
        /// correct vowel purchase and a spin for a correct consonant. Vowels are allowed only if no
        /// good vowel was bought this turn.
        /// </summary>
        BotTurnParams StrategyTutorial(ShowOutcome requestedOutcome)
        {
            if (BotModel.GoodSpunThisTurn)
            {
                BotModel.ResetGoodTurnState();
                return new PassTurnParams();
            }

            // With a 15-entry list, index 14 already triggers the solve, so the final entry is
            // never guessed through this path.
            if (BotModel.TutorialGuessIndex >= (CurrentTutorialGuessList.Length - 1))
            {
                return PrepareToSolve();
            }

            Letter nextGuess = ChooseTutorialLetter(BotModel.TutorialGuessIndex, BotModel.GoodVowelsBoughtThisTurn == 0);

            if (nextGuess.IsVowel())
            {
                return new VowelTurnParams { GoodVowel = true };
            }
            else
            {
                return new SpinTurnParams
                {
                    RequestBadWedge = false,
                    EnforceRubberbanding = false,
                    RequestMultiLetter = true,
                    GoodConsonant = true,
                    RequestCommon = false
                };
            }

        }

        /// <summary>
        /// Settles the spin outcome at build time. It picks the slice, moves the wheel to it and
        /// records tracking. A money slice also gets a consonant guess, and the move's completion
        /// starts Co_EndSpinTurn. A bankrupt slice ends control, then applies the bankruptcy. Any
        /// other slice just ends control. The non-money completions return null, so the render
        /// coroutine waits one frame on them.
        /// </summary>
        BotMove BuildSpinTurn(BotTurnParams args)
        {
            SpinTurnParams  sargs = args as SpinTurnParams;
            var slice = ChooseSlice(sargs.RequestBadWedge, sargs.EnforceRubberbanding);
            Log("Slice: " + slice);
            RoundManagerAPI.WheelManager.SetWheelToSlice(slice);

            TurnControllerAPI.TrackWheelSpin(slice.Type, slice.Amount);
            if (slice.Type == SliceType.Money)
            {
                var guess = ChooseConsonant(sargs.GoodConsonant, sargs.RequestMultiLetter, sargs.RequestCommon, sargs.PrioritizeFrequency);
                BotModel.WillSpinGood(guess.GoodGuess);

                TurnControllerAPI.TrackLetterGuessed(guess.Letter, guess.GoodGuess);

                // HideAfterRendering stays false so the renderer keeps the bot view up;
                // Co_EndSpinTurn plays the outro after the letters are revealed.
                return new BotMove(MoveType.Spin, slice, guess, (move) => { return BotTurnVC.StartSkippableCoroutine(Co_EndSpinTurn(move, slice)); })
                {
                    HideAfterRendering = false
                };
            }
            else if (slice.Type == SliceType.Bankrupt)
            {
                return new BotMove(MoveType.Spin, slice, null, (move) =>
                {
                    this.EndBotControl(false, false);
                    RoundManagerAPI.ExecuteBankrupt();
                    return null;
                });
            }

            return new BotMove(MoveType.Spin, slice, null, (move) =>
            {
                this.EndBotControl(false, false);
                return null;
            });
        }

        /// <summary>
        /// Pass has no renderer, so EndCurrentTurn plays the outro and then runs this completion,
        /// which hands control on without moving again.
        /// </summary>
        BotMove BuildPassTurn(BotTurnParams args)
        {
            return new BotMove(MoveType.Pass, null, null, (move) =>
            {
                this.EndBotControl(false, false);
                return null;
            });
        }

        /// <summary>
        /// Records a solve attempt with the board's answer as correct. EndBotControl with
        /// solved=true reports the solve after the bot view is hidden.
        /// </summary>
        BotMove BuildSolveTurn(BotTurnParams args)
        {
            return new BotMove(MoveType.Solve, null, null, (move) =>
            {
                TurnControllerAPI.TrackSolveAttempt(true, RoundManagerAPI.BoardManager.TrimmedAnswer());
                this.EndBotControl(false, true);
                return null;
            });
        }

        /// <summary>
        /// Chooses the vowel and records the purchase at build time; the completion later starts
        /// Co_EndVowelTurn to reveal it and charge for it.
        /// </summary>
        BotMove BuildVowelTurn(BotTurnParams args)
        {
            VowelTurnParams vargs = args as VowelTurnParams;
            var guess = ChooseVowel(vargs.GoodVowel, vargs.PrioritizeFrequency);

            TurnControllerAPI.TrackVowelBought(guess.Letter, guess.GoodGuess);

            return new BotMove(MoveType.Vowel, null, guess, (move) => { return BotTurnVC.StartSkippableCoroutine(Co_EndVowelTurn(move, guess)); })
            {
                HideAfterRendering = false
            };
        }
        #endregion RESPONSE DELEGATES

        #region RENDERER METHODS
        /// <summary>
        /// Starts the render of the current move. If skip mode is already on (from setup or an
        /// earlier tap), it skips straight away. The completion clears RendererCoroutine so a later
        /// tap has nothing stale to skip.
        /// </summary>
        private void RenderBotTurn(BotTurnParams move)
        {
            this.RendererCoroutine = BotTurnVC.StartSkippableCoroutine(Co_RenderBotTurn(move, () =>
            {
                this.RendererCoroutine = null;
            }));

            if (SkippingAnimation)
            {
                this.RendererCoroutine.Skip();
            }
        }

        /// <summary>
        /// Plays the thinking intro. It then runs the move's renderer and waits on the move's
        /// completion before clearing CurrentBotMove. The move is captured first so its completion
        /// is the one that runs. While bots are paused, nothing completes and the move stays
        /// pending. A move without a renderer is finished through EndCurrentTurn.
        /// </summary>
        IEnumerator Co_RenderBotTurn(BotTurnParams move, Action onComplete)
        {
            yield return BotTurnVC.StartSkippableCoroutine(Co_BeginStandardMoveRendering(move));

            var renderer = _renderers.GetValueOrDefault(CurrentBotMove.Move, null);
            if (renderer != null)
            {
                if (!BotAI.BotsPaused)
                {
                    BotMove thisMove = CurrentBotMove;

                    yield return BotTurnVC.StartSkippableCoroutine(renderer(CurrentBotMove, () =>
                    {

                    }));

                    yield return thisMove.ExecuteMoveCompletion();

                    CurrentBotMove = null;
                }
            }
            else
            {
                EndCurrentTurn();
            }

            onComplete.SafeCall();
        }

        /// <summary>
        /// Shows the wedge and then the consonant. Spin moves built here keep HideAfterRendering
        /// false, so the outro is left to Co_EndSpinTurn.
        /// </summary>
        IEnumerator Co_RenderSpinTurn(BotMove move, Action completionHandler)
        {
            yield return BotTurnVC.ShowWedge(true, move.Slice, CurrentWheel);
            yield return BotTurnVC.ShowConsonant(true, move.LetterGuessResult);


            if (move.HideAfterRendering)
            {
                yield return EndMoveRendering();
            }

            completionHandler.SafeCall();
        }

        /// <summary>
        /// Reveals the guessed consonant and pays the slice amount for each occurrence on the
        /// board. Example: 500 × 3 = 1500, and 0 when the letter is absent. It polls the callback
        /// flag because the reveal's result is reported only through the callback. It plays the
        /// outro, then ends control without moving again, passing on whether the reveal solved the
        /// puzzle.
        /// </summary>
        IEnumerator Co_EndSpinTurn(BotMove move, Slice slice)
        {
            Log("Guessed: " + move.LetterGuessResult.Letter);

            int letterCount = RoundManagerAPI.BoardManager.GetLetterCount(move.LetterGuessResult.Letter);
            int money = slice.Amount * letterCount;

            bool letterRevealFinished = false;
            bool letterRevealSolved = false;

            yield return RoundManagerAPI.RevealGuessedLetters(move.LetterGuessResult.Letter, letterCount, money, Enums.Round.RoundPrizeType.None, null, (solved) =>
            {
                letterRevealFinished = true;
                letterRevealSolved = solved;
            });

            while (!letterRevealFinished)
            {
                yield return 0;
            }

            yield return EndMoveRendering();

            this.EndBotControl(false, letterRevealSolved);
        }

        /// <summary>
        /// Shows the solved banner and the outro; Co_RenderBotTurn then runs the solve move's
        /// completion, which records the attempt and ends control.
        /// </summary>
        IEnumerator Co_RenderSolveTurn(BotMove move, Action completionHandler)
        {
            yield return BotTurnVC.ShowSolved(true);
            yield return EndMoveRendering();
            completionHandler.SafeCall();
        }

        /// <summary>
        /// Shows the bought vowel. The outro is left to Co_EndVowelTurn because vowel moves keep
        /// HideAfterRendering false.
        /// </summary>
        IEnumerator Co_RenderVowelTurn(BotMove move, Action completionHandler)
        {
            yield return BotTurnVC.ShowVowel(true, move.LetterGuessResult);

            if (move.HideAfterRendering)
            {
                yield return EndMoveRendering();
            }

            completionHandler.SafeCall();
        }

        /// <summary>
        /// Charges the vowel cost as negative money whether or not the letter is present, and waits
        /// for the reveal callback. A wrong vowel ends control. A good vowel lets the bot move
        /// again unless the reveal solved the puzzle.
        /// </summary>
        IEnumerator Co_EndVowelTurn(BotMove move, LetterResult guess)
        {
            Log("Bought vowel: " + move.LetterGuessResult.Letter);

            int letterCount = RoundManagerAPI.BoardManager.GetLetterCount(move.LetterGuessResult.Letter);
            int money = -MeldeVex.Common.Constants.Constants.Show.BuyVowelCost;

            bool letterRevealFinished = false;
            bool letterRevealSolved = false;

            yield return RoundManagerAPI.RevealGuessedLetters(move.LetterGuessResult.Letter, letterCount, money, Enums.Round.RoundPrizeType.None, null, (solved) =>
            {
                letterRevealFinished = true;
                letterRevealSolved = solved;
            });

            while (!letterRevealFinished)
            {
                yield return 0;
            }

            yield return EndMoveRendering();

            if (!guess.GoodGuess)
            {
                this.EndBotControl(false, false);
            }
            else
            {
                this.EndBotControl(!letterRevealSolved, letterRevealSolved);
            }
        }
        #endregion RENDERER METHODS


        #region UI CONTROLS
        /// <summary>
        /// Skipped entirely for a pass. Otherwise it shows the bot view, hides the pause view, and
        /// polls until that change reports done, so the thinking animation starts on a visible
        /// view.
        /// </summary>
        IEnumerator Co_BeginStandardMoveRendering(BotTurnParams move, Action completionHandler = null)
        {
            if (move is PassTurnParams)
            {
                completionHandler.SafeCall();
                yield break;
            }
            bool doneChangingRoundUI = false;

            var stateNoBotTurnVC = new RoundUIManager.VisibilityState
            {
                PauseGameVC = false,
                BotTurnVC = true
            };

            RoundManagerAPI.RoundUIManager.ApplyDeltaVisibilityState(stateNoBotTurnVC, () =>
            {
                doneChangingRoundUI = true;
            });

            while (!doneChangingRoundUI)
            {
                yield return 0;
            }

            yield return BotTurnVC.BeginThinking();

            yield return BotTurnVC.EndThinking();

            completionHandler.SafeCall();
        }

        /// <summary>
        /// Returns the outro coroutine so callers can yield on it; EndCurrentTurn uses onFinished
        /// to run the move's completion afterwards.
        /// </summary>
        SkippableCoroutine EndMoveRendering(Action onFinished = null)
        {
            return BotTurnVC.PlayMoveOutro(onFinished);
        }
        #endregion UI CONTROLS
    }
}
