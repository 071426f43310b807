using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.MatchMaking;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Components.Results;
using MeldeVex.Client.Assets.Scripts.Components.Rounds;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnBasedChallenge;
using MeldeVex.Client.Assets.Scripts.Components.ShowSet;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowSummary;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.OTO;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Common.Models.TurnBasedAsync;
using CallbackCollector = MeldeVex.Client.Assets.Scripts.Utilities.CoEx.CallbackCollector;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
	public partial class ShowManager : StateManager
	{
		/// <summary>
		/// State names used as keys in StateOpeners and StateClosers and compared with CurrentState
		/// in ShowRoundSummary. Lookups go by the string value, so code should use these fields
		/// rather than literals; TurnBasedChallengePrizeAwarding holds the value
		/// "TurnBasedChallengePrizeRewarding".
		/// </summary>
		public class States
		{
			public static readonly string Loading = "Loading";

			public static readonly string MatchMakingMenu = "MatchMakingMenu";

			public static readonly string StandardRound = "StandardRound";

			public static readonly string StandardRoundSummary = "StandardRoundSummary";

			public static readonly string BonusRound = "BonusRound";

			public static readonly string CompleteShow = "CompleteShow";

			public static readonly string TurnBasedChallengeRound = "TurnBasedChallengeRound";

			public static readonly string TurnBasedChallengeRoundSummary = "TurnBasedChallengeRoundSummary";

			public static readonly string TurnBasedChallengePrizeAwarding = "TurnBasedChallengePrizeRewarding";

			public static readonly string PuzzleShareRound = "PuzzleShareRound";

			public static readonly string PuzzleShareRoundSummary = "PuzzleShareRoundSummary";
		}

		/// <summary>
		/// Holds a PuzzleShareBonusRoundManager while the PuzzleShareRound state is open and is
		/// null otherwise; BeginPuzzleShareRound asserts it is null before creating one.
		/// </summary>
		private BaseRoundManager PuzzleShareRoundManager
		{
			get;
			set;
		}

		/// <summary>
		/// World tour summary view set by CreateRoundSummary. RoundSummaryFinishedHandler and
		/// Cleanup clear it, so CreateRoundSummary's assertion holds for the next summary.
		/// </summary>
		private WorldTourShowSummaryViewController RoundSummaryVC
		{
			get;
			set;
		}

		/// <summary>
		/// Holds either the full show summary or the per-round summary, chosen in
		/// CreateSocialChallengeRoundSummary by whether the turn-based game is over.
		/// </summary>
		private BaseSocialChallengeSummaryViewController SocialChallengeRoundSummaryVC
		{
			get;
			set;
		}

		/// <summary>
		/// Puzzle share summary view. Its removal is deferred to the next manual transition, but
		/// the field is cleared at once, so a new summary can be created immediately.
		/// </summary>
		private PuzzleShareShowSummaryViewController PuzzleShareShowSummaryVC
		{
			get;
			set;
		}

		/// <summary>
		/// Exists only between BeginStandardRound and EndStandardRound; the closer dereferences it
		/// without a check, so it relies on the opener having run.
		/// </summary>
		private StandardRoundManager StandardRoundManager
		{
			get;
			set;
		}

		/// <summary>
		/// Lifetime matches the TurnBasedChallengeRound state, as with the standard round manager.
		/// </summary>
		private TurnBasedChallengeRoundManager TurnBasedChallengeRoundManager
		{
			get;
			set;
		}

		/// <summary>
		/// A non-null value tells ShowCreatedSuccess that a matchmaking menu is up, so the first
		/// round waits for that menu's close event instead of starting at once.
		/// </summary>
		private MatchMakingViewController MatchMakingVC
		{
			get;
			set;
		}

		/// <summary>
		/// Unlike the other round managers, this one is created without a null assertion and also
		/// raises RoundOutroStart, which lets the show end overlap the bonus outro.
		/// </summary>
		private BonusRoundManager BonusRoundManager
		{
			get;
			set;
		}

		/// <summary>
		/// Created in ShowCreatedSuccess. Every round manager's Init takes its
		/// CameraTransitionAgent, so no round state may open before show creation has succeeded.
		/// </summary>
		private ShowSetViewController ShowSetVC
		{
			get;
			set;
		}

		/// <summary>
		/// Copied into ShowSetVC.ViewIsPreloaded when the set is built; it must be set before
		/// ShowCreatedSuccess runs, which InitForTutorialShow does by setting it before creating
		/// the tutorial show.
		/// </summary>
		private bool IsSetViewPreloaded
		{
			get;
			set;
		}

		/// <summary>
		/// Continuation for the end of a show on the delayed path: either OnShowEnd with the server
		/// response or CompleteShowFailed. FinishAdvanceToNextRound runs it and then clears it.
		/// </summary>
		private Action CachedShowEndCallback
		{
			get;
			set;
		}

		/// <summary>
		/// Created fresh by StartAdvanceToNextRound. CompleteShow takes a callback from it on the
		/// delayed path, and FinishAdvanceToNextRound hands it the step that runs
		/// CachedShowEndCallback.
		/// </summary>
		private CallbackCollector ShowEndCallbackCollector
		{
			get;
			set;
		}

		/// <summary>
		/// Starts the tutorial show with no matchmaking view, so ShowCreatedSuccess reaches its
		/// Tutorial case and requests StandardRound. The preload flag is set first so the set built
		/// later picks it up; each Profiler BeginSample is paired with an EndSample around one
		/// step.
		/// </summary>
		public void InitForTutorialShow()
		{
			IsSetViewPreloaded = true;
			WoFDebug.Profiler.BeginSample("CUSTOM:ShowManager.InitForTutorialShow()::Init");
			Init();
			WoFDebug.Profiler.EndSample();

			WoFDebug.Profiler.BeginSample("CUSTOM:ShowManager.InitForTutorialShow()::CreateTutorialShow");
			Singleton<ShowService>.Instance.CreateTutorialShow(ShowCreatedSuccess);
			WoFDebug.Profiler.EndSample();
		}

		/// <summary>
		/// Enters Loading, whose opener does nothing. Leaving Loading for the first round runs
		/// EndLoading, which removes the matchmaking view.
		/// </summary>
		protected override void PostInit()
		{
			BeginState(States.Loading);
			Singleton<AudioManager>.Instance.StopAllMusic();
		}

		/// <summary>
		/// Tears down whatever the show left behind when the manager is discarded, for example
		/// mid-round. Round managers are cleaned and released first; the show set is removed at
		/// once, round summaries only after the next view transition, and the puzzle share summary
		/// inside a manual transition.
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();

			if (PuzzleShareRoundManager != null)
			{
				PuzzleShareRoundManager.CleanUpRound();
				PuzzleShareRoundManager = null;
			}

			if (StandardRoundManager != null)
			{
				StandardRoundManager.CleanUpRound();
				StandardRoundManager = null;
			}

			if (BonusRoundManager != null)
			{
				BonusRoundManager.CleanUpRound();
				BonusRoundManager = null;
			}

			if (TurnBasedChallengeRoundManager != null)
			{
				TurnBasedChallengeRoundManager.CleanUpRound();
				TurnBasedChallengeRoundManager = null;
			}

			if (ShowSetVC != null)
			{
				Singleton<ViewManager>.Instance.RemoveViewController(ShowSetVC);
			}

			if (RoundSummaryVC != null)
			{
				Singleton<ViewManager>.Instance.RemoveViewControllerPostTransition(RoundSummaryVC);
				RoundSummaryVC = null;
			}

			if (SocialChallengeRoundSummaryVC != null)
			{
				Singleton<ViewManager>.Instance.RemoveViewControllerPostTransition(SocialChallengeRoundSummaryVC);
				SocialChallengeRoundSummaryVC = null;
			}

			if (PuzzleShareShowSummaryVC != null)
			{
				// The field is cleared right after the deferred delegate is queued, so the
				// delegate captures the view in a local instead of reading the field later.
				var viewController = PuzzleShareShowSummaryVC;
				Singleton<ViewManager>.Instance.ManualTransition(delegate
				{
					Singleton<ViewManager>.Instance.RemoveViewController(viewController);
				});
				PuzzleShareShowSummaryVC = null;
			}

			if (MatchMakingVC != null)
			{
				Singleton<ViewManager>.Instance.RemoveViewController(MatchMakingVC);
				MatchMakingVC = null;
			}

		}

		/// <summary>
		/// Loading gets a no-op opener so it can be entered as a real state; every round and
		/// summary state maps to its Begin method.
		/// </summary>
		protected override void InitStateOpeners()
		{
			StateOpeners.Add(States.Loading, delegate
			{
			});
			StateOpeners.Add(States.StandardRound, BeginStandardRound);
			StateOpeners.Add(States.StandardRoundSummary, BeginStandardRoundSummary);
			StateOpeners.Add(States.BonusRound, BeginBonusRound);
			StateOpeners.Add(States.TurnBasedChallengeRound, BeginTurnBasedChallengeRound);
			StateOpeners.Add(States.TurnBasedChallengeRoundSummary, BeginTurnBasedChallengeRoundSummary);
			StateOpeners.Add(States.PuzzleShareRound, BeginPuzzleShareRound);
			StateOpeners.Add(States.PuzzleShareRoundSummary, BeginPuzzleShareRoundSummary);
			StateOpeners.Add(States.TurnBasedChallengePrizeAwarding, BeginTurnBasedChallengePrizeRewarding);
		}

		/// <summary>
		/// Closers receive the name of the state being entered next; every closer here ignores it.
		/// </summary>
		protected override void InitStateClosers()
		{
			StateClosers.Add(States.Loading, EndLoading);
			StateClosers.Add(States.StandardRound, EndStandardRound);
			StateClosers.Add(States.StandardRoundSummary, EndStandardRoundSummary);
			StateClosers.Add(States.BonusRound, EndBonusRound);
			StateClosers.Add(States.TurnBasedChallengeRound, EndTurnBasedChallengeRound);
			StateClosers.Add(States.TurnBasedChallengeRoundSummary, EndTurnBasedChallengeRoundSummary);
			StateClosers.Add(States.PuzzleShareRound, EndPuzzleShareRound);
			StateClosers.Add(States.PuzzleShareRoundSummary, EndPuzzleShareRoundSummary);
			StateClosers.Add(States.TurnBasedChallengePrizeAwarding, EndTurnBasedChallengePrizeRewarding);
		}

		/// <summary>
		/// Runs when the first round state is requested after matchmaking. The field is cleared in
		/// the removal callback rather than at once, so it stays non-null until the view is
		/// actually gone.
		/// </summary>
		private void EndLoading(string nextState)
		{
			if (MatchMakingVC != null)
			{
				Singleton<ViewManager>.Instance.RemoveViewController(MatchMakingVC, delegate
				{
					MatchMakingVC = null;
				});
			}
		}

		/// <summary>
		/// Unsubscribes itself first so the menu's close event starts a round only once. The first
		/// state comes from the ShowService flags, checked in order standard, bonus, turn-based;
		/// requesting it closes Loading, which removes this menu.
		/// </summary>
		private void CloseMatchMakingHandler(object sender, EventArgs args)
		{
			MatchMakingVC.CloseMatchMakingMenu -= CloseMatchMakingHandler;
			if (Singleton<ShowService>.Instance.IsStandardRound)
			{
				RequestState(States.StandardRound);
			}
			else if (Singleton<ShowService>.Instance.IsBonusRound)
			{
				RequestState(States.BonusRound);
			}
			else if (Singleton<ShowService>.Instance.IsTurnBasedChallengeRound)
			{
				RequestState(States.TurnBasedChallengeRound);
			}
			else
			{
                // Puzzle share, tutorial and daily puzzle shows never reach here because they open
                // without a matchmaking menu.
                WoFDebug.ThrowException("Round type not being handled upon MatchMaking UI being closed!");
			}
		}

		/// <summary>
		/// Shows or hides the 3D set; summary and end-turn paths hide it while the set should not
		/// be visible behind other views.
		/// </summary>
		public void SetShowSetActive(bool value)
		{
			ShowSetVC.SafeSetActive(value);
		}

		/// <summary>
		/// Handlers are attached before BeginRound so events raised during the round reach this
		/// manager. The AfterPuzzleShare interstitial loaded here is the one
		/// RequestPuzzleShareRoundSummary later shows.
		/// </summary>
		private void BeginPuzzleShareRound()
		{
			WoFDebug.Assert(PuzzleShareRoundManager == null, "There is already an existing instance of PuzzleShareTossUpManager!");
			PuzzleShareRoundManager = new PuzzleShareBonusRoundManager();
			PuzzleShareRoundManager.Init(ShowSetVC.CameraTransitionAgent);
			PuzzleShareRoundManager.RoundPlayComplete += RoundPlayCompleteHandler;
			PuzzleShareRoundManager.RoundOutroComplete += RoundOutroCompleteHandler;
			PuzzleShareRoundManager.RoundAbandoned += RoundAbandonedHandler;
			PuzzleShareRoundManager.BeginRound();
			Singleton<AdsService>.Instance.LoadInterstitialAd(InterstitialAdShowLocation.AfterPuzzleShare);
			// ShowCreatedSuccess calls SetShowSetActive(false) right after requesting this state.
			SetShowSetActive(true);
		}

		/// <summary>
		/// Detaches the three handlers before CleanUpRound so late events from the discarded
		/// manager cannot drive state changes; clearing the field lets the next
		/// BeginPuzzleShareRound pass its assertion.
		/// </summary>
		private void EndPuzzleShareRound(string nextState)
		{
			if (PuzzleShareRoundManager != null)
			{
				PuzzleShareRoundManager.RoundAbandoned -= RoundAbandonedHandler;
				PuzzleShareRoundManager.RoundPlayComplete -= RoundPlayCompleteHandler;
				PuzzleShareRoundManager.RoundOutroComplete -= RoundOutroCompleteHandler;
				PuzzleShareRoundManager.CleanUpRound();
				PuzzleShareRoundManager = null;
			}
		}

		/// <summary>
		/// Dismissing the summary calls AdvanceToNextRound, which for a PuzzleShareTossUp show
		/// skips the next-round check and goes to CompleteShow.
		/// </summary>
		private void BeginPuzzleShareRoundSummary()
		{
			CreatePuzzleShareRoundSummary(delegate
			{
				AdvanceToNextRound();
			});
		}

		/// <summary>
		/// Nothing to close: the summary view is removed by PuzzleShareRoundSummaryFinishedHandler.
		/// </summary>
		private void EndPuzzleShareRoundSummary(string nextState)
		{
		}

		/// <summary>
		/// Loads two interstitials: AfterStandard is shown by RequestStandardRoundSummary, and
		/// AfterWorldTourShow is shown by OnShowCompleted when a non-turn-based show ends.
		/// </summary>
		private void BeginStandardRound()
		{
			WoFDebug.Assert(StandardRoundManager == null, "There is already an existing instance of StandardRoundManager!");
			StandardRoundManager = new StandardRoundManager();
			StandardRoundManager.Init(ShowSetVC.CameraTransitionAgent);
			StandardRoundManager.RoundPlayComplete += RoundPlayCompleteHandler;
			StandardRoundManager.RoundOutroComplete += RoundOutroCompleteHandler;
			StandardRoundManager.RoundAbandoned += RoundAbandonedHandler;
			StandardRoundManager.BeginRound();
			Singleton<AdsService>.Instance.LoadInterstitialAd(InterstitialAdShowLocation.AfterStandard);
			Singleton<AdsService>.Instance.LoadInterstitialAd(InterstitialAdShowLocation.AfterWorldTourShow);
		}

		/// <summary>
		/// Mirrors BeginStandardRound's subscriptions, then releases the manager so the next
		/// BeginStandardRound passes its assertion.
		/// </summary>
		private void EndStandardRound(string nextState)
		{
			StandardRoundManager.RoundAbandoned -= RoundAbandonedHandler;
			StandardRoundManager.RoundPlayComplete -= RoundPlayCompleteHandler;
			StandardRoundManager.RoundOutroComplete -= RoundOutroCompleteHandler;
			StandardRoundManager.CleanUpRound();
			StandardRoundManager = null;
		}

		/// <summary>
		/// Same setup as the standard round, with the AfterSocialChallenge interstitial that
		/// RequestTurnBasedChallengeRoundSummary shows once the summary state opens.
		/// </summary>
		private void BeginTurnBasedChallengeRound()
		{
			WoFDebug.Assert(TurnBasedChallengeRoundManager == null, "There is already an existing instance of TurnBasedChallengeRoundManager!");
			TurnBasedChallengeRoundManager = new TurnBasedChallengeRoundManager();
			TurnBasedChallengeRoundManager.Init(ShowSetVC.CameraTransitionAgent);
			TurnBasedChallengeRoundManager.RoundPlayComplete += RoundPlayCompleteHandler;
			TurnBasedChallengeRoundManager.RoundOutroComplete += RoundOutroCompleteHandler;
			TurnBasedChallengeRoundManager.RoundAbandoned += RoundAbandonedHandler;
			TurnBasedChallengeRoundManager.BeginRound();
			Singleton<AdsService>.Instance.LoadInterstitialAd(InterstitialAdShowLocation.AfterSocialChallenge);
		}

		/// <summary>
		/// Detaches handlers before cleanup and clears the field for the next turn.
		/// </summary>
		private void EndTurnBasedChallengeRound(string nextState)
		{
			TurnBasedChallengeRoundManager.RoundAbandoned -= RoundAbandonedHandler;
			TurnBasedChallengeRoundManager.RoundPlayComplete -= RoundPlayCompleteHandler;
			TurnBasedChallengeRoundManager.RoundOutroComplete -= RoundOutroCompleteHandler;
			TurnBasedChallengeRoundManager.CleanUpRound();
			TurnBasedChallengeRoundManager = null;
		}

		/// <summary>
		/// Runs the end-turn request and the summary view side by side. The request's outcome is
		/// recorded in onTurnEndError and signalled through endTurnCallbackCollector; the summary's
		/// completion then waits on that collector before finishing the advance, retrying, or
		/// abandoning the game.
		/// </summary>
		private void BeginTurnBasedChallengeRoundSummary()
		{
			// Shared by both lambdas below; it stays null when the request succeeded or was never
			// sent because results were already shown.
			Error onTurnEndError = null;
			var currentGame = Singleton<ShowService>.Instance.CurrentShow.TurnBasedGame;
			var endTurnCallbackCollector = new CallbackCollector();
			// Workaround to hide Show Set while waiting for End Turn Result web request.
			SetShowSetActive(false);
			// Results already shown (the rematch entry from ShowCreatedSuccess): no end-turn
			// request is made and the delayed advance starts right away.
			if (currentGame.ShowedGameResults)
			{
				StartAdvanceToNextRound();
			}
			else
			{
				// Taken before EndPlayerTurn so the collector has a pending callback while the
				// request is in flight.
				var endTurnCallback = endTurnCallbackCollector.AddCallback();
				Singleton<SocialChallengeGamesService>.Instance.EndPlayerTurn((success, error) =>
				{
					if (success)
					{
						EndSocialTurnSucceed(true, currentGame);
					}
					else
					{
						onTurnEndError = error;
					}

					// Signalled on success and on failure alike, so the summary's SetReady
					// continuation can run in both cases.
					endTurnCallback.SafeCall();
				}, true);
			}

			// When NeedGoToBonus is true this callback does nothing; the summary's
			// GotoBonusDidClose and GotoBonusQuitted callbacks move the show on instead.
			CreateSocialChallengeRoundSummary(() =>
			{
				if (!SocialChallengeGamesService.NeedGoToBonus(currentGame))
				{
					Singleton<UIService>.Instance.ShowActivityIndicator("Saving Round", true);
					// The activity indicator stays up until the collector is ready, covering the
					// case where the player dismisses the summary before the end-turn response
					// arrives.
					endTurnCallbackCollector.SetReady(() =>
					{
						Singleton<UIService>.Instance.HideActivityIndicator();
						// On success the delayed advance was already started by
						// EndSocialTurnSucceed(true), or by the results-shown branch, so only
						// FinishAdvanceToNextRound remains.
						if (currentGame.ShowedGameResults || onTurnEndError == null)
						{
							FinishAdvanceToNextRound();
						}
						else
						{
							// Retry path: a successful retry calls EndSocialTurnSucceed(false),
							// which advances at once because the summary is already gone; a second
							// failure abandons the game.
							Singleton<SocialChallengeGamesService>.Instance.EndPlayerTurnFailed(onTurnEndError, (success, error) =>
							{
								if (success)
								{
									EndSocialTurnSucceed(false, currentGame);
								}
								else
								{
									Singleton<SocialChallengeGamesService>.Instance.AbandonGame();
								}
							});
						}
					});
				}
			});
		}

		/// <summary>
		/// delayTransition chooses between starting the two-step advance (first attempt, summary
		/// still on screen) and advancing immediately (retry after the summary was dismissed).
		/// Games that go to the bonus stage advance through the summary's bonus callbacks instead.
		/// </summary>
		private void EndSocialTurnSucceed(bool delayTransition, TurnBasedGame turnBasedGame)
		{
			Singleton<AdsService>.Instance.LoadInterstitialAd(InterstitialAdShowLocation.AfterSocialChallenge);
			if (!SocialChallengeGamesService.NeedGoToBonus(turnBasedGame))
			{
				if (delayTransition)
				{
					StartAdvanceToNextRound();
				}
				else
				{
					AdvanceToNextRound();
				}
			}
		}

		/// <summary>
		/// Nothing to close: SocialChallengeRoundSummaryFinishedHandler removes the view.
		/// </summary>
		private void EndTurnBasedChallengeRoundSummary(string nextState)
		{
		}

		/// <summary>
		/// During the tutorial pre-show no summary view is built; otherwise the world tour summary
		/// uses the default bonus callbacks, since both arguments are null.
		/// </summary>
		private void BeginStandardRoundSummary()
		{
			if (Singleton<TutorialService>.Instance.InPreShow)
			{
				BeginTutorialStandardRoundSummary();
			}
			else
			{
				CreateRoundSummary(null, null);
			}
		}

		private void EndStandardRoundSummary(string nextState)
		{
		}

		/// <summary>
		/// RoundOutroStart is subscribed only for this round, pairing with
		/// RoundOutroCompleteHandler so that when AllowEndShowBeforeOutro is set the show-end
		/// request starts before the outro and finishes after it.
		/// </summary>
		private void BeginBonusRound()
		{
			BonusRoundManager = new BonusRoundManager();
			BonusRoundManager.Init(ShowSetVC.CameraTransitionAgent);
			BonusRoundManager.RoundPlayComplete += RoundPlayCompleteHandler;
			BonusRoundManager.RoundOutroStart += RoundOutroStartHandler;
			BonusRoundManager.RoundOutroComplete += RoundOutroCompleteHandler;
			BonusRoundManager.RoundAbandoned += RoundAbandonedHandler;

			BonusRoundManager.BeginRound();
			Singleton<AnalyticsService>.Instance.TrackBonusRoundAccess();
		}

		/// <summary>
		/// Removes all four handlers, including RoundOutroStart, before cleanup.
		/// </summary>
		private void EndBonusRound(string nextState)
		{
			BonusRoundManager.RoundAbandoned -= RoundAbandonedHandler;
			BonusRoundManager.RoundPlayComplete -= RoundPlayCompleteHandler;
			BonusRoundManager.RoundOutroStart -= RoundOutroStartHandler;
			BonusRoundManager.RoundOutroComplete -= RoundOutroCompleteHandler;
			BonusRoundManager.CleanUpRound();
			BonusRoundManager = null;
		}

		/// <summary>
		/// Claims the head-to-head prizes before leaving the show. On success the show advances
		/// normally; on failure the show is ended directly through SocialChallengeGamesService with
		/// false and routed to OnShowEnd, bypassing CompleteShow.
		/// </summary>
		private void BeginTurnBasedChallengePrizeRewarding()
		{
			var currentGame = Singleton<ShowService>.Instance.CurrentShow.TurnBasedGame;
			Singleton<SocialChallengeGamesService>.Instance.ClaimHeadToHeadPrizes(currentGame, (success, prizes) =>
			{
				if (success)
				{
					AdvanceToNextRound();
				}
				else
				{
					Singleton<SocialChallengeGamesService>.Instance.EndShow(currentGame, false, OnShowEnd);
				}
			});
		}

		private void EndTurnBasedChallengePrizeRewarding(string nextState)
		{
		}

		/// <summary>
		/// Fires the tutorial event first, then swaps to the world tour map under a screen
		/// transition. The activity indicator is hidden right after the server reload is started,
		/// and DismissSummaryAndGoToMap runs when that reload calls back.
		/// </summary>
		private void BeginTutorialStandardRoundSummary()
		{
			Singleton<TutorialService>.Instance.EventOccurred(TutorialEvent.TutorialNeilsomLevelCompleted);

			Singleton<UIService>.Instance.StartScreenTransition(delegate
			{
				Singleton<TutorialService>.Instance.LoginAndReloadServerData(DismissSummaryAndGoToMap);
				Singleton<UIService>.Instance.HideActivityIndicator();
			}, UIService.ScreenTransitionType.Default, true, true);
		}

		/// <summary>
		/// Goes through RoundSummaryFinishedHandler so any summary view is also removed, using
		/// plain removal because bigTransition is false. The map is opened with the tutorial's
		/// FakeShowEndResponse instead of a server show-end response.
		/// </summary>
		public void DismissSummaryAndGoToMap()
		{
			RoundSummaryFinishedHandler(false, delegate
			{
				GameManager.Instance.BeginWorldTourMenuFromShowEnd(null, Singleton<TutorialService>.Instance.FakeShowEndResponse);
				Singleton<TutorialService>.Instance.CompletePreShowPrompts();
			});
		}

		/// <summary>
		/// Only plays win effects; the state change waits for the outro events.
		/// </summary>
		private void RoundPlayCompleteHandler(object sender, EventArgs args)
		{
			RoundBase currentRound = Singleton<ShowService>.Instance.CurrentShow.CurrentRound;
			WoFDebug.Assert(currentRound != null, "Round is somehow null while round completion logic is still occurring!");
			if (currentRound.PlayerSolvedPuzzle)
			{
				ShowSetVC.PlayRoundWinEffects();
			}
		}

		/// <summary>
		/// Only the bonus round manager raises this event here. Starting the advance at outro start
		/// lets the show-end request run during the outro animation.
		/// </summary>
		private void RoundOutroStartHandler(object sender, BaseRoundEventArgs args)
		{
			if (args.AllowEndShowBeforeOutro)
			{
				StartAdvanceToNextRound();
			}
		}

		/// <summary>
		/// Three outcomes: finish the early show end started at outro start; after a
		/// non-puzzle-share bonus round, advance with no summary; otherwise show the summary that
		/// matches the current state.
		/// </summary>
		private void RoundOutroCompleteHandler(object sender, BaseRoundEventArgs args)
		{
			if (args.AllowEndShowBeforeOutro)
			{
				FinishAdvanceToNextRound();
			}
			else if (Singleton<ShowService>.Instance.IsBonusRound && !Singleton<ShowService>.Instance.IsPuzzleShareRound)
			{
				//During the bonus round, the short form route is ended. So Start the Next round w/ no summary screen.
				AdvanceToNextRound();
			}
			else
			{
				ShowRoundSummary();
			}
		}

		/// <summary>
		/// Every round manager routes abandonment here, and AbandonShow leaves the show without a
		/// summary.
		/// </summary>
		private void RoundAbandonedHandler(object sender, EventArgs e)
		{
			AbandonShow();
		}

		/// <summary>
		/// Picks the prefab by show type: WorldTourRandom and SpecialDestination share one, and any
		/// other type is reported through WoFDebug.ThrowException. With a null onComplete the menu
		/// is added directly and the caller starts show creation at once; otherwise creation waits
		/// for the transition to finish.
		/// </summary>
		private void ShowMatchMakingUi(string showName, ShowType showType, Action onComplete)
		{
			WoFDebug.Assert(MatchMakingVC == null, "There is already an existing instance of MatchMakingVC!");
			string prefab = null;
			switch (showType)
			{
				case ShowType.WorldTourRandom:
				case ShowType.SpecialDestination:
					prefab = MatchMakingViewController.WorldTourMatchMakingPrefab;
					break;
				case ShowType.Tournament:
					prefab = MatchMakingViewController.TournamentMatchMakingPrefab;
					break;
				case ShowType.SocialChallenge:
					prefab = MatchMakingViewController.SocialChallengeMatchMakingPrefab;
					break;
				default:
					WoFDebug.ThrowException($"No matchmaking prefab configured for showtype {showType}");
					break;
			}
			MatchMakingVC = ViewControllerExtensions.InstantiateUiViewController<MatchMakingViewController>(prefab);
			MatchMakingVC.Init(showName, showType);
			MatchMakingVC.CloseMatchMakingMenu += CloseMatchMakingHandler;
			if (onComplete == null)
			{
				Singleton<ViewManager>.Instance.AddViewController(MatchMakingVC);
			}
			else
			{
				Singleton<ViewManager>.Instance.TransitionToViewController(MatchMakingVC, onComplete);	
			}
		}

		/// <summary>
		/// No matchmaking view is shown, so ShowCreatedSuccess takes its PuzzleShareTossUp branch.
		/// No commodity is passed to ShowCreatedCallback.
		/// </summary>
		public void LaunchPuzzleShareShow(Show show, SharedPuzzle sharedPuzzle)
		{
			Singleton<ShowService>.Instance.CreatePuzzleShareShow(show, sharedPuzzle, (error) =>
			{
				ShowCreatedCallback(error, null, success =>
				{
					if (!success)
					{
						ResetToShowEntryScreen(ShowType.PuzzleShareTossUp);
					}
				});
			});
		}

		/// <summary>
		/// Show creation starts only after the transition to the matchmaking menu completes.
		/// Tickets ("Energy") are the commodity named in the insufficient-funds alert.
		/// </summary>
		public void CreateWorldTourShow(Location location, Action<bool> onComplete)
		{
			string showName = location.Name;
			ShowType showType = ShowType.WorldTourRandom;
			string commodity = "Energy";
			ShowMatchMakingUi(showName, showType, delegate
			{
				Action<Error> showCreated = delegate(Error error)
				{
					ShowCreatedCallback(error, commodity, delegate(bool success)
					{
						if (!success)
						{
							ResetToShowEntryScreen(showType);
						}

						// onComplete gets the result after ResetToShowEntryScreen has already run
						// on failure.
						onComplete.SafeCall(success);
					});
				};

				// A hints trial show is tried when the trial is enabled and the player has not
				// completed the HintsTrial prompt.
				var shouldCreateHintsTrialShow = Singleton<OTOService>.Instance.IsHintsTrialEnabled && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.HintsTrial);
				if (shouldCreateHintsTrialShow)
				{
					Singleton<ShowService>.Instance.CreateHintsTrialShow(location.Id, showName, showType,
						error =>
						{
							if (error == null)
							{
								showCreated.SafeCall(null);
							}
							else
							{
								WoFDebug.LogError(error.Message);
								// A failed trial creation is logged and falls back to a normal
								// show, so the player still gets into a show.
								Singleton<ShowService>.Instance.CreateShow(location.Id, showName, showType, showCreated);
							}
						});
				}
				else
				{
					Singleton<ShowService>.Instance.CreateShow(location.Id, showName, showType, showCreated);
				}
			});
		}

		/// <summary>
		/// A tournament takes precedence over a fast-play tier; if both are null nothing happens.
		/// The matchmaking menu is added without a transition and the entry request starts at once.
		/// </summary>
		public void CreateTournamentShow(GetTournamentResponse tournament, FastPlayTierDto fastPlayTierDto)
		{
			var showType = ShowType.Tournament;
			if (tournament != null)
			{
				// The commodity for the funds alert comes from the tournament's entry fee key, so
				// Energy, Diamonds or Coins can appear.
				ShowMatchMakingUi(tournament.TournamentHeader.Name.ToUpper(), showType, null);
				Singleton<TournamentService>.Instance.EnterTournament(tournament.TournamentHeader.Id, (error) =>
				{
					ShowCreatedCallback(error, tournament.ShowEntryFee.CommodityKey, delegate(bool success)
					{
						if (!success)
						{
							ResetToShowEntryScreen(showType);
						}
					});
				});
			}
			else if (fastPlayTierDto != null)
			{
				ShowMatchMakingUi(fastPlayTierDto.TierName.ToUpper(), showType, null);
				Singleton<TournamentService>.Instance.EnterFastTournament(fastPlayTierDto, (error) =>
				{
					ShowCreatedCallback(error, fastPlayTierDto.EntryCommodityKey, delegate(bool success)
					{
						if (!success)
						{
							ResetToShowEntryScreen(showType);
						}
					});
				});
			}
		}

		/// <summary>
		/// Puts up the matchmaking menu directly, then starts the game inside a manual transition.
		/// On failure the player goes back to the head-to-head games list before onComplete
		/// receives false.
		/// </summary>
		public void CreateSocialChallengeShow(TurnBasedGameListItem game, Action<bool> onComplete = null)
		{
			LocationKey locationKey = LocationKey.SocialChallenge;
			ShowType showType = ShowType.SocialChallenge;
			string commodity = "Energy";
			ShowMatchMakingUi("HEAD TO HEAD", showType, null);
			Singleton<ViewManager>.Instance.ManualTransition(() =>
			{
				Singleton<SocialChallengeGamesService>.Instance.BeginShow(game, "HEAD TO HEAD", (error) =>
				{
					ShowCreatedCallback(error, commodity, success =>
					{
						if (!success)
						{
							ResetToShowEntryScreen(showType);
						}

						onComplete.SafeCall(success);
					});
				}, locationKey);
			});
		}

		/// <summary>
		/// Reopens a finished head-to-head game to show its results: no matchmaking menu, and the
		/// BeginShow callback goes straight to ShowCreatedSuccess, where a game that is over lands
		/// on the turn-based summary.
		/// </summary>
		public void CreateSocialChallengeResultsShow(TurnBasedGame game) 
		{
			LocationKey locationKey = LocationKey.SocialChallenge;
			Singleton<ViewManager>.Instance.ManualTransition(() =>
			{
				Singleton<SocialChallengeGamesService>.Instance.BeginShow(game, "HEAD TO HEAD", delegate
				{
					ShowCreatedSuccess();
				}, locationKey);
			});
		}

		/// <summary>
		/// Same flow as CreateWorldTourShow without the hints trial or a completion callback.
		/// </summary>
		public void CreateSpecialDestinationShow(Location location)
		{
			string showName = location.Name;
			ShowType showType = ShowType.SpecialDestination;
			string commodity = "Energy";

			ShowMatchMakingUi(showName, showType, delegate
			{
				Singleton<ShowService>.Instance.CreateShow(location.Id, showName, showType, delegate (Error error)
				{
					ShowCreatedCallback(error, commodity, delegate(bool success)
					{
						if (!success)
						{
							ResetToShowEntryScreen(showType);
						}
					});
				});
			});
		}

		private void CreateDataModel()
		{
			var model = new BoardModel();
		}

		/// <summary>
		/// Success builds the show before reporting true. Each error branch reports false only from
		/// the continuation of its alert or network-failure event. Example: a world tour entry
		/// failing with InsufficientFunds shows "OUT OF TICKETS", then false leads to
		/// ResetToShowEntryScreen(WorldTourRandom) and BeginWorldTourMenu(true).
		/// </summary>
		private void ShowCreatedCallback(Error showError, string showEntryCommodity, Action<bool> onShowCreate = null)
		{
			if (showError == null)
			{
				ShowCreatedSuccess();
				onShowCreate.SafeCall(true);
			}
			else
			{
				// Both economy error codes mean the player cannot pay the entry, so they share one
				// alert.
				if (showError.ErrorCode == Errors.Economy.InsufficientFunds.ErrorCode
				|| showError.ErrorCode == Errors.Economy.CannotDebitMoreThanCurrentBalance.ErrorCode)
				{
					AlertInsufficientFunds(showEntryCommodity, () =>
					{
						onShowCreate.SafeCall(false);
					});
				}
				else if (showError.ErrorCode == Errors.Turns.StateVersionOutOfSync.ErrorCode)
				{
					// The turn-based game state is stale, so SocialChallengeGamesService's
					// out-of-sync alert is shown instead of a generic failure.
					SocialChallengeGamesService.AlertOutOfSync(() =>
					{
						onShowCreate.SafeCall(false);
					});
				}
				else
				{
					DomainEvents.Raise(new NetworkRequestFailEvent(showError, () =>
					{
						onShowCreate.SafeCall(false);
					}));
				}
			}
		}

		/// <summary>
		/// Builds and registers the 3D show set for the current show, then picks the first state. A
		/// game that is already over (a rematch) goes straight to the summary. Without matchmaking
		/// UI, only PuzzleShare, DailyPuzzleChallenge and the tutorial are supported. With matchmaking UI, the
		/// round starts when that menu is closed (see CloseMatchMakingHandler).
		/// </summary>
		private void ShowCreatedSuccess()
		{
			CreateDataModel();

			Singleton<UIService>.Instance.HideActivityIndicator();

			var current = Singleton<ShowService>.Instance.CurrentShow;

			WoFDebug.Assert(current != null, "Show is null after it was supposedly created by ShowService!");

			// DailyPuzzle has its own set; Tournament picks fast-play or regular by
			// IsFastTournament; SocialChallenge and every other type use the world tour set.
			string showSetPrefab;
			switch (current.ShowType)
			{
				case ShowType.DailyPuzzle:
					showSetPrefab = ShowSetViewController.DailyPuzzleShowSetPrefab;
					break;
				case ShowType.Tournament:
					showSetPrefab = current.IsFastTournament ? ShowSetViewController.FastPlayTournamentShowSetPrefab : ShowSetViewController.TournamentShowSetPrefab;
					break;
				case ShowType.SocialChallenge:
					showSetPrefab = ShowSetViewController.WorldTourShowSetPrefab;
					break;
				default:
					showSetPrefab = ShowSetViewController.WorldTourShowSetPrefab;
					break;
			}
			// The set is built and registered before any round state is requested because round
			// managers take its CameraTransitionAgent in Init.
			ShowSetVC = ViewControllerExtensions.InstantiateRoot3DViewController<ShowSetViewController>(showSetPrefab);
			ShowSetVC.Init(current);
			ShowSetVC.ViewIsPreloaded = IsSetViewPreloaded;
			Singleton<ViewManager>.Instance.AddViewController(ShowSetVC);

			if (current.ShowType == ShowType.SocialChallenge)
			{
				// Show creation is only tracked when it is the first turn of the game.
				WoFDebug.Assert(current.TurnBasedGame != null);
				// Worked case: CurrentTurn 1 or 2 is tracked, 3 and later are not.
				if (current.TurnBasedGame.CurrentTurn <= 2)
				{
					Singleton<AnalyticsService>.Instance.TrackShowCreated(current);
				}
			}
			else
			{
				Singleton<AnalyticsService>.Instance.TrackShowCreated(current);
			}

			// Achievements are notified for every created show type.
			Singleton<AchievementService>.Instance.ShowCreated();
			//Load Ads to be ready for pre-show (and therefore interstitials later) as soon as show is created
			Singleton<AdsService>.Instance.LoadIncentivizedAd();

			// This applies to rematch case. In this case we don't need to 
			// 1) show MatchMaking View, and start next round here.
			// 2) we start from TurnBasedChallengeRoundSummary with LastRound
			// being a LossRematched round.
			if (current.TurnBasedGame != null && current.TurnBasedGame.IsGameOver)
			{
				// needTransit is false, so the summary state is requested without a manual
				// transition; because results were already shown,
				// RequestTurnBasedChallengeRoundSummary skips its interstitial.
				RequestTurnBasedChallengeRoundSummary(false);
			}
			else if (MatchMakingVC == null)
			{
				// With no matchmaking menu only these show types can start; any other type is
				// reported through WoFDebug.ThrowException.
				ShowType showType = current.ShowType;
				switch (showType)
				{
					case ShowType.PuzzleShareTossUp:
						RequestState(States.PuzzleShareRound);
						// The set is hidden right after the round state is requested.
						SetShowSetActive(false);
						break;
					case ShowType.Tutorial:
					case ShowType.DailyPuzzle:
						RequestState(States.StandardRound);
						break;
					default:
						WoFDebug.ThrowException($"You created a show of type {showType}, which ShowCreatedSuccess doesn't yet know how to handle!");
						break;
				}
			}
			else
			{
				// The menu receives the streak level and players; the round begins later through
				// CloseMatchMakingHandler.
				MatchMakingVC.SetCurrentStreakLevel(current.Show.StreakLevel);
				MatchMakingVC.PlayersSet(current.Show.Players);
			}
		}

		/// <summary>
		/// onComplete is invoked without a null check, so callers must pass one; every caller here
		/// passes a lambda.
		/// </summary>
		private static void AlertInsufficientFunds(string showEntryCommodity, Action onComplete)
		{
			string title = null;
			string message = null;
			// The commodity key picks the wording; a key outside Energy, Diamonds and Coins is
			// reported through WoFDebug.ThrowException.
			switch (showEntryCommodity)
			{
				case "Energy":
					title = "OUT OF TICKETS";
					message = "You're out of tickets!";
					break;
				case "Diamonds":
					title = "OUT OF DIAMONDS";
					message = "Be a Wheel Champion\nand get some Diamonds!";
					break;
				case "Coins":
					title = "OUT OF DOLLARS";
					message = "You don't have enough dollars for that!";
					break;
				default:
					WoFDebug.ThrowException($"Commodity {showEntryCommodity} not supported yet!");
					break;
			}

			// The response is ignored: whichever button is pressed, the caller's continuation
			// runs.
			Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, title, message, (response) =>
			{
				onComplete();
			});
		}

		/// <summary>
		/// Returns to the entry screen for the show type. Tournaments go to the event lobby,
		/// head-to-head to its games list, and every other type, PuzzleShareTossUp included, to the
		/// world tour menu.
		/// </summary>
		private static void ResetToShowEntryScreen(ShowType showType)
		{
			Singleton<UIService>.Instance.HideActivityIndicator();

			if (showType == ShowType.Tournament)
			{
				GameManager.Instance.BeginEventLobbyForTournamentMenu();
			}
			else if (showType == ShowType.SocialChallenge)
			{
				GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DontTrack);
			}
			else
			{
				GameManager.Instance.BeginWorldTourMenu(true);
			}
		}

		private void CreatePuzzleShareRoundSummary(Action complete)
		{
			List<Player> player = Singleton<ShowService>.Instance.CurrentShow.Show.Players;
			ShowResultBase output = Singleton<ShowService>.Instance.CurrentShow.ShowResult;
			WoFDebug.Assert(PuzzleShareShowSummaryVC == null, "Already an instance of PuzzleShareShowSummaryViewController!");
			PuzzleShareShowSummaryVC = ViewControllerExtensions.InstantiateUiViewController<PuzzleShareShowSummaryViewController>();
			// The view's finish argument is discarded; the last two nulls mean this summary offers
			// no bonus callbacks.
			PuzzleShareShowSummaryVC.Init(output, player, _ =>
			{
				PuzzleShareRoundSummaryFinishedHandler(complete);
			}, null, null);
			Singleton<ViewManager>.Instance.AddViewController(PuzzleShareShowSummaryVC);
		}

		private void PuzzleShareRoundSummaryFinishedHandler(Action complete)
		{
			// complete runs before the view is removed, so the show-end request or next state
			// begins while the summary is still visible.
			complete.SafeCall();
			if (PuzzleShareShowSummaryVC != null)
			{
				// Delay RemoveViewController until after next viewcontroller starts (ie. Bonus Round )
				// removes ambiguity of whether this viewcontroller waits for animation or the next (RemoveViewControllerPostTransition)
				var viewController = PuzzleShareShowSummaryVC;
				Singleton<ViewManager>.Instance.ManualTransition(() =>
				{
					Singleton<ViewManager>.Instance.RemoveViewController(viewController);
				});
			}
			// Cleared whether or not a view existed, letting CreatePuzzleShareRoundSummary's
			// assertion pass next time.
			PuzzleShareShowSummaryVC = null;
		}

		/// <summary>
		/// complete runs first. With bigTransition the summary stays until the transition that
		/// complete starts has finished; otherwise it is removed at once.
		/// </summary>
		private void RoundSummaryFinishedHandler(bool bigTransition, Action complete)
		{
			complete.SafeCall();
			if (RoundSummaryVC != null)
			{
                if (bigTransition)
                {
                    Singleton<ViewManager>.Instance.RemoveViewControllerPostTransition(RoundSummaryVC);
                }
                else
                {
                    Singleton<ViewManager>.Instance.RemoveViewController(RoundSummaryVC);
                }
			}

			// Cleared unconditionally so the next CreateRoundSummary passes its assertion.
			RoundSummaryVC = null;
		}

		/// <summary>
		/// World tour round summary. Its go-to-bonus popup ends in the given callbacks, or in
		/// GotoBonusDidClose and GotoBonusQuitted when they are null; dismissing the summary
		/// advances the show.
		/// </summary>
		private void CreateRoundSummary(Action gotoBonusClosedCallback, Action gotoBonusQuittedCallback)
		{
			List<Player> player = Singleton<ShowService>.Instance.CurrentShow.Show.Players;
			ShowResultBase output = Singleton<ShowService>.Instance.CurrentShow.ShowResult;
			WoFDebug.Assert(RoundSummaryVC == null, "Already an instance of RoundSummaryVC!");
			RoundSummaryVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourShowSummaryViewController>();
			// The view reports whether a big transition follows; dismissal always ends in
			// AdvanceToNextRound.
			RoundSummaryVC.Init(output, player, (bigTransition) =>
			{
				RoundSummaryFinishedHandler(bigTransition, () => AdvanceToNextRound());
			}, gotoBonusClosedCallback ?? GotoBonusDidClose, gotoBonusQuittedCallback ?? GotoBonusQuitted);
			Singleton<ViewManager>.Instance.AddViewController(RoundSummaryVC);
		}

		/// <summary>
		/// The show result is cast to SocialChallengeShowResult and dereferenced without a check,
		/// so this needs a head-to-head result. A game that is over gets the full show summary,
		/// otherwise the per-round one.
		/// </summary>
		private void CreateSocialChallengeRoundSummary(Action onComplete)
		{
			List<Player> player = Singleton<ShowService>.Instance.CurrentShow.Show.Players;
			SocialChallengeShowResult output = Singleton<ShowService>.Instance.CurrentShow.ShowResult as SocialChallengeShowResult;
			WoFDebug.Assert(SocialChallengeRoundSummaryVC == null, "Already an instance of SocialChallengeRoundSummaryVC!");
			if (output.TurnBasedGame.IsGameOver)
			{
				SocialChallengeRoundSummaryVC = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeShowSummaryViewController>();
			}
			else
			{
				SocialChallengeRoundSummaryVC = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeRoundSummaryViewController>();
			}

			// The bonus callbacks are fixed here; for SocialChallenge both lead to
			// TurnBasedChallengePrizeAwarding.
			SocialChallengeRoundSummaryVC.Init(output, player, (showOver) =>
			{
				SocialChallengeRoundSummaryFinishedHandler(showOver, onComplete);
			}, GotoBonusDidClose, GotoBonusQuitted);
			Singleton<ViewManager>.Instance.AddViewController(SocialChallengeRoundSummaryVC);
		}

		/// <summary>
		/// onComplete runs first; the view is then removed after the next transition when the show
		/// is over, or at once otherwise.
		/// </summary>
		private void SocialChallengeRoundSummaryFinishedHandler(bool showOver, Action onComplete)
		{
			onComplete.SafeCall();
			if (SocialChallengeRoundSummaryVC != null)
			{
                if (showOver)
                {
                    Singleton<ViewManager>.Instance.RemoveViewControllerPostTransition(SocialChallengeRoundSummaryVC);
                }
                else
                {
                    Singleton<ViewManager>.Instance.RemoveViewController(SocialChallengeRoundSummaryVC);
                }
				SocialChallengeRoundSummaryVC = null;
			}
		}

		/// <summary>
		/// Chooses the summary by the current state; any state other than the turn-based and puzzle
		/// share rounds, such as StandardRound, is treated as standard.
		/// </summary>
		public void ShowRoundSummary()
		{
            if (CurrentState == States.TurnBasedChallengeRound)
            {
			    RequestTurnBasedChallengeRoundSummary(true);
            }
            else if (CurrentState == States.PuzzleShareRound)
            {
                RequestPuzzleShareRoundSummary();
            }
            else
            {
                RequestStandardRoundSummary();
            }
		}

        /// <summary>
        /// When results were already shown, the state is requested with no transition and no
        /// interstitial. Otherwise the AfterSocialChallenge ad is shown and no follow-up ad is
        /// loaded, because EndSocialTurnSucceed loads that one itself.
        /// </summary>
        private void RequestTurnBasedChallengeRoundSummary(bool needTransit = true)
        {
            var targetState = States.TurnBasedChallengeRoundSummary;
            var currentGame = Singleton<ShowService>.Instance.CurrentShow.TurnBasedGame;
            if (currentGame != null && currentGame.ShowedGameResults)
            {
                RequestState(targetState);
            }
            else
            {
                RequestShowRoundSummary(targetState, needTransit, InterstitialAdShowLocation.AfterSocialChallenge, InterstitialAdShowLocation.None);
            }
        }

        /// <summary>
        /// Shows the AfterPuzzleShare ad and reloads the same location for the next time.
        /// </summary>
        private void RequestPuzzleShareRoundSummary()
        {
            RequestShowRoundSummary(States.PuzzleShareRoundSummary, true, InterstitialAdShowLocation.AfterPuzzleShare, InterstitialAdShowLocation.AfterPuzzleShare);
        }

        /// <summary>
        /// Goes by the last round's puzzle type: StandardRound opens the summary, BonusRound does
        /// nothing here, and any other type is reported through WoFDebug.ThrowException.
        /// </summary>
        private void RequestStandardRoundSummary()
        {
            var puzzleType = Singleton<ShowService>.Instance.CurrentShow.LastRound.Puzzle.PuzzleType;
            if (puzzleType == PuzzleType.StandardRound)
            {
                RequestShowRoundSummary(States.StandardRoundSummary, true, InterstitialAdShowLocation.AfterStandard, InterstitialAdShowLocation.AfterWorldTourShow);
            }
            else if (puzzleType != PuzzleType.BonusRound)
            {
                WoFDebug.ThrowException($"Trying to go to a round summary that doesn't exist! Puzzle type: {puzzleType}");
            }
        }

        /// <summary>
        /// The interstitial is shown only when the state request reports success, so a rejected
        /// transition shows no ad.
        /// </summary>
        private void RequestShowRoundSummary(string targetState, bool needTransit, InterstitialAdShowLocation adLocation, InterstitialAdShowLocation locationToLoadAdFor)
        {
            RequestStateTransition(targetState, needTransit, (success) =>
            {
                if (success)
                {
                    ShowInterstitialAd(adLocation, locationToLoadAdFor);
                }
            });
        }

        /// <summary>
        /// After the ad flow calls back, the next ad location is preloaded unless it is None, then
        /// onFinish runs.
        /// </summary>
        private void ShowInterstitialAd(InterstitialAdShowLocation adLocation, InterstitialAdShowLocation locationToLoadAdFor, Action onFinish = null)
        {
            var adsService = Singleton<AdsService>.Instance;
            Action callback = delegate
            {
                if (locationToLoadAdFor != InterstitialAdShowLocation.None)
                {
                    Singleton<AdsService>.Instance.LoadInterstitialAd(locationToLoadAdFor);
                }

                onFinish.SafeCall();
            };

            adsService.ShowInterstitialAd(adLocation, null, callback, null);
        }

        /// <summary>
        /// With needTransit the state request is made inside a manual view transition; without it
        /// the request is immediate.
        /// </summary>
        private void RequestStateTransition(string targetState, bool needTransit, Action<bool> onComplete = null)
        {
            if (needTransit)
            {
                Singleton<ViewManager>.Instance.ManualTransition(delegate
                {
                    RequestState(targetState, onComplete);
                });
            }
            else
            {
                RequestState(targetState, onComplete);
            }
        }

		#region Story Mode Round Specific Methods
		/// <summary>
		/// Ends the summary's go-to-bonus popup: head-to-head goes to prize awarding, a fast
		/// tournament ends the show with no bonus, and anything else opens the bonus round.
		/// </summary>
		private void GotoBonusDidClose()
		{
			if (Singleton<ShowService>.Instance.CurrentShow.ShowType == ShowType.SocialChallenge)
			{
				BeginState(States.TurnBasedChallengePrizeAwarding);
			}
			else if (Singleton<ShowService>.Instance.CurrentShow.IsFastTournament)
			{
				// The set is hidden before the show ends because no bonus round will use it.
				SetShowSetActive(false);
				CompleteShow();
			}
			else
			{
				BeginState(States.BonusRound);
			}
		}

		/// <summary>
		/// Same routing as GotoBonusDidClose except the last case skips the bonus and moves on with
		/// AdvanceToNextRound.
		/// </summary>
		private void GotoBonusQuitted()
		{
			if (Singleton<ShowService>.Instance.CurrentShow.ShowType == ShowType.SocialChallenge)
			{
				BeginState(States.TurnBasedChallengePrizeAwarding);
			}
			else if (Singleton<ShowService>.Instance.CurrentShow.IsFastTournament)
			{
				SetShowSetActive(false);
				CompleteShow();
			}
			else
			{
				// AdvanceToNextRound calls IsThereNextRound, which moves past the skipped bonus
				// round; if no valid round follows, the show completes.
				AdvanceToNextRound();
			}
		}
		#endregion

		/// <summary>
		/// For PuzzleShareTossUp the &amp;&amp; short-circuits, so IsThereNextRound, which moves
		/// the show's current round, is never called. Example: with rounds standard, standard,
		/// bonus, the first summary advances to the second standard round and opens StandardRound.
		/// </summary>
		public void AdvanceToNextRound(bool delayShowEndTransition = false)
		{
			// Players past TutorialIntro2 who have not done BonusTutorial get both bonus tutorial
			// prompts marked complete here.
			if (Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.TutorialIntro2)
			&& !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.BonusTutorial))
			{
				Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.BonusTutorial);
				Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.BonusRoundOneOfTwo);
			}

			// There is no "Next round" for PuzzleShare!
			if (Singleton<ShowService>.Instance.CurrentShow.ShowType != ShowType.PuzzleShareTossUp && IsThereNextRound())
			{

				RoundBase roundBase = Singleton<ShowService>.Instance.CurrentShow.CurrentRound;
				// Only a standard next round opens a state here; a bonus round is opened from
				// GotoBonusDidClose instead.
				if (roundBase is StandardRound)
				{
					BeginState(States.StandardRound);
				}
			}
			else
			{
				// delayShowEndTransition is true only on the two-step path, where the end result
				// is held until FinishAdvanceToNextRound.
				CompleteShow(delayShowEndTransition);
			}
		}

		/// <summary>
		/// First half of the two-step advance. It clears any stale continuation, creates a fresh
		/// collector for CompleteShow to take a callback from, and then advances with the delayed
		/// show end.
		/// </summary>
		private void StartAdvanceToNextRound()
		{
			CachedShowEndCallback = null;
			// Set before AdvanceToNextRound; FinishAdvanceToNextRound sets it back to false after
			// the cached continuation runs.
			Singleton<ShowService>.Instance.UseCachedCurrentShow = true;
			ShowEndCallbackCollector = new CallbackCollector();
			AdvanceToNextRound(true);
		}

		/// <summary>
		/// Second half of the two-step advance; StartAdvanceToNextRound must have run first. The
		/// indicator covers the wait until the collector is ready, then the cached continuation
		/// runs and the cached-show flag is cleared.
		/// </summary>
		private void FinishAdvanceToNextRound()
		{
			WoFDebug.Assert(ShowEndCallbackCollector != null, "You should already called StartAdvanceToNextRound, why it's null?");
			Singleton<UIService>.Instance.ShowActivityIndicator("Saving Your Game");
			ShowEndCallbackCollector.SetReady(() =>
			{
				CachedShowEndCallback.SafeCall();
				Singleton<ShowService>.Instance.UseCachedCurrentShow = false;
				CachedShowEndCallback = null;
			});
		}

		/// <summary>
		/// Has a side effect: it advances the show's current round before testing it. It returns
		/// false for a missing show, for no further round, or for a bonus round the show is not
		/// valid for.
		/// </summary>
		private bool IsThereNextRound()
		{
			ShowModel currentShow = Singleton<ShowService>.Instance.CurrentShow;
			if (currentShow == null)
			{
				return false;
			}

			currentShow.AdvanceToNextRound();
			if (currentShow.CurrentRound == null)
			{
				return false;
			}

			if (currentShow.CurrentRound is BonusRound && !currentShow.IsValidForBonusRound())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Offline, the failure alert is shown now, or is cached for FinishAdvanceToNextRound on
		/// the delayed path. Online, the service for the show type ends the show, and the response
		/// goes to OnShowEnd either directly or through CachedShowEndCallback.
		/// </summary>
		private void CompleteShow(bool delayShowEndTransition = false)
		{
			if (!NetworkService.HasNetworkConnectivity)
			{
				if (delayShowEndTransition)
				{
					CachedShowEndCallback = delegate
					{
						CompleteShowFailed();
					};
				}
				else
				{
					CompleteShowFailed();
				}

				return;
			}

			// Direct path: the response goes straight to OnShowEnd.
			Action<Response<ShowEndResponseBase>> onComplete = OnShowEnd;

			if (delayShowEndTransition)
			{
				// Delayed path: needs the collector from StartAdvanceToNextRound. The response is
				// cached rather than handled, and the collector callback signals that it has
				// arrived.
				Action callback = ShowEndCallbackCollector.AddCallback();
				onComplete = delegate(Response<ShowEndResponseBase> response)
				{
					CachedShowEndCallback = delegate
					{
						OnShowEnd(response);
					};

					callback.SafeCall();
				};
			}
			else
			{
				Singleton<UIService>.Instance.ShowActivityIndicator("Saving Your Game");
			}

			// Fast and regular tournaments, head-to-head, and every other type each end through
			// their own service; head-to-head also passes whether the game is over.
			var show = Singleton<ShowService>.Instance.CurrentShow;
			switch (show.ShowType)
			{
				case ShowType.Tournament:
					if (show.IsFastTournament)
					{
						Singleton<TournamentService>.Instance.FinishFastTournament(onComplete, false);
					}
					else
					{
						Singleton<TournamentService>.Instance.FinishTournament(onComplete, false);
					}
					break;
				case ShowType.SocialChallenge:
					Singleton<SocialChallengeGamesService>.Instance.EndShow(show.TurnBasedGame, show.IsSocialChallengeGameOver, onComplete);
					break;
				default:
					Singleton<ShowService>.Instance.EndShow(onComplete);
					break;
			}
		}

		/// <summary>
		/// A missing error becomes a generic networking error. Retry ends the screen transition and
		/// calls CompleteShow without delay; cancel feeds a failed UserCancelledOperation response
		/// through OnShowCompleted and then abandons the game.
		/// </summary>
		private void CompleteShowFailed(Error error = null)
		{
			Error showError = error ?? Errors.General.NetworkingError;
			Singleton<UIService>.Instance.HideActivityIndicator();
			Singleton<AlertService>.Instance.AlertGenericNetworkErrorWithRetryDecision(showError, (response) =>
			{
				if (response.ButtonTypePressed == AlertButtonType.Accept)
				{
					Singleton<UIService>.Instance.EndScreenTransition(null, true);
					CompleteShow();
				}
				else
				{
					// Data is left null, so ChangeGameStateForShowEnd takes its fallback branch
					// and rebuilds a world tour response for the player's level.
					var userCancelResponse = new Response<ShowEndResponseBase>
					{
						IsSuccess = false,
						Error = Errors.General.UserCancelledOperation
					};
					OnShowCompleted(userCancelResponse);
					Singleton<ShowService>.Instance.AbandonGame();
				}
			});
		}

		/// <summary>
		/// Any response error goes to the retry alert instead of to the menus.
		/// </summary>
		private void OnShowEnd(Response<ShowEndResponseBase> response)
		{
			if (response.Error != null)
			{
				WoFDebug.LogError(string.Format("ShowEnd error\n{0}", response.Error.Message));
				CompleteShowFailed(response.Error);
				return;
			}
			OnShowCompleted(response);
		}

		// A wrapper for processing completed show.
		// Process meaning, tracking, displaying ads etc.
		private void OnShowCompleted(Response<ShowEndResponseBase> response)
		{
			Singleton<UIService>.Instance.HideActivityIndicator();

			// Streak levels are stored for analytics only when the response carries some.
			if (response.Data != null && !response.Data.StreakLevels.IsNullOrEmpty())
			{
				Singleton<AnalyticsService>.Instance.LastStreakLevels = response.Data.StreakLevels;
			}
			// Puzzle share shows skip the end-of-show interstitial and stop the music before
			// leaving.
			if (response.Data != null && response.Data.ShowType.EqualsAny(ShowType.PuzzleShareTossUp))
			{
				Singleton<AudioManager>.Instance.StopAllMusic();
				ChangeGameStateForShowEnd(response);
				return;
			}

			// Turn-based results leave without an interstitial; every other show, including a
			// failed response with no data, waits for the AfterWorldTourShow ad before the menu
			// change.
			var turnBasedGame = response.Data != null ? response.Data.TurnBasedGame : null;
			if (turnBasedGame != null)
			{
				ChangeGameStateForShowEnd(response);
			}
			else
			{
				// Non-turn-based shows play the AfterWorldTourShow interstitial before leaving, then
				// preload AfterStandard for the next show. The menu change waits for the ad callback.
				Singleton<AdsService>.Instance.ShowInterstitialAd(InterstitialAdShowLocation.AfterWorldTourShow,
					null, delegate
					{
						Singleton<AdsService>.Instance.LoadInterstitialAd(
							InterstitialAdShowLocation.AfterStandard);
						ChangeGameStateForShowEnd(response);
					});
			}
		}

		/// <summary>
		/// Stops audio first, then changes menus inside a screen transition by show type. Regular
		/// tournaments are finished on the server with true before their menu opens, head-to-head
		/// games are forfeited, and other types are ended with true while ignoring the response.
		/// </summary>
		private void AbandonShow()
		{
			Singleton<AudioManager>.Instance.StopAllAudio();
			Singleton<UIService>.Instance.StartScreenTransition(delegate
			{
				ShowModel show = Singleton<ShowService>.Instance.CurrentShow;

				if (show != null)
				{
					if (show.ShowType == ShowType.Tournament)
					{
						if (show.IsFastTournament)
						{
							GameManager.Instance.BeginTournamentMenuFromShowAbort(null, show.FastPlayTierId);
						}
						else
						{
							Singleton<UIService>.Instance.ShowActivityIndicator("Loading", true);
							// The menu opens only after FinishTournament calls back, and the
							// activity indicator covers that wait.
							Singleton<TournamentService>.Instance.FinishTournament(delegate(Response<ShowEndResponseBase> finishTournamentResponse)
							{
								Singleton<UIService>.Instance.HideActivityIndicator();
								GameManager.Instance.BeginTournamentMenuFromShowAbort(show.TournamentId, null);
							}, true);
						}
					}
					else if (show.ShowType == ShowType.SocialChallenge)
					{
						Singleton<SocialChallengeGamesService>.Instance.ForfeitCurrentGame(null);
						GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DontTrack);
					}
					else if (show.ShowType == ShowType.PuzzleShareTossUp)
					{
						GameManager.Instance.BeginPuzzleShareMenuFromShowEnd(show, null);
					}
					else
					{
						// other show types we want to update state as well (so we lazily ignore the show end response)
						Singleton<ShowService>.Instance.EndShow(delegate
						{
						}, true);

						// Special destinations return to their own menu by state name; the rest
						// return to the world tour at the show's location.
						if (show.ShowType == ShowType.SpecialDestination)
						{
							GameManager.Instance.RequestState("SpecialDestinationMenu");
						}
						else
						{
							GameManager.Instance.BeginWorldTourMenuFromGiveUp(show.Show.LocationId);	
						}
					}
				}
				else
				{
					GameManager.Instance.BeginWorldTourMenuFromGiveUp(null);
				}

				Singleton<UIService>.Instance.EndScreenTransition(null, false);

				// CurrentShow is read again after the menu change; round end is tracked only if a
				// show and round remain.
				ShowModel current = Singleton<ShowService>.Instance.CurrentShow;
				if (current != null && current.CurrentRound != null)
				{
					AnalyticsGameInfoManager.Instance.TrackRoundEnd(Singleton<ShowService>.Instance.CurrentShow);
				}
			}, UIService.ScreenTransitionType.Default, true, false);
		}

		/// <summary>
		/// Routes to a menu by the response's show type, passing PreviousShow where the menu needs
		/// the finished show. Fast tournaments go to the event lobby, head-to-head goes to the
		/// games list (with the results when the game is over), and world tour shows go to the map.
		/// </summary>
		private void ChangeGameStateForShowEnd(Response<ShowEndResponseBase> response)
		{
			ShowModel prevShow = Singleton<ShowService>.Instance.PreviousShow;
			if (response.Data != null && response.Data.ShowType == ShowType.Tournament)
			{
				//tournament results screen
				var fastPlayTierId = response.Data.FastPlayTierId;
				if (fastPlayTierId != null)
				{
					GameManager.Instance.BeginEventLobbyForTournamentMenu();
				}
				else
				{
					GameManager.Instance.BeginTournamentMenuFromShowEnd(prevShow, response);
				}
			}
			else if (response.Data != null && response.Data.ShowType == ShowType.SocialChallenge)
			{
				var tbg = response.Data.TurnBasedGame;
				if (tbg.IsGameOver)
				{
					GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DontTrack, response.Data);
				}
				else
				{
					GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DontTrack);
				}
			}
			else if (response.Data != null && response.Data.ShowType == ShowType.PuzzleShareTossUp)
			{
				GameManager.Instance.BeginPuzzleShareMenuFromShowEnd(prevShow, response);
			}
			else
			{
				// A failed response, such as a cancelled retry, carries no usable data, so a world
				// tour end at the location for the player's achievement level, with no prizes,
				// stands in for it.
				if (!response.IsSuccess)
				{
					AchievementResponse data = Singleton<AchievementService>.Instance.AchievementData;
					WoFDebug.Assert(data != null, "AchievementData should exist during the show, why you don't have it?");
					LocationInfo locationToResetTo = Singleton<InventoryManager>.Instance.GetLocationForLevel(data.Level);

					response = new Response<ShowEndResponseBase>
					{
						Data = new ShowEndResponse
						{
							ShowType = ShowType.WorldTourRandom,
							LocationId = locationToResetTo.Location.Id,
							PrizesWon = new List<MeldeVex.Common.Models.Game.Prize>()
						}
					};
				}
				GameManager.Instance.BeginWorldTourMenuFromShowEnd(prevShow, response);
			}
			// Every branch ends the screen transition begun earlier in the show-end flow.
			Singleton<UIService>.Instance.EndScreenTransition(null, false);
		}
	}
}
