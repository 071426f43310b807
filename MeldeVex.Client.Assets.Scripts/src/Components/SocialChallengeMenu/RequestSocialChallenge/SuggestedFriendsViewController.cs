/*
 * Drives the suggested-friend card. It picks the state to show from the social challenge games
 * service, fills the child player and rank controllers, and turns swipe decisions into a new game
 * or a dismissal. ViewDidLoad builds the countdown timer and waits for a meta-game status; a
 * non-null status leads to creating the child controllers two deferred frames later, loading the
 * current suggested user and making the view visible. ViewDidAppear and ViewWillDisappear pair up
 * the subscriptions to the view's events and to SuggestedUsersUpdatedEvent.
 * LoadCurrentSuggestedUser is the shared path used after load, on domain updates, after a failed
 * game creation and when the user enables suggestions.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.SwipeSelector;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models;
using MeldeVex.Common.Models.HeadToHead;
using MeldeVex.Common.Models.SuggestedUsers;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge
{
    public class SuggestedFriendsViewController : ViewController, IDomainEventHandler,
        IDomainEventHandler<SuggestedUsersUpdatedEvent>
    {
        /// <summary>
        /// Raised from ChangeState on each state assignment, including ones the view ignores as
        /// unchanged.
        /// </summary>
        public event EventHandler CurrentSuggestedFriendChanged;

        /// <summary>
        /// Raised when SetViewIsVisible completes after the child controllers are created.
        /// </summary>
        public event EventHandler ViewDidBecomeVisibleEvent;

        #region public interface

        /// <summary>
        /// Logs and returns Vector3.zero when the view is not loaded; otherwise the anchor follows
        /// the view's current state.
        /// </summary>
        public Vector3 WidgetBottomAnchorPoint
        {
            get
            {
                var view = GetView<SuggestedFriendsView>();

                if (view == null)
                {
                    WoFDebug.LogError("Don't call this when view is not initialized!");
                    return Vector3.zero;
                }

                return view.GlobalBottomAnchorPoint;
            }
        }

        public bool IsTutorialShown { get; set; }

        /// <summary>
        /// Write-only; the assignment is skipped when the view is invalid or destroyed.
        /// </summary>
        internal bool IsSwipeSelectorEnabled
        {
            set
            {
                var view = GetView<SuggestedFriendsView>();
                if (view.IsInvalidOrDestroyed() == false)
                {
                    view.IsSwipeSelectorEnabled = value;
                }
            }
        }

        /// <summary>
        /// Asked of the service on each read, so one LoadCurrentSuggestedUser call can query it
        /// twice.
        /// </summary>
        private DateTime? NextSuggestedFriendsTime
        {
            get
            {
                return Singleton<SocialChallengeGamesService>.Instance.GetSuggestedUsersNextRefreshTime();
            }
        }

        #endregion public interface

        private SuggestedUser CurrentSuggestedUser { get; set; }

        private PlayerViewController SuggestedFriendPlayerVC { get; set; }

        private SuggestedFriendsRankViewController SuggestedFriendsRankVC { get; set; }

        private DateTimeTimerModel Timer { get; set; }

        private InputBlockerViewController InputBlockerVC { get; set; }

        #region view lifecycle

        /// <summary>
        /// Re-reads the current suggested user; when the service has one, the child controllers
        /// from InstantiateChildrenVCs must already exist.
        /// </summary>
        public void InitFirstSuggestedUser()
        {
            LoadCurrentSuggestedUser();
        }

        protected override void ViewDidLoad()
        {
            ResizeChildren = true;
            IsSwipeSelectorEnabled = false;

            // Counts down in hours with the given separator; each tick rewrites the view's timer
            // label and expiry switches the state to Disabled.
            Timer = new DateTimeTimerModel(TimeUnit.Hour, " : ");
            Timer.TimerExpired += TimerExpiredHandler;
            Timer.TimerTick += TimerTickHandler;

            // A null status returns here, so no child controllers are built and the view is not
            // made visible.
            Singleton<SocialChallengeLeaderboardsService>.Instance.GetMetaGameStatusUpdated(metaGameStatus =>
                {
                    if (metaGameStatus == null)
                    {
                        return;
                    }

                    InstantiateChildrenVCs(() =>
                        {
                            LoadCurrentSuggestedUser();
                        });
                });
        }

        /// <summary>
        /// Two nested DeferToEndOfNextFrame calls put the work two frame ends later. The player
        /// controller goes under the view's PlayerContainer at depth 20 and the rank controller
        /// under TraitContainer, and both defer removal until this parent disappears. onComplete
        /// runs before the view is made visible, so the first suggested user is loaded before
        /// ViewDidBecomeVisibleEvent fires.
        /// </summary>
        private void InstantiateChildrenVCs(Action onComplete)
        {
            GameManager.Instance.DeferToEndOfNextFrame(() =>
            {
                GameManager.Instance.DeferToEndOfNextFrame(()=>
                   {

                var view = GetView<SuggestedFriendsView>();

                SuggestedFriendPlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(
                    view.PlayerContainer);
                SuggestedFriendPlayerVC.Init(null, badgeMode: PlayerViewBadgeMode.SocialChallengeLeaderBoard,
                    openContext: MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.SuggestedFriend);

                SuggestedFriendPlayerVC.BaseDepth = 20;
                SuggestedFriendPlayerVC.DeferRemovalUntilParentDidDisappear = true;
                SuggestedFriendPlayerVC.AllowChat = true;

                SuggestedFriendsRankVC =
                    this.InstantiateChildUiViewController<SuggestedFriendsRankViewController>(view.TraitContainer);
                SuggestedFriendsRankVC.DeferRemovalUntilParentDidDisappear = true;

                    onComplete.SafeCall();

                    SetViewIsVisible(true, true, () => ViewDidBecomeVisibleEvent.InvokeIfNotNull(this));
                });
            });
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SuggestedFriendsView>();
            view.SwipeSelectorTapped += SwipeSelectionTappedHandler;
            view.SwipeSelectionBegan += SwipeSelectionBeganHandler;
            view.SwipeSelectionComplete += SwipeSelectionCompleteHandler;
            view.EnableSuggestedFriends += EnableSuggestedFriendsHandler;
            view.SwipeSelectorPressed += SwipeSelectorPressedHandler;
            view.SwipeSelectorReleased += SwipeSelectorReleasedHandler;

            DomainEvents.RegisterDomainEventHandler<SuggestedUsersUpdatedEvent>(this);
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SuggestedFriendsView>();
            view.SwipeSelectorTapped -= SwipeSelectionTappedHandler;
            view.SwipeSelectionBegan -= SwipeSelectionBeganHandler;
            view.SwipeSelectionComplete -= SwipeSelectionCompleteHandler;
            view.EnableSuggestedFriends -= EnableSuggestedFriendsHandler;
            view.SwipeSelectorPressed -= SwipeSelectorPressedHandler;
            view.SwipeSelectorReleased -= SwipeSelectorReleasedHandler;

            Timer.TimerExpired -= TimerExpiredHandler;
            Timer.TimerTick -= TimerTickHandler;

            DomainEvents.UnregisterDomainEventHandler<SuggestedUsersUpdatedEvent>(this);
        }

        #endregion view lifecycle

        #region private

        /// <summary>
        /// Reads the current suggested user and starts the countdown when a refresh time exists and
        /// the timer is idle. States are chosen in order: SuggestedUsersEnabled false gives
        /// Disabled, a current user gives Available, no user but a refresh time gives NotAvailable,
        /// and anything else gives Disabled. Example: enabled, no user, refresh time set gives
        /// NotAvailable with the countdown running. The state goes through ChangeState and is also
        /// returned for callers that check it.
        /// </summary>
        private SuggestedFriendsView.SuggestedFriendsState LoadCurrentSuggestedUser()
        {
            SuggestedFriendsView.SuggestedFriendsState newState;

            var view = GetView<SuggestedFriendsView>();

            CurrentSuggestedUser = Singleton<SocialChallengeGamesService>.Instance.GetCurrentSuggestedUser();

            if (NextSuggestedFriendsTime != null)
            {
                if (Timer.IsRunning == false)
                {
                    Timer.Start(NextSuggestedFriendsTime.Value);
                }
            }

            if (Singleton<SocialChallengeGamesService>.Instance.SuggestedUsersEnabled == false)
            {
                newState = SuggestedFriendsView.SuggestedFriendsState.Disabled;
            }
            else if (CurrentSuggestedUser != null)
            {
                // Fills both child controllers and reactivates the player container, which the
                // view hid when the last swipe completed. Swiping stays off until the intro
                // animation's completion callback turns it back on.
                SuggestedFriendPlayerVC.ChangePlayer(CurrentSuggestedUser);

                SuggestedFriendsRankVC.SuggestedUser = CurrentSuggestedUser;

                newState = SuggestedFriendsView.SuggestedFriendsState.Available;

                view.PlayerContainer.SafeActivate();
                view.PlayerName = CurrentSuggestedUser.SafeDisplayName();

                IsSwipeSelectorEnabled = false;
                view.AnimateNewSuggestedPlayer(() => { IsSwipeSelectorEnabled = true; });
            }
            else if (NextSuggestedFriendsTime != null)
            {
                newState = SuggestedFriendsView.SuggestedFriendsState.NotAvailable;
            }
            else
            {
                newState = SuggestedFriendsView.SuggestedFriendsState.Disabled;
            }

            ChangeState(newState);
            return newState;
        }

        /// <summary>
        /// Requests a game against the current user by name. The callback hides the activity
        /// indicator shown when a positive swipe began. A non-null game opens the show and
        /// dismisses that user; a null game reloads the current user, which brings the hidden card
        /// back.
        /// </summary>
        private void CreateGame()
        {
            var request = new TurnBasedGameCreateRequest()
            {
                OpponentName = CurrentSuggestedUser.Name,
                StartContext = StartContext.PromotedBuddy
            };

            Singleton<SocialChallengeGamesService>.Instance.CreateGame(request, AnalyticsStartContext.PromotedBuddy, game =>
                {
                    Singleton<UIService>.Instance.HideActivityIndicator();

                    if (game != null)
                    {
                        GameManager.Instance.CreateSocialChallengeShow(game);
                        Singleton<SocialChallengeGamesService>.Instance.DismissCurrentSuggestedUser();
                    }
                    else
                    {
                        LoadCurrentSuggestedUser();
                    }
                });
        }

        /// <summary>
        /// Sets the view state and raises CurrentSuggestedFriendChanged.
        /// </summary>
        private void ChangeState(SuggestedFriendsView.SuggestedFriendsState state)
        {
            var view = GetView<SuggestedFriendsView>();
            view.SuggestedFriendAvailability = state;
            CurrentSuggestedFriendChanged.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Acts only on a change. Blocking with no blocker present raises this controller's
        /// BasePanelDepth to 7004 and creates an InputBlockerViewController child, given BaseDepth
        /// 7100 while the tutorial is shown. Unblocking removes it and sets BasePanelDepth back to
        /// 2, and repeated press or release calls do nothing.
        /// </summary>
        private void SetInputBlockingEnabled(bool isBlocked)
        {
            if (isBlocked && InputBlockerVC == null)
            {
                BasePanelDepth = 7004;
                InputBlockerVC = this.InstantiateChildUiViewController<InputBlockerViewController>();

                if (IsTutorialShown)
                {
                    InputBlockerVC.BaseDepth = 7100;
                }
            }
            else if (!isBlocked && InputBlockerVC != null)
            {
                RemoveChild(InputBlockerVC);
                InputBlockerVC = null;
                BasePanelDepth = 2;
            }
        }

        #endregion private

        /// <summary>
        /// Skips the reload while the selector is being dragged, or when the shown user's id equals
        /// the service's current suggested user id; in every other case, including no user shown,
        /// it reloads.
        /// </summary>
        public void Handle(SuggestedUsersUpdatedEvent evt)
        {
            var view = GetView<SuggestedFriendsView>();

            if ((view != null && view.IsSwipeSelectorInUse) ||
                (CurrentSuggestedUser != null&& CurrentSuggestedUser.UserId == Singleton<SocialChallengeGamesService>.Instance.CurrentSuggestedUserId))
            {
                return;
            }

            LoadCurrentSuggestedUser();
        }

        #region domain events

        /// <summary>
        /// Expiry sets Disabled whether or not a user is shown.
        /// </summary>
        private void TimerExpiredHandler(object sender, EventArgs args)
        {
            ChangeState(SuggestedFriendsView.SuggestedFriendsState.Disabled);
        }

        private void TimerTickHandler(object sender, EventArgs args)
        {
            var view = GetView<SuggestedFriendsView>();
            view.TimerString = Timer.FormattedTimeRemaining();
        }

        #endregion domain events

        #region ui events

        /// <summary>
        /// Opens the shown user's profile only when no tutorial is shown and a user is loaded.
        /// </summary>
        private void SwipeSelectionTappedHandler(object sender, EventArgs eventArgs)
        {
            if (!IsTutorialShown)
            {
                if (CurrentSuggestedUser != null)
                {
                    Singleton<PlayerProfileManager>.Instance.OpenPlayerProfile(CurrentSuggestedUser.UserId, MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.PromotedBuddy);
                }
            }
        }

        /// <summary>
        /// Only a positive decision shows the activity indicator; CreateGame's callback hides it.
        /// </summary>
        private void SwipeSelectionBeganHandler(object sender, SwipeSelectionDecisionEventArgs args)
        {
            if (args.DecisionIsPositive)
            {
                Singleton<UIService>.Instance.ShowActivityIndicator("Preparing Show Set", true, false);
            }
        }

        /// <summary>
        /// The decision is acted on inside the tutorial prompt's hide callback: positive creates a
        /// game, negative dismisses the current suggested user.
        /// </summary>
        private void SwipeSelectionCompleteHandler(object sender, SwipeSelectionDecisionEventArgs args)
        {
            Singleton<TutorialService>.Instance.HidePrompt(() =>
                {
                    if (args.DecisionIsPositive)
                    {
                        CreateGame();
                    }
                    else
                    {
                        Singleton<SocialChallengeGamesService>.Instance.DismissCurrentSuggestedUser();
                    }
                });
        }

        /// <summary>
        /// With the flag set to true, Disabled can only come from the last branch of
        /// LoadCurrentSuggestedUser, meaning there is no user and no refresh time, and that is
        /// logged as an error.
        /// </summary>
        private void EnableSuggestedFriendsHandler(object sender, EventArgs args)
        {
            Singleton<SocialChallengeGamesService>.Instance.SuggestedUsersEnabled = true;

            var state = LoadCurrentSuggestedUser();

            if (state == SuggestedFriendsView.SuggestedFriendsState.Disabled)
            {
                WoFDebug.LogError("SuggestedFriendsState is Disabled ensure everything is configured correctly.");
            }
        }

        /// <summary>
        /// Press and release from the selector bracket a drag with an input blocker.
        /// </summary>
        private void SwipeSelectorPressedHandler(object sender, EventArgs arg)
        {
            SetInputBlockingEnabled(true);
        }

        private void SwipeSelectorReleasedHandler(object senders, EventArgs arg)
        {
            SetInputBlockingEnabled(false);
        }

        #endregion ui events
    }
}
