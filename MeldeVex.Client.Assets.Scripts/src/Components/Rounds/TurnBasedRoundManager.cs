/*
 * Runs a turn-based puzzle round from setup to cleanup. BeginRound reads the current round model
 * from the show service, sets up the wheel, buffs, board, keyboard and UI, and plays an intro that
 * hands control to the first player's turn controller. Each turn controller reports back through
 * TurnEndedHandler, which either ends round play on a solve or starts the next player's turn.
 * Letter guesses run a skippable coroutine that reveals tiles, plays the letter combo, pays money
 * and consumes prize slices. A paid category change refreshes the same managers against the new
 * round model and replays the intro.
 */
using System;
using System.Collections;
using MeldeVex.Client.Assets.Scripts;
using MeldeVex.Client.Assets.Scripts.Components;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.CategoryBoost;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.ActionPrompt;
using MeldeVex.Client.Assets.Scripts.Components.Clue;
using MeldeVex.Client.Assets.Scripts.Components.LetterRevealCombo;
using MeldeVex.Client.Assets.Scripts.Components.NoMoreVowels;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PrizeReveal;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using static MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Client.Services;
using TorneVik.Common;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using Debug = WoFDebug;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds
{
    public abstract class TurnBasedRoundManager : BaseRoundManager,
        IDomainEventHandler,
        IDomainEventHandler<LetterRevealCombo.LetterRevealGivePlayerPrize>
    {
        /// <summary>
        /// Holds the inputs for one letter reveal combo: the letter, how many tiles it hit, the
        /// money value and whether it pays a prize. The setters are private, so the values are
        /// fixed once the constructor runs.
        /// </summary>
        public class LetterRevealComboSpec
        {
            public LetterRevealComboSpec ( Common.Enums.Letter letter, int count, int moneyValue, bool isPrize = false )
            {
                Letter = letter;
                Count = count;
                MoneyValue = moneyValue;
                IsPrize = isPrize;
            }

            public Common.Enums.Letter Letter { get; private set; }
            public int Count { get; private set; }
            public int MoneyValue { get; private set; }
            public bool IsPrize { get; private set; }
        }

        /// <summary>
        /// Seconds a bot's reveal waits after the tiles show. A bot waits this fixed delay where a
        /// human waits for the combo's final letter.
        /// </summary>
        private const float BotLetterRevealEndDelay = 1f;

        protected NoMoreVowelsViewController NoMoreVowelsVC { get; set; }
        protected bool LoadViewsAsynchronously { get; set; }

        protected override bool AllowBuffs { get { return true; } }
        /// <summary>
        /// Passed to every LoadWheel call in this class, so subclasses can turn auto-spin off for
        /// the whole round.
        /// </summary>
        protected virtual bool AllowAutoSpin { get { return true; } }

        /// <summary>
        /// Quick spin unlocks once the device user's total shows reach the configured count. For
        /// example, with a threshold of 3, a user with 3 or more shows gets it.
        /// RemoveCurrentPrizeSlice reloads the wheel with quick spin forced off.
        /// </summary>
        private bool AllowQuickSpin
        {
            get
            {
                return Singleton<UserStatsService>.Instance.DeviceUserDtoStats.GetTotalShow() >=
                           WheelConfigurations.NumOfShowsBeforeAllowQuickSpin;
            }
        }


        /// <summary>
        /// Runs base cleanup first, then tears down each view and manager this class created. The
        /// turn controller is dropped so its TurnEnded event no longer reaches this manager.
        /// </summary>
        public override void CleanUpRound()
        {
            base.CleanUpRound();

            if (PauseGameVC != null)
            {
                TorneVik.Common.Singleton<ViewManager>.Instance.RemoveViewController(PauseGameVC);
            }

            CleanUpWheelManager();
            CleanUpBuffsManager();
            CleanUpBoardVC();
            CleanUpActionTimerVC();
            CleanUpVowelKeyboardVC();
            CleanUpNoMoreVowelsVC();
            CleanupCurrentTurnController();
            LetterRevealComboManager.CleanUp();        
        }

        protected override void CleanUpActionTimerVC()
        {
            if (ActionTimerVC != null)
            {
                base.CleanUpActionTimerVC();
            }
        }

        /// <summary>
        /// The field is cleared before the view is removed. If the removal calls back into this
        /// method, for example through the callback registered in PlayNoMoreVowelsEffect, it finds
        /// null and does not remove the view twice.
        /// </summary>
        protected virtual void CleanUpNoMoreVowelsVC()
        {
            if (NoMoreVowelsVC != null)
            {
                var vcToRemove = NoMoreVowelsVC;

                NoMoreVowelsVC = null;

                TorneVik.Common.Singleton<ViewManager>.Instance.RemoveViewController(vcToRemove);
            }
        }

        protected override void DowngradeWheel(MeldeVex.Common.Models.Game.Wheel wheel)
        {
            wheel.DowngradeFutureStandardRoundSlices();
        }

        /// <summary>
        /// Marks the model as given up before the base handler runs. Co_PlayIntro reads
        /// EndedWithGiveup and then skips the clue reveal.
        /// </summary>
        protected override void GiveUpConfirmedHandler(object sender, EventArgs e)
        {
            QuitRound();
            base.GiveUpConfirmedHandler(sender, e);
        }

        /// <summary>
        /// Routes the prize event raised by the letter reveal combo to the same prize path used for
        /// prize wedges.
        /// </summary>
        public void Handle(Components.LetterRevealCombo.LetterRevealGivePlayerPrize evt)
        {
            GivePlayerPrize(evt.Prize);
        }

        #region ViewController
        public override void BeginRound()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()");
            
            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::Base");
            base.BeginRound();

            ShowPuzzleVote = true;
            WoFDebug.Profiler.EndSample();

            
            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::Get ModelBase");
            // The round model must be fetched first, because the wheel, board, player UI and intro
            // all read it. A round that is not a standard round model yields null here.
            ModelBase = ShowService.Instance.CurrentShow.CurrentRound as Standard.StandardRoundModelBase;
            Debug.Assert(ModelBase != null, "ModelBase is null");
            WoFDebug.Profiler.EndSample();
            RoundWheel = ModelBase.Wheel;
            PrepareForVisibilityState();

            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::View Controller setup");
            SetUpGiveUpVC();
            ClueVC.SetLabelIsVisible(false);
            ClueVC.UpdateClue();
            ConfigureActionTimerVC(LoadViewsAsynchronously);
            SetupRoundPlayerUI();
            ConfigureCategoryBoostVC();

            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::ConfigureBuffsManager");
            ConfigureBuffsManager();
            WoFDebug.Profiler.EndSample();
            
            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::CacheBuffs");
            // Buffs are cached and applied to the wheel model before LoadWheel, so the loaded
            // wheel shows the buffed slices.
            BuffsManager.CacheBuffs();
            RoundWheel.ApplyBuffs(BuffsManager);
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::ConfigureWheelVC");
            ConfigureWheelManager();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::LoadWheel");
            WheelManager.LoadWheel(RoundWheel, WheelTypes.Standard, AllowAutoSpin, null, AllowQuickSpin, MoneyFormatSymbol);
            WoFDebug.Profiler.EndSample();

            ConfigureSelectMenuManager(LoadViewsAsynchronously);

            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::LetterRevealComboManager");
            // A fresh combo manager is made every round. CleanUpRound calls CleanUp on it.
            LetterRevealComboManager = new LetterRevealComboManager();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::ConfigureBoardVC");
            ConfigureBoardVC();
            WoFDebug.Profiler.EndSample();
            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::BoardVC.LoadPuzzle");
            // The board has to be configured before the puzzle is loaded into it. The new-round
            // effect then runs on the loaded tiles.
            BoardManager.LoadPuzzle(ModelBase.Puzzle);
            WoFDebug.Profiler.EndSample();
            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::ApplyNewRoundBoardEffect");
            BoardManager.ApplyNewRoundBoardEffect();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::ConfigureVowelKeyboardVC");
            ConfigureVowelKeyboardVC();
            WoFDebug.Profiler.EndSample();
            
            WoFDebug.Profiler.BeginSample("CUSTOM:TurnBaseRoundManager.BeginRound()::PlayIntro");
            // The intro comes last, after every view exists. When it finishes, IntroFinished
            // starts the turn of the model's current player.
            PlayIntro(IntroFinished);
            WoFDebug.Profiler.EndSample();
            NotifyMagicMomentRoundStarted();

            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// Re-runs the model-dependent part of BeginRound against the new current round without
        /// recreating any views or managers. ChangeCategory runs it during its view transition.
        /// </summary>
        protected override void RefreshRound()
        {
            ModelBase = ShowService.Instance.CurrentShow.CurrentRound as Standard.StandardRoundModelBase;
            Debug.Assert(ModelBase != null, "ModelBase is null");
            RoundWheel = ModelBase.Wheel;

            ClueVC.SetLabelIsVisible(false);
            ClueVC.UpdateClue();
            BuffsManager.CacheBuffs();
            RoundWheel.ApplyBuffs(BuffsManager);
            WheelManager.LoadWheel(RoundWheel, WheelTypes.Standard, AllowAutoSpin, null, AllowQuickSpin, MoneyFormatSymbol);
            BoardManager.LoadPuzzle(ModelBase.Puzzle);
            BoardManager.ApplyNewRoundBoardEffect();
        }

        protected override void PrepareForVisibilityState()
        {
            // The category boost UI is prepared only outside tutorial shows. The bonus letters
            // display is never shown in this round type.
            RoundUIManager.PrepareForVisibilityStates(new RoundUIManager.VisibilityState
            {
                ActionPromptVC = true, 
                ClueVC = true,
                PauseGameVC = true,
                RoundPlayersUiVC = true,
                BotTurnVC = true,
                BonusLettersDisplayVC = false,
                CategoryBoostVC = !ShowService.Instance.CurrentShow.IsTutorial
            });
        }

        /// <summary>
        /// In the tutorial pre-show, the clue label shows at once with the chant effect. Otherwise
        /// the round music plays and the clue waits for the tile intros in Co_PlayIntro.
        /// </summary>
        private void PlayIntro(Action onComplete, bool needIntroCameraTransition = true)
        {
            if (TutorialService.Instance.InPreShow)
            {
                ClueVC.SetLabelIsVisible(true);
                AudioManager.Instance.PlaySound(AudioClipName.Effects.IntroAndChant);
            }
            else
            {
                AudioManager.Instance.PlayMusic(AudioClipName.Tracks.StandardRoundGoto);
            }
            
            CoEx.Instance.StartCoroutine(Co_PlayIntro(onComplete, needIntroCameraTransition));
        }


        /// <summary>
        /// Waits for the optional camera move to the board, then for the tile intro animation, and
        /// only then reveals the clue and calls onComplete.
        /// </summary>
        private IEnumerator Co_PlayIntro(Action onComplete, bool needIntroCameraTransition = true)
        {            
            if (needIntroCameraTransition)
            {
                yield return CoEx.Instance.YieldForCallback(CameraTransitionAgent.TransitionToStateWithCallback, CameraState.Board, false);
            }

            yield return CoEx.Instance.YieldForCallback(BoardManager.PlayTileIntros);

            // ModelBase and ClueVC are checked again because they are read after the yields. A
            // given-up round skips the clue reveal but still calls onComplete.
            if (ModelBase != null && !ModelBase.EndedWithGiveup && ClueVC != null)
            {
                ClueVC.SetLabelIsVisible(true);
                AudioManager.Instance.PlaySound(AudioClipName.Effects.StandardPuzzleReveal);
            }

            CoEx.SafeCall(onComplete);
        }

        protected virtual void SetupRoundPlayerUI()
        {
            RoundPlayersUiVC.Players = ModelBase.RoundPlayers;
        }
        #endregion ViewController

        public virtual void IntroFinished()
        {
            StartPlayerTurn(ModelBase.PlayerWithTurn);
        }

        /// <summary>
        /// The model records the turn first. Then the controller's TurnEnded handler is detached so
        /// a finished controller cannot report again.
        /// </summary>
        protected virtual void EndModelTurn(Common.Models.Turn.Turn turn)
        {
            ModelBase.EndTurn(turn);
            CleanupCurrentTurnController();
        }

        private void QuitRound()
        {
            ModelBase.EndedWithGiveup = true;
        }

        public override int GetScoreOfCurrentPlayer()
        {
            return ModelBase.PlayerWithTurn.Money;
        }

        public override void AddScoreToCurrentPlayer(int amount)
        {
            // Adds to the current money through SetCurrentPlayerScore, so the clamp in
            // SetPlayerScore applies. For example, 500 plus 300 stores 800.
            SetCurrentPlayerScore(GetScoreOfCurrentPlayer() + amount);
        }

        public override void SetPlayerScore(int playerIndex, int score)
        {
            // Money never goes below zero. A score of -200 is stored as 0.
            ModelBase.RoundPlayers[playerIndex].Money = Math.Max(0, score);
            DomainEvents.Raise<PlayerScoreChangedEvent>(new PlayerScoreChangedEvent(playerIndex, score));
        }

        public override void SetCurrentPlayerScore(int score)
        {
            SetPlayerScore(ModelBase.IndexOfPlayerWithTurn, score);
        }

        /// <summary>
        /// The prize event is recorded for every prize. A prize with the commodity key "Coins" adds
        /// its quantity to the player's round money. Any other commodity is awarded to the show
        /// instead.
        /// </summary>
        protected virtual void GivePlayerPrize(Prize prize)
        {
            ModelBase.UpdateEventRecord(StandardRoundEvent.StandardRoundPrizeWedgeEarned);
            if (prize.CommodityKey == "Coins")
            {
                AddScoreToCurrentPlayer(prize.Quantity);
            }
            else
            {
                ShowService.Instance.CurrentShow.AwardPrize(prize, false);
            }

            var prizeSfx = AudioClipName.Effects.StandardGuessPrizeCommon;
            AudioManager.Instance.PlaySound(prizeSfx);
        }

        public override void ExecuteBankrupt()
        {
            SetCurrentPlayerScore(0);
        }
        
        /// <summary>
        /// The tutorial can force a slice. A value other than -1 from the tutorial service is
        /// returned as the result with no sub-slice, and the base spin logic is skipped.
        /// </summary>
        public override DesiredWheelSpinResult GetDesiredSpinResult(int initialSliceIndex)
        {
            var desiredSliceIndex = TutorialService.Instance.DesiredSliceIndex();

            if (desiredSliceIndex != -1)
            {
                return new DesiredWheelSpinResult(desiredSliceIndex);
            }

            var result = base.GetDesiredSpinResult(initialSliceIndex);
            desiredSliceIndex = result.SliceIndex;
            int? desiredSubsliceIndex = result.SubSliceIndex;

            if (result.SliceIndex != desiredSliceIndex
                || result.SubSliceIndex != desiredSubsliceIndex)
                result = new DesiredWheelSpinResult(desiredSliceIndex, desiredSubsliceIndex);

            return result;
        }

        /// <summary>
        /// Wraps the reveal coroutine in a skippable coroutine on CoroutineHost, so the caller can
        /// skip the animation and still get completionHandler called.
        /// </summary>
        public override SkippableCoroutine RevealGuessedLetters(Common.Enums.Letter letter, int count, int moneyValue, RoundPrizeType prizeType, Slice slice, Action<bool> completionHandler)
        {
            return CoroutineHost.StartSkippableCoroutine(Co_RevealGuessedLetters(letter, count, moneyValue, prizeType, slice, completionHandler));
        }

        private IEnumerator Co_RevealGuessedLetters(Common.Enums.Letter letter, int count, int moneyValue, RoundPrizeType prizeType, Slice slice, Action<bool> completionHandler)
        {
            // The letter is marked guessed even when it hits no tiles, so it cannot be picked
            // again.
            BoardManager.AddLetterToGuessed(letter, IsBotTurn);
            if (count > 0)
            {
                // A hit on a prize spin uses up that prize on the wheel. Once the board has no
                // vowels left, the vowel keys are disabled.
                if (prizeType != RoundPrizeType.None)
                {
                    RemoveCurrentPrizeSlice();
                }

                if (!BoardManager.AreVowelsAvailable())
                {
                    KeyboardManager.DisableAllVowels();
                }
                
            }

            // The combo animation and the board reveal run in parallel. The letter is hidden only
            // after both finish.
            yield return CoroutineHost.StartParallelSkippableCoroutines(
                StartLetterRevealCombo(letter, count, moneyValue, ModelBase.IsBotTurn, prizeType),
                Co_RevealGuessedLettersOnBoard(letter, count, moneyValue));

            // completionHandler receives whether the board solved itself once this letter was
            // revealed.
            HideLetterReveal(count, prizeType, slice, () => { CoEx.SafeCall(completionHandler, BoardManager.BoardIsAutoSolved()); });
        }

        private IEnumerator Co_RevealGuessedLettersOnBoard(Common.Enums.Letter letter, int count, int moneyValue)
        {
            // Tiles are revealed only if the board still holds the letter or vowel.
            var precount = CheckForLetterOrVowel(letter);
            if (precount > 0)
            {
                yield return RevealBoardLetter(letter, true);
            }

            if (ModelBase.IsBotTurn)
            {
                yield return new UnityEngine.WaitForSeconds(BotLetterRevealEndDelay);
            }
            else
            {
                // A human's reveal ends when the combo reveals its final letter. A bot's reveal
                // ends after the fixed delay instead.
                yield return LetterRevealComboManager.RevealFinalLetterInLetterCombo();
            }

            // moneyValue is added as passed, and only when the letter hit at least one tile. For
            // example, count 3 with moneyValue 900 adds 900, while count 0 adds nothing.
            if (count > 0)
            {
                if (moneyValue != 0)
                {
                    AddScoreToCurrentPlayer(moneyValue);
                }
            }
        }
        
        /// <summary>
        /// Only one prize reveal view may exist at a time. onComplete waits on a callback
        /// collector. In non-WCOF shows it waits for both the mid-show award and the view becoming
        /// visible; in WCOF shows it waits only for the view. When the collector is ready, the view
        /// is cleaned up and onComplete runs.
        /// </summary>
        protected override void StartPrizeReveal(Prize prize, RoundPrizeType prizeType, Action onComplete)
        {
            Debug.Assert(PrizeRevealVC == null, "PrizeRevealVC already exists!");

            var cc = new CoEx.CallbackCollector();

            if (ShowService.Instance.CurrentShow.ShowType != ShowType.WCOF)
            {
                ShowService.Instance.AwardMidShowPrize(prize, cc.AddCallback());
            }
            GivePlayerPrize(prize);

            TutorialService.Instance.EventOccurred(TutorialEvent.PrizeWedgeClaimed);
            
            var viewName = PrizeRevealViewController.GetPrizeRevealViewName(prize);
            PrizeRevealVC = ViewControllerExtensions.Instantiate3DViewController<PrizeRevealViewController>(viewName, false);
            Singleton<ViewManager>.Instance.AddViewController(PrizeRevealVC);
            PrizeRevealVC.Prize = prize;
            // The buff styling applies only to buff prizes won on a human turn.
            PrizeRevealVC.IsBuffPrize = prizeType == RoundPrizeType.Buff && !ModelBase.IsBotTurn;
            PrizeRevealVC.SetViewIsVisible(true, true, cc.AddCallback());

            cc.SetReady(() =>
            {
                CleanUpPrizeRevealVC();
                CoEx.SafeCall(onComplete);
            });
        }

        /// <summary>
        /// A prize slice becomes a money slice. Otherwise, a prize buff is stripped from the slice.
        /// Either change reloads the wheel with quick spin off. Any other slice is left as is and
        /// the wheel is not reloaded.
        /// </summary>
        protected void RemoveCurrentPrizeSlice()
        {
            int currentSliceIndex = WheelManager.CurrentSliceIndex;
            var slice = RoundWheel.Slices[currentSliceIndex];

            if (slice.Type == SliceType.Prize)
            {
                slice.Type = SliceType.Money;
                WheelManager.LoadWheel(RoundWheel, WheelTypes.Standard, AllowAutoSpin, null, false, MoneyFormatSymbol);
            }
            else if (slice.HasPrizeBuff)
            {
                slice.HasPrizeBuff = false;
                WheelManager.LoadWheel(RoundWheel, WheelTypes.Standard, AllowAutoSpin, null, false, MoneyFormatSymbol);
            }
        }

        public override void BoardSolved(bool isBot, int? solverID)
        {
            // Only a human solve sets PlayerSolvedPuzzle, and EndRoundPlayInternal reports that
            // value when the round ends.
            if (!isBot)
            {
                ModelBase.PlayerSolvedPuzzle = true;
            }

            base.BoardSolved(isBot, solverID);
        }

        protected override void BoardSolveFailed(bool forceLettersAppearOnBoard, bool showFailAnimation = false)
        {
            PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.Solve.Incorrect);

            base.BoardSolveFailed(forceLettersAppearOnBoard, showFailAnimation);
        }

        /// <summary>
        /// Shows the no-more-vowels view. Its removal callback clears the field, which lets a later
        /// call pass the single-instance assert.
        /// </summary>
        public override void PlayNoMoreVowelsEffect()
        {
            Debug.Assert(NoMoreVowelsVC == null, "NoMoreVowelsVC already exists");
            NoMoreVowelsVC = ViewControllerExtensions.InstantiateUiViewController<NoMoreVowelsViewController>(null, true);
            Singleton<ViewManager>.Instance.AddViewController(NoMoreVowelsVC, () => CleanUpNoMoreVowelsVC());
        }

        public override bool AreThereConsonantsLeft()
        {
            return BoardManager.AreConsonantsAvailable();
        }

        public override bool AreThereVowelsLeft()
        {
            return BoardManager.AreVowelsAvailable();
        }

        public override bool AreConsonantsAvailable()
        {
            return BoardManager.AreConsonantsAvailable();
        }

        /// <summary>
        /// The letter argument is not used. The model applies the hint itself.
        /// </summary>
        protected override void HintUsed(Common.Enums.Letter letter)
        {
            ModelBase.ApplyHint();
        }

        protected override void RevealedLetterInComboHandler(LetterInComboRevealedArgs e)
        {
            base.RevealedLetterInComboHandler(e);
            // HasShownNoMoreVowels keeps the effect to one showing, at the first revealed letter
            // that leaves no vowels.
            if (!HasShownNoMoreVowels && !AreThereVowelsLeft())
            {
                PlayNoMoreVowelsEffect();
                HasShownNoMoreVowels = true;
            }
        }

        protected override void EndRoundPlayInternal()
        {
        
            base.EndRoundPlayInternal();
            NotifyMagicMomentRoundEnd(ModelBase.PlayerSolvedPuzzle);

        }
        
        /// <summary>
        /// Pausing freezes only the wheel.
        /// </summary>
        protected override void GamePausedHandler()
        {
            WheelManager.IsPaused = true;
        }

        protected override void GameResumedHandler()
        {
            WheelManager.IsPaused = false;
        }

        public override void StartPlayerTurn(Player player)
        {
            base.StartPlayerTurn(player);
            RoundPlayersUiVC.SwitchStandardRoundPlayer();
        }

        protected override void TurnEndedHandler(object sender, TurnEndArgs args)
        {
            // On a solve, the model records the solve before the turn ends, and round play ends.
            // Otherwise, the player the model holds after EndTurn starts the next turn.
            if (args.Solved)
            {
                ModelBase.CurrentPlayerSolved();
                EndModelTurn(args.TurnRecord);
                EndRoundPlay();
            }
            else
            {
                EndModelTurn(args.TurnRecord);
                StartPlayerTurn(ModelBase.PlayerWithTurn);
            }
        }

        /// <summary>
        /// Safe to call repeatedly; it does nothing when there is no controller.
        /// </summary>
        protected virtual void CleanupCurrentTurnController()
        {
            if (CurrentTurnController != null)
            {
                CurrentTurnController.TurnEnded -= TurnEndedHandler;
                CurrentTurnController = null;
            }
        }

        protected override TurnController CreateTurnController(Player player)
        {
            // Bots get the bot controller. Every other player type gets the human controller.
            switch (player.PlayerType)
            {
                case PlayerType.Bot:
                    return new StandardBotTurnController(this, player);
                default:
                    return new StandardHumanTurnController(this, player);
            }
        }

        public override bool AreHintUsesLeft()
        {
            return ModelBase.CanUseHint;
        }

        public override bool AreHintUsesLeftInRound()
        {
            return ModelBase.CanUseHintsInRound;
        }


        #region CategoryBoost
        /// <summary>
        /// Rounds without a category boost view skip the subscription.
        /// </summary>
        protected void ConfigureCategoryBoostVC()
        {
            if (CategoryBoostVC == null)
            {
                return;
            }

            CategoryBoostVC.ChangeCategoryButtonPressed += ChangeCategoryButtonPressedHandler;
        }

        private void ChangeCategoryButtonPressedHandler(object sender, ChangeCategoryButtonPressedEventArgs args)
        {
            AttemptChangeCategory(args.Cost);
        }

        /// <summary>
        /// Pauses the timer and shows the loading indicator before the inventory check. If the
        /// player holds at least the cost, the change starts. For example, a cost of 50 with 40
        /// held hides the indicator, shows the cannot-afford popup and unpauses the timer when the
        /// popup closes.
        /// </summary>
        private void AttemptChangeCategory(Cost cost)
        {
            PauseTimer();

            UIService.Instance.ShowActivityIndicator("Loading", true, false);

            var quantity = InventoryService.Instance.GetInventoryItemQuantity(cost.CommodityKey);
            if (quantity >= cost.Quantity)
            {
                ChangeCategory();
            }
            else
            {
                UIService.Instance.HideActivityIndicator();
                ShowCannotAffordPopup(cost, UnpauseTimer);
            }
        }

        /// <summary>
        /// The change is a high-priority request to the show service. On error, the indicator is
        /// hidden and the timer resumes, so play continues unchanged.
        /// </summary>
        private void ChangeCategory()
        {
            ShowService.Instance.ChangeCategory((error) =>
            {
                UIService.Instance.HideActivityIndicator();
                if (error != null)
                {
                    UnpauseTimer();
                    return;
                }

                // On success, the timer stops, the select menu aborts, the UI hides and the turn
                // controller is dropped. The old turn then cannot act on the replaced puzzle.
                StopTimer();

                SelectMenuManager.Abort();

                RoundUIManager.ApplyVisibilityState(RoundUIManager.VisibilityState.NoUI());

                CleanupCurrentTurnController();

                // RefreshRound loads the new round during the transition. The intro then replays
                // without the camera move, and IntroFinished starts a fresh turn for the model's
                // current player.
                ViewManager.Instance.ManualTransition(RefreshRound, 
                    () =>
                    {
                        PlayIntro(IntroFinished,
                            needIntroCameraTransition: false);
                        NotifyMagicMomentRoundStarted();
                    }, ViewTransitionCategory.CategoryChanged);
                
            }, NetworkRequestPriority.High);
        }

        /// <summary>
        /// Wraps the cost as a normal-priced option tagged with the category-change store source.
        /// onComplete runs when the popup reports back, whatever option it returns.
        /// </summary>
        public static void ShowCannotAffordPopup(Cost cost, Action onComplete = null)
        {
            PriceOption price = new PriceOption(cost, CurrencyAdjustmentType.Normal,
                StoreTriggerSource.CategoryChange);

            UIService.Instance.ShowCannotAffordPopup(price, option =>
            {
                CoEx.SafeCall(onComplete);
            });
        }
        #endregion CategoryBoost
    }
}
