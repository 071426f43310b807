/*
 * Drives the tournament details screen. Init stores the header, any prizes from a show result and
 * a tutorial flag. ViewDidLoad then builds the view and its help, friends and avatar children, and
 * asks the tournament service for details unless cached data from a show end is enough.
 * ViewWillAppear creates two timers: one counts down playing time and one counts to the header's
 * End once entry has closed. ViewDidAppear wires the view's buttons and registers for domain
 * events, and the disappear methods undo these subscriptions. Navigation raises PopViewController
 * with a callback that raises the next event.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    using System;
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;

	using MeldeVex.Client.Assets.Scripts.Components.Help;
	using MeldeVex.Client.Assets.Scripts.Components.Pat;
    using MeldeVex.Client.Assets.Scripts.Components.PatSays;
	using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboardRewards;
    using MeldeVex.Client.Assets.Scripts.Constants;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Managers;
	using MeldeVex.Client.Assets.Scripts.Services.Analytics;
	using MeldeVex.Client.Assets.Scripts.Services.Networking;
	using MeldeVex.Client.Assets.Scripts.Services.Rewards;
	using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
	using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
	using MeldeVex.Client.Assets.Scripts.Services.UI;
	using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
	using MeldeVex.Common;
	using MeldeVex.Common.Models.Game;
	using MeldeVex.Common.Models.Shows;
    using MeldeVex.Common.Models.Tournaments;
	using MeldeVex.Common.Models.Tutorial;
	using TorneVik.Client.Services;
	using TorneVik.Common;

	using TournamentType = TorneVik.Common.TournamentType;

	public class TournamentDetailsViewController : ViewController, IDomainEventHandler,
        IStackViewController, IDomainEventHandler<TournamentHeaderUpdatedEvent>
	{
		public event EventHandler<PopViewControllerEventArgs> PopViewController;
		public event EventHandler<GoToLeaderboardRewardsEventArgs> GoToLeaderboardRewards;
		public event EventHandler<BasicTournamentInfoEventArgs> GoToTournamentLeaderboards;
		public event EventHandler<BasicTournamentInfoEventArgs> TournamentReset;

		/// <summary>
		/// Number of finished shows at which a premium player coming from a show end gets the rank
		/// prompt; the count must match exactly, so a fourth show does not repeat the prompt.
		/// </summary>
		private const int ShowsFinishedBeforePatPrompt = 3;
		private HelpButtonViewController HelpButtonVC { get; set; }
		private PlayerViewController PlayerVC { get; set; } 
		private TournamentFriendsViewController FriendVC { get; set; }
		private TournamentHeader TournamentHeader { get; set; }
		private List<Prize> PrizesWon { get; set; } 
		private bool FromShowEnd { get; set; }
		private TournamentTimer Timer { get; set; }
		private DateTimeTimerModel TournamentEntryClosedTimer { get; set; }
		private bool SuppressShowTutorial { get; set; }

		override public NavigationContentType NavigationContentType
		{
			get { return NavigationContentType.ClaimControl; }
		}

		override public NavigationHeaderStateRequest GetHeaderStateRequest()
		{
			return new NavigationHeaderStateRequest(HeaderConfig.Collapsed(), true);
		}

        private bool IsPremium
        {
            get
            {
                // A null header counts as not premium, so the tutorial and prompt checks don't
                // throw.
                return TournamentHeader != null && TournamentHeader.Type == TournamentType.Premium;
            }
        }

		/// <summary>
		/// Must run before the view loads, because ViewDidLoad reads TournamentHeader.Type and Id.
		/// A null showResponse means the screen was opened outside a show end, so FromShowEnd is
		/// false and PrizesWon is null.
		/// </summary>
		public void Init(TournamentHeader header, ShowEndResponseBase showResponse, bool suppressShowTutorial)
		{
			TournamentHeader = header;
			PrizesWon = showResponse == null || showResponse.PrizesWon == null ? null : showResponse.PrizesWon.ToList();
			FromShowEnd = showResponse != null;
			SuppressShowTutorial = suppressShowTutorial;
		}

		protected override void ViewDidLoad()
		{
			var tournamentVC = GetView<TournamentDetailsView>();
            // Won items are shown only when arriving from a show end with at least one prize.
            bool showItemsWon = FromShowEnd && !PrizesWon.IsNullOrEmpty();
		    tournamentVC.Init(showItemsWon);
			tournamentVC.TournamentType = TournamentHeader.Type;
			// If a request is sent, its response arrives later through UpdateTournamentInfo.
			RequestTournamentInfo();

			HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(tournamentVC.HelpButtonSpawnContainer.transform);
            HelpButtonVC.Setup(HelpShiftSettings.TournamentsDetailId, tournamentVC.HelpButtonSpawnContainer);

			FriendVC = this.InstantiateChildUiViewController<TournamentFriendsViewController>(tournamentVC.FacebookSpawnTransform);
			FriendVC.Init(TournamentHeader.Id);

            CreateAndShowPlayerAvatar();
		}

		protected override void ViewWillAppear()
		{
			TournamentEntryClosedTimer = new DateTimeTimerModel(" : ");
			TournamentEntryClosedTimer.TimerTick += TournamentEndedTimerTickHandler;
			TournamentEntryClosedTimer.TimerExpired += TournamentEndedTimerExpiredHandler;
			// Runs after the closed-entry timer exists, so that CloseTournament, reached through
			// UpdateTournamentInfo with a cached response, can start that countdown instead of
			// skipping it on the null check.
			ShowTournamentEntryView();

			// A new timer is created on each appearance, and ViewDidDisappear unsubscribes from
			// it, so appear and disappear calls must stay paired.
			Timer = new TournamentTimer(TournamentHeader);
			Timer.TimerTick += TimerTickHandler;
			Timer.TimerExpired += TimerExpiredHandler;
		}

		protected override void ViewDidAppear()
		{
			var tournamentVC = GetView<TournamentDetailsView>();
			tournamentVC.BackButtonPressed += BackButtonPressedHandler;
			tournamentVC.PlayButtonPressed += PlayButtonPressedHandler;
			tournamentVC.LeaderboardButtonPressed += LeaderboardButtonPressedHandler;
			tournamentVC.MorePrizesButtonPressed += LeaderboardRewardsPressedHandler;

			if (!SuppressShowTutorial)
			{
				ShowTutorialPrompts();
			}

			tournamentVC.AllowStartAnimation = true;
            // Header update events are handled only while the screen is visible; ViewWillDisappear
            // unregisters first.
            DomainEvents.RegisterDomainEventHandler(this);
		}

		protected override void ViewWillDisappear()
		{
            DomainEvents.UnregisterDomainEventHandler(this);
			// Closes any tutorial prompt still open so it does not stay up after this screen goes
			// away.
			Singleton<TutorialService>.Instance.HidePrompt(null);
			var tournamentVC = GetView<TournamentDetailsView>();
			tournamentVC.BackButtonPressed -= BackButtonPressedHandler;
            tournamentVC.PlayButtonPressed -= PlayButtonPressedHandler;
			tournamentVC.LeaderboardButtonPressed -= LeaderboardButtonPressedHandler;
			tournamentVC.MorePrizesButtonPressed -= LeaderboardRewardsPressedHandler;

			tournamentVC.Reset();

			// Hides the loading indicator that ShowTournamentEntryView shows when no cached
			// response exists and none has arrived yet.
			Singleton<UIService>.Instance.HideActivityIndicator();
		}

		protected override void ViewDidDisappear()
		{
			Timer.TimerTick -= TimerTickHandler;
			Timer.TimerExpired -= TimerExpiredHandler;
			TournamentEntryClosedTimer.TimerTick -= TournamentEndedTimerTickHandler;
			TournamentEntryClosedTimer.TimerExpired -= TournamentEndedTimerExpiredHandler;
		}

		private void ShowTournamentEntryView()
		{
			var tournamentDetailsView = GetView<TournamentDetailsView>();
			// A cached response is applied at once. Otherwise play stays disabled and a loading
			// indicator shows until RequestTournamentInfo's callback calls UpdateTournamentInfo.
			if (Singleton<TournamentService>.Instance.Tournaments.ContainsKey(TournamentHeader.Id))
			{
				UpdateTournamentInfo(Singleton<TournamentService>.Instance.Tournaments[TournamentHeader.Id]);
			}
			else
			{
				tournamentDetailsView.SetPlayButtonEnabled(false);
				tournamentDetailsView.TournamentHeader = TournamentHeader;
				Singleton<UIService>.Instance.ShowActivityIndicator("Loading Tournament");
			}
		}

		private void UpdateTournamentInfo(GetTournamentResponse response)
		{
			var tournamentDetailsView = GetView<TournamentDetailsView>();

			// Guards against a network callback arriving after the view is gone.
			if (tournamentDetailsView == null)
			{
				return;
			}

			tournamentDetailsView.TournamentResponse = response;

			var player = response.TournamentPlayer;

			if (player != null && FromShowEnd && IsPremium)
			{
				// Example: premium tournament, third score just recorded, rank 5 gives the prompt
				// "ranked 5". With no rank yet, nothing is shown.
				if (player.Scores.Count == ShowsFinishedBeforePatPrompt && player.Rank.HasValue)
				{
					ShowPatPrompt(player.Rank.Value);
				}
			}

			// Once the tournament is no longer playable, entry is marked closed and the countdown
			// to End starts.
			if (!TournamentService.IsTournamentTimePlayable(response.TournamentHeader))
			{
				CloseTournament();
			}

			Singleton<UIService>.Instance.HideActivityIndicator();
			Singleton<AnalyticsService>.Instance.TrackTournamentHubEntry(response);
		}

		private void CloseTournament()
		{
			var view = GetView<TournamentDetailsView>();

            if (view == null)
            {
                return;
            }

			view.SetTournamentEntryClosed(true);
			// The countdown starts only when the header has an End and the timer has been created.
			// TimerExpiredHandler also comes through here.
			if (TournamentHeader.End.HasValue && TournamentEntryClosedTimer != null)
			{
				TournamentEntryClosedTimer.Start(TournamentHeader.End.Value);
			}
		}

        public void ShowTutorialPrompts()
        {
            if (TournamentHeader == null)
            {
                return;
            }

            var tournamentDetailsView = GetView<TournamentDetailsView>();
            var showsPlayed = Singleton<TournamentService>.Instance.ShowsPlayed(TournamentHeader.Id);

            // After the first show, a two-step chain runs: finishing prompt 1 shows prompt 2, and
            // finishing prompt 2 clears IsTutorialShowing and marks the prompt complete so it
            // never reappears. For any other count, the premium-entry prompt is shown once.
            if (showsPlayed == 1)
            {
                var hasSeenTournamentPrompt = Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.TournamentDetails);

                if (!hasSeenTournamentPrompt)
                {
                    tournamentDetailsView.IsTutorialShowing = true;

                    Action onComplete = () =>
                    {
                        tournamentDetailsView.IsTutorialShowing = false;
                        Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.TournamentDetails);
                    };

                    Action showSecondPrompt = () =>
                    {
                        Singleton<TutorialService>.Instance.ShowPrompt("Tut_ShowTournamentDetail_2",
                            onComplete);
                    };

                    Singleton<TutorialService>.Instance.ShowPrompt("Tut_ShowTournamentDetail_1",
                        showSecondPrompt);
                }
            }
            else if (IsPremium && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.EnteredPremiumTournament))
            {
                tournamentDetailsView.IsTutorialShowing = true;

                Action onComplete = () =>
                {
                    tournamentDetailsView.IsTutorialShowing = false;
                    Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.EnteredPremiumTournament);
                };
                Singleton<TutorialService>.Instance.ShowPrompt("Tut_FirstPremiumTournament", onComplete);
            }
        }

		private void RequestTournamentInfo()
		{
			// After a show end, cached data is taken as current and no request is sent. Handle
			// clears FromShowEnd, so a header update always fetches again.
			if (FromShowEnd && 
			    Singleton<TournamentService>.Instance.Tournaments.ContainsKey(TournamentHeader.Id))
			{
				return;
			}
			Singleton<TournamentService>.Instance.GetTournament(TournamentHeader.Id,
				(response, error) =>
				{
					if (error != null)
					{
						// Errors are raised as a domain event; the loading indicator stays until
						// ViewWillDisappear hides it.
						DomainEvents.Raise(new NetworkRequestFailEvent(error));
					}
					else if (response != null)
					{
						UpdateTournamentInfo(response);
					}
				});
		}

        private void CreateAndShowPlayerAvatar()
        {
			var tournamentDetailsView = GetView<TournamentDetailsView>();
            ResizeChildren = true;

            // The avatar child is created only once per controller, at the spawn container's
            // depth.
            if (PlayerVC == null)
            {
                PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(tournamentDetailsView.PlayerAvatarSpawnContainer.transform);
                PlayerVC.DeferRemovalUntilParentDidDisappear = true;
                PlayerVC.BaseDepth = tournamentDetailsView.PlayerAvatarSpawnContainer.depth;
				PlayerVC.UpdatePlayerAvatar();
            }
        }

		private void ShowPatPrompt(long rank)
		{
			String description = String.Format("Congratulations, you're currently ranked {0}! Play again to improve your lowest show score", rank);
			PatSaysViewController.ShowPatSays(PatAssetHelper.PatSpriteType.ThumbsUp, description);
		}

		private void BackButtonPressedHandler(object sender, EventArgs args)
		{
			// The pop request carries a callback that returns the game to its root state.
			PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(()=>
			{
			    GameManager.Instance.ReturnToRootState();
			}));
		}

		private void PlayButtonPressedHandler(object sender, PlayButtonPressedEventArgs args)
		{
            // Uses the response carried by the view's button args, not a field of this controller.
            Singleton<TournamentService>.Instance.PurchaseAndEnterTournamentShow(args.TournamentResponse);
		}

		private void LeaderboardButtonPressedHandler(object sender, EventArgs args)
		{
			PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(() =>
			{
				GoToTournamentLeaderboards.InvokeIfNotNull(this, new BasicTournamentInfoEventArgs(TournamentHeader));
			}));
		}

		private void LeaderboardRewardsPressedHandler(object sender, EventArgs args)
		{
			PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(() =>
			{
				GoToLeaderboardRewards.InvokeIfNotNull(this,
					new GoToLeaderboardRewardsEventArgs(TournamentHeader,
						TournamentLeaderboardRewardsViewController.GoBackType.TournamentDetails));
			}));
		}

		private void TimerTickHandler(object sender, EventArgs args)
		{
			var tournamentDetailsView = GetView<TournamentDetailsView>();

			// Each tick pushes the running state and the formatted remaining time to the view.
			tournamentDetailsView.SetTournamentTime(Timer.IsRunning, Timer.FormattedTimeRemaining());
		}

		private void TimerExpiredHandler(object sender, EventArgs args)
		{
			var tournamentDetailsView = GetView<TournamentDetailsView>();
			CloseTournament();
		}

		private void TournamentEndedTimerTickHandler(object sender, EventArgs e)
		{
			var tournamentDetailsView = GetView<TournamentDetailsView>();
			// Example: End is 90 seconds away, which is 1.5 minutes, rounded up to 2; End 10
			// seconds away gives 1.
			if (TournamentHeader.End.HasValue)
			{
				//round up to one minute so we don't display '0 min left' before transitioning to the leaderboard screen
				int minutes = (int)Math.Ceiling((TournamentHeader.End.Value - DateTime.UtcNow).TotalMinutes);
				tournamentDetailsView.UpdateTournamentEntryClosedLabel(minutes);
			}
		}

		private void TournamentEndedTimerExpiredHandler(object sender, EventArgs e)
		{
			// When the closed countdown reaches End, the screen pops and TournamentReset is raised
			// with the current header.
			PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(() =>
			{
				TournamentReset.InvokeIfNotNull(this, new BasicTournamentInfoEventArgs(TournamentHeader));
			}));
		}

        public void Handle(TournamentHeaderUpdatedEvent evt)
        {
            // Only events for this tournament's Id apply. The new header replaces the old one, and
            // clearing FromShowEnd makes RequestTournamentInfo fetch instead of returning early on
            // cached data.
            if (evt.Header.Id == TournamentHeader.Id)
            {
                TournamentHeader = evt.Header;
                FromShowEnd = false;
                RequestTournamentInfo();
            }
        }
	}
}
