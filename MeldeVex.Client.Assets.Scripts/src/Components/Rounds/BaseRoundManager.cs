/*
 * Runs the shared lifecycle of one game round and hosts its managers, view controllers and
 * domain-event handlers. BeginRound creates a per-round coroutine host, bot models, event
 * registration and fresh keyboard and board managers. EndRoundPlay records guessed letters, starts
 * the ending solve moment, raises RoundPlayComplete and destroys the host; CleanUpRound
 * unregisters events and tears down what remains. Wheel spins pick a weighted slice near the
 * landing index, and slice weights drop to zero when the local player's bankrupt or prize history
 * forbids that slice. Pausing is driven by focus, ad and pause-menu events and guarded by
 * IsPaused; hints go from tile selection through a server hint use to an animated reveal. Many
 * virtual members throw NotImplementedException here and must be overridden by any round that
 * reaches them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.ActionTimer;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Bots;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.CategoryBoost;
using MeldeVex.Client.Assets.Scripts.Components.Clue;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.Giveup;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.LetterRevealCombo;
using MeldeVex.Client.Assets.Scripts.Components.PlayerUI;
using MeldeVex.Client.Assets.Scripts.Components.PrizeReveal;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleVote;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.PauseGame;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.Select;
using MeldeVex.Client.Assets.Scripts.Components.SolveFailedMoment;
using MeldeVex.Client.Assets.Scripts.Components.SolveMoment;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Components.Transitions.SceneCamera;
using MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.CountingTimer;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Client.Services;
using TorneVik.Common;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds
{
	/// <summary>
	/// The base class for all rounds in the meldevex app.  This provides
	/// actions to handle all events that are shared between all rounds.  Standard
	/// will do down to the board level, rebus might have something different at autoshow time.
	/// </summary>
	public abstract partial class BaseRoundManager : IDomainEventHandler, IRoundManagerAPI,
		IDomainEventHandler<ApplicationGainedFocusEvent>,
		IDomainEventHandler<ApplicationFastGainedFocusEvent>,
		IDomainEventHandler<ApplicationLostFocusEvent>,
		IDomainEventHandler<ActionTimerExpiredEvent>,
		IDomainEventHandler<VideoAdsCompleteEvent>,
		IDomainEventHandler<BeginAccountSwitchEvent>
	{
		#region Delegates

		/// <summary>
		/// Raised by EndRoundPlay after the analytic letters are stored and EndRoundPlayInternal
		/// has run, but before the coroutine host is destroyed.
		/// </summary>
		public event EventHandler RoundPlayComplete;
		/// <summary>
		/// Raised by RoundOutroStarted after the subclass hook, with AllowEndShowBeforeRoundOutro
		/// carried in the event args.
		/// </summary>
		public event EventHandler<BaseRoundEventArgs> RoundOutroStart;
		/// <summary>
		/// Raised by EndRoundOutro, which EndRoundPlayInternal hands to the ending solve moment as
		/// its completion, so it fires later and asynchronously, not inside EndRoundPlay.
		/// </summary>
		public event EventHandler<BaseRoundEventArgs> RoundOutroComplete;
		/// <summary>
		/// Raised from GiveUpConfirmedHandler once the guessed-letter analytics have been copied
		/// onto the show.
		/// </summary>
		public event EventHandler RoundAbandoned;
		public event EventHandler CountDownTimerAboutToRunOut;

		#endregion

		#region Properties

		/// <summary>
		/// Backing field for RoundWheel; assign through the property so DowngradeWheel runs on
		/// every new wheel.
		/// </summary>
		private MeldeVex.Common.Models.Game.Wheel _roundWheel;

		public MeldeVex.Common.Models.Game.Wheel RoundWheel
		{
			get { return _roundWheel; }
			// The wheel is stored first and then passed to DowngradeWheel, so an override can
			// adjust the stored instance; the base hook does nothing.
			protected set
			{
				_roundWheel = value;
				DowngradeWheel(_roundWheel);
			}
		}

		/// <summary>
		/// Created eagerly, so ClueVC, PauseGameVC and the other forwarding properties never read
		/// through a null manager; CleanUpRound calls its Cleanup but keeps this instance.
		/// </summary>
		private RoundUIManager _roundUIManager = new RoundUIManager();

		public RoundUIManager RoundUIManager
		{
			get { return _roundUIManager; }
			private set { _roundUIManager = value; }
		}

		/// <summary>
		/// Base rounds never end automatically after a spin; derived rounds override to change
		/// that.
		/// </summary>
		public virtual bool ShouldAutoEndAfterSpin { get { return false; } }

		/// <summary> Define in derived classes to control when a player can pass the turn via keyboard. </summary>
		public virtual bool AllowPassOnKeyboard { get { return true; } }

		/// <summary>
		/// Passed into the RoundBuffsManager constructor by ConfigureBuffsManager, so it must be
		/// correct before that call; the base disables buffs.
		/// </summary>
		protected virtual bool AllowBuffs
		{
			get { return false; }
		}

		public WheelManager WheelManager { get; set; }

		public RoundBuffsManager BuffsManager { get; set; }

		public SelectMenuManager SelectMenuManager { get; set; }

		public BoardManager BoardManager { get; set; }

		public VowelKeyboardManager VowelKeyboardManager { get; set; }

		protected ActionTimerViewController ActionTimerVC { get; set; }
		/// <summary>
		/// These view controllers are read from RoundUIManager on every access, so they reflect
		/// whatever that manager currently holds and may be null before it has built them.
		/// </summary>
		protected ClueViewController ClueVC { get { return RoundUIManager.ClueVC; } }

		protected PauseGameViewController PauseGameVC { get { return RoundUIManager.PauseGameVC; } }

		protected RoundPlayersUIViewController RoundPlayersUiVC { get { return RoundUIManager.RoundPlayersUiVC; } }

		protected CategoryBoostViewController CategoryBoostVC { get { return RoundUIManager.CategoryBoostVC; } }

		/// <summary>
		/// Created by PauseGameInternal and removed by ResumeGameInternal or by a quit from the
		/// pause alert.
		/// </summary>
		protected GamePausedViewController GamePausedVC { get; set; }
		protected OutOfTimeEffectViewController OutOfTimeVC { get; set; }
		protected PuzzleVoteViewController PuzzleVoteVC { get; set; }
		protected SolveMomentViewController SolveMomentVC { get; set; }
		protected PrizeRevealViewController PrizeRevealVC { get; set; }

		public LetterRevealComboManager LetterRevealComboManager { get; set; }

		public KeyboardManager KeyboardManager { get; set; }

		/// <summary>
		/// Built by ConfigureBots with one model per bot player and searched by CurrentBotModel.
		/// </summary>
		protected List<BotRoundModel> BotModels { get; set; }

		/// <summary> the function which determines how the game should handle user input within the round </summary>
		protected TurnController CurrentTurnController { get; set; }

		/// <summary> Object that will host all coroutines running the round </summary>
		protected MonoBehaviour CoroutineHost { get; private set; }

		/// <summary>
		/// Read live from ShowService on each access, so the hint-tutorial flows below can see it
		/// change between the prompt and the tile selection.
		/// </summary>
		public bool NeedShowHintsTrialTutorial
		{
			get
			{
				return ShowService.Instance.NeedShowHintsTrialTutorial;
			}
		}


		public bool NeedShowEditPlayerNameTutorial
		{
			get { return ShowService.Instance.NeedShowEditPlayerNameTutorial; }
		}

		public bool CanCompleteEditPlayerNameTutorial
		{
			get { return ShowService.Instance.CanCompleteEditPlayerNameTutorial; }
		}

		public bool IsBotTurn
		{
			get
			{
				// Rounds that are not IBotRound never have a bot turn; the result sets reveal
				// speed in RevealBoardLetter and who gets credit for hint letters.
				var botRound = ShowService.Instance.CurrentShow.CurrentRound as IBotRound;
				if (botRound == null)
				{
					return false;
				}

				return botRound.IsBotTurn;
			}
		}

		public bool IsPaused { get; set; }

		/// <summary>
		/// When the get-more-hints screen is open or the edit-name tutorial is pending, losing
		/// focus pauses without the pause screen and regaining focus resumes at once.
		/// </summary>
		public bool ShouldUsePauseScreen
		{
			get
			{
				return !HintsHelper.IsGetMoreHintsOpen && !NeedShowEditPlayerNameTutorial;
			}
		}


		/// <summary>
		/// Set by derived rounds; when true, ShowEndingSolveMoment adds the puzzle vote view before
		/// the solve moment and removes it in its completion callback.
		/// </summary>
		protected bool ShowPuzzleVote { get; set; }

		/// <summary>
		/// Whether Category Boost should appear. (Not shown if the user can't ever get category boost,
		/// or if this is after turn 1).
		/// </summary>
		public bool CanShowCategoryBoost
		{
			get
			{
				// Also depends on ModelBase being set, which the base class does not do, so only
				// derived rounds that supply a model can read this.
				return ShowService.Instance.CanShowCategoryBoost &&
					   ModelBase.TurnNumber == 1;
			}
		}

		/// <summary>
		/// The number of category boosts the user has left, same as the value that will be submitted to the backend.
		/// This value will not be decremented until the show submits successfully.
		/// Null if we don't know yet.
		/// </summary>
		public int? RemainingCategoryBoostCount
		{
			get { return ShowService.Instance.CategoryBoostLeftCount; }
		}

		/// <summary>
		/// Counts the number of times the local player has landed on Bankrupt in this round.
		/// </summary>
		private int TimesLocalPlayerLandedOnBankruptThisRound { get; set; }

		/// <summary>
		/// Whether the New Player Protection is turned on (e.g., to prevent 3 Bankrupts in a row).
		/// </summary>
		private bool IsNewPlayerProtectionEnabled
		{
			get
			{
				// Looks up the stats each time it is read; e.g. with BadWedgeProtectedShowsCount 3
				// and ShowsCompleted 2, protection is on and Bankrupt and Prize slices get weight
				// 0.
				WheelUserStats myStats = UserStatsService.Instance.GetUserStats(UserService.Instance.DeviceUserDtoId);
				long showsCompleted = myStats.GetStat("ShowsCompleted");
				return showsCompleted < @GameConfigurations.BadWedgeProtectedShowsCount;
			}
		}

		public virtual BotRoundModel CurrentBotModel
		{
			get
			{
				// The bot model is the one whose PlayerId equals the UserId of the player at
				// IndexOfPlayerWithTurn; List.Find returns null when no bot model matches that
				// player.
				var players = ShowService.Instance.CurrentShow.Show.Players;
				var botRound = ShowService.Instance.CurrentShow.CurrentRound as IBotRound;
				WoFDebug.Assert(botRound != null, "Bots running in a non-bot round? Panic!");
				return BotModels.Find(x => x.PlayerId == players[botRound.IndexOfPlayerWithTurn].UserId);
			}
		}

		/// <summary>
		/// Handed to the letter reveal combo so it can format money amounts; the base always uses
		/// the dollar sign.
		/// </summary>
		public virtual CurrencySymbolType MoneyFormatSymbol
		{
			get { return CurrencySymbolType.DollarSign; }
		}

		/// <summary>
		/// Sent in both outro events' args so listeners can tell whether the show may end before
		/// the outro finishes.
		/// </summary>
		protected virtual bool AllowEndShowBeforeRoundOutro
		{
			get { return false; }
		}

		/// <summary>
		/// Set only by TrackLocalPlayerLandedOnSlice; until the first landing it holds the enum
		/// default and so blocks no slice type.
		/// </summary>
		public SliceType LastLocalPlayerSlice { get; private set; }

		/// <summary>
		/// Must be set through Init before ConfigureWheelManager, BotIsSolving or
		/// ShowEndingSolveMoment run, as each one uses it.
		/// </summary>
		public ShowCameraTransitionAgent CameraTransitionAgent { get; private set; }

		#endregion

		#region Methods

		#region Common Round Related

		public void Init(ShowCameraTransitionAgent cameraTransitionAgent)
		{
			CameraTransitionAgent = cameraTransitionAgent;
		}

		/// <summary>
		/// Requires RoundUIManager to have built PauseGameVC already, otherwise subscribing to its
		/// events throws.
		/// </summary>
		protected void SetUpGiveUpVC()
		{
			PauseGameVC.PauseGameAlertStateChangedEvent += PauseGameAlertStateChangedHandler;
			PauseGameVC.GiveUpConfirmedEvent += GiveUpConfirmedHandler;
		}

		protected void RegisterEvents()
		{
			// Registers this object for every domain event interface it implements; CleanUpRound
			// undoes this first so no focus or timer event reaches a round that is being torn
			// down.
			DomainEvents.RegisterDomainEventHandler(this);
		}

		protected void UnregisterEvents()
		{
			DomainEvents.UnregisterDomainEventHandler(this);
		}

		#endregion

		public bool IsBoardFull()
		{
			return BoardManager.AllLettersRevealed();
		}

		/// <summary>
		/// Should only be called on Standard Rounds, as how the Splash Round begins is
		/// different and we aren't rendering the board by default in that round.
		/// </summary>
		public virtual void BeginRound()
		{
			// The coroutine host is made first so later steps and reveals have somewhere to run
			// coroutines; keyboard and board managers are always replaced, dropping any earlier
			// instances.
			InitializeCoroutineHost();
			
			// The profiler samples only bracket each step for profiling and do not change
			// behaviour.
			WoFDebug.Profiler.BeginSample("CUSTOM:BaseRoundManager.BeginRound::ConfigureBots");
			ConfigureBots();
			WoFDebug.Profiler.EndSample();


			WoFDebug.Profiler.BeginSample("CUSTOM:BaseRoundManager.BeginRound::RegisterEvents");
			RegisterEvents();
			WoFDebug.Profiler.EndSample();

			WoFDebug.Profiler.BeginSample("CUSTOM:BaseRoundManager.BeginRound()::Keyboard");
			KeyboardManager = new KeyboardManager();
			KeyboardManager.Init();
			WoFDebug.Profiler.EndSample();

			WoFDebug.Profiler.BeginSample("CUSTOM:BaseRoundManager.BeginRound()::Board");
			BoardManager = new BoardManager();
			BoardManager.Init();
			WoFDebug.Profiler.EndSample();
		}

		protected void InitializeCoroutineHost()
		{
			// Each round gets its own GameObject, named after the runtime type plus
			// "CoroutineHost"; destroying it stops every coroutine started on it, which ends
			// in-flight reveals when the round ends.
			CoroutineHost = new GameObject(string.Format("{0}CoroutineHost", GetType().Name)).AddComponent<RoundCoroutineHost>();
		}

		/// <summary>
		/// Empty component that exists only so the round has a MonoBehaviour to start coroutines
		/// on.
		/// </summary>
		private sealed class RoundCoroutineHost : MonoBehaviour
		{
		}

		/// <summary>
		/// Empty hooks for derived rounds to refresh state and prepare a UI visibility state.
		/// </summary>
		protected virtual void RefreshRound()
		{
		}

		protected virtual void PrepareForVisibilityState()
		{
		}

		protected virtual void NotifyMagicMomentRoundStarted()
		{
			MagicMomentManager.Dispatch(MagicMomentType.RoundStart);
		}

		/// <summary>
		/// Guessed letters are captured while the board still holds them, before the end logic
		/// runs; the host is destroyed last, after RoundPlayComplete listeners have run.
		/// </summary>
		public void EndRoundPlay()
		{
			AddEndRoundAnalyticInfoToShow();
			EndRoundPlayInternal();
			RoundPlayComplete.InvokeIfNotNull(this);
			CleanUpCoroutineHost();
		}

		protected void CleanUpCoroutineHost()
		{
			// Guarded so that a second call, from EndRoundPlay and then CleanUpRound, does not try
			// to destroy an object that is already gone.
			if (!CoroutineHost.IsInvalidOrDestroyed())
			{
				UnityEngine.Object.Destroy(CoroutineHost.gameObject);
			}
		}

		protected virtual void EndRoundPlayInternal()
		{
			//first stop the keyboard checks, we don't want any more input
			KeyboardManager.Cleanup();
			// Clearing the reference right after cleanup is why CleanUpRound has to null-check
			// KeyboardManager later.
			KeyboardManager = null;

			RoundBase currentRound = ShowService.Instance.CurrentShow.CurrentRound;
			WoFDebug.Assert(currentRound != null, "The round model must be not null before we calling EndRound.");
				// EndRoundOutro is passed as the completion, so the outro events come after the
				// solve moment or camera move, while the outcome below is worked out right away.
				ShowEndingSolveMoment(currentRound.PlayerSolvedPuzzle, EndRoundOutro);

			//Determine the winner from the list of players and setting the winner in the show result, as the server relies heavily on the ranking to 
			//	get the actually winner. So that the ranking field needs to be setup very well.
			ShowService.Instance.CurrentShow.ShowResult.DeducedOutcome = BotOutcomeAnalysis.DeduceActualOutcome(ShowService.Instance.CurrentShow.ShowResult);
			// The deduced outcome is written onto the show result as soon as the solve moment has
			// been started, without waiting for it to finish.
			WoFDebug.Log("############### Outcome analysis: " + ShowService.Instance.CurrentShow.ShowResult.DeducedOutcome);
		}

		/// <summary>
		/// Always sends RoundEnd first, then exactly one of RoundWin or RoundLoss depending on
		/// playerWon.
		/// </summary>
		protected void NotifyMagicMomentRoundEnd(bool playerWon)
		{
			MagicMomentManager.Dispatch(MagicMomentType.RoundEnd);
			MagicMomentManager.Dispatch(playerWon ? MagicMomentType.RoundWin : MagicMomentType.RoundLoss);
		}

		/// <summary>
		/// Shared by normal round end and give-up, so both record the same letter lists on the show
		/// model.
		/// </summary>
		private void AddEndRoundAnalyticInfoToShow()
		{
			ShowModel show = ShowService.Instance.CurrentShow;

			show.LettersGuessedByPlayerAtRoundEnd = GetLettersGuessedByPlayer();
			show.LettersGuessedAtRoundEnd = GetLettersGuessed();
		}

		protected void RoundOutroStarted()
		{
			// Derived round logic runs before listeners hear that the outro has started.
			RoundOutroStartedInternal();
			RoundOutroStart.InvokeIfNotNull(this, new BaseRoundEventArgs(AllowEndShowBeforeRoundOutro));
		}

		protected virtual void RoundOutroStartedInternal()
		{
		}

		protected void EndRoundOutro()
		{
			// Same order as the start: the subclass hook runs first, then RoundOutroComplete is
			// raised.
			EndRoundOutroInternal();
			RoundOutroComplete.InvokeIfNotNull(this, new BaseRoundEventArgs(AllowEndShowBeforeRoundOutro));
		}

		protected virtual void EndRoundOutroInternal()
		{
		}

		/// <summary>
		/// Teardown order matters: events are unregistered first, and the pause state is cleared so
		/// timers and audio are unfrozen before the views go away.
		/// </summary>
		public virtual void CleanUpRound()
		{
			UnregisterEvents();

			// Goes through PauseGame(false), which resumes and removes the pause screen; it is
			// skipped while the tutorial is in pre-show.
			ClearGamePausedVC();
			CleanUpOutOfTimeVC(); //if the time ran out, this thing may be up
			CleanUpSelectMenuManager();

			CleanUpCoroutineHost();
			CleanUpPrizeRevealVC();

			MagicMomentManager.Dispatch(MagicMomentType.RoundCleanup);

			// Null checks let this run after EndRoundPlayInternal has already cleaned up and
			// cleared the keyboard.
			if (KeyboardManager != null)
			{
				KeyboardManager.Cleanup();
				KeyboardManager = null;
			}

			if (BoardManager != null)
			{
				BoardManager.Cleanup();
				BoardManager = null;
			}

			if (SolveMomentVC != null)
			{
				ViewManager.Instance.RemoveViewController(SolveMomentVC);
				SolveMomentVC = null;
			}
			// UI manager cleanup comes last, after the views owned by the round itself are
			// removed.
			RoundUIManager.Cleanup();
		}

		#region Action Timer

		/// <summary>
		/// Asserts that no timer exists yet, then creates the timer view, adds it to the
		/// ViewManager and routes its about-to-run-out event to TimerAboutToRunOutHandler.
		/// </summary>
		protected virtual void ConfigureActionTimerVC(bool loadAsync = false)
		{
			WoFDebug.Assert(ActionTimerVC == null, "ActionTimerVC already exists");
			ActionTimerVC = ViewControllerExtensions.InstantiateUiViewController<ActionTimerViewController>(null, false);
			ViewManager.Instance.AddViewController(ActionTimerVC);

			ActionTimerVC.CountDownTimerAboutToRunOut += TimerAboutToRunOutHandler;
		}

		protected virtual void CleanUpActionTimerVC()
		{
			// Unsubscribes before removal so a removed timer cannot call back into this round;
			// this requires ActionTimerVC to be non-null.
			ActionTimerVC.CountDownTimerAboutToRunOut -= TimerAboutToRunOutHandler;
			ActionTimerVC.SetViewIsVisible(false, false);
			ViewManager.Instance.RemoveViewController(ActionTimerVC);
			ActionTimerVC = null;
		}

		/// <summary>
		/// Starts the timer with the given time length. Should NOT be used in the tutorial.
		/// (Instead, the MeldeVex.Client.Assets.Scripts.Services.Tutorial.TutorialService should be used.)
		/// </summary>
		/// <param name="length">The number of seconds to run the timer.</param>
		public virtual void StartTimer(float length)
		{
			// Does nothing without a timer view or during the tutorial pre-show; the configured
			// TimeAlertThreshold is passed along with the length.
			if (ActionTimerVC != null && !TutorialService.Instance.InPreShow)
			{
				ActionTimerVC.SetViewIsVisible(true, true);
				ActionTimerVC.StartTimer(length, @GameConfigurations.TimeAlertThreshold, true);
			}
		}

		public virtual void StopTimer()
		{
			// Timer control is a no-op when no timer view has been configured.
			if (ActionTimerVC != null)
			{
				ActionTimerVC.StopTimer();
				ActionTimerVC.SetViewIsVisible(false, true);
			}
		}

		public virtual void PauseTimer()
		{
			if (ActionTimerVC != null)
			{
				ActionTimerVC.PauseTimer();
			}
		}

		public virtual void UnpauseTimer()
		{
			if (ActionTimerVC != null)
			{
				ActionTimerVC.UnpauseTimer();
			}
		}

		/// <summary>
		/// Empty hook reached through the subscription made in ConfigureActionTimerVC.
		/// </summary>
		protected virtual void TimerAboutToRunOutHandler(object sender, EventArgs args)
		{
		}

		#endregion

		#region Out of Time Animation

		/// <summary>
		/// Once the effect view finishes being added, CleanUpOutOfTimeVC removes it and then runs
		/// onComplete, so the caller resumes after the effect has been taken down.
		/// </summary>
		public virtual void PlayOutOfTimeAnimation(Action onComplete)
		{
			WoFDebug.Assert(OutOfTimeVC == null, "OutOfTimeEffect VC already exists");
			OutOfTimeVC = ViewControllerExtensions.InstantiateUiViewController<OutOfTimeEffectViewController>(null);
			ViewManager.Instance.AddViewController(OutOfTimeVC, () => { CleanUpOutOfTimeVC(onComplete); });
		}

		private void CleanUpOutOfTimeVC(Action onComplete = null)
		{
			// With no effect view, onComplete is invoked right away; from CleanUpRound it is
			// invoked with no callback.
			if (OutOfTimeVC == null)
			{
				onComplete.SafeCall();
			}
			else
			{
				// The field is cleared before removal, so a second cleanup during the removal
				// takes the no-view branch instead of removing the same view twice.
				var outOfTimeVC = OutOfTimeVC;
				OutOfTimeVC = null;
				ViewManager.Instance.RemoveViewController(outOfTimeVC, onComplete);
			}
		}

		#endregion

		#region Buffs

		/// <summary>
		/// Asserts that no manager exists, then builds one using this round's AllowBuffs.
		/// </summary>
		protected virtual void ConfigureBuffsManager()
		{
			WoFDebug.Assert(BuffsManager == null, "BuffsManager already exists!");
			BuffsManager = new RoundBuffsManager(AllowBuffs);
		}

		protected virtual void CleanUpBuffsManager()
		{
			if (BuffsManager != null)
			{
				BuffsManager.CleanUp();
				BuffsManager = null;
			}
		}

		#endregion

		#region Wheel

		/// <summary>
		/// Requires CameraTransitionAgent from Init, because the wheel manager is built with it.
		/// </summary>
		protected virtual void ConfigureWheelManager()
		{
			WoFDebug.Assert(WheelManager == null, "WheelManager already exists!");
			WheelManager = new WheelManager(CameraTransitionAgent);
		}

		/// <summary>
		/// Hook run from the RoundWheel setter on each assignment; the base leaves the wheel
		/// unchanged.
		/// </summary>
		protected virtual void DowngradeWheel(MeldeVex.Common.Models.Game.Wheel wheel)
		{
		}

		protected virtual void CleanUpWheelManager()
		{
			if (WheelManager != null)
			{
				WheelManager.CleanUp();
				WheelManager = null;
			}
		}

		/// <summary>
		/// Method that decides which slice of the wheel takes priority, either before or after spinning the wheel.
		/// </summary>
		public virtual DesiredWheelSpinResult GetDesiredSpinResult(int initialSliceIndex)
		{
			// Step one picks a weighted slice from the window around the landing index; e.g. with
			// index 10 and the default size of 5, slices 8 to 12 compete by their turn weights.
			int triggerWheelSliceIndex = ChooseWeightedTargetSlice(initialSliceIndex, RandomUtil.Random);
			int? wheelWedgeSliceIndex = null;

			var selectedSlice = RoundWheel.GetSlice(triggerWheelSliceIndex);
			// Only slices with sub-slices get a second weighted pick, using the same landing
			// rules; otherwise the wedge index stays null in the result.
			if (selectedSlice.HasSubSlices())
			{
				var wedgeSlices = selectedSlice.GetSubSlices();
				wheelWedgeSliceIndex = wedgeSlices.PickRandomWeighted(x => GetTurnSliceWeight(x), RandomUtil.Random);
			}

			return new DesiredWheelSpinResult(triggerWheelSliceIndex, wheelWedgeSliceIndex);
		}

		public int GetSurpriseWedgeReplacementWeight(MeldeVex.Common.Models.Game.SurpriseWedgeReplacement replacement)
		{
			// Replacement types the player may not land on get weight 0, so weighted selection
			// skips them.
			return CanPlayerLandOnSliceType(replacement.Type) ? replacement.Weight : 0;
		}

		/// <summary>
		/// Returns true if we can successfully find a slice of a given type, false if there aren't any
		/// </summary>
		protected bool ForceSliceType(SliceType sliceType, ref int index)
		{
			// Picks a random slice of the requested type, then looks up its index; the result is
			// whatever FindSliceIndexIfExists reports.
			var wheelWedge = RoundWheel.GetRandomSliceOfType(sliceType);
			return RoundWheel.FindSliceIndexIfExists(wheelWedge, ref index);
		}

		/// <summary>
		/// Returns true if we can successfully find the big money slice, false if there isn't one.
		/// </summary>
		protected bool ForceBigMoney(ref int index)
		{
			// Finds the Money slice with the largest TotalAmount; e.g. amounts 500, 900 and 900 at
			// indexes 2, 5 and 7 give index 5, because the strict comparison keeps the first
			// maximum.
			var allSlices = RoundWheel.Slices;
			int? bigMoneySliceIndex = null;
			// Starting at 0 means Money slices with an amount of 0 or less are never chosen.
			int max = 0;

			for (int i = 0; i < allSlices.Count; i++)
			{
				var currentSlice = allSlices[i];
				if (currentSlice.Type == SliceType.Money && currentSlice.TotalAmount > max)
				{
					max = currentSlice.TotalAmount;
					bigMoneySliceIndex = i;
				}
			}

			// When no slice qualifies, index is left untouched and false is returned.
			if (bigMoneySliceIndex == null)
			{
				return false;
			}

			index = (int)bigMoneySliceIndex;
			return true;
		}

		/// <summary>
		/// Given the starting index and a number of slices to look forwards and backwards in the wheel, returns the 
		/// target slice index from that group of five, weighing each slice based on its type and this round's rules.
		/// </summary>
		protected int ChooseWeightedTargetSlice(int index, System.Random random, int slicesToWeight = 5)
		{
			// The list capacity is only a sizing hint; the loop below decides how many candidates
			// there are.
			var candidates = new List<TorneVik.Common.Tuple<int, int>>(slicesToWeight);
			// Integer division makes the window index-half to index+half; with 5 that is 5 slices,
			// and with 4 it is also 5, since half is 2.
			var halfRange = slicesToWeight / 2;
			for (int i = index - halfRange; i <= index + halfRange; i++)
			{
				// Indexes before the start or past the end go through GetWrappedSliceIndex, so a
				// window near either edge of the slice list takes slices from the other edge.
				int sliceIndex = RoundWheel.GetWrappedSliceIndex(i);
				var slice = RoundWheel.GetSlice(sliceIndex);
				int sliceWeight = GetTurnSliceWeight(slice);
				candidates.Add(TorneVik.Common.Tuple.Create(sliceIndex, sliceWeight));
			}

			// Candidates are (slice index, weight) pairs, so a weight of 0 drops a slice without
			// changing the window.
			return candidates.PickRandomWeighted(random);
		}

		/// <summary>
		/// Method which returns a slice with a weight adjusted for the current round or player's state
		/// </summary>
		protected virtual int GetTurnSliceWeight(Slice slice)
		{
			// Forbidden slice types get weight 0, all others keep their configured weight; derived
			// rounds can adjust this further.
			return CanPlayerLandOnSliceType(slice.Type) ? slice.Weight : 0;
		}

		/// <summary>
		/// Rules are checked in order: no Bankrupt or Prize right after a Bankrupt or Prize, none
		/// at all under new-player protection, then per-round bankrupt caps.
		/// </summary>
		protected bool CanPlayerLandOnSliceType(SliceType type)
		{
			//we don't allow players to land on the same wedge type twice, so we need to do that by adjusting
			//weights here
			if (type.EqualsAny(SliceType.Bankrupt, SliceType.Prize)
				&& LastLocalPlayerSlice.EqualsAny(SliceType.Bankrupt, SliceType.Prize))
			{
				return false;
			}

			if (type.EqualsAny(SliceType.Bankrupt, SliceType.Prize) && IsNewPlayerProtectionEnabled)
			{
				return false;
			}

			if (type == SliceType.Bankrupt)
			{
				// E.g. with BankruptsAllowedPerRound 2, a player who has hit Bankrupt twice this
				// round can no longer land on it.
				int bankruptsAllowed = GameConfigurations.BankruptsAllowedPerRound;
				return TimesLocalPlayerLandedOnBankruptThisRound < bankruptsAllowed;
			}
			else if (type == SliceType.ThreeInOne)
			{
				// Three-in-one wedges stop being landable once the bankrupt count reaches the
				// configured cutoff.
				int bankruptsAllowed = GameConfigurations.BankruptsAllowedBeforeThreeInOneWedgeCutoff;
				return TimesLocalPlayerLandedOnBankruptThisRound < bankruptsAllowed;
			}

			return true;
		}

		/// <summary>
		/// Feeds both inputs of CanPlayerLandOnSliceType: the last slice type and the bankrupt
		/// count for this round.
		/// </summary>
		public void TrackLocalPlayerLandedOnSlice(Slice slice)
		{
			LastLocalPlayerSlice = slice.Type;

			if (slice.Type == SliceType.Bankrupt)
			{
				TimesLocalPlayerLandedOnBankruptThisRound++;
			}
		}

		#endregion

		#region Bot Functionality

		protected virtual void ConfigureBots()
		{
			// The list is rebuilt on each call, one model per bot player keyed by UserId; human
			// players get none.
			BotModels = new List<BotRoundModel>();
			var players = ShowService.Instance.CurrentShow.Show.Players;
			for (int i = 0; i < players.Count; i++)
			{
				if (players[i].PlayerType == PlayerType.Bot)
				{
					WoFDebug.Profiler.BeginSample("CUSTOM:BaseRoundManager.ConfigureBots()::AddBotManager[" + i + "]");
					BotModels.Add(new BotRoundModel(players[i].UserId));
					WoFDebug.Profiler.EndSample();
				}
			}
		}
		#endregion

		#region Select Menu

		/// <summary>
		/// Asserts that no select menu exists yet before creating a new one.
		/// </summary>
		protected virtual void ConfigureSelectMenuManager(bool loadAsync = false)
		{
			WoFDebug.Assert(SelectMenuManager == null, "SelectMenuManager already exists!");
			SelectMenuManager = new SelectMenuManager();
		}

		protected virtual void CleanUpSelectMenuManager()
		{
			if (SelectMenuManager != null)
			{
				SelectMenuManager.Cleanup();
				SelectMenuManager = null;
			}
		}
		#endregion

		#region Board

		protected virtual void ConfigureBoardVC()
		{
			// Creates a board only if none exists; since BeginRound already creates one, this does
			// nothing after BeginRound.
			if (BoardManager == null)
			{
				BoardManager = new BoardManager();
				BoardManager.Init();
			}
		}

		protected virtual void CleanUpBoardVC()
		{
			// Cleans the board but keeps the reference, unlike CleanUpRound, which also clears it.
			if (BoardManager != null)
			{
				BoardManager.Cleanup();
			}
		}
		#endregion

		#region Vowel Keyboard

		protected virtual void ConfigureVowelKeyboardVC(bool loadAsync = false)
		{
			// Replaces any existing vowel keyboard manager without cleaning it up first.
			VowelKeyboardManager = new VowelKeyboardManager();
		}

		protected virtual void CleanUpVowelKeyboardVC()
		{
			// Assumes ConfigureVowelKeyboardVC has run; there is no null check.
			VowelKeyboardManager.CleanUp();
		}

		#endregion

		/// <summary>
		/// Plays an animation corresponding to a player's successful guess - virtual because we don't want to show any animations
		/// in the splash rounds.
		/// </summary>
		public virtual SkippableCoroutine RevealGuessedLetters(Letter letter, int count, int moneyValue, RoundPrizeType prizeType, Slice slice, Action<bool> completionHandler)
		{
			// Throws in the base class, so any round that reveals guessed letters must override
			// it.
			throw new NotImplementedException();
		}

		/// <summary>
		/// Callback for when the player hits Bankrupt, implement in ClassicRound
		/// </summary>
		public virtual void ExecuteBankrupt()
		{
		}

		/// <summary>
		/// Callback for when we want to update the UI to show a flashing letter animation.
		/// </summary>
		/// <param name="letter">What letter should flash.</param>
		public SkippableCoroutine RevealBoardLetter(Letter letter, bool isComboReveal, Action onComplete = null)
		{
			// Bot turns pass speed 0 and players speed 1; the combo handler hook is invoked for
			// each revealed letter in the combo.
			var speed = IsBotTurn ? 0f : 1f;
			return BoardManager.RevealBoardLetter(letter, isComboReveal, speed, onComplete, RevealedLetterInComboHandler);
		}

		/// <summary>
		/// Determines if the letter exists in the board and reveals the tile, if so.
		/// </summary>
		/// <param name="letter">The input letter.</param>
		/// <returns>The number of occurences of the letter on the board.</returns>
		public int CheckForLetterOrVowel(Letter letter)
		{
			// The board selects the letter and returns how many times it occurs; RevealHintLetters
			// uses that count for the combo amount.
			return BoardManager.SelectLetter(letter);
		}

		/// <summary>
		/// Called when a bot is solving, moves the camera to the bot solve state.
		/// </summary>
		public virtual void BotIsSolving(int? solverID)
		{
			// The camera moves to the bot-solve state without a completion callback.
			CameraTransitionAgent.TransitionToStateWithCallback(CameraState.BotSolve, false);
		}

		/// <summary>
		/// End the round, called by standard round.  Gets into internal functions.
		/// </summary>
		/// <param name="solverID">This value will be a registered user id, not "isBot".</param>
		public virtual void BoardSolved(bool isBot, int? solverID)
		{
			// In the base, any solve ends round play no matter who solved.
			EndRoundPlay();
		}

		protected virtual void BoardSolveFailed(bool forceLettersAppearOnBoard, bool playAnimation = false)
		{
			// The incorrect sound plays only when the typed letters are not being forced onto the
			// board.
			if (!forceLettersAppearOnBoard)
			{
				AudioManager.Instance.PlaySound(AudioClipName.Effects.LetterIncorrect);
			}

			if (playAnimation)
			{
				// Input is aborted and the timer stopped before the failed-solve moment, so
				// nothing can be typed or expire during it; the board is tidied only after that
				// view is gone.
				KeyboardManager.AbortInput();
				StopTimer();
				PlaySolveFailedMoment(() =>
				{
					FinishSolveFailedMoment(forceLettersAppearOnBoard);
				});
			}
			else
			{
				FinishSolveFailedMoment(forceLettersAppearOnBoard);
			}
		}

		protected void FinishSolveFailedMoment(bool forceLettersAppearOnBoard)
		{
			// Clears the typed solve letters unless they were forced to stay on the board.
			if (!forceLettersAppearOnBoard)
			{
				BoardManager.BoardClearSolveLetters(false);
			}
		}

		protected void ShowEndingSolveMoment(bool isSolved, Action onComplete = null)
		{
			// The optional puzzle vote view is shown alongside the ending moment and removed in
			// the callback below, before onComplete runs.
			if (ShowPuzzleVote)
			{
				PuzzleVoteVC = ViewControllerExtensions.InstantiateUiViewController<PuzzleVoteViewController>(null);
				ViewManager.Instance.AddViewController(PuzzleVoteVC);
			}

			Action callback = () =>
			{
				if (PuzzleVoteVC != null)
				{
					ViewManager.Instance.RemoveViewController(PuzzleVoteVC);
				}

				onComplete.SafeCall();
			};

			// When solved, the callback waits for the solve moment view to finish being added and
			// the Summary camera move starts without waiting; when not solved, the callback waits
			// for the camera move.
			if (isSolved)
			{
				WoFDebug.Assert(SolveMomentVC == null, "SolveMomentVC already exists!");
				SolveMomentVC = ViewControllerExtensions.InstantiateUiViewController<SolveMomentViewController>(null);
				SolveMomentVC.Init(ShowSolveAnimationAtBottom);
				ViewManager.Instance.AddViewController(SolveMomentVC, () => { callback.SafeCall(); });
				CameraTransitionAgent.TransitionToStateWithCallback(CameraState.Summary, false);
			}
			else
			{
				CameraTransitionAgent.TransitionToStateWithCallback(CameraState.Summary, false, callback);
			}
		}

		public void PlaySolveFailedMoment(Action onComplete)
		{
			// The failed-solve view is removed as soon as its add completes, and onComplete runs
			// after that removal.
			var solveFailedVC = ViewControllerExtensions.InstantiateUiViewController<SolveFailedMomentViewController>(null);

			ViewManager.Instance.AddViewController(solveFailedVC, () =>
			{
				ViewManager.Instance.RemoveViewController(solveFailedVC, onComplete);
			});
		}

		//Override this if you want the solve moment to appear at the bottom of the screen
		protected virtual bool ShowSolveAnimationAtBottom
		{
			get { return false; }
		}


		protected virtual bool NeedActionPromptIcon()
		{
			return false;
		}



		/// <summary>
		/// Called by ApplyHint with the tapped letter before the reveal starts, so a round model
		/// can count the hint.
		/// </summary>
		protected virtual void HintUsed(Letter letter)
		{ }



		public void ShowHintsTrialTutorialPrompt(Action onComplete = null)
		{
			// Continues at once when the trial tutorial is not needed; otherwise the action timer
			// stays paused while the prompt points at the hint button.
			if(!NeedShowHintsTrialTutorial)
			{
				onComplete.SafeCall();
				return;
			}

			PauseTimer();

			TutorialService.Instance.ShowPromptWithTarget("Tut_UseTrialHint", SelectMenuManager.HintButtonTransform, null, null, null, () => 
			{
				UnpauseTimer();
				onComplete.SafeCall();
			});
		}



		public void StartHintTileSelect(bool fromPurchase, int reward, Action<bool, BoardTileSelectedArgs> onComplete)
		{
			// The tutorial check runs again at selection time; in the tutorial, the prompt is
			// hidden and completed before the tile is handled as a free hint.
			Action<BoardTileSelectedArgs> TileSelectedAction = (BoardTileSelectedArgs response) =>
			{
				if (NeedShowHintsTrialTutorial)
				{
					TutorialService.Instance.HidePrompt(() =>
					{
						UnpauseTimer();
						TutorialService.Instance.CompletePrompt(TutorialPrompt.HintsTrial);
						BoardTileSelected(response, reward, onComplete, true);
					});
				}
				else
				{
					BoardTileSelected(response, reward, onComplete, false);
				}
			};

			Action<Vector3> selectableTileArrived = null;
			// In the tutorial the pause button is hidden and the timer paused, and the second
			// prompt is placed once the selectable tile reaches its position.
			if(NeedShowHintsTrialTutorial)
			{
				RoundUIManager.ApplyDeltaVisibilityState(
					new RoundUIManager.VisibilityState
					{
						PauseGameVC = false
					});
				PauseTimer();

				selectableTileArrived = (Vector3 selectableTilePosition) =>
				{
					TutorialService.Instance.ShowPromptWithBoardTilePosition("Tut_SelectTrialHintTile", boardTile3DWorldPosition: selectableTilePosition);
				};
			}

			var hintTileSelectViewController = ViewControllerExtensions.InstantiateUiViewController<HintTileSelectViewController>(null);
			hintTileSelectViewController.Init(fromPurchase);
			BoardManager.BeginBoardTileSelect(hintTileSelectViewController, TileSelectedAction, selectableTileArrived);
		}

		/// <summary>
		/// Selected hides the action prompt, tracks the hint with its letter and tries the reveal;
		/// Cancelled tracks without a letter and reports false; Aborted reports false and tracks
		/// nothing.
		/// </summary>
		public void BoardTileSelected(BoardTileSelectedArgs response, int reward, Action<bool, BoardTileSelectedArgs> onComplete, bool isTutorial = false)
		{
			switch (response.SelectionResult)
			{
				case BoardTileSelectedArgs.ResultType.Selected:
					RoundUIManager.ApplyDeltaVisibilityState(
						new RoundUIManager.VisibilityState
						{
							ActionPromptVC = false
						});
					AnalyticsService.Instance.TrackHintUse(ShowService.Instance.CurrentShow, GetLettersGuessedWrongByPlayer(), GetLettersGuessedCorrectByPlayer(), response.TappedArgs.Letter);
					TryUseHintForLetterReveal(response.TappedArgs, reward, (success) =>
					{
						onComplete.SafeCall(success, response);
					}, isTutorial);
					break;
				case BoardTileSelectedArgs.ResultType.Cancelled:
					AnalyticsService.Instance.TrackHintUse(ShowService.Instance.CurrentShow, GetLettersGuessedWrongByPlayer(), GetLettersGuessedCorrectByPlayer());
					onComplete.SafeCall(false, response);
					break;
				case BoardTileSelectedArgs.ResultType.Aborted:
					onComplete.SafeCall(false, response);
					break;
			}
		}

		public void AbortHintTileSelect()
		{
			// Cancels a board tile selection started by StartHintTileSelect.
			BoardManager.AbortTileSelect();
		}

		public void TryUseHintForLetterReveal(BoardTileTappedArgs args, int reward, Action<bool> onComplete, bool isTutorial = false)
		{
			WoFDebug.Log("Board Tile Selected: " + args.Letter + " " + args.TileIndex);
			// Uses ActionTimerVC without a null check, so a timer must be configured; the tapped
			// tile is marked blue while the hint is pending.
			ActionTimerVC.PauseTimer();
			BoardManager.SetTileBlue(args.TileIndex, true);

			// Tutorial hints skip the server and reveal at once.
			if (isTutorial)
			{
				ApplyHint(args, reward, () => 
				{
					ActionTimerVC.UnpauseTimer();
					onComplete.SafeCall(true);
				});
				return;
			}

			UIService.Instance.ShowActivityIndicator("Saving Your Results");

			// The hint is applied only after UseHint reports success; on failure, the blue tile is
			// cleared, the timer resumed and false reported.
			HintsHelper.UseHint(ShowService.Instance.CurrentShow, success =>
			{
				UIService.Instance.HideActivityIndicator();
				if (success)
				{
					ApplyHint(args, reward, () => 
					{
						ActionTimerVC.UnpauseTimer();
						onComplete.SafeCall(true);
					});
				}
				else
				{
					BoardManager.SetTileBlue(args.TileIndex, false);
					ActionTimerVC.UnpauseTimer();
					onComplete.SafeCall(false);
				}
			});
		}

		public void Handle(VideoAdsCompleteEvent evt)
		{
			// Finishing a video ad resumes the game.
			PauseGame(false, true);
		}

		public void Handle(ApplicationLostFocusEvent evt)
		{
			if (TutorialService.Instance.InPreShow)
			{
				return;
			}

			// The pause screen is shown only when ShouldUsePauseScreen allows it; nothing happens
			// during the tutorial pre-show.
			PauseGame(true, ShouldUsePauseScreen);
		}

		/// <summary>
		/// pausing the round prevents
		/// animations and key inputs from behaving as usual until resumed
		/// </summary>
		protected void PauseGame(bool pause, bool usePausedVC = true)
		{
			// True goes to the pause path, false to the resume path; both ignore repeated calls.
			if (pause)
			{
				PauseGameInternal(usePausedVC);
				return;
			}

			ResumeGameInternal();
		}

		private void PauseGameInternal(bool usePausedVC)
		{
			// IsPaused makes pausing idempotent, so a second pause neither stacks pause screens
			// nor refreezes timers.
			if (IsPaused)
			{
				return;
			}

			WoFDebug.Log("pausing game");
			IsPaused = true;

			// A pause screen is added only if none exists and one was requested; its resume button
			// goes to PauseViewDismissedHandler.
			if (GamePausedVC == null && usePausedVC)
			{
				WoFDebug.Log("triggering pause screen");
				GamePausedVC = ViewControllerExtensions.InstantiateUiViewController<GamePausedViewController>(null);
				GamePausedVC.Init(false);
				GamePausedVC.OnResume = PauseViewDismissedHandler;

				ViewManager.Instance.AddViewController(GamePausedVC, null);
				//pause the timer till we come back.
			}
			// Counting timers are frozen and the audio listener paused before the subclass hook
			// runs.
			CountingTimerManager.Instance.FreezeTimers();

			AudioManager.Instance.PauseAudioListener();

			GamePausedHandler();
		}

		private void ResumeGameInternal()
		{
			// Does nothing unless paused, which is what lets CleanUpRound and ad completion call
			// it unconditionally.
			if (!IsPaused)
			{
				return;
			}

			WoFDebug.Log("unpausing game");
			IsPaused = false;

			if (GamePausedVC != null)
			{
				ViewManager.Instance.RemoveViewController(GamePausedVC);
				GamePausedVC = null;
			}
			CountingTimerManager.Instance.UnfreezeTimers();

			AudioManager.Instance.ResumeAudioListener();

			GameResumedHandler();
		}

		/// <summary>
		/// The pause screen's resume goes through ClearGamePausedVC, which resumes the game and so
		/// removes the screen.
		/// </summary>
		private void PauseViewDismissedHandler()
		{
			WoFDebug.Assert(GamePausedVC != null, "How did this happen with a null GamePausedVC?");
			ClearGamePausedVC();
		}

		private void ClearGamePausedVC()
		{
			if (TutorialService.Instance.InPreShow)
			{
				return;
			}

			PauseGame(false, true);
		}

		public void Handle(ApplicationGainedFocusEvent evt)
		{
			DidGainFocusHandler();
		}

		public void Handle(ApplicationFastGainedFocusEvent evt)
		{
			DidGainFocusHandler();
		}

		private void DidGainFocusHandler()
		{
			if (TutorialService.Instance.InPreShow)
			{
				return;
			}

			// With a pause screen in use, the game stays paused and the audio is paused again
			// until the player resumes; otherwise play resumes at once.
			if (ShouldUsePauseScreen)
			{
				AudioManager.Instance.PauseAudioListener();
			}
			else
			{
				PauseGame(false, true);
			}
		}

		protected virtual void GamePausedHandler()
		{
			//sub class implementing further functionality
		}

		protected virtual void GameResumedHandler()
		{
			//sub class implementing further functionality
		}

		protected void PauseGameAlertStateChangedHandler(object sender, PauseGameAlertStateChangedEventArgs args)
		{
			// On quit, the pause screen is removed without resuming, so IsPaused stays true;
			// otherwise the game pauses without a pause screen while the alert is open and resumes
			// when it closes.
			if (args.IsQuitShow)
			{
				//if they live give up, game over,
				if (GamePausedVC != null)
				{
					ViewManager.Instance.RemoveViewController(GamePausedVC);
					GamePausedVC = null;
				}
			}
			else
			{
				PauseGame(args.IsOpen, false);
			}
		}

		protected virtual void GiveUpConfirmedHandler(object sender, EventArgs e)
		{
			// Records the letter analytics before telling listeners the round was abandoned.
			AddEndRoundAnalyticInfoToShow();
			RoundAbandoned.InvokeIfNotNull(this);
		}

		#region Letter Reveal Combo

		protected SkippableCoroutine StartLetterRevealCombo(Letter letter, int letterCount, int moneyValue, bool isBotTurn, RoundPrizeType prizeType, Action onComplete = null)
		{
			// Adds this round's currency symbol to the combo request.
			return LetterRevealComboManager.StartLetterRevealCombo(letter, letterCount, moneyValue, isBotTurn, prizeType, MoneyFormatSymbol, onComplete);
		}

		/// <summary>
		/// Called at the end of each iteration of a letter combo, after it has revealed a "+$500", etc.
		/// </summary>
		protected virtual void RevealedLetterInComboHandler(LetterInComboRevealedArgs e)
		{
		}

		#endregion

		#region Hint

		/// <summary>
		/// A hint that has been paid for (or is free in the tutorial): the round model counts it,
		/// then every tile of the tapped letter is revealed, starting with the tapped tile.
		/// </summary>
		private void ApplyHint(BoardTileTappedArgs args, int reward, Action onComplete)
		{
			HintUsed(args.Letter);
			RevealHintLetters(args.Letter, args.TileIndex, reward, onComplete);
		}

		public virtual void RevealHintLetters(Letter letter, int firstTile, int reward, Action onComplete = null)
		{
			// The board selects the letter first to get its count, then after 0.75 seconds reveals
			// the tapped tile and starts the rest of the reveal on the round's coroutine host.
			int count = CheckForLetterOrVowel(letter);

			CoEx.WaitAndCallback(CoEx.Instance, .75f, () =>
			{
				BoardManager.RevealSingleBoardTile(firstTile, () =>
				{
					CoroutineHost.StartSkippableCoroutine(Co_RevealHintLetters(letter, count, reward, onComplete));
				});
			});
		}

		private IEnumerator Co_RevealHintLetters(Letter letter, int count, int reward, Action onComplete = null)
		{
			// The letter is recorded as guessed, credited to a bot if it is a bot's turn, before
			// any animation.
			BoardManager.AddLetterToGuessed(letter, IsBotTurn);

			// The combo and board reveal run in parallel and both must finish; e.g. reward 100
			// with 3 tiles shows 300.
			yield return CoroutineHost.StartParallelSkippableCoroutines(
				StartLetterRevealCombo(letter, count, reward * count, false, RoundPrizeType.None),
				Co_RevealHintLettersOnBoard(letter)
				);

			// Passing RoundPrizeType.None and a null slice means ShouldShowPrizeFlow is false, so
			// onComplete runs right after the reveal is hidden.
			HideLetterReveal(count, RoundPrizeType.None, null, onComplete);
		}

		private IEnumerator Co_RevealHintLettersOnBoard(Letter letter, Action onComplete = null)
		{
			// Flashes every tile of the letter as a combo reveal, then finishes with the combo's
			// final letter.
			yield return RevealBoardLetter(letter, true);

			yield return LetterRevealComboManager.RevealFinalLetterInLetterCombo(onComplete);
		}

		#endregion

		public virtual void AnimateEndOfTurn(Action onComplete)
		{
			// By default the turn ends with no animation.
			onComplete.SafeCall();
		}

		public virtual void SetActionPromptMessage(string message, RoundPrizeType prizeType = RoundPrizeType.None)
		{
			// Does nothing when the action prompt view does not exist.
			if (RoundUIManager.ActionPromptVC != null)
			{
				RoundUIManager.ActionPromptVC.UpdateActionPrompt(message, prizeType);
			}
		}

		#region Analytics Helpers

		private List<Letter> GetLettersGuessed()
		{
			// All guessed letters, as opposed to those guessed by the player.
			return BoardManager.GuessedLetters().ToList();
		}

		private List<Letter> GetLettersGuessedByPlayer()
		{
			return BoardManager.GuessedLettersByPlayer();
		}

		private List<Letter> GetLettersGuessedCorrectByPlayer()
		{
			// Intersect yields distinct letters; e.g. player guesses R, S, T with correct letters
			// R, T, L gives R and T, while the Except below gives S.
			return BoardManager.GuessedLettersByPlayer().Intersect(BoardManager.CorrectGuessedLetters()).ToList();
		}

		private List<Letter> GetLettersGuessedWrongByPlayer()
		{
			return BoardManager.GuessedLettersByPlayer().Except(BoardManager.CorrectGuessedLetters()).ToList();
		}

		#endregion Analytics Helpers

		#region Prize Reveal
		/// <summary>
		/// Hides the letter reveal, Show prize reveal if user gets prize, then continues to onComplete.
		/// </summary>
		protected void HideLetterReveal(int letterCount, RoundPrizeType prizeType, Slice slice, Action onComplete)
		{
			// The prize logic runs only once the letter reveal has finished hiding.
			LetterRevealComboManager.HideLetterReveal(() => CompleteLetterReveal(letterCount, prizeType, slice, onComplete));
		}

		/// <summary>
		/// Perform final logic to complete revealing the letter, including showing prize reveal if user gets prize, etc.
		/// </summary>
		protected void CompleteLetterReveal(int letterCount, RoundPrizeType prizeType, Slice slice, Action onComplete = null)
		{
			if (ShouldShowPrizeFlow(letterCount, prizeType, slice))
			{
				// If we're going to give out a regular prize, get it now. If it's a buff, get it from the slice,
				// since the buffed prize is attached to the slice.
				var prize = prizeType == RoundPrizeType.Buff ? ShowService.Instance.CurrentShow.GetWheelWedgePrize(slice) :
					ShowService.Instance.CurrentShow.GetAndCycleNextPrize();

				if (prize != null)
				{
					// All round UI is hidden before the prize reveal starts.
					RoundUIManager.ApplyVisibilityState(RoundUIManager.VisibilityState.NoUI(), () =>
						{
							StartPrizeReveal(prize, prizeType, onComplete);
							WoFDebug.Log("giving prize: " + prize.CommodityKey);
						});
				}
				else
				{
					onComplete.SafeCall();
				}
			}
			else
			{
				onComplete.SafeCall();
			}
		}

		protected bool ShouldShowPrizeFlow(int letterCount, RoundPrizeType prizeType, Slice slice)
		{
			// E.g. 2 letters on a Common slice shows a prize; 0 letters, a null slice or
			// RoundPrizeType.None does not.
			return letterCount > 0 && slice != null &&
				   (prizeType == RoundPrizeType.Common || prizeType == RoundPrizeType.Buff);
		}

		protected virtual void StartPrizeReveal(Prize prize, RoundPrizeType prizeType, Action onComplete)
		{
			// Throws in the base class, so any round whose reveals pass Common or Buff with a
			// slice must override it.
			throw new NotImplementedException();
		}

		protected void CleanUpPrizeRevealVC()
		{
			if (PrizeRevealVC != null)
			{
				// The field is cleared before removal, as in CleanUpOutOfTimeVC.
				var prizeRevealVC = PrizeRevealVC;
				PrizeRevealVC = null;
				ViewManager.Instance.RemoveViewController(prizeRevealVC);
			}
		}

		#endregion

		#region Standard Round

		/// <summary>
		/// Flags that derived standard rounds use to track the no-more-vowels and
		/// no-more-consonants messages.
		/// </summary>
		public virtual bool HasShownNoMoreVowels { get; set; }

		public virtual bool HasSaidNoMoreVowels { get; set; }

		public virtual bool HasSaidNoMoreConsonants { get; set; }

		/// <summary>
		/// Null in the base class unless a derived round assigns it; CanShowCategoryBoost reads its
		/// TurnNumber.
		/// </summary>
		public virtual StandardRoundModelBase ModelBase { get; set; }

		/// <summary>
		/// The score and letter-availability members throw here and are meant for derived standard
		/// rounds.
		/// </summary>
		public virtual void SetPlayerScore(int playerIndex, int score)
		{
			throw new NotImplementedException();
		}

		public virtual int GetScoreOfCurrentPlayer()
		{
			throw new NotImplementedException();
		}

		public virtual void AddScoreToCurrentPlayer(int amount)
		{
			throw new NotImplementedException();
		}

		public virtual void SetCurrentPlayerScore(int amount)
		{
			throw new NotImplementedException();
		}

		public virtual void PlayNoMoreVowelsEffect()
		{
			throw new NotImplementedException();
		}

		public virtual void StartPlayerTurn(Player player)
		{
			WoFDebug.Log("BaseRoundManager: StartPlayerTurn() for " + player.PlayerType);

			// Expects the previous turn controller to be cleared; TurnEnded is subscribed before
			// Start, so a turn that ends during Start still reaches the handler.
			WoFDebug.Assert(CurrentTurnController == null, "CurrentTurnController already exists!");
			CurrentTurnController = CreateTurnController(player);
			CurrentTurnController.TurnEnded += TurnEndedHandler;
			CurrentTurnController.Start();
		}

		protected virtual TurnController CreateTurnController(Player player)
		{
			// Must be overridden for any round that calls StartPlayerTurn.
			throw new NotImplementedException();
		}

		public virtual bool AreThereConsonantsLeft()
		{
			throw new NotImplementedException();
		}

		public virtual bool AreThereVowelsLeft()
		{
			throw new NotImplementedException();
		}

		public virtual bool AreHintUsesLeft()
		{
			throw new NotImplementedException();
		}

		public virtual bool AreHintUsesLeftInRound()
		{
			// The base round reports no hint uses left in the round.
			return false;
		}

		public virtual bool DevicePlayerHasBoughtVowelThisTurn()
		{
			throw new NotImplementedException();
		}

		public virtual bool AreConsonantsAvailable()
		{
			throw new NotImplementedException();
		}

		public virtual bool IsTutorial()
		{
            return ShowService.Instance.CurrentShow.IsTutorial;
		}

		#endregion

		/// <summary>
		/// The base neither unsubscribes nor clears CurrentTurnController, which StartPlayerTurn
		/// expects to be null.
		/// </summary>
		protected virtual void TurnEndedHandler(object sender, TurnEndArgs args)
		{
		}

		#region Edit Player Name Tutorial

		public void ShowEditPlayerNameTutorialPrompt(Action onComplete = null)
		{
			// A tutorial ready to complete is completed at once; if none is needed the flow
			// continues; otherwise the timer stays paused through the prompt, the name editing and
			// the follow-up prompt.
			if (CanCompleteEditPlayerNameTutorial)
			{
				TutorialService.Instance.CompletePrompt(TutorialPrompt.EditPlayerName_ExitProfile);
				onComplete.SafeCall();
				return;
			}

			if (!NeedShowEditPlayerNameTutorial)
			{
				onComplete.SafeCall();
				return;
			}

			PauseTimer();

			TutorialService.Instance.ShowPrompt("Tut_EditPlayerName", () => 
			{
				Managers.PlayerProfileManager.Instance.OpenPlayerNameEditing(() => 
				{
					 ShowPostEditPlayerNameTutorialPrompt(() => 
					 {
						 UnpauseTimer();
						 onComplete.SafeCall();
					 });
				}, true, true, false, true, ConnectionInfo.FacebookConnectContext.PlayerProfileTutorial);
			});
		}

		private void ShowPostEditPlayerNameTutorialPrompt(Action onComplete = null)
		{
			// If an account switch began during name editing, the follow-up prompt is skipped but
			// the tutorial step is still completed.
			if (AccountSwitchHasStarted)
			{
				TutorialService.Instance.CompletePrompt(TutorialPrompt.EditPlayerName_ExitProfile);
				onComplete.SafeCall();
				return;
			}

			// The player's current display name is passed in as the follow-up prompt's custom
			// text.
			var name = PlayerProfileService.Instance.LocalPlayerProfile.Player.SafeDisplayName();

			TutorialService.Instance.ShowPromptCustomTextArgs("Tut_PostEditPlayerName", () => 
			{
				TutorialService.Instance.CompletePrompt(TutorialPrompt.EditPlayerName_ExitProfile);
				onComplete.SafeCall();
			}, customTextArgs: name);
		}

		#endregion Edit Player Name Tutorial
		
		public void Handle(BeginAccountSwitchEvent evt)
		{
			// Read by ShowPostEditPlayerNameTutorialPrompt.
			AccountSwitchHasStarted = true;
		}

		public virtual void Handle(ActionTimerExpiredEvent evt)
		{
			// Timer expiry is forwarded to the active turn controller and ignored when there is
			// none.
			if (CurrentTurnController != null)
			{
				CurrentTurnController.ActionTimerExpired();
			}
		}

		private bool AccountSwitchHasStarted { get; set; }

		#region Relic and Vault Hunt Rounds

		/// <summary>
		/// The bonus-round operations throw here and must be overridden by rounds that use them.
		/// </summary>
		public virtual void RevealBonusLetters(IEnumerable<Letter> letters, bool free, Action<bool> completionHandler)
		{
			throw new NotImplementedException();
		}

		public virtual void AddBonusConsonant(Letter letter, bool isExtra = false)
		{
			throw new NotImplementedException();
		}

		public virtual void AddBonusVowel(Letter letter, bool isExtra = false)
		{
			throw new NotImplementedException();
		}

		public virtual void AttemptBonusRetryPurchase(Action<bool> onComplete)
		{
			throw new NotImplementedException();
		}

		public virtual void PlaySolveMomentAnimation(Action onComplete)
		{
			throw new NotImplementedException();
		}

		public virtual void RevealFreeBonusLetters(Action<bool> onComplete = null)
		{
			throw new NotImplementedException();
		}

		public virtual void TrackIncorrectSolveAttempt()
		{
			throw new NotImplementedException();
		}

		public virtual int GetBonusRetryCount()
		{
			throw new NotImplementedException();
		}

		public virtual void FailBonusRound()
		{
			throw new NotImplementedException();
		}

		#endregion Relic and Vault Hunt Rounds

		#endregion Methods
	}
}
