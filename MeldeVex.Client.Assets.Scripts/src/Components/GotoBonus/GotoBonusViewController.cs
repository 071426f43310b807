/*
 * Drives the screen shown between the last puzzle round and the bonus round, where the player can
 * play on, buy entry or quit. Init stores the solve flag, entry cost, optional turn-based game and
 * optional debug override. ViewDidLoad turns these into the GotoBonusData handed to the view, and
 * for an unsolved round it may grant free entry and add a win-streak child. ViewDidAppear
 * subscribes to the view's buttons and starts audio, and ViewWillDisappear undoes both. Entering
 * and quitting both go through EndSocialPlayerTurnAndAdvance before WentToBonusRound or QuitShow
 * is raised. A tutorial prompt can hide the buttons and enter the bonus round itself when it
 * completes.
 */
using System;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.WinStreak;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Models.Tutorial;

namespace MeldeVex.Client.Assets.Scripts.Components.GotoBonus
{
    public class GotoBonusViewController : ViewController
    {
        /// <summary>
        /// Raised by NotifyWentToBonusRound once any social turn has ended and the tutorial prompts
        /// are marked complete.
        /// </summary>
        public event EventHandler WentToBonusRound;
        /// <summary>
        /// Raised at the end of QuitGame, after the entry has been recorded as Skipped.
        /// </summary>
        public event EventHandler QuitShow;

        /// <summary>
        /// Wait handed to CoEx.WaitAndCallback before the earned and unearned prompts appear; the
        /// tournament prompt is shown without it.
        /// </summary>
        private const float BonusTutorialDelay = 1.0f;

        private bool PlayerSolved { get; set; }
        private Cost EntryCost { get; set; }

        private GotoBonusData GotoBonusData { get; set; }
        private WinStreakViewController WinStreakVC { get; set; }

        /// <summary>
        /// Returns the solve flag copied into GotoBonusData, so it is only valid after ViewDidLoad
        /// has built that data; reading it earlier trips the assert.
        /// </summary>
        private bool IsFirst
        {
            get
            {
                WoFDebug.Assert(GotoBonusData != null, "You tried to use GotoBonusData before creating it.");
                return GotoBonusData.PlayerSolved;
            }
        }
        private bool IsWorldTour { get { return Singleton<ShowService>.Instance.IsWorldTourShow; } }
        private bool IsSocialChallenge { get { return TurnBasedGame != null; } }
        private bool IsTournament { get { return Singleton<ShowService>.Instance.IsTournamentShow; } }
        private bool IsFastTournament { get { return Singleton<ShowService>.Instance.CurrentShow.IsFastTournament; } }
        private bool IsSpecialDestination { get { return Singleton<ShowService>.Instance.IsSpecialDestinationShow; } }
        /// <summary>
        /// Checks run in priority order: a fast tournament beats a tournament, which beats a social
        /// challenge. Every other show, special destinations included, gets WorldTour; for example,
        /// a social game inside a tournament show gets Tournament.
        /// </summary>
        private GotoBonusView.GotoBonusUIState UIState
        {
            get
            {
                if (IsFastTournament)
                {
                    return GotoBonusView.GotoBonusUIState.FastPlay;
                }
                return IsTournament ? GotoBonusView.GotoBonusUIState.Tournament : (IsSocialChallenge ? GotoBonusView.GotoBonusUIState.Social : GotoBonusView.GotoBonusUIState.WorldTour);
            }
        }
        /// <summary>
        /// When true, an unsolved round plays its loss animation as soon as the view appears, and
        /// the quit button then skips straight to QuitGame.
        /// </summary>
        private bool PlayLossAnimationImmediately
        {
            get 
            { 
                return IsFastTournament;
            }
        }
        /// <summary>
        /// Solved or not, this screen claims the header (only diamonds showing).
        /// </summary>
        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        private TurnBasedGame TurnBasedGame { get; set; }

        #region NavigationContentProvider

        /// <summary>
        /// Backs the ClaimControl content type by asking the header to show only diamonds.
        /// </summary>
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var config = HeaderConfig.OnlyDiamonds();
            return new NavigationHeaderStateRequest(config, true);
        }

        #endregion

        /// <summary>
        /// When set, each button handler calls this instead of its normal behaviour, and
        /// ViewDidLoad skips its current-show assert.
        /// </summary>
        private Action DebugOverrideBonusButtonPressed { get; set; }

        /// <summary>
        /// Must run before the view loads, because ViewDidLoad and the handlers read these values.
        /// </summary>
        public void Init(bool playerSolved, Cost entryCost, TurnBasedGame turnBasedGame = null, Action debugOverrideBonusButtonPressed = null)
        {
            PlayerSolved = playerSolved;
            EntryCost = entryCost;
            TurnBasedGame = turnBasedGame;
            DebugOverrideBonusButtonPressed = debugOverrideBonusButtonPressed;
        }

        protected override void ViewDidLoad()
        {
            var view = GetView<GotoBonusView>();

            if(DebugOverrideBonusButtonPressed == null)
            {
                WoFDebug.Assert(Singleton<ShowService>.Instance.CurrentShow != null, "How is show null when you are on this screen?");
            }

            // The gift box is chosen from the current win-streak level and the special-destination
            // flag, then stored in the data for the view.
            var giftBoxId = Singleton<GiftBoxService>.Instance.GiftBoxSupposedToWin(Singleton<ShowService>.Instance.WinStreakLevelForCurrentShow, Singleton<ShowService>.Instance.IsSpecialDestinationShow);
            GotoBonusData = new GotoBonusData { PlayerSolved = PlayerSolved, Cost = EntryCost, GiftBox = giftBoxId };

            // Only an unsolved round can be forced free or show the win streak.
            if (!IsFirst)
            {
                // Entry is made free while the matching tutorial prompt is still unfinished; see
                // CanGoToFreeBonus.
                if (CanGoToFreeBonus)
                {
                    ForceFree();
                }

                // WinStreakVC stays null outside world-tour and special-destination shows, and
                // PlayGiveUpAnimation uses that null to skip the streak and cash-reset animations.
                if (IsWorldTour || IsSpecialDestination)
                {
                    WinStreakVC = ViewControllerExtensions.InstantiateUiViewController<WinStreakViewController>();
                    WinStreakVC.Init(Singleton<ShowService>.Instance.WinStreakLevelForCurrentShow, IsSpecialDestination, false);
                    AddChild(WinStreakVC, view.WinStreakAnchor);
                }
            }

            Singleton<TutorialService>.Instance.ForcingDestinationActivity = true;
            view.Init(GotoBonusData);
            view.UIState = UIState;
        }

        protected override void ViewWillAppear()
        {
            // May hide the buttons and queue a tutorial prompt before the view is shown.
            ShowGotoBonusTutorialPrompt(IsFirst);

            RefreshLastRoundMoney();
        }

        private void RefreshLastRoundMoney()
        {
            // Social challenges leave the last-round money unset on the view.
            if (IsSocialChallenge)
            {
                return;
            }
            var view = GetView<GotoBonusView>();
            if (view != null)
            {
                var lastRoundMoney = Singleton<ShowService>.Instance.DevicePlayerLastRoundResult.MoneyEarned;
                view.LastRoundMoney = lastRoundMoney;
            }
        }

        /// <summary>
        /// Each handler added here is removed in ViewWillDisappear, so the pair stays balanced
        /// across repeated appearances.
        /// </summary>
        protected override void ViewDidAppear()
        {
            var view = GetView<GotoBonusView>();

            view.BuyButtonClicked += BuyButtonClickedHandler;
            view.PlayButtonClicked += PlayButtonClickedHandler;
            view.QuitButtonClicked += QuitButtonClickedHandler;
            

            Singleton<AudioManager>.Instance.StopMusic(AudioClipName.Tracks.RoundSummaryBackground);
            Singleton<AudioManager>.Instance.PlayMusic(AudioClipName.Tracks.BonusGoto, true, 1.0f);

            // A solved round gets the celebration intro and a looping fireworks sound, which
            // ViewWillDisappear stops; an unsolved round gets only the lost intro.
            if (IsFirst)
            {
                if (!IsSocialChallenge && !IsFastTournament) //we do NOT do this in the social challenge or fast tournament
                {
                    Singleton<PatAudioManager>.Instance.PlayAudio(PatAudioClip.Show.BonusRound.Enter);                    
                }
                
                Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.BonusGotoIntro, false, 1.0f);
                Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.BonusFireworksLoop, true, 1.0f);
            }
            else
            {
                Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.BonusGotoLostIntro, false, 1.0f);
            }

            // Fast tournaments show the loss immediately, so QuitButtonClickedHandler does not
            // play it a second time.
            if (PlayLossAnimationImmediately && !PlayerSolved)
            {
                PlayLossAnimation(); // we need this from the start
            }
        }

        /// <summary>
        /// Undoes ViewDidAppear: removes the button handlers, stops the looping music and
        /// fireworks, plays the exit sound and hides any tutorial prompt.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            var view = GetView<GotoBonusView>();

            view.BuyButtonClicked -= BuyButtonClickedHandler;
            view.PlayButtonClicked -= PlayButtonClickedHandler;
            view.QuitButtonClicked -= QuitButtonClickedHandler;
            
            Singleton<AudioManager>.Instance.StopMusic(AudioClipName.Tracks.BonusGoto);
            Singleton<AudioManager>.Instance.StopSound(AudioClipName.Effects.BonusFireworksLoop);
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.BonusGotoExit, false, 1.0f);
            Singleton<TutorialService>.Instance.HidePrompt();
        }

        private void PlayLossAnimation(Action onComplete = null)
        {
            var view = GetView<GotoBonusView>();
            view.PlayLossAnimation(onComplete);
        }

        /// <summary>
        /// Returns true when the override ran, which tells each handler to return early.
        /// </summary>
        private bool InvokeDebugOverrideButtonPressed()
        {
            if (DebugOverrideBonusButtonPressed == null)
            {
                return false;
            }

            DebugOverrideBonusButtonPressed();
            return true;
        }

        /// <summary>
        /// Navigation is locked while the purchase dialog is open. It is unlocked in the callback
        /// whether or not a price option came back; a null option means no entry and no transition.
        /// </summary>
        private void BuyButtonClickedHandler(object sender, EventArgs args)
        {
            if (InvokeDebugOverrideButtonPressed())
            {
                return;
            }

            EnableNavigation(false);
            var cost = EntryCost;
            var purchaseInfo = new PurchaseInfo(cost, PurchaseInfo.CurrencyAdjustmentType.Normal, PurchaseInfo.StoreTriggerSource.BonusRoundAccess);
            Singleton<UIService>.Instance.ConfirmPurchase(purchaseInfo, priceOption =>
            {
				if(priceOption != null)
				{
                	// The purchased entry is recorded first, then the puzzle prize is awarded
                	// outside social challenges, and then the transition starts.
                	Singleton<ShowService>.Instance.CurrentShow.OnEnteredBonusRound(ShowModel.BonusRoundEntry.Purchased);

                    if (!IsSocialChallenge)
                    {
                        Singleton<ShowService>.Instance.AwardPuzzlePrizeForBonusBuyIn();
                    }
                    
                    TransitionToBonusRound();
				}
                EnableNavigation(true);
            });
         }

        /// <summary>
        /// Also called by the tutorial prompt's completion callback, so entries made through a
        /// prompt are recorded as Earned.
        /// </summary>
        private void PlayButtonClickedHandler(object sender, EventArgs args)
        {
            if (InvokeDebugOverrideButtonPressed())
            {
                return;
            }

            EnableNavigation(false);
            Singleton<ShowService>.Instance.CurrentShow.OnEnteredBonusRound(ShowModel.BonusRoundEntry.Earned);
            TransitionToBonusRound();
        }

        private void QuitButtonClickedHandler(object sender, EventArgs args)
        {
            if (InvokeDebugOverrideButtonPressed())
            {
                return;
            }

            // Unless the loss animation already played on appear, navigation is locked and the
            // animation runs before QuitGame.
            if (!PlayLossAnimationImmediately)
            {
                EnableNavigation(false);
                PlayLossAnimation(QuitGame);
            }
            else
            {
                QuitGame();
            }
        }

        /// <summary>
        /// Ends any social turn without an activity indicator (empty text), then plays the give-up
        /// animation and quits. On both paths the entry is recorded as Skipped and QuitShow is
        /// raised.
        /// </summary>
        private void QuitGame()
        {
            EnableNavigation(false);      

            EndSocialPlayerTurnAndAdvance(() =>
            {
                Action quitShow = () =>
                {
                    Singleton<ShowService>.Instance.CurrentShow.OnEnteredBonusRound(ShowModel.BonusRoundEntry.Skipped);

                    //this null check is necessary because the show can be cancelled during ASYNC ops
                    QuitShow.InvokeIfNotNull(this);
                };

                // The turn can end asynchronously, after this controller or its view has been
                // destroyed; in that case the animation is skipped and the show quits directly.
                if (!this.IsInvalidOrDestroyed() && !View.IsInvalidOrDestroyed())
                {
                    PlayGiveUpAnimation(() => quitShow());
                }
                else
                {
                    quitShow();
                }
            });
        }

        /// <summary>
        /// With a win-streak child, starts the streak reset and the cash reset, registers one
        /// collector callback for each, and hands onComplete to SetReady. Without one, onComplete
        /// is called straight away through CoEx.SafeCall.
        /// </summary>
        private void PlayGiveUpAnimation(Action onComplete)
        {
            if (WinStreakVC != null)
            {
                var view = GetView<GotoBonusView>();
                var callbackCollector = new CoEx.CallbackCollector();
                WinStreakVC.PlayProgressAnimation(false, callbackCollector.AddCallback(), true);
                view.PlayResetCashAnimation(callbackCollector.AddCallback());
                callbackCollector.SetReady(onComplete);
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }            
        }

        private void TransitionToBonusRound()
        {
            // The indicator text is only shown on the turn-ending path of
            // EndSocialPlayerTurnAndAdvance.
            EndSocialPlayerTurnAndAdvance(
                NotifyWentToBonusRound, IsSocialChallenge ? "Loading" : "Loading Gift Box");
        }

        /// <summary>
        /// Only for a turn-based game where the device player is not player one: it shows the
        /// indicator (if the text is non-empty) and ends the turn. On success it runs onSuccess; on
        /// failure it abandons the game and never runs onSuccess. Every other case runs onSuccess
        /// at once.
        /// </summary>
        private void EndSocialPlayerTurnAndAdvance(Action onSuccess, string indicatorText = "")
        {
            if (TurnBasedGame != null && !TurnBasedGame.IsPlayerOneDevicePlayer())
            {
                if (!string.IsNullOrEmpty(indicatorText))
                {
                    Singleton<UIService>.Instance.ShowActivityIndicator(indicatorText, true);
                }
                Singleton<SocialChallengeGamesService>.Instance.EndPlayerTurn((success, error) =>
                    {
                        if (success)
                        {
                            onSuccess();
                        }
                        else
                        {
                            Singleton<SocialChallengeGamesService>.Instance.AbandonGame();
                        }
                    });
            }
            else
            {
                onSuccess();
            }
        }

        private void NotifyWentToBonusRound()
        {
            // The prompts are marked complete before the event is raised, so later screens no
            // longer show them or grant free entry.
            CompleteGotoBonusTutorialPrompt();
            WentToBonusRound.InvokeIfNotNull(this);
        }

        private void EnableNavigation(bool enable)
        {
            var view = GetView<GotoBonusView>();
            if(view != null)
            {
                view.EnableNavigation(enable);
            }
        }

        #region BONUS VIEW TUTORIAL

        /// <summary>
        /// Fast tournaments never show a prompt. Otherwise one of three prompts is picked
        /// (tournament, solved, unsolved) and shown only if it is not yet completed. Its completion
        /// awards the puzzle prize for an unsolved non-social round and then enters through the
        /// play handler.
        /// </summary>
        private void ShowGotoBonusTutorialPrompt(bool isFirst)
        {
            if(IsFastTournament) { return; }

            Action onComplete = () =>
            {
                if (!isFirst && !IsSocialChallenge)
                {
                    Singleton<ShowService>.Instance.AwardPuzzlePrizeForBonusBuyIn();
                }
                PlayButtonClickedHandler(this, null);
            };

            if (Singleton<ShowService>.Instance.IsTournamentShow)
            {
                if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.EnteredTournamentBonusRound))
                {
                    // The tournament prompt appears immediately; the earned and unearned prompts
                    // wait BonusTutorialDelay.
                    ShowPromptAndHideButtons("Tut_PlayTournamentBonusRound", false, onComplete);
                }
            }
            else if (isFirst)
            {
                if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.EnteredEarnedBonusRound))
                {
                    ShowPromptAndHideButtons("Tut_PlayEarnedBonusRound", true, onComplete);
                }
            }
            else
            {
                if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.EnteredUnearnedBonusRound))
                {
                    ShowPromptAndHideButtons("Tut_PlayUnearnedBonusRound", true, onComplete);
                }
            }
        }

        /// <summary>
        /// Hides the view's buttons first, which leaves the prompt's completion callback as the way
        /// forward.
        /// </summary>
        private void ShowPromptAndHideButtons(string promptPrefabName, bool delay, Action onComplete = null)
        {
            var view = GetView<GotoBonusView>();
            view.HideButtons();
            if (!delay)
            {
                Singleton<TutorialService>.Instance.ShowPrompt(promptPrefabName, onComplete);
            }
            else
            {
                // The wait is started with this controller passed as the first argument of
                // CoEx.WaitAndCallback.
                CoEx.WaitAndCallback(this, BonusTutorialDelay, () => Singleton<TutorialService>.Instance.ShowPrompt(promptPrefabName, onComplete));
            }
        }

        /// <summary>
        /// Outside tournaments both the earned and unearned prompts are completed together, so
        /// entering either way turns CanGoToFreeBonus false for later non-tournament rounds.
        /// </summary>
        private void CompleteGotoBonusTutorialPrompt()
        {
            if (Singleton<ShowService>.Instance.IsTournamentShow)
            {
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.EnteredTournamentBonusRound);
            }
            else
            {
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.EnteredEarnedBonusRound);
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.EnteredUnearnedBonusRound);
            }
        }

        #endregion

        /// <summary>
        /// Example: in a non-tournament show with the unearned prompt unfinished it is true; in a
        /// tournament show whose tournament prompt is done it is false; a fast tournament is always
        /// false.
        /// </summary>
        private bool CanGoToFreeBonus
        {
            get
            {    
                return !IsFastTournament && (
                !IsTournament && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.EnteredUnearnedBonusRound)
                || IsTournament && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.EnteredTournamentBonusRound));
            }
        }

        /// <summary>
        /// Sets the flag both in the data passed to the view and on the current show model.
        /// </summary>
        private void ForceFree()
        {
            GotoBonusData.ForceFree = true;
            Singleton<ShowService>.Instance.CurrentShow.TutorialFreeBonusRoundAccess = true;
        }
    }
}
