using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    /// <summary>
    /// Lists the player's head-to-head games in two tables keyed by game id, pending results and
    /// active games, plus the suggested friend and weekly progress widgets. A game id sits in at
    /// most one of the two dictionaries, since RemoveEntry runs before every card is rebuilt.
    /// </summary>
    public class SocialChallengePlayScrollViewController : SocialChallengeScrollViewController
    {
        /* Events */
        public event EventHandler GoToRequestSocialChallenge;
        public event EventHandler LeaderboardsOpened;
        
        /* settings */
        public Action<TurnBasedGameListItem> DestinationSelectionForTurn { get; set; }

        /* member variables */
        private Dictionary<string, SocialChallengeEntryViewController> PendingResultsChallengeEntries { get; set; }
        private Dictionary<string, SocialChallengeEntryViewController> ActiveGamesChallengeEntries { get; set; }
        /// <summary>
        /// Game ids the player rejected on this screen. Later list updates skip them, so a rejected
        /// card does not come back while this controller lives.
        /// </summary>
        private HashSet<string> RejectedEntries { get; set; }
        private SuggestedFriendsViewController SuggestedFriendsVC { get; set; }
        private SocialChallengeWeeklyProgressViewController SocialChallengeWeeklyProgressVC { get; set; }
        private InputBlockerViewController InputBlockerVC { get; set; }
        /// <summary>
        /// True while the name-edit prompt is open. It keeps a second prompt from opening when the
        /// suggested friends widget becomes visible again in the meantime.
        /// </summary>
        private bool IsFacebookLoginInProgress { get; set; }
        
        /* computed member variables */
        private bool CanShowSuggestedFriend { get { return (PendingResultsChallengeEntries.IsNullOrEmpty() && ActiveGamesChallengeEntries.IsNullOrEmpty()) || NeedShowSuggestedFriendTutorial; } }
        private bool NeedShowSuggestedFriendTutorial
        {
            get
            {
                return TorneVik.Common.Singleton<SocialChallengeGamesService>.Instance.SuggestedUsersEnabled
                       && TorneVik.Common.Singleton<SocialChallengeGamesService>.Instance.GetCurrentSuggestedUser() != null
                       && !TorneVik.Common.Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.SuggestedFriends);
            }
        }
        private bool IsTutorialPromptShowing { get; set; }
        /// <summary>
        /// Set once the view starts to disappear and never cleared here. After that, late
        /// state-update events must not touch the view.
        /// </summary>
        private bool WillDisappear { get; set; }

        /* life-cycle */
        protected override void ViewDidLoad()
        {
            /* initialize member variables */
            PendingResultsChallengeEntries = new Dictionary<string, SocialChallengeEntryViewController>();
            ActiveGamesChallengeEntries = new Dictionary<string, SocialChallengeEntryViewController>();
            RejectedEntries = new HashSet<string>();
            
            /* cache view */
            var view = GetView<SocialChallengePlayScrollView>();

            /* initialize view */
            view.Init();

            /* spawn and initialize suggested friends widget */
            SuggestedFriendsVC = this.InstantiateChildUiViewController<SuggestedFriendsViewController>(view.SuggestedFriendsSpawnContainer.transform, false);
            // These two handlers are removed in ViewWillDisappear but are added only here, so they
            // are attached just once per load.
            SuggestedFriendsVC.CurrentSuggestedFriendChanged += CurrentSuggestedFriendChangedHandler;
            SuggestedFriendsVC.ViewDidBecomeVisibleEvent += SuggestedFriendsViewDidBecomeVisibleHandler;
            SuggestedFriendsVC.BaseDepth = view.SuggestedFriendsSpawnContainer.depth;

            /* spawn and initialize weekly progress widget */
            SocialChallengeWeeklyProgressVC = this.InstantiateChildUiViewController<SocialChallengeWeeklyProgressViewController>(view.SocialChallengeWeeklySpawnContainer.transform, true);
            // The weekly progress widget always shows the total score on this screen. Pressing its
            // bar is passed on as LeaderboardsOpened.
            SocialChallengeWeeklyProgressVC.AlwaysShowTotalScore = true;
            SocialChallengeWeeklyProgressVC.ProgressBarPressed += LeaderboardsOpenedHandler;
        }

        protected override void ViewDidAppear()
        {
            /* cache view */
            var view = GetView<SocialChallengePlayScrollView>();

            /* register for events */
            view.StartNewGamePressed += StartNewGamePressedHandler;

            /* update */
            UpdateChallengeTable();

            /* register for domain events */
            DomainEvents.RegisterDomainEventHandler(this);

            /* block input */
            SetInputBlockingEnabled(true);

            /* show suggested users and facebook prompt */
            CheckAndShowSuggestedUsersAndFacebookPrompt();
        }

        protected override void ViewWillDisappear()
        {
            /* cache view */
            var view = GetView<SocialChallengePlayScrollView>();

            /* deregister events */
            view.StartNewGamePressed -= StartNewGamePressedHandler;

            /* mark that we're gonna disappear (IMPORTANT: do this before moving towards disappearance) */
            WillDisappear = true;
            
            /* hide the tutorial prompts if any showing */
            TorneVik.Common.Singleton<TutorialService>.Instance.HidePrompt();
            
            /* deregister for domain events */
            DomainEvents.UnregisterDomainEventHandler(this);
            
            /* deregister view controller events */
            SuggestedFriendsVC.CurrentSuggestedFriendChanged -= CurrentSuggestedFriendChangedHandler;
            SuggestedFriendsVC.ViewDidBecomeVisibleEvent -= SuggestedFriendsViewDidBecomeVisibleHandler;
        }

        /* Base Overrides */
        public override void TabContentsWillShow()
        {
            base.TabContentsWillShow();
        
            /* enable swipe selector for suggested user */
            SuggestedFriendsVC.IsSwipeSelectorEnabled = true;
        }
        
        /* Public API */
        public void ApplyProgressToView(int rank, int startingXp, int endingXp, float duration, Action onComplete = null)
        {
            // With no progress widget, onComplete still runs, so callers waiting on the animation
            // are not left hanging.
            if (SocialChallengeWeeklyProgressVC != null)
            {
                SocialChallengeWeeklyProgressVC.ApplyProgressToView(rank, startingXp, endingXp, duration, onComplete);
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }

        /* Common Scroll Interface */

        protected override void UpdateChallengeTable()
        {
            /* build an initial model since the state will be null */
            UpdateChallengeEntries(TorneVik.Common.Singleton<SocialChallengeGamesService>.Instance.GetCurrentState());

            /* show tutorial prompt */
            ShowTutorialPrompt();
        }
        
        /* Local Interface */

        private void UpdateChallengeEntries(SocialChallengeGameListStateModel gameListStateModel)
        {
            /* sanity check for state */
            if (WillDisappear)
            {
                // This guard stops a rebuild after teardown has started.
                return;
            }
                
            /* cache view */
            var view = GetView<SocialChallengePlayScrollView>();
            if (view == null)
            {
                WoFDebug.LogWarning("SocialChallengeScrollView is not found!", this);
                return;
            }

            /* cache games listing */

            Dictionary<string, TurnBasedGameListItem> newGameEntries = gameListStateModel.Games;
            // Listing the games counts as the player having seen their your-turn games, even for
            // games the filter below drops.
            TorneVik.Common.Singleton<SocialChallengeGamesService>.Instance.UpdateYourTurnGamesSeen();

            /* filter the game listing */
            var filteredGamesListing = FilterGameEntriesForDisplay(newGameEntries);

            /* process filtered games */

            foreach (var gameEntry in filteredGamesListing)
            {
                // A rejected game stays hidden even if the server sends a newer version of it.
                if (RejectedEntries.Contains(gameEntry.Key))
                {
                    continue;
                }

                /* first remove any game entries with timeout for that game if it already exists */
                RemoveEntry(gameEntry.Key, false);

                // Games that are neither over-for-results nor active get no card, so a filtered
                // game in another state just disappears.
                if (gameEntry.Value.IsGameOverForResults())
                {
                    /* create pending results game card */
                    CreatePendingResultsChallengeEntry(gameEntry.Value);
                }
                else if (gameEntry.Value.IsGameActive())
                {
                    /* create active games game card */
                    CreateActiveGamesChallengeEntry(gameEntry.Value);
                }
            }

            /* Remove pending results header if there is no entry */
            if (PendingResultsChallengeEntries.IsNullOrEmpty())
            {
                view.RemoveHeader(EntryHeaderType.PendingResults);
            }

            /* Remove active games header if there is no entry */
            if (ActiveGamesChallengeEntries.IsNullOrEmpty())
            {
                view.RemoveHeader(EntryHeaderType.ActiveGames);
            }

            /* keep or hide suggested friend */
            ShowSuggestedFriends(CanShowSuggestedFriend);

            /* reposition tables */
            view.RepositionTables();
        }

        private void ShowSuggestedFriends(bool show)
        {
            var view = GetView<SocialChallengePlayScrollView>();
            if (view != null)
            {
                // main view
                view.SuggestedFriendsRootWidget.SafeSetActive(show);
                // auxilary view
                SuggestedFriendsVC.SetViewIsVisible(show);
            }
        }

        /// <summary>
        /// Removes the entry corresponding with the given game identifier from the view and data store if the entry is found.
        /// </summary>
        /// <param name="gameId">Game identifier.</param>
        /// <param name="removeHeaderIfFinalEntry">If set to <c>true</c> remove the parent header once this is the final child in the scroll view.</param>
        /// <param name="onComplete">Callback resolved when entry is fully removed including animation</param>
        protected override bool RemoveEntry(string gameId, bool removeHeaderIfFinalEntry, Action onComplete = null)
        {
            /* cache completed results table */
            SocialChallengePlayScrollView view = GetView<SocialChallengePlayScrollView>();
            SocialChallengeEntryViewController entryToRemove = null;

            // pending results entries
            if (PendingResultsChallengeEntries.ContainsKey(gameId))
            {
                entryToRemove = PendingResultsChallengeEntries[gameId];
                PendingResultsChallengeEntries.Remove(gameId);
                // The header is dropped only when the caller asks for it. The batch update asks
                // for false and removes empty headers itself.
                if (PendingResultsChallengeEntries.Count == 0 && removeHeaderIfFinalEntry)
                {
                    view.RemoveHeader(EntryHeaderType.PendingResults);
                }
            }
            // active games entries
            else if (ActiveGamesChallengeEntries.ContainsKey(gameId))
            {
                entryToRemove = ActiveGamesChallengeEntries[gameId];
                ActiveGamesChallengeEntries.Remove(gameId);
                if (ActiveGamesChallengeEntries.Count == 0 && removeHeaderIfFinalEntry)
                {
                    view.RemoveHeader(EntryHeaderType.ActiveGames);
                }
            }

            // make sure we found the entry
            if (entryToRemove == null)
            {
                // onComplete still runs when nothing is found, so callers that reposition tables
                // on completion always get called back.
                CoEx.SafeCall(onComplete);
                return false;
            }

            // remove
            RemoveChild(entryToRemove, onComplete);
            return true;
        }

        /// <summary>
        /// Keeps games that have no saved in-progress local copy, and that either are unfinished
        /// with a card missing or out of date by version, or have a blocked opponent.
        /// Blocked-opponent games pass even when up to date or complete, so their card is rebuilt
        /// after a block-list change.
        /// </summary>
        private Dictionary<string, TurnBasedGameListItem> FilterGameEntriesForDisplay(Dictionary<string, TurnBasedGameListItem> gameEntiesList)
        {
            /* we only show the entry if:
             * 1) the entry is not the CurrentSocialGame, which means it's in progress and can't be shown in either active games or pending results
             * 2) and either
             *    a) the game is not complete and we are not already showing it in the view with the same version
             *    b) the opponent is blocked
             */
            return gameEntiesList.Where(gameEntry =>
                !TorneVik.Common.Singleton<SocialChallengeGamesService>.Instance.HasCurrentSavedSocialGame(gameEntry.Value) &&
                (   (gameEntry.Value.Status != GameStatus.Finalizing &&
                    !EntryIsUpToDate(gameEntry.Value)) ||
                    gameEntry.Value.IsOpponentBlocked())).ToDictionary();
        }

        private bool EntryIsUpToDate(TurnBasedGameListItem gameFromServer)
        {
            var id = gameFromServer.GameId;
            // An up-to-date card is one with the same game id and the same Version number in
            // either table. Any other version means the card is rebuilt.
            var isProperCompletedEntry = PendingResultsChallengeEntries.ContainsKey(id) && PendingResultsChallengeEntries[id].ChallengeGameInfo.Version == gameFromServer.Version;
            var isProperActiveEntry = ActiveGamesChallengeEntries.ContainsKey(id) && ActiveGamesChallengeEntries[id].ChallengeGameInfo.Version == gameFromServer.Version;

            return isProperCompletedEntry || isProperActiveEntry;
        }

        private void CreatePendingResultsChallengeEntry(TurnBasedGameListItem challengeGame)
        {
            var view = GetView<SocialChallengePlayScrollView>();

            // If there are no pending results and the header does not already exist, create it 
            if (PendingResultsChallengeEntries.Count == 0 && !view.HasScrollHeader(EntryHeaderType.PendingResults))
            {
                view.CreateScrollHeader(EntryHeaderType.PendingResults, view.PendingResultsTable, "Pending Results");
            }

            SocialChallengeEntryViewController socialChallengeCompletedViewController =
                InstantiateChallengeEntry("SocialChallengeCompletedGameEntryView", view.PendingResultsTable.transform, challengeGame);

            // Register for scrolling events
            socialChallengeCompletedViewController.VerticalScrollView = view.ScrollView;
            
            // Save
            PendingResultsChallengeEntries[challengeGame.GameId] = socialChallengeCompletedViewController;

            // Add child to view hierarchy
            AddChild(socialChallengeCompletedViewController, socialChallengeCompletedViewController.transform, false);
        }

        private void CreateActiveGamesChallengeEntry(TurnBasedGameListItem challengeGame)
        {
            var view = GetView<SocialChallengePlayScrollView>();
            // The prefab depends on whose turn it is, so a turn change alters the version and the
            // card is rebuilt with the other prefab.
            bool devicePlayerIsUp = challengeGame.DevicePlayerHasActionToPerform();

            /* Get the prefab name */
            string SocialChallengeEntryViewPrefabName;

            if (devicePlayerIsUp)
            {
                /* its your turn! */
                SocialChallengeEntryViewPrefabName = "SocialChallengeEntryView";
            }
            else
            {
                /* it's the opponent's turn */
                SocialChallengeEntryViewPrefabName = "SocialChallengeTheirTurnEntryView";
            }

            /* If there are no active games and the header does not already exist, create it */
            if (ActiveGamesChallengeEntries.Count == 0 && !view.HasScrollHeader(EntryHeaderType.ActiveGames))
            {
                view.CreateScrollHeader(EntryHeaderType.ActiveGames, view.ActiveGamesTable, "Active Games");
            }
            
            /* initialize and customize entry view controller */
            var socialChallengeActiveGamesEntryViewController =
                InstantiateChallengeEntry(SocialChallengeEntryViewPrefabName, view.ActiveGamesTable.transform, challengeGame);
            
            // Only active-game cards can be swiped and deleted. Pending-result cards get no
            // GameDeleted handler.
            socialChallengeActiveGamesEntryViewController.IsSwipeEnabled = true;

            // Register for scrolling events
            socialChallengeActiveGamesEntryViewController.VerticalScrollView = view.ScrollView;

            // Register for delete events
            socialChallengeActiveGamesEntryViewController.GameDeleted += GameDeletedHandler;

            // Save
            ActiveGamesChallengeEntries[challengeGame.GameId] = socialChallengeActiveGamesEntryViewController;

            // Add child to view hierarchy
            AddChild(socialChallengeActiveGamesEntryViewController, socialChallengeActiveGamesEntryViewController.transform, false);
        }

        private SocialChallengeEntryViewController InstantiateChallengeEntry(string prefabName, Transform parent,
            TurnBasedGameListItem challengeGame)
        {
            var view = GetView<SocialChallengePlayScrollView>();
            
            /* instantiate */
            var entry = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeEntryViewController>(prefabName, true);

            /* initialize */
            entry.Init(challengeGame);

            /* move to parent */
            entry.ResetTransformToNewParent(parent);

            /* stretch */
            entry.WidthStretchTransform = view.ScrollView.transform;

            /* get destination selection interface */
            entry.DestinationSelectionForTurn = DestinationSelectionForTurn;

            /* start listening for entry events */
            entry.ChallengeRequestRejected += ChallengeRequestRejectedHandler;

            return entry;
        }

        private void CheckAndShowSuggestedUsersAndFacebookPrompt()
        {
            // The suggested friend tutorial waits until the name prompt has closed or been
            // skipped. It then rechecks that the tutorial is still due and that the widget is
            // visible.
            ShowFacebookPrompt(() =>
            {
                /* sanity check */
                if (!NeedShowSuggestedFriendTutorial ||
                    !SuggestedFriendsVC.IsViewVisible)
                {
                    return;
                }

                /* cache view */
                var view = GetView<SocialChallengePlayScrollView>();

                /* disable active games view */
                view.ScrollView.gameObject.SetActive(false);
                
                /* trigger the prompt */
                var tutorialService = TorneVik.Common.Singleton<TutorialService>.Instance;
                Transform focusTransform = view.SuggestedFriendsSpawnContainer.transform;
                tutorialService.ShowPromptWithCustomOptions(null,
                    () =>
                    {
                        /* unblock input once prompt is shown */
                        SetInputBlockingEnabled(false);
                    },
                    focusTransform, null, "TutorialPromptViewSuggestedFriends", TutorialUserInputMode.None, null,
                    () =>
                    {
                        /* mark it completed when prompt is closed */
                        TorneVik.Common.Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.SuggestedFriends);
                    });
            });
        }

        private void ShowFacebookPrompt(Action completionHandler)
        {
            /* bail out if we don't need to show a facebook prompt */
            if (TorneVik.Common.Singleton<FacebookService>.Instance.IsFacebookConnected ||
                TorneVik.Common.Singleton<UserService>.Instance.User.HasCustomName)
            {
                CoEx.SafeCall(completionHandler);
                SetInputBlockingEnabled(false);
                return;
            }

            EditNamePopupShowedTimes showedTimes = TorneVik.Common.Singleton<PlayerProfileService>.Instance.LocalEditNamePopupShowedTimes;

            /* show name edit prompt if valid for presentation */
            if (!IsFacebookLoginInProgress && showedTimes.TimesShowedInH2H < GameConfigurations.SocialChallenge.EditPopupMaxTimesToShowInH2HMenu)
            {
                IsFacebookLoginInProgress = true;

                /* stop input blocking while we wait for user decision */
                SetInputBlockingEnabled(false);
                
                /* show prompt */
                TorneVik.Common.Singleton<PlayerProfileManager>.Instance.OpenPlayerNameEditing(() =>
                {
                    /* increment edit popup showed count */ 
                    showedTimes.TimesShowedInH2H++;
                    TorneVik.Common.Singleton<PlayerProfileService>.Instance.LocalEditNamePopupShowedTimes = showedTimes;
                    
                    IsFacebookLoginInProgress = false;
                    
                    CoEx.SafeCall(completionHandler);
                }, false, true, true, false, Components.Analytics.AnalyticModels.ConnectionInfo.FacebookConnectContext.EditNamePopup);
            }
            /* otherwise, just execute completion handler */
            else
            {
                SetInputBlockingEnabled(false);
                CoEx.SafeCall(completionHandler);
            }
        }

        private void ShowTutorialPrompt()
        {
            // The continue-social-game prompt appears once, after the first match-me round is done.
            // IsTutorialPromptShowing stops duplicates while it is open, since this runs on every
            // table refresh.
            if (TorneVik.Common.Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.FinishedMatchMeFirstRound) &&
                !TorneVik.Common.Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.ContinuedSocialGame) &&
                !IsTutorialPromptShowing)
            {
                IsTutorialPromptShowing = true;
                TorneVik.Common.Singleton<TutorialService>.Instance.ShowPromptWithCustomOptions("Tut_ContinueSocialGame",
                    () =>
                {
                    IsTutorialPromptShowing = false;
                    TorneVik.Common.Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.ContinuedSocialGame);
                });
            }
        }

        private void SetInputBlockingEnabled(bool isBlocked)
        {
            // This is idempotent: at most one blocker exists, and unblocking when none exists does
            // nothing.
            if (isBlocked && InputBlockerVC == null)
            {
                InputBlockerVC = this.InstantiateChildUiViewController<InputBlockerViewController>();
            }
            else if (!isBlocked && InputBlockerVC != null)
            {
                RemoveChild(InputBlockerVC);
                InputBlockerVC = null;
            }
        }
        #region Event Handlers

        private void CurrentSuggestedFriendChangedHandler(object sender, EventArgs args)
        {
        }

        private void SuggestedFriendsViewDidBecomeVisibleHandler(object sender, EventArgs args)
        {
            /* don't try to check and show suggested users when facebook login is executing */
            if (IsFacebookLoginInProgress)
            {
                return;
            }
            
            /* show suggested users if necessary */
            CheckAndShowSuggestedUsersAndFacebookPrompt();
        }
        #endregion

        #region Domain Event Handlers

        public override void Handle(SocialChallengeGameListStateModelUpdatedEvent evt)
        {
            UpdateChallengeEntries(evt.Model);
        }

        public override void Handle(Components.SocialSuite.BlockListUpdatedEvent evt)
        {
            // A block-list change rebuilds from the current state so that blocked-opponent games
            // pass the filter again.
            UpdateChallengeTable();
        }

        private void LeaderboardsOpenedHandler(object sender, EventArgs args)
        {
            LeaderboardsOpened.InvokeIfNotNull(this);
        }
        #endregion

        #region Component Event Handlers

        private void ChallengeRequestRejectedHandler(object sender, EventArgs args)
        {
            SocialChallengePlayScrollView view = GetView<SocialChallengePlayScrollView>();
            /* grab entry */
            var socialChallengeEntry = sender as SocialChallengeEntryViewController;

            /* verify reference equality and we in fact have the entry in our data */
            WoFDebug.Assert(socialChallengeEntry != null && ActiveGamesChallengeEntries.ContainsKey(socialChallengeEntry.ChallengeGameInfo.GameId), "Social Challenge Entry somehow not found!");

            /* remove the entry (it'll remove the empty header if is final child) */
            RemoveEntry(socialChallengeEntry.ChallengeGameInfo.GameId, true, view.RepositionTables);
            
            // The id is recorded after removal, so later updates keep skipping the game.
            RejectedEntries.Add(socialChallengeEntry.ChallengeGameInfo.GameId);
        }

        private void GameDeletedHandler(object sender, EventArgs args)
        {
            var view = GetView<SocialChallengePlayScrollView>();
            RemoveEntry(sender, view.RepositionTables);
        }

        private void StartNewGamePressedHandler(object sender, EventArgs args)
        {
            GoToRequestSocialChallenge.InvokeIfNotNull(this);
        }
        #endregion
    }
}
