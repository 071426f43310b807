/*
 * Keeps a history screen's two tables in step with the social challenge game list: completed games
 * go in a game-history table, and games waiting on the opponent go in a nudge table. ViewDidLoad
 * creates the two id-keyed dictionaries and gives the view its row comparer. ViewDidAppear builds
 * the tables from the service's current state and registers for domain events; list updates and
 * block-list changes then come back through UpdateChallengeEntries. Each update keeps only entries
 * that are out of date or have a blocked opponent, removes their old rows and recreates the ones
 * that still belong, then refreshes headers, the empty-state message and foldouts. Once
 * ViewWillDisappear sets WillDisappear, later updates are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Configuration;

using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeHistoryScrollViewController : SocialChallengeScrollViewController
    {
        #region Properties

        /// <summary>
        /// Rows for games whose results have not been shown, where the opponent is not blocked and
        /// the device player has nothing to do, keyed by game id.
        /// </summary>
        private Dictionary<string, SocialChallengeEntryViewController> NudgeChallengeEntries { get; set; }
        /// <summary>
        /// Rows for completed games, keyed by game id; their stored versions decide in
        /// EntryIsUpToDate whether a server item needs reprocessing.
        /// </summary>
        private Dictionary<string, SocialChallengeEntryViewController> GameHistoryChallengeEntries { get; set; }

        /// <summary>
        /// Empty-state message controller; UpdateHeader creates it only while it is null, so at
        /// most one is made.
        /// </summary>
        private PatSaysViewController PatSaysViewController { get; set; }
        /// <summary>
        /// Nothing in this class clears this flag, so once the view starts disappearing every later
        /// UpdateChallengeEntries call returns without touching the tables.
        /// </summary>
        private bool WillDisappear { get; set; }
        #endregion

        #region Base Overrides

        //Initialize the table members
        protected override void ViewDidLoad()
        {
            // Both dictionaries must exist before the first update, because RemoveEntry,
            // EntryIsUpToDate and UpdateHeader read them without null checks.
            NudgeChallengeEntries = new Dictionary<string, SocialChallengeEntryViewController>();
            GameHistoryChallengeEntries = new Dictionary<string, SocialChallengeEntryViewController>();
            
            SocialChallengeHistoryScrollView view = GetView<SocialChallengeHistoryScrollView>();
            view.Init();
            // The view orders rows with this comparer; see SortGameEntries for the ordering rules.
            view.GamesEntriesSort = SortGameEntries;
        }
            
        protected override void ViewDidAppear()
        {
            // The first build reads the service snapshot directly; after registration, changes
            // arrive through the Handle overrides.
            UpdateChallengeTable();
            
            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewWillDisappear()
        {
            WillDisappear = true;
            // Unregistering stops list and block-list events from reaching a screen that is
            // leaving.
            DomainEvents.UnregisterDomainEventHandler(this);
        }

        protected override void UpdateChallengeTable()
        {
            // Takes the service's current snapshot, so a block-list change and a first display
            // follow the same path as a pushed list update.
            UpdateChallengeEntries(SocialChallengeGamesService.Instance.GetCurrentState());
        }
            
        //Update the tables entries with the new challenge entry list
        private void UpdateChallengeEntries(SocialChallengeGameListStateModel gameListStateModel)
        {
            // Updates that arrive after the view begins to leave are dropped, so no rows are
            // created for a screen on its way out.
            if (WillDisappear == true) {
                return;
            }
            
            SocialChallengeHistoryScrollView view = GetView<SocialChallengeHistoryScrollView>();
            if(view == null)
            {
                return;
            }
                
            // The keys of this dictionary are used as the game ids that index both entry tables.
            Dictionary<string, TurnBasedGameListItem> challengeEntryList = gameListStateModel.Games;
            
            // Mark any of your turn games as seen when the history page is displayed.
            SocialChallengeGamesService.Instance.UpdateYourTurnGamesSeen();
            
            // Only games that need work come through: history rows whose stored version matches
            // the server's version are skipped, unless their opponent is blocked.
            Dictionary<string, TurnBasedGameListItem> gameEntriesForDisplay = FilterGameEntriesForDisplay(challengeEntryList);

            //Create/mod existing tables
            foreach(KeyValuePair<string, TurnBasedGameListItem> gameEntry in gameEntriesForDisplay)
            {
                //Reuse the entry if it exists
                if(GameHistoryChallengeEntries.ContainsKey(gameEntry.Key) && gameEntry.Value.ShowedGameResults == true)
                {
                    // A row is reused only when it is already in history and the results have been
                    // shown; Init refreshes it in place with the newer version.
                    SocialChallengeEntryViewController challengeEntry = GameHistoryChallengeEntries[gameEntry.Key];
                    challengeEntry.Init(gameEntry.Value);
                }
                else
                {
                    //If the status has changed, remove it and recreate it
                    RemoveEntry(gameEntry.Key, removeHeaderIfFinalEntry: false);
                    
                    // The old row has just been removed with its header kept. Example: a game
                    // whose results were not shown but which the device player lost by resigning
                    // still lands in history. A game with a blocked opponent, or one where the
                    // device player has an action to take, gets no new row, so its old row just
                    // disappears.
                    if (gameEntry.Value.ShowedGameResults == true || gameEntry.Value.DevicePlayerLostFromResignation())
                    {
                        //Completed ones go in one table
                        CreateGameHistoryChallengeEntry(gameEntry.Value);
                    }
                    else if(!gameEntry.Value.IsOpponentBlocked() && !gameEntry.Value.DevicePlayerHasActionToPerform())
                    {
                        //Nudge ones go in a second
                        CreateNudgeGamesChallengeEntry(gameEntry.Value);
                    }
                }
            }
            
            // Headers, the empty-state message and foldouts are recomputed once after every row
            // change, not per entry.
            UpdateHeader();
            
            // After any update the tables are laid out again and scrolled back to the top.
            view.RepositionTables(resetScrollPosition: true);
        }
            
        //Update visuals based on entry state
        private void UpdateHeader()
        {
            SocialChallengeHistoryScrollView view = GetView<SocialChallengeHistoryScrollView>();
            if(view == null)
            {
                return;
            }
                
            // Removal here catches headers left behind when rows were removed with
            // removeHeaderIfFinalEntry false during an update.
            if (GameHistoryChallengeEntries.IsNullOrEmpty())
            {
                view.RemoveHeader(EntryHeaderType.GameHistory);
            }
            
            if (NudgeChallengeEntries.IsNullOrEmpty())
            {
                view.RemoveHeader(EntryHeaderType.ActiveGames);
            }
            
            // The message appears only when both tables are empty, and the null check keeps
            // repeated updates from creating another one.
            if (GameHistoryChallengeEntries.IsNullOrEmpty() && NudgeChallengeEntries.IsNullOrEmpty() && PatSaysViewController == null)
            {
                // The controller is registered with the view manager, then initialized and
                // reparented into the view's placeholder with the neutral sprite and the
                // no-history text.
                PatSaysViewController = ViewControllerExtensions.InstantiateUiViewController<PatSaysViewController>();
                TorneVik.Common.Singleton<ViewManager>.Instance.AddViewController(PatSaysViewController);
                PatSaysViewController.Init(view.PatPlaceHolder, PatAssetHelper.PatSpriteType.Neutral, SocialChallengeMenuSettings.NoHistoryGamesBody, false);
                PatSaysViewController.ResetTransformToNewParent(view.PatPlaceHolder);
                PatSaysViewController.BaseDepth = 20;
            }

            //Show foldouts when over set limits
            view.EnableFoldoutCell(GameHistoryChallengeEntries.Count > GameConfigurations.SocialChallenge.FoldoutDefaultSize, EntryHeaderType.GameHistory);
            // A foldout is enabled only when a table holds strictly more rows than the configured
            // default. Example: with a default of 5, six rows enable it and five do not.
            view.EnableFoldoutCell(NudgeChallengeEntries.Count > GameConfigurations.SocialChallenge.FoldoutDefaultSize, EntryHeaderType.ActiveGames);
        }

        /// <summary>
        /// Looks the id up in history first, then in the nudge table, and removes it from the first
        /// one that holds it. Rows are always removed before they are created, so an id sits in at
        /// most one table. A header is removed only when its table's last row goes and the caller
        /// asks for it. Returns false when no row matched, and true once child removal has started.
        /// </summary>
        protected override bool RemoveEntry(string gameId, bool removeHeaderIfFinalEntry, Action onComplete = null)
        {
            SocialChallengeHistoryScrollView view = GetView<SocialChallengeHistoryScrollView>();
            
            SocialChallengeEntryViewController challengeEntry = null;
            
            if (GameHistoryChallengeEntries.ContainsKey(gameId))
            {
                challengeEntry = GameHistoryChallengeEntries[gameId];
                GameHistoryChallengeEntries.Remove(gameId);
                
                if(GameHistoryChallengeEntries.Count == 0 && removeHeaderIfFinalEntry)
                {
                    view.RemoveHeader(EntryHeaderType.GameHistory);
                }
            }
            else if(NudgeChallengeEntries.ContainsKey(gameId))
            {
                challengeEntry = NudgeChallengeEntries[gameId];
                NudgeChallengeEntries.Remove(gameId);
                
                if(NudgeChallengeEntries.Count == 0 && removeHeaderIfFinalEntry)
                {
                    view.RemoveHeader(EntryHeaderType.ActiveGames);
                }
            }
            
            //There was no entry with this id!
            if(challengeEntry == null)
            {
                // The callback still runs when nothing matched, so a caller's follow-up work is
                // not skipped for an unknown id.
                onComplete.SafeCall();
                return false;
            }
            
            // The completion callback is passed on to the child removal rather than invoked here.
            RemoveChild(challengeEntry, onComplete);
            return true;
        }

        #endregion
        
        //Game list contains 1 game per opponent, resigned games, and games we should exclude from the display (existing cells presumably)
        private Dictionary<string, TurnBasedGameListItem> FilterGameEntriesForDisplay(Dictionary<string, TurnBasedGameListItem> gameEntiesList)
        {
            // An entry is kept when it is out of date, or whenever its opponent is blocked.
            return gameEntiesList.Where(gameEntry => !EntryIsUpToDate(gameEntry.Value) || gameEntry.Value.IsOpponentBlocked()).ToDictionary();
        }
        
        //Determine if the local charllenge entry needs updating based on status or version
        private bool EntryIsUpToDate(TurnBasedGameListItem gameFromServer)
        {
            // Only history rows can count as up to date, so every nudge game fails this check and
            // is removed and rebuilt on each update. Example: a history row at version 3 with the
            // server at 3 is up to date and filtered out; with the server at 4 it is reprocessed.
            String entryId = gameFromServer.GameId;
            
            //See if we have this entry in our list of game history
            bool isGameHistoryGameEntry = GameHistoryChallengeEntries.ContainsKey(entryId);
            
            //Make a list of boolean conditions that must all be true to declare this entry up to date
            bool hasEntryAndVersionMatches = isGameHistoryGameEntry && GameHistoryChallengeEntries[entryId].ChallengeGameInfo.Version == gameFromServer.Version;
            
            return hasEntryAndVersionMatches;
        }

        #region Manage Display Entries
            
        /// <summary>
        /// Adds a completed-game row to the history table and records it by game id, creating the
        /// section header first if needed.
        /// </summary>
        private void CreateGameHistoryChallengeEntry(TurnBasedGameListItem game)
        {
            SocialChallengeHistoryScrollView view = GetView<SocialChallengeHistoryScrollView>();
            
            // The header can outlive its rows, because update-time removals keep it, so
            // HasScrollHeader prevents a second header.
            if(GameHistoryChallengeEntries.Count == 0 && !view.HasScrollHeader(EntryHeaderType.GameHistory))
            {
                view.CreateScrollHeader(EntryHeaderType.GameHistory, view.GameHistoryTableHeaderContainer, view.GameHistoryTable, SocialChallengeMenuSettings.GameHistoryHeader);
            }
            
            SocialChallengeEntryViewController challengeEntry = InstantiateChallengeEntry(SocialChallengeMenuSettings.CompletedGameEntryPrefab, view.GameHistoryTable.transform, game);
            // Only history rows get these settings and the vertical scroll view reference; nudge
            // rows keep the prefab defaults.
            challengeEntry.GameIsCompleted = true;
            challengeEntry.IsSwipeEnabled = true;
            challengeEntry.VerticalScrollView = view.ScrollView;
            
            // Assigning through the indexer replaces any row already stored under this id instead
            // of throwing.
            GameHistoryChallengeEntries[game.GameId] = challengeEntry;
            AddChild(challengeEntry, challengeEntry.transform, false);
        }
        
        /// <summary>
        /// Adds a their-turn row to the nudge table under its game id, with the same header rule as
        /// the history table.
        /// </summary>
        private void CreateNudgeGamesChallengeEntry(TurnBasedGameListItem challengeGame)
        {
            SocialChallengeHistoryScrollView view = GetView<SocialChallengeHistoryScrollView>();
            
            //Create the header if this is the first one
            if(NudgeChallengeEntries.Count == 0 && !view.HasScrollHeader(EntryHeaderType.ActiveGames)){
                view.CreateScrollHeader(EntryHeaderType.ActiveGames, view.NudgeGamesTableHeaderContainer, view.NudgeGamesTable, SocialChallengeMenuSettings.NudgeGamesHeader);
            }
            
            // Nudge rows use the their-turn prefab, while history rows use the completed-game
            // prefab.
            SocialChallengeEntryViewController challengeEntry = InstantiateChallengeEntry(SocialChallengeMenuSettings.TheirTurnEntryPrefab, view.NudgeGamesTable.transform, challengeGame);
            
            NudgeChallengeEntries[challengeGame.GameId] = challengeEntry;
            AddChild(challengeEntry, challengeEntry.transform, false);
        }

        /// <summary>
        /// Loads the named prefab, initializes it with the game, subscribes to its deletion event,
        /// and mounts it under the given table, stretching its width to the scroll view.
        /// </summary>
        private SocialChallengeEntryViewController InstantiateChallengeEntry(string prefabName, Transform parent, TurnBasedGameListItem challengeGame)
        {
            SocialChallengeHistoryScrollView view = GetView<SocialChallengeHistoryScrollView>();
            
            //Instantiate the challenge entry
            SocialChallengeEntryViewController challengeEntry = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeEntryViewController>(prefabName);

            challengeEntry.Init(challengeGame);
            // Each new row reports its own deletion back to this controller.
            challengeEntry.GameDeleted += GameDeleteddHandler;
            
            //Mount the challenge entry in the right place
            challengeEntry.ResetTransformToNewParent(parent);
            challengeEntry.WidthStretchTransform = view.ScrollView.transform;
            
            return challengeEntry;
        }
        
        #endregion
        
        // How we sort completed games within the table: 
        //      - no date goes to the bottom of the table (phantom games)
        //      - when both have dates, newer dates go first
        private int SortGameEntries(Transform challengeEntryTransformA, Transform challengeEntryTransformB)
        {
            // Header cells always sort ahead of entry rows, so a table's header stays at its top.
            if(challengeEntryTransformA == challengeEntryTransformB)
            {
                return 0;
            }
            
            if(challengeEntryTransformA.GetComponent<SocialChallengeScrollHeaderCell>() != null)
            {
                return -1;
            }
            
            if(challengeEntryTransformB.GetComponent<SocialChallengeScrollHeaderCell>() != null)
            {
                return 1;
            }
            
            SocialChallengeEntryViewController challengeEntryControllerA = challengeEntryTransformA.GetComponent<SocialChallengeEntryViewController>();
            SocialChallengeEntryViewController challengeEntryControllerB = challengeEntryTransformB.GetComponent<SocialChallengeEntryViewController>();
                
            // Every non-header row is expected to carry an entry controller; the later
            // activity-time reads rely on this.
            WoFDebug.Assert(challengeEntryControllerA != null && challengeEntryControllerB != null, "Grid contains object that isn't a SocialChallengeEntryView!");
            
            DateTime? entryA = challengeEntryControllerA.LastActivityTime;
            DateTime? entryB = challengeEntryControllerB.LastActivityTime;
            
            // Example: if A has no time it returns 1 even when B has none either. If A has a time
            // and B has none it returns -1. If A is newer than B it returns -1. If the times are
            // equal, or A is older, it returns 1.
            if (!entryA.HasValue) 
            {
                return 1; //If no date, sort at the bottom
            }
            else if (!entryB.HasValue || entryA.HasValue && entryB.HasValue && entryA.Value > entryB.Value) 
            {
                return -1;
            }

            return 1;
        }

        #region Event Handlers
        
        /// <summary>
        /// Passes the sender to a RemoveEntry overload; once that removal reports completion,
        /// headers and foldouts are recomputed and the tables are repositioned from the top.
        /// </summary>
        private void GameDeleteddHandler(object sender, EventArgs args)
        {
            SocialChallengeHistoryScrollView view = GetView<SocialChallengeHistoryScrollView>();
            RemoveEntry(
                sender,
                onComplete: () =>
                {
                    UpdateHeader();
                    view.RepositionTables(resetScrollPosition: true);
                });
        }
        
        /// <summary>
        /// Uses the model carried by the event instead of querying the service again.
        /// </summary>
        public override void Handle(SocialChallengeGameListStateModelUpdatedEvent evt)
        {
            UpdateChallengeEntries(evt.Model);
        }
        
        /// <summary>
        /// Re-reads the full state so that rows for newly blocked opponents are dropped: the filter
        /// keeps blocked games, and the update removes them without recreating them.
        /// </summary>
        public override void Handle(SocialSuite.BlockListUpdatedEvent evt)
        {
            UpdateChallengeTable();
        }

        #endregion
    }
}
