/*
 * Keeps the client's side of turn-based head-to-head games: the game list, opponent profiles,
 * invited-friend ("phantom") profiles, unread message counts, acknowledged your-turn game ids,
 * suggested opponents and the in-progress game. Each of these is held in memory and mirrored to a
 * disk cache, so all of them are reloaded in the constructor. Server results from list refreshes,
 * single-game fetches and turn uploads go through UpdateExistingGames or
 * UpdateCachedGameListItemForGame, which persist the list and raise a state-updated event for the
 * UI. A turn needs a fixed order: BeginShow builds CurrentGameProgressManager, turn updates feed
 * it, EndPlayerTurn uploads its commands, and EndShow or ResetShow drops it. Logout wipes the
 * cached state through Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Notifications;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.SuggestedUsers;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Models.Turn;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.SuggestedUsers;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Messaging;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Services.Social
{
    /// <summary>
    /// Registered in its constructor as a handler for incoming messages, read markers, opened and
    /// received notifications, and logout. The Handle methods at the end of the class keep the
    /// cached state in step with those events.
    /// </summary>
    public class SocialChallengeGamesService : Singleton<SocialChallengeGamesService>, 
        IDomainEventHandler,
        IDomainEventHandler<MessagesReceivedEvent>,
        IDomainEventHandler<MarkMessagesAsReadEvent>,
        IDomainEventHandler<DidOpenNotificationEvent>,
        IDomainEventHandler<UserLoggedOutEvent>,
        IDomainEventHandler<DidReceiveNotificationEvent>
    {
        /// <summary>
        /// Backing field for TutorialFakePlayerId, so that its setter can also write each new value
        /// to the disk cache.
        /// </summary>
        private int _tutorialFakePlayerId;

        /// <summary>
        /// Marked obsolete as an error, so a direct `new` in code does not compile and the message
        /// points callers at the singleton instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public SocialChallengeGamesService()
        {
            WoFDebug.Profiler.BeginSample("[CUSTOM] SocialChallengeGamesService.ctor()");
            // Removes whatever is stored under the older game-list key before the current key is
            // read, so only the GameListItems entry stays on disk.
            DiskBasedCache.Remove(WheelCacheKeys.SocialChallenges.GameListItemsOld);
            InventoryService = Singleton<InventoryService>.Instance;
            // Each cached collection falls back to a new empty one when nothing is stored, so
            // these collections are non-null once construction ends.
            GameListItems = DiskBasedCache.Get<Dictionary<string, TurnBasedGameListItem>>(WheelCacheKeys.SocialChallenges.GameListItems) ?? new Dictionary<string, TurnBasedGameListItem>();
            GameMessageCounts = DiskBasedCache.Get<Dictionary<int, int>>(WheelCacheKeys.SocialChallenges.UnreadMessageCounts) ?? new Dictionary<int, int>();
            Players = DiskBasedCache.Get<Dictionary<int, Player>>(WheelCacheKeys.SocialChallenges.Players) ?? new Dictionary<int, Player>();
            PhantomPlayerFacebookInfo = DiskBasedCache.Get<Dictionary<string, PhantomOpponentProfileData>>(WheelCacheKeys.SocialChallenges.PhantomPlayers) ?? new Dictionary<string, PhantomOpponentProfileData>();
            YourTurnAcknowledgedGameIds = DiskBasedCache.Get<HashSet<string>>(WheelCacheKeys.SocialChallenges.YourTurnAcknowledgedGameIds) ?? new HashSet<string>();
            // May stay null, which HasCurrentSavedSocialGame reads as "no game was left mid-turn".
            CurrentCachedSocialGame = DiskBasedCache.Get<TurnBasedGame>(WheelCacheKeys.SocialChallenges.CurrentSocialGame);
            // The value goes through the private setter, so it is written straight back to the
            // cache under the same key.
            TutorialFakePlayerId = DiskBasedCache.Get<int>(WheelCacheKeys.SocialChallenges.TutorialFakePlayerId);

            // Not persisted: game hides that are queued but not yet flushed are not kept across
            // restarts.
            PendingGameHides = new List<string>();
            // The suggested-opponent queue wraps the cached model, or an empty model when none is
            // stored; SaveSuggestedUsersData writes that model back.
            SuggestedUsers = new SuggestedUsersQueue()
            {
                Model = DiskBasedCache.Get<SuggestedUsersQueueModel>(WheelCacheKeys.SocialChallenges.SuggestedUsers) ?? new SuggestedUsersQueueModel() { }
            };

            // Only after this registration do the Handle methods below receive events.
            DomainEvents.RegisterDomainEventHandler(this);
            WoFDebug.Profiler.EndSample();
        }

        private InventoryService InventoryService { get; set; }
        /// <summary>
        /// Set only in BeginShowInternal and cleared only in ResetShow. AwardTurnPrize,
        /// EndRoundTurnModelUpdate, EndPlayerTurnModelUpdate, EndPlayerTurn, StartRound and
        /// ForfeitCurrentGame all read it and need it to be set.
        /// </summary>
        private GameProgressManager CurrentGameProgressManager { get; set; }
        /// <summary>
        /// Keyed by game id. A value can be a full TurnBasedGame, as GetGame stores, until
        /// SaveGameListItems replaces it with a trimmed list item.
        /// </summary>
        public Dictionary<string, TurnBasedGameListItem> GameListItems { get; private set; }
        /// <summary>
        /// Unread message count per user id. The message handlers change single entries, and
        /// UpdateGameMessageCounts replaces the whole map.
        /// </summary>
        public Dictionary<int, int> GameMessageCounts { get; private set; }
        /// <summary>
        /// Opponent profiles keyed by user id. They are looked up by GetMatchTitleDescription and
        /// dropped by RemoveOpponent once no listed game includes that user.
        /// </summary>
        public Dictionary<int, Player> Players { get; set; }
        /// <summary>
        /// Profile data for invited friends, keyed by the phantom user id. StartTime in each entry
        /// drives the one-invite-per-day check in FacebookInviteAndStartPhantomGame.
        /// </summary>
        public Dictionary<string, PhantomOpponentProfileData> PhantomPlayerFacebookInfo { get; set; }
        /// <summary>
        /// Ids of games whose your-turn state is acknowledged. UpdateYourTurnGamesSeen keeps this
        /// set in step with the list, and UpdateExistingGames removes ids of hidden games.
        /// </summary>
        public HashSet<string> YourTurnAcknowledgedGameIds { get; private set; }

        /// <summary>
        /// The game whose turn is in progress, mirrored on disk. When it is still set at the next
        /// successful RefreshData, that game is forfeited by ForfeitOldCachedGame.
        /// </summary>
        private TurnBasedGame CurrentCachedSocialGame { get; set; }

        /// <summary>
        /// A default pair has a null Key, which GetPendingRewardsToShowForGame treats as "no
        /// rewards pending".
        /// </summary>
        private KeyValuePair<TurnBasedGame, List<Prize>> PendingRewardsToShow { get; set; }

        /// <summary>
        /// Game ids queued by HideGame, sent and emptied by FlushGameHideRequests.
        /// </summary>
        private List<string> PendingGameHides { get; set; }
        /// <summary>
        /// Filled by QueueGetSpecialContestantRequest and cleared after a match-of-the-day game is
        /// created without error.
        /// </summary>
        private SuggestedUser SpecialContestant { get; set; }

        internal SuggestedUsersQueue SuggestedUsers { get; set; }
        public SuggestedUser PreviousSuggestedUser { get; private set; }
        /// <summary>
        /// Keeps DismissCurrentSuggestedUser from queuing a second prefetch while one is still in
        /// flight.
        /// </summary>
        private bool LoadingNextSuggestedUsers { get; set; }

        public int TutorialFakePlayerId
        {
            get
            {
                return this._tutorialFakePlayerId;
            }
            // Every assignment is written to the disk cache, including the one made in the
            // constructor.
            private set
            {
                this._tutorialFakePlayerId = value;
                DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.TutorialFakePlayerId, value);
            }
        }

        /// <summary>
        /// Read and cleared by CreateGame once a game comes back, at which point the new game's
        /// opponent id is stored as TutorialFakePlayerId.
        /// </summary>
        public bool TutorialGameRequested { get; set; }

        public bool IsFriendGameEnabled
        {
            get
            {
                return GameConfigurations.SocialChallenge.Enabled;
            }
        }

        public bool IsFriendGameAccessible
        {
            get
            {
                // The assertion only logs its message, and the next line dereferences the
                // achievement data, so a null value there fails on the Level read.
                var achievement = Singleton<AchievementService>.Instance.AchievementData;
                WoFDebug.Assert(achievement != null, "At this point we should already have the Level info, why it's null?");
                // Both conditions must hold: for example, with an unlock level of 5, a level-4
                // player gets false even while the feature is enabled.
                return achievement.Level >= GameConfigurations.SocialChallenge.UnlockLevel && IsFriendGameEnabled;
            }
        }

        public bool IsAccessToLeaderboardsAllowed
        {
            // Leaderboards additionally need the leaderboard service to report its data as
            // available.
            get { return IsFriendGameAccessible && Singleton<SocialChallengeLeaderboardsService>.Instance.IsLeadearboardDataAvailable; }
        }

        public TurnBasedGameCreateRequest MatchOfTheDayRequest
        {
            // Builds a new request on every read, taking the opponent name from SpecialContestant,
            // so SpecialContestant must be set first.
            get
            {
                WoFDebug.Assert(SpecialContestant != null, "You're creating the match of the day request without a valid Special Contestant?");
                return new TurnBasedGameCreateRequest
                {
                    OpponentName = SpecialContestant.Name,
                    StartContext = StartContext.MatchOfTheDay,
                    IsSpecialContestant = true
                };
            }
        }

        /// <summary>
        /// Called on logout: clears every per-user cache both in memory and on disk so the next
        /// account starts empty. GameMessageCounts is set to an empty map.
        /// </summary>
        private void Reset()
        {
            // Fresh instances replace the old ones, so any reference a caller kept from the old
            // state is left out of the reset.
            GameListItems = new Dictionary<string, TurnBasedGameListItem>();
            Players = new Dictionary<int, Player>();
            PhantomPlayerFacebookInfo = new Dictionary<string, PhantomOpponentProfileData>();
            YourTurnAcknowledgedGameIds = new HashSet<string>();
            SuggestedUsers = new SuggestedUsersQueue() { Model = new SuggestedUsersQueueModel() };

            // Each save call writes the now-empty collection over its disk entry; passing null to
            // SaveSocialGameAsCurrent stores null and clears the in-progress game.
            SaveGameListItems();
            UpdateGameMessageCounts(null);
            SavePlayers();
            SavePhantomPlayers();
            SaveYourTurnAcknowledgedGameIds();
            SaveSocialGameAsCurrent(null);
            // TutorialFakePlayerId, SpecialContestant, PendingGameHides and PendingRewardsToShow
            // are not touched here.
            SaveSuggestedUsersData();
        }

        public static void AlertOutOfSync(Action onComplete)
        {
            // onComplete runs from the alert's response callback, that is, only after the user
            // acknowledges the alert.
            Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "GAME STATE OUT OF SYNC", "This game's turn seems to be in progress on another device. Please complete it on that device.", (response) => { CoEx.SafeCall(onComplete); }, alertCategory: AlertCategory.Normal);
        }

        public static TurnBasedPlayer GetDevicePlayer(TurnBasedGame game)
        {
            // The device user id is compared with each player's UserId in turn, so Player1 wins if
            // both match.
            long deviceUserId = Singleton<UserService>.Instance.DeviceUserDtoId;
            if (deviceUserId == game.Player1.UserId)
            {
                return game.Player1;
            }
            if (deviceUserId == game.Player2.UserId)
            {
                return game.Player2;
            }

            // Reached when neither player is the device user; null is returned if this call comes
            // back.
            WoFDebug.ThrowException("Device player not found in game!");
            return null;
        }

        public static bool NeedGoToBonus(TurnBasedGame game)
        {
            // A null game gives false rather than an exception.
            return game != null && game.IsGameOverForResults();
        }

        public static bool CanGetInviteReward()
        {
            // Missing stats count as "no invites yet", so the reward stays available.
            var stats = Singleton<UserStatsService>.Instance.DeviceUserDtoStatsDict;
            if (stats == null)
            {
                return true;
            }
            long value;
            // The reward is allowed only while the invite stat is exactly zero: a stored value of
            // 1 gives false, and a missing key gives true.
            if (stats.TryGetValue("TurnBased.Invite", out value))
            {
                return value == 0;
            }
            return true;
        }

        public BasePlayer AppendPhantomDataToPhantomPlayer(TurnBasedGame game)
        {
            // Picks the opponent entry from the game's Players list by index and fills its phantom
            // name and picture.
            return AppendPhantomDataToPhantomPlayer(game, game.Players[game.GetOpponentPlayerIndex()]);
        }

        public BasePlayer AppendPhantomDataToPhantomPlayer(TurnBasedGameListItem game, BasePlayer player)
        {
            // Non-phantom games give null, not the player passed in, so callers must check the
            // result.
            if (!game.IsPhantom)
            {
                WoFDebug.LogError("Why are you here? This isn't a phantom game.");
                return null;
            }

            PhantomOpponentProfileData fbInfo;
            // The player object is changed in place. The display name is always overwritten when
            // an entry exists, but the cached picture only when a picture has been downloaded.
            if (game.PhantomUserId != null && PhantomPlayerFacebookInfo.TryGetValue(game.PhantomUserId, out fbInfo))
            {
                player.DisplayName = fbInfo.DisplayName;
                if (fbInfo.ProfilePicture != null)
                {
                    player.CachedProfilePicture = fbInfo.ProfilePicture;
                }
            }

            return player;
        }

        private static bool IsFreeGame(StartContext startContext)
        {
            // Phantom (invited-friend) start contexts are the ones that skip the entry fee in
            // CreateGame.
            return startContext.IsPhantom();
        }

        /// <summary>
        /// Returns if the Device player is winning in the game.
        /// Returns true if the game hasn't started yet, or if both players have the same LiveScore.
        /// </summary>
        public static bool IsDevicePlayerWinning(TurnBasedGame game)
        {
            // A game still searching for an opponent, a tie, or a win by the opponent's
            // resignation all count as winning.
            if (game.IsSearchingForOpponent || game.Player1.LiveScore == game.Player2.LiveScore || game.DevicePlayerWonFromResignation())
            {
                return true;
            }
            long deviceUserId = Singleton<UserService>.Instance.DeviceUserDtoId;
            // Ties were handled above, so the strict comparison picks the higher score: with
            // scores of 300 and 500, Player2 is the winner.
            TurnBasedPlayer winningPlayer = game.Player1.LiveScore > game.Player2.LiveScore ? game.Player1 : game.Player2;
            return winningPlayer.UserId == deviceUserId;
        }

        public bool ShouldDisplayRematchToast(ShowEndResponseBase showEndResponse)
        {
            // Needs the game's results to be shown already and a status of Won or Resigned; any
            // null along the chain gives false.
            return showEndResponse != null
                && showEndResponse.TurnBasedGame != null
                && showEndResponse.TurnBasedGame.ShowedGameResults
                && (showEndResponse.TurnBasedGame.Status == GameStatus.Won || showEndResponse.TurnBasedGame.Status == GameStatus.Resigned);
        }

        public DateTime? GetLastTimePlayedWithPlayer(int userId)
        {
            DateTime? lastTurnInGame = null;
            // Scans every cached game that lists the user and keeps the latest LastTurnDate; the
            // result is null when no game includes them.
            foreach (TurnBasedGameListItem g in GameListItems.Values)
            {
                if (g != null && g.PlayerIds != null)
                {
                    if (g.PlayerIds.Any(delegate(int id) { return id == userId; }))
                    {
                        if (lastTurnInGame == null || g.LastTurnDate > lastTurnInGame)
                        {
                            lastTurnInGame = g.LastTurnDate;
                        }
                    }
                }
            }
            return lastTurnInGame;
        }

        public string GetMatchTitleDescription(TurnBasedGameListItem game)
        {
            // Tutorial games show the configured fake opponent's name before any other check.
            if (Singleton<TutorialService>.Instance.IsFakeSocialGame(game))
            {
                return TutorialSettings.Social.FakeGameOpponent.SafeDisplayName();
            }

            // Once results are shown, the title is the opponent's name, or a waiting text if their
            // profile is not cached.
            if (game.ShowedGameResults)
            {
                Player gameOpponent;
                if (Players.TryGetValue(game.GetOpponentPlayerId(), out gameOpponent))
                {
                    return gameOpponent.SafeDisplayName();
                }
                else
                {
                    return "OPPONENT WAITING";
                }
            }


            // The checks below run in order: a non-phantom first turn, then phantom names, then
            // matchmaking, and then the cached profile.
            int opponentPlayerId = game.GetOpponentPlayerId();
            var isPhantom = PlayerExtensions.IsPhantom(opponentPlayerId);

            // Special case for when another user hasn't made an opponent move yet.
            if (game.CurrentTurn == 1 && !isPhantom)
            {
                return "Play starting turn...";
            }

            // A searching or phantom opponent is not expected in Players; any other opponent
            // should be, which is what the assertion checks.
            var isSearchingForOpponent = PlayerExtensions.IsSearchingForOpponent(opponentPlayerId);
            var hasOpponentPlayer = Players.ContainsKey(opponentPlayerId);

            WoFDebug.Assert(isSearchingForOpponent || isPhantom || hasOpponentPlayer,
                "Opponent player " + opponentPlayerId + " not found!");

            Player opponentPlayer = hasOpponentPlayer ? Players[opponentPlayerId] : null;

            if (isPhantom)
            {
                PhantomOpponentProfileData phantomOpponentProfileData;
                // Invited friends show their downloaded display name, or the pending-invite text
                // until LoadPhantomPlayerData fills it.
                if (game.PhantomUserId != null && PhantomPlayerFacebookInfo.TryGetValue(game.PhantomUserId, out phantomOpponentProfileData))
                {
                    return phantomOpponentProfileData.DisplayName ?? "Pending invite...";
                }
                return "Pending invite...";
            }

            // A missing profile outside the searching case also shows "Matching...", which keeps a
            // null opponent away from the final line.
            if (isSearchingForOpponent || opponentPlayer == null)
            {
                return "Matching...";
            }

            return opponentPlayer.SafeDisplayName();
        }

        public SocialChallengeGameListStateModel GetCurrentState()
        {
            // Games refers to the live GameListItems dictionary, not a copy, so later changes are
            // visible through the model.
            var model = new SocialChallengeGameListStateModel
            {
                Games = GameListItems,
                SpecialContestant = SpecialContestant,
                SuggestedUser = GetCurrentSuggestedUser()
            };
            return model;
        }

        public void RefreshData(Action<Error> onComplete = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The special-contestant and suggested-user requests are queued separately; their
            // results update state on their own, and only the list response reaches onComplete.
            QueueGetSpecialContestantRequest();
            QueueSuggestedUsersRequest();

            // GameListItems is keyed by GameId everywhere it is written, so the ids are unique for
            // ToDictionary; the request carries each cached game's id and version.
            var existingGames = GameListItems.Values.ToDictionary(gameListItem => gameListItem.GameId, gameListItem => gameListItem.Version);
            var requestData = new TurnBasedGameListRequest() { ExistingGames = existingGames };
            var request = WheelNetworkRequestFactory.ListSocialChallengeGames(requestData, response =>
            {
                if (response.Data != null)
                {
                    // Players are added before games are merged, so the opponent profiles are in
                    // place when UpdateExistingGames raises its update event.
                    AddPlayers(response.Data.Users);
                    UpdateExistingGames(response.Data.ShowGames, response.Data.HideGameIds);
                    UpdateGameMessageCounts(response.Data.MessageUserCounts);
                }

                // A game saved as current is forfeited only after a successful list response,
                // checked against the list just merged.
                if (HasCurrentSavedSocialGame() && response.IsSuccess)
                {
                    ForfeitOldCachedGame(GameListItems);
                }

                CoEx.SafeCall(onComplete, response.Error);
            }, priority);
            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Adds every game where the device player must act and the opponent is not blocked, and
        /// removes all other listed games from the set.
        /// </summary>
        public void UpdateYourTurnGamesSeen()
        {
            var modified = false;
            foreach (var game in GameListItems)
            {
                if (game.Value.DevicePlayerHasActionToPerform() && !game.Value.IsOpponentBlocked())
                {
                    YourTurnAcknowledgedGameIds.Add(game.Key);
                    // Set even when the id was already in the set, so the set is saved whenever
                    // any game qualifies.
                    modified = true;
                }
                else if (YourTurnAcknowledgedGameIds.Remove(game.Key))
                {
                    modified = true;
                }
            }
            // Saves the set only if an entry was added, or one of the listed games had an entry
            // removed.
            if (modified)
            {
                SaveYourTurnAcknowledgedGameIds();
            }
        }

        public void GetCompletedGame(TurnBasedGameListItem gameListItem, Action<TurnBasedGame> onComplete)
        {
            // onComplete is invoked directly below, so a null callback throws when the response
            // arrives.
            WoFDebug.Assert(onComplete != null, "Why are you even calling this method, bro?");
            var gameId = gameListItem.GameId;
            Singleton<UIService>.Instance.ShowActivityIndicator("Loading");
            GetGame(gameId, (error, game) =>
            {
                // An error shows an alert, but onComplete still runs, possibly with a null game.
                if (error != null)
                {
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                }
                if (game != null)
                {
                    UpdateCachedGameListItemForGame(game);
                }
                // The activity indicator is hidden before the caller's callback runs.
                Singleton<UIService>.Instance.HideActivityIndicator();
                onComplete(game);
            });
        }

        private void ForfeitOldCachedGame(Dictionary<string, TurnBasedGameListItem> serverUpdatedGameListItems)
        {
            WoFDebug.Log("********************* has game to forfeit");

            // Nothing to forfeit without a saved in-progress game.
            if(CurrentCachedSocialGame == null)
            {
                return;
            }

            // If the server list no longer has the game, or it is already over, the saved copy is
            // dropped without a forfeit call.
            var serverUpdatedGameListItem = serverUpdatedGameListItems.ContainsKey(CurrentCachedSocialGame.GameId) ? serverUpdatedGameListItems[CurrentCachedSocialGame.GameId] : null;
            if (serverUpdatedGameListItem == null || serverUpdatedGameListItem.IsGameOver)
            {
                DeleteCurrentSavedSocialGame();
                return;
            }
            // The forfeit is sent without saving the game as current again; on failure the saved
            // copy stays, so the next successful refresh tries again.
            ForfeitGameListItem(serverUpdatedGameListItem, forfeitError =>
                {
                    if (forfeitError != null)
                    {
                        WoFDebug.LogCommonError(forfeitError);
                        return;
                    }

                    WoFDebug.Log("********************* game forfeit success: " + CurrentCachedSocialGame.GameId);
                    DeleteCurrentSavedSocialGame();
                },
                cacheGameForIfCallFails: false);
        }

        /// <summary>
        /// Sort order: requested games awaiting the device player, then other games awaiting the
        /// device player (oldest turn first), then active games, then expired games, then finished
        /// games (newest first).
        /// </summary>
        public static int GameListItemComparator(TurnBasedGameListItem g1, TurnBasedGameListItem g2)
        {
            if (g1 == g2)
            {
                return 0;
            }
            // Either game being a request the device player must answer decides at once; g1 is
            // checked first, so if both are requests g1 goes ahead.
            if (g1.DevicePlayerHasActionToPerform() && g1.Status == GameStatus.Requested)
            {
                return -1;
            }
            if (g2.DevicePlayerHasActionToPerform() && g2.Status == GameStatus.Requested)
            {
                return 1;
            }
            // Two games both awaiting the device player are ordered by last turn: with 09:00 and
            // 10:00, the 09:00 game comes first.
            var hasTurn1 = g1.DevicePlayerHasActionToPerform();
            var hasTurn2 = g2.DevicePlayerHasActionToPerform();
            if (hasTurn1 && !hasTurn2)
            {
                return -1;
            }
            if (hasTurn2 && !hasTurn1)
            {
                return 1;
            }
            if (hasTurn1 && hasTurn2)
            {
                // Both games are awaiting user's response

                if (g1.LastTurnDate < g2.LastTurnDate)
                {
                    // If first game is older, it will be first
                    return -1;
                }
                if (g1.LastTurnDate > g2.LastTurnDate)
                {
                    // If second game is older, it will be first
                    return 1;
                }
                return 0;
                // If both dates are same, it doesn't matter
            }
            // No game is awaiting user response

            var cancelledGame = (g1.Status == GameStatus.Expired);
            if (!g1.IsGameOver && !cancelledGame)
            {
                // If first one is an active game, and second one is finished, it will be first
                // OR
                // If second one is a cancelled game (which means it wasn't a real game), and first one is an active game, it will be first
                return -1;
            }
            if (!g2.IsGameOver && g2.Status != GameStatus.Expired)
            {
                // If second one is an active game, and first one is finished, it will be second
                // OR
                // If first one is a cancelled game (which means it wasn't a real game), and second one is an active game, it will be first
                return 1;
            }

            // Expired games rank ahead of finished ones; two finished games are then ordered
            // newest first, so 10:00 comes before 09:00.
            if (g1.Status == GameStatus.Expired)
            {
                return -1;
            }
            if (g2.Status == GameStatus.Expired)
            {
                return 1;
            }

            // Both finished
            if (g1.LastTurnDate > g2.LastTurnDate)
            {
                // If second one is older, it will be first
                return -1;
            }
            if (g1.LastTurnDate < g2.LastTurnDate)
            {
                // If first one is older, it will be second
                return 1;
            }
            return 0;
            // If both dates are same, it doesn't matter
        }

        public void RejectGame(TurnBasedGameListItem gameListItem, Action<Error> onComplete = null)
        {
            // The tutorial game is never sent to the server: rejecting it only completes the
            // tutorial prompt, and onComplete is not called on this path.
            if (Singleton<TutorialService>.Instance.IsFakeSocialGame(gameListItem))
            {
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.PassedFakeSocialGame);
                return;
            }
            // A standalone progress manager is built from a converted copy of the item, so
            // CurrentGameProgressManager is not touched.
            TurnBasedGame game = gameListItem.ToTurnBasedGame();
            GameProgressManager progressManager = new GameProgressManager(game);
            progressManager.RejectGame();
            // The final false keeps the rejected game from being saved as the in-progress game.
            UploadProgressManagerCommands(false, progressManager, (error, g) =>
            {
                if (error != null)
                {
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                }
                else
                {
                    UpdateCachedGameListItemForGame(g);
                }
                CoEx.SafeCall(onComplete, error);
            }, false);
        }

        public void DeleteGame(TurnBasedGameListItem gameListItem)
        {
            // Unfinished games are forfeited first, with no callback and without caching the game
            // for a retry.
            if (!gameListItem.IsGameOver)
            {
                ForfeitGameListItem(gameListItem, null, false);
            }
            // The hide request is only queued here, and is sent at the next FlushGameHideRequests.
            HideGame(gameListItem);
            RemoveOpponent(gameListItem);
            // The list is neither saved nor announced here; a later save or update event carries
            // the removal.
            GameListItems.Remove(gameListItem.GameId);
        }

        public void AbandonGame()
        {
            // After abandoning the show, the games list menu opens without an analytics event.
            Singleton<ShowService>.Instance.AbandonGame();
            GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DontTrack);
        }

        public void ForfeitCurrentGame(Action<Error> onComplete = null)
        {
            // Relies on a show being in progress, since it uses CurrentGameProgressManager.
            ForfeitGame(CurrentGameProgressManager, onComplete);
        }

        private void ForfeitGameListItem(TurnBasedGameListItem gameListItem, Action<Error> onComplete, bool cacheGameForIfCallFails)
        {
            TurnBasedGame game = gameListItem.ToTurnBasedGame();
            GameProgressManager progressManager = new GameProgressManager(game);
            // When true, the game is saved as the in-progress game first, so a failed forfeit can
            // be retried by the next RefreshData through ForfeitOldCachedGame.
            if (cacheGameForIfCallFails)
            {
                SaveSocialGameAsCurrent(game);
            }
            ForfeitGame(progressManager, onComplete);
        }

        private void ForfeitGame(GameProgressManager progressManager, Action<Error> onComplete = null)
        {
            WoFDebug.Assert(progressManager != null, "Progress Manager is null but you are trying to forfeit! You should be in a social challenge show when calling this.");
            // Forfeit queues the command on the progress manager, and the upload below sends it.
            progressManager.Forfeit();
            UploadProgressManagerCommands(false, progressManager, (error, g) =>
            {
                if (error == null)
                {
                    UpdateCachedGameListItemForGame(g);
                }
                // ResetShow runs on both success and failure, so the current progress manager is
                // dropped either way.
                ResetShow();
                CoEx.SafeCall(onComplete, error);
            }, false);
        }

        public void Nudge(string gameId)
        {
            // The assertion only reports a missing game; the indexer on the next line then throws
            // KeyNotFoundException.
            WoFDebug.Assert(GameListItems.ContainsKey(gameId), "Don't have the game you are trying to nudge..." + gameId);
            TurnBasedGameListItem gameListItem = GameListItems[gameId];
            if (!gameListItem.CanNudge(Singleton<UserService>.Instance.DeviceUserDtoId))
            {
                WoFDebug.LogError("This game is not nudgeable, but yet here you are trying to nudge... " + gameId);
                return;
            }
            if (gameListItem.IsPhantom)
            {
                // Phantom games are "nudged" by sending the friend invite again; only the Facebook
                // phantom type has a path here, and other types are logged.
                switch (gameListItem.PhantomUserType)
                {
                    case PhantomUserType.Facebook:
                        Singleton<FacebookService>.Instance.InviteFriendsIfConnected(null, new List<string>() { gameListItem.PhantomUserId });
                        break;
                    default:
                        WoFDebug.LogError("Nudge not implemented for phantom user type " + gameListItem.PhantomUserType);
                        break;
                }
            }
            else
            {
                // Real opponents get a server nudge whose response is ignored.
                var nudgeRequest = WheelNetworkRequestFactory.Nudge(gameId, response => { });
                WheelNetworkService.QueueNetworkRequest(nudgeRequest);
            }
            Singleton<AnalyticsService>.Instance.TrackSocialChallengeNudge();
            // LastNudged is stamped and saved whatever the request outcome, so CanNudge sees the
            // new time at once.
            gameListItem.LastNudged = DateTime.UtcNow;
            SaveGameListItems();
        }

        public WheelNetworkRequest ForfeitGameOutOfTurn(TurnBasedGameListItem game, Action<Error, TurnBasedGame> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Uses the cached version of the list item, which the server request receives together
            // with the game id.
            return ForfeitGameOutOfTurn(game.GameId, game.Version, onComplete, priority);
        }

        public WheelNetworkRequest ForfeitGameOutOfTurn(string gameId, int version, Action<Error, TurnBasedGame> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High, WheelNetworkRequest chainedRequest = null)
        {
            // The priority argument is not used here, because this request is always queued at
            // High priority.
            var request = WheelNetworkRequestFactory.SocialChallengeResign(gameId, version, response =>
            {
                if (response.Data != null)
                {
                    // A returned game replaces the cached list item and raises the game-ended
                    // event; ResetShow runs whether or not data came back.
                    UpdateCachedGameListItemForGame(response.Data);
                    DomainEvents.Raise(new SocialChallengeEnded(response.Data));
                }

                ResetShow();

                CoEx.SafeCall(onComplete, response.Error, response.Data);
            }, NetworkRequestPriority.High);
            // The chained request is set to depend on this resign request before the resign
            // request is queued.
            if (chainedRequest != null)
            {
                chainedRequest.DependsOn = request;
            }
            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        public void HideGame(TurnBasedGameListItem game)
        {
            // Only records the id; no request goes out until FlushGameHideRequests.
            PendingGameHides.Add(game.GameId);
        }

        public void FlushGameHideRequests()
        {
            // All hides are queued at once: the last one is High priority and the others Low, so
            // three hides go out as Low, Low, High.
            for (var i = 0; i < PendingGameHides.Count; i++)
            {
                var gameId = PendingGameHides[i];
                var request = WheelNetworkRequestFactory.HideSocialChallengeGame(gameId, response =>
                {
                    // Failures are only logged, and the id is not queued again because the list is
                    // cleared below.
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                    }
                }, i == PendingGameHides.Count - 1 ? NetworkRequestPriority.High : NetworkRequestPriority.Low);
                WheelNetworkService.QueueNetworkRequest(request);
            }
            PendingGameHides.Clear();
        }

        public void FacebookInviteAndStartPhantomGame()
        {
            // Without connectivity, an alert is shown and the invite dialog never opens.
            if (!NetworkService.HasNetworkConnectivity)
            {
                Singleton<AlertService>.Instance.AlertGenericNetworkError(Errors.General.NetworkingError);
                return;
            }

            Singleton<FacebookService>.Instance.InviteFriendsIfConnected((recipientIds) =>
            {
                if (recipientIds.IsNullOrEmpty())
                {
                    return;
                }

                // A recipient counts as already invited when their phantom entry was started less
                // than one day ago; for example, an entry started 23 hours ago is removed from
                // this batch.
                Predicate<string> checkForExistingRequest = id => PhantomPlayerFacebookInfo.ContainsKey(id) && (DateTime.UtcNow - (PhantomPlayerFacebookInfo[id].StartTime)).TotalDays < 1;
                // The count is taken before removal, so the branches below use the number the user
                // picked, not the number left.
                var recipientCount = recipientIds.Count;
                var foundExistingRequest = recipientIds.RemoveAll(checkForExistingRequest) > 0;

                // One picked friend who was not invited recently starts a single match through the
                // game manager.
                if (recipientCount == 1 && !foundExistingRequest)
                {
                    var request = new TurnBasedGameCreateRequest
                    {
                        StartContext = StartContext.PhantomFacebookFriend,
                        PhantomUserId = recipientIds[0],
                        PhantomUserType = PhantomUserType.Facebook
                    };
                    GameManager.Instance.StartSocialChallengeMatch(request, AnalyticsStartContext.Facebook);
                }
                else if (recipientCount > 1)
                {
                    var requests = new List<TurnBasedGameCreateRequest>();
                    for (var index = 0; index < recipientIds.Count; index++)
                    {
                        // Caps the batch at five games.
                        if (index >= 5)
                        {
                            break;
                        }
                        var recipientId = recipientIds[index];
                        var request = new TurnBasedGameCreateRequest
                        {
                            StartContext = StartContext.PhantomFacebookFriend,
                            PhantomUserId = recipientId,
                            PhantomUserType = PhantomUserType.Facebook
                        };
                        requests.Add(request);
                    }

                    Singleton<UIService>.Instance.ShowActivityIndicator("Inviting Friends");
                    // If every pick was removed as recent, the list is empty and
                    // CreatePhantomGames completes at once with no error, so the games list still
                    // opens.
                    CreatePhantomGames(requests, AnalyticsStartContext.Facebook, (error) =>
                    {
                        if (error != null)
                        {
                            Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                        }
                        else
                        {
                            GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DontTrack);
                        }
                        Singleton<UIService>.Instance.HideActivityIndicator();
                    });
                }
                // Shown alongside either branch whenever any pick was dropped, including the
                // single-pick case where nothing starts.
                if (foundExistingRequest)
                {
                    Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "INVITE FAILED", "Sorry, one or more invites failed because you can only send one invite per person every 24 hours.", response => { }, alertCategory: AlertCategory.Normal);
                }
            }, null);
        }

        public bool SuggestedUsersEnabled
        {
            // Missing player preferences default to 1, so suggested matches start enabled.
            get { return PlayerPrefs.GetInt("ENABLE_SUGGESTED_MATCHES", 1) != 0; }
            set
            {
                // The server is updated only when the value actually changes, but the local
                // preference is written on every set.
                if (value != this.SuggestedUsersEnabled)
                {
                    Singleton<UserService>.Instance.UpdateUser(promotedFriendEnabled: value);
                }
                PlayerPrefs.SetInt("ENABLE_SUGGESTED_MATCHES", value ? 1 : 0);
            }
        }

        private void SaveSuggestedUsersData()
        {
            DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.SuggestedUsers, SuggestedUsers.Model);
        }

        public DateTime? GetSuggestedUsersNextRefreshTime()
        {
            // Null when the queue is absent; otherwise the queue's own next refresh time.
            return this.SuggestedUsers != null ? this.SuggestedUsers.NextRefresh : null;
        }

        public int? CurrentSuggestedUserId
        {
            get
            {
                var user = GetCurrentSuggestedUser();
                return user != null ? user.UserId : (int?)null;
            }
        }
        public SuggestedUser GetCurrentSuggestedUser()
        {
            return this.SuggestedUsers != null ? this.SuggestedUsers.Current : null;
        }

        public SuggestedUser GetNextSuggestedUser()
        {
            return this.SuggestedUsers != null ? this.SuggestedUsers.Next : null;
        }

        public void DismissCurrentSuggestedUser()
        {
            // The current user is remembered as PreviousSuggestedUser before the queue moves on,
            // and the new position is saved at once.
            this.PreviousSuggestedUser = GetCurrentSuggestedUser();
            this.SuggestedUsers.IncrementCurrent();
            SaveSuggestedUsersData();

            // Prefetches the next list when the main list is running low, no next list is held,
            // and no load is running: with a threshold of 3, two users left triggers the request.
            if (this.SuggestedUsers.LeftInMainList < GameConfigurations.SocialChallenge.SuggestedPlayersNextListPrefetchThreshold
                && !SuggestedUsers.HasNextList
                && !LoadingNextSuggestedUsers)
            {
                LoadingNextSuggestedUsers = true;

                var request = WheelNetworkRequestFactory.GetNextSuggestedUsers(response =>
                {
                    // The flag clears on every response, so a failed load can be retried at the
                    // next dismissal.
                    LoadingNextSuggestedUsers = false;
                    if (!response.IsSuccess)
                    {
                        Singleton<AlertService>.Instance.AlertGenericNetworkError(response.Error);
                    }
                    // Data is merged even after an error alert; the save happens only when the
                    // push reports new users.
                    if (response.Data != null)
                    {
                        var foundNew = SuggestedUsers.PushNewSuggestedList(response.Data);
                        if (foundNew)
                        {
                            SaveSuggestedUsersData();
                        }
                    }
                    // The update event is raised in both branches, so listeners refresh after
                    // every dismissal.
                    DomainEvents.Raise(new SuggestedUsersUpdatedEvent());
                }, NetworkRequestPriority.High);
                WheelNetworkService.QueueNetworkRequest(request);
            }
            else
            {
                DomainEvents.Raise(new SuggestedUsersUpdatedEvent());
            }
        }

        public void QueueSuggestedUsersRequest()
        {
            var request = WheelNetworkRequestFactory.GetSuggestedUsers(response =>
            {
                if (response.Data != null)
                {
                    // Unlike the dismissal path, the update event here fires only when the push
                    // found new users.
                    var foundNew = SuggestedUsers.PushNewSuggestedList(response.Data);
                    if (foundNew)
                    {
                        SaveSuggestedUsersData();
                        DomainEvents.Raise(new SuggestedUsersUpdatedEvent());
                    }
                }
            }, NetworkRequestPriority.High);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        private void QueueGetSpecialContestantRequest()
        {
            var request = WheelNetworkRequestFactory.GetSpecialContestant(response =>
            {
                // A response without data keeps the previous contestant.
                if (response.Data != null)
                {
                    SpecialContestant = response.Data.SpecialContestant;
                }
            }, NetworkRequestPriority.High);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public bool IsSpecialContestant(int userId)
        {
            return SpecialContestant != null && SpecialContestant.UserId == userId;
        }

        public WheelNetworkRequest GetGame(string gameId, Action<Error, TurnBasedGame> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetSocialChallengeGame(gameId, response =>
            {
                // A successful fetch stores the full game in the list without saving or raising an
                // event; callers such as UpdateCachedGameListItemForGame do that.
                if (response.Error == null)
                {
                    GameListItems[gameId] = response.Data;
                    // The opponent profile is added, and AddPlayer saves the players to disk.
                    AddPlayer(response.Data.GetOtherPlayer(Singleton<UserService>.Instance.DeviceUserDtoId));
                }

                // Called for both outcomes and invoked directly, so a null onComplete throws here.
                onComplete(response.Error, response.Data);
            },
             priority);
            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        public static void CheckEntryCost(Action<bool> onCompleteSuccess, bool forceFree = false)
        {
            var gameEntryCost = GameConfigurations.SocialChallenge.GameEntryCost;
            // Forcing a free entry keeps the commodity but sets the quantity to 0.
            if (forceFree)
            {
                gameEntryCost = new Cost(gameEntryCost.CommodityKey, 0);
            }

            var purchaseInfo = new PurchaseInfo(gameEntryCost, PurchaseInfo.CurrencyAdjustmentType.Skip, PurchaseInfo.StoreTriggerSource.ShowStart_SocialChallenge);
            // Reports true when the purchase prompt returns a price option, and false otherwise.
            Singleton<UIService>.Instance.ConfirmPurchase(purchaseInfo, priceOption => CoEx.SafeCall(onCompleteSuccess, priceOption != null));
        }

        public void CreateGame(TurnBasedGameCreateRequest requestData, AnalyticsStartContext analyticStartContext, Action<TurnBasedGame> onComplete, bool forceFree = false)
        {
            WoFDebug.Assert(onComplete != null, "You must use action to listen for success of Game creation!");

            Cost gameEntryCost = GameConfigurations.SocialChallenge.GameEntryCost;
            // The game is free when the configured fee is 0, the start context is a phantom
            // invite, or the caller forces it.
            bool freeGame = gameEntryCost.Quantity == 0 || IsFreeGame(requestData.StartContext) || forceFree;

            Error startGameError = null;
            TurnBasedGame turnBasedGame = null;

            WheelNetworkRequest createGameRequest = CreateGameInternal(requestData, analyticStartContext, (error, game) =>
            {
                // A successful match-of-the-day start uses up the special contestant, so it is
                // cleared.
                if (error == null && requestData.IsSpecialContestant)
                {
                    SpecialContestant = null;
                }

                startGameError = error;
                turnBasedGame = game;

                if (game != null)
                {
                    game.AnalyticsStartType = analyticStartContext;
                    // When the tutorial asked for this game, the opponent's id is stored so
                    // BeginShowInternal can dress that player as the tutorial opponent.
                    if (TutorialGameRequested)
                    {
                        TutorialFakePlayerId = game.GetOtherPlayer(Singleton<UserService>.Instance.DeviceUserDtoId).UserId;
                        TutorialGameRequested = false;
                    }
                }

                // Free games finish here; paid games finish in the inventory callback below.
                if (freeGame)
                {
                    HandleCreateGameError(startGameError);
                    CoEx.SafeCall(onComplete, turnBasedGame);
                }
            }, freeGame ? NetworkRequestPriority.High : NetworkRequestPriority.Low);

            // Purchase game entry if not free
            if (!freeGame)
            {
                Singleton<InventoryService>.Instance.AdjustInventory(
                    gameEntryCost.CommodityKey,
                    -gameEntryCost.Quantity,
                    LedgerEntryType.InGameUse,
                    ReferenceType.Game,
                    "Entry fee for PVP game",
                null,
                    error =>
                    {
                        // The inventory callback reports startGameError and turnBasedGame, which
                        // only the create callback fills, so it expects that callback to have run;
                        // DependentRequestFailed is ignored so the create error captured there is
                        // the one reported.
                        if (error != null && error != Errors.General.DependentRequestFailed)
                        {
                            startGameError = error;
                        }
                        HandleCreateGameError(startGameError);
                        CoEx.SafeCall(onComplete, turnBasedGame);
                    },
                    createGameRequest);
            }
        }

        public void CreateRematchGame(int opponentUserId)
        {
            // The entry-fee prompt must succeed before a rematch against the given user starts; a
            // declined prompt does nothing.
            CheckEntryCost(success =>
            {
                if (!success)
                {
                    return;
                }

                var request = new TurnBasedGameCreateRequest()
                {
                    StartContext = StartContext.PostGameRematch,
                    OpponentUserId = opponentUserId,
                };
                GameManager.Instance.StartSocialChallengeMatch(request, AnalyticsStartContext.Rematch);
            }, forceFree: false);
        }

        private void HandleCreateGameError(Error error)
        {
            if (error == null)
            {
                return;
            }

            // Errors are matched by ErrorCode: blocked and missing-app cases get their own alerts,
            // and all other errors get the generic network alert.
            if (error.ErrorCode == Errors.Games.UserHasBlockedYou.ErrorCode)
            {
                Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "BLOCKED", "Sorry, this player has blocked you from starting Head-To-Head with them.", (r) => { }, alertCategory: AlertCategory.Normal);
            }
            else if (error.ErrorCode == Errors.Games.DoesntHaveGame.ErrorCode)
            {
                Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "OPPONENT DOESN'T HAVE GAME", "Sorry, this player does not yet have MeldeVex installed.", (r) => { }, alertCategory: AlertCategory.Normal);
            }
            else
            {
                Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
            }
        }

        private WheelNetworkRequest CreateGameInternal(TurnBasedGameCreateRequest request, AnalyticsStartContext analyticStartContext, Action<Error, TurnBasedGame> onComplete, NetworkRequestPriority priority)
        {
            // Computed before the stat update below is applied, so the reward check sees the stats
            // as they were before this invite.
            var freeGame = request.StartContext.IsPhantom() && CanGetInviteReward();

            if (request.StartContext.IsPhantom())
            {
                // Phantom starts record the friend's profile entry and its start time, and apply
                // the invite stat, before the create request is queued.
                LoadPhantomPlayerData(request.PhantomUserId);
                Singleton<UserStatsService>.Instance.ApplyStatUpdates(
                    Singleton<UserStatsService>.Instance.StatCalculator.TurnBasedGameInvited(Singleton<UserService>.Instance.DeviceUserDtoId));
            }

            Error responseError = null;
            var createGameRequest = WheelNetworkRequestFactory.StartSocialChallengeGame(request, response =>
            {
                // A null response is treated as no error and no game.
                responseError = (response == null) ? null : response.Error;

                var game = (response == null) ? null : response.Data;

                if (game != null && game.Game != null)
                {
                    game.Game.AnalyticsStartType = analyticStartContext;
                }
                // The caller's callback runs before SocialChallengeStarted is raised, and that
                // event is raised only for an error-free response that has a game.
                CoEx.SafeCall(onComplete, responseError, game != null ? game.Game : null);

                if (responseError == null && game != null && game.Game != null)
                {
                    game.Game.AnalyticsStartType = analyticStartContext;
                    DomainEvents.Raise(new SocialChallengeStarted(game.Game));
                }
            },
            freeGame ? NetworkRequestPriority.High : priority);
            WheelNetworkService.QueueNetworkRequest(createGameRequest);

            if (freeGame)
            {
                Cost reward = GameConfigurations.SocialChallenge.GameInviteReward;
                // The create request is made to depend on the returned reward adjustment, and a
                // successful reward is tracked in analytics.
                createGameRequest.DependsOn = Singleton<InventoryService>.Instance.AdjustInventory(
                    reward.CommodityKey,
                    reward.Quantity,
                    LedgerEntryType.IncentivizedGameStart,
                    ReferenceType.Invite,
                    "Incentive for starting game",
                    null,
                    onComplete: (error) =>
                    {
                        responseError = error;
                        if (error == null)
                        {
                            Singleton<AnalyticsService>.Instance.TrackIncentFacebookFriendInvite(reward);
                        }
                    },
                    priority: priority);
            }

            return createGameRequest;
        }

        private void LoadPhantomPlayerData(string facebookId)
        {
            // A new entry replaces any earlier one, and its StartTime is what the
            // one-invite-per-day check reads.
            PhantomPlayerFacebookInfo[facebookId] = new PhantomOpponentProfileData
            {
                StartTime = DateTime.UtcNow
            };

            // The picture and the name arrive separately; each saves the phantom profiles when it
            // lands, so the entry is not on disk until one of them does.
            Singleton<FacebookService>.Instance.GetProfilePicture(facebookId, (texture, error) =>
            {
                if (texture != null)
                {
                    PhantomPlayerFacebookInfo[facebookId].ProfilePicture = texture.EncodeToJPG();
                    SavePhantomPlayers();
                }
            });

            Singleton<FacebookService>.Instance.GetDisplayName(facebookId, (name, error) =>
            {
                if (name != null)
                {
                    PhantomPlayerFacebookInfo[facebookId].DisplayName = name;
                    SavePhantomPlayers();
                }
            });
        }

        private void CreatePhantomGames(List<TurnBasedGameCreateRequest> gameRequests, AnalyticsStartContext analyticStartContext, Action<Error> onComplete)
        {
            WheelNetworkRequest dependsOn = null;
            NetworkRequestPriority priority;
            Error responseError = null;
            // An empty or null list completes at once with no error.
            if (gameRequests.IsNullOrEmpty())
            {
                CoEx.SafeCall<Error>(onComplete, null);
                return;
            }

            for (var i = 0; i < gameRequests.Count; i++)
            {
                Action<Error> callBack;
                // The last request goes at High priority and all earlier ones at Low.
                priority = i == gameRequests.Count - 1 ? NetworkRequestPriority.High : NetworkRequestPriority.Low;

                if (i < (gameRequests.Count - 1))
                {
                    // Earlier callbacks only record the first error; the last callback reports
                    // that error, or else its own.
                    callBack = (error) => { responseError = responseError ?? error; };
                }
                else
                {
                    callBack = (error) => CoEx.SafeCall(onComplete, responseError ?? error);
                }

                WheelNetworkRequest request = CreateGameInternal(gameRequests[i], analyticStartContext, (error, game) => callBack(error), priority);
                // Each request depends on the one before it: for three invites, request 0 has no
                // dependency, 1 depends on 0, and 2 depends on 1.
                request.DependsOn = dependsOn;
                dependsOn = request;
            }
        }

        public void PurchaseGameEntry(Action<bool> onComplete)
        {
            var gameEntryCost = GameConfigurations.SocialChallenge.GameEntryCost;
            // Uses the Normal currency adjustment, where CheckEntryCost uses Skip.
            var purchaseInfo = new PurchaseInfo(gameEntryCost, PurchaseInfo.CurrencyAdjustmentType.Normal, PurchaseInfo.StoreTriggerSource.ShowStart_SocialChallenge);
            Singleton<UIService>.Instance.ConfirmPurchase(purchaseInfo, priceOption => CoEx.SafeCall(onComplete, priceOption != null));
        }

        public void BeginShow(TurnBasedGameListItem game, string showName, Action<Error> onComplete, LocationKey locationKey)
        {
            // Null when the item is only a list entry; finished games need a full game, which
            // BeginShowForGameOver asserts.
            TurnBasedGame turnBasedGame = game as TurnBasedGame;
            if (game.IsGameOver)
            {
                BeginShowForGameOver(turnBasedGame, showName, (error) => BeginShowRequestComplete(error, onComplete));
                return;
            }

            WoFDebug.Assert(locationKey != null, "How are you here without a location?");

            // A game at turn 2 that is still in Requested status is being accepted by the device
            // player, which goes through the path that charges the entry fee.
            if (game.CurrentTurn == 2 && game.Status == GameStatus.Requested)
            {
                BeginShowForAcceptRequest(game, showName, locationKey, error => BeginShowRequestComplete(error, onComplete));
            }
            else
            {
                BeginShowForGameModel(game, showName, locationKey, error => BeginShowRequestComplete(error, onComplete));
            }
        }

        private void BeginShowRequestComplete(Error error, Action<Error> onComplete)
        {
            if (error != null)
            {
                // Any start error drops the progress manager, so a retry can build a new one.
                ResetShow();
            }

            CoEx.SafeCall(onComplete, error);
        }

        private void BeginShowForGameOver(TurnBasedGame game, string showName, Action<Error> onComplete)
        {
            WoFDebug.Assert(game != null, "There should be no way you don't have a TurnBasedGame for show results / bonus round");
            // The location comes from the device player's entry in the game rather than from the
            // caller.
            LocationKey locationKey = game.Players[game.GetDevicePlayerIndex()].LocationKey;
            WoFDebug.Assert(locationKey != null, "Just fetched TurnBasedGame to begin next player turn but location was not found");

            BeginShowInternal(game, locationKey, showName);
            // No round is started and no upload is made for a finished game; the show is built and
            // reported complete at once.
            onComplete(null);
        }

        public void PlayNextActionInShow(TurnBasedGameListItem challengeGameInfo, Action<TurnBasedGameListItem> destinationSelectionCallback, Action completionCallback = null)
        {
            int deviceUserId = Singleton<UserService>.Instance.DeviceUserDtoId;
            // Finished games are fetched again and opened as a results show; otherwise the
            // destination callback runs with the same item.
            bool isGameOver = challengeGameInfo.IsGameOverForResults();
            WoFDebug.Assert(isGameOver || challengeGameInfo.CurrentPlayerId == deviceUserId, "Can't take an action when it's not your turn");

            if (isGameOver)
            {
                Singleton<UIService>.Instance.ShowActivityIndicator("Saving Your Results");
                GetGame(challengeGameInfo.GameId, (error, game) =>
                {
                    Singleton<UIService>.Instance.HideActivityIndicator();
                    // completionCallback runs before the error check, so it fires on failure too.
                    CoEx.SafeCall(completionCallback);
                    if (error != null)
                    {
                        DomainEvents.Raise(new NetworkRequestFailEvent(error));
                        return;
                    }
                    GameManager.Instance.CreateSocialChallengeResultsShow(game);
                }, NetworkRequestPriority.High);
            }
            else
            {
                CoEx.SafeCall(destinationSelectionCallback, challengeGameInfo);
                CoEx.SafeCall(completionCallback);
            }
        }

        public void PlayGameSummaryShow(TurnBasedGame game)
        {
            // The assertion only reports; the results show is created in any case.
            WoFDebug.Assert(game.ShowedGameResults, "Game must be completed to initiate a game summary show!");
            GameManager.Instance.CreateSocialChallengeResultsShow(game);
        }

        private void BeginShowForAcceptRequest(TurnBasedGameListItem game, string showName, LocationKey locationKey, Action<Error> onComplete)
        {
            Error beginShowError = null;

            Cost gameEntryCost = GameConfigurations.SocialChallenge.GameEntryCost;
            // Here the game is free only when the fee is 0, so phantom start contexts still pay
            // when accepting.
            bool freeGame = gameEntryCost.Quantity == 0;
            var getGameRequest = GetGame(game.GameId, (responseError, responseGame) =>
            {
                // An earlier error from the fee adjustment is kept in preference to the fetch
                // result.
                beginShowError = beginShowError == null ? responseError : beginShowError;
                if (beginShowError == null)
                {
                    responseGame.AnalyticsStartType = AnalyticsStartContext.ChallengeReceive;
                    BeginShowInternal(responseGame, locationKey, showName);
                    StartRound(locationKey, responseGame.AnalyticsStartType, (startRoundError, startRoundGame) => CoEx.SafeCall(onComplete, startRoundError));
                }
                else
                {
                    CoEx.SafeCall(onComplete, beginShowError);
                }
            }, freeGame ? NetworkRequestPriority.High : NetworkRequestPriority.Low);

            // Purchase game entry if not free
            if (!freeGame)
            {
                // The adjustment takes the fetch request as its last argument, and its callback
                // stores its error for the fetch callback above to read.
                Singleton<InventoryService>.Instance.AdjustInventory(
                    gameEntryCost.CommodityKey,
                    -gameEntryCost.Quantity,
                    LedgerEntryType.InGameUse,
                    ReferenceType.Game,
                    "Entry fee for PVP game",
                    null,
                    invAdjustError => beginShowError = invAdjustError,
                    getGameRequest);
            }
        }

        private void BeginShowForGameModel(TurnBasedGameListItem gameListItem, string showName, LocationKey locationKey, Action<Error> onComplete)
        {
            var fullGame = gameListItem as TurnBasedGame;
            // A full game already in the list is used without fetching it.
            if (fullGame != null)
            {
                // We already have everything we need, let's move on
                BeginShowInternal(fullGame, locationKey, showName);
                StartRound(locationKey, fullGame.AnalyticsStartType, (error, game) => CoEx.SafeCall(onComplete, error));
            }
            else
            {
                // In this branch fullGame is null, so the start type passed on is Undefined.
                AnalyticsStartContext analyticsStartType = fullGame != null ? fullGame.AnalyticsStartType : AnalyticsStartContext.Undefined;
                GetGame(gameListItem.GameId, (responseError, responseGame) =>
                {
                    if (responseError != null)
                    {
                        CoEx.SafeCall(onComplete, responseError);
                    }
                    else
                    {
                        responseGame.AnalyticsStartType = analyticsStartType;
                        BeginShowInternal(responseGame, locationKey, showName);
                        StartRound(locationKey, analyticsStartType, (error, game) => CoEx.SafeCall(onComplete, error));
                    }
                }, NetworkRequestPriority.High);
            }
        }

        private void StartRound(LocationKey location, AnalyticsStartContext analyticsStartContext, Action<Error, TurnBasedGame> onComplete = null)
        {
            WoFDebug.Assert(CurrentGameProgressManager != null, "Need Progress Manager to start location!");
            try
            {
                // InvalidOperationException from the progress manager is reported as
                // StateVersionOutOfSync, and nothing is uploaded.
                CurrentGameProgressManager.StartRound(location, Singleton<UserService>.Instance.DeviceId);
            }
            catch (InvalidOperationException)
            {
                WoFDebug.LogWarning("Current round has already been started. Player is likely trying to play same game on multiple devices");
                CoEx.SafeCall<Error, TurnBasedGame>(onComplete, Errors.Turns.StateVersionOutOfSync, null);
                return;
            }

            // Uploads the start-round command and, on success, saves the game as current.
            UploadProgressManagerCommands(false, CurrentGameProgressManager, onComplete, true, analyticsStartContext);
        }

        private void BeginShowInternal(TurnBasedGame responseGame, LocationKey locationKey, string showName)
        {
            // The tutorial game has its bot player's name and picture swapped for the configured
            // tutorial opponent; other games get the opponent's profile added.
            if (responseGame != null && Singleton<TutorialService>.Instance.IsFakeSocialGame(responseGame))
            {
                TurnBasedPlayer botPlayer = responseGame.Players.Find(player => player.UserId == TutorialFakePlayerId);
                int index = responseGame.Players.IndexOf(botPlayer);
                responseGame.Players[index] = ReplaceOpponentWithTutorialFakePlayer(botPlayer);
            }
            else
            {
                AddPlayer(responseGame.GetOtherPlayer(Singleton<UserService>.Instance.DeviceUserDtoId));
            }

            var quickSolveBonusesInventoryItem = Singleton<BuffInventoryService>.Instance.FindUserBuffCommodity("QuickSolveBonus") as QuickSolveBonus;

            if (quickSolveBonusesInventoryItem != null)
            {
                // The quick-solve buff is applied to the current player before the show is built;
                // UploadProgressManagerCommands applies it again to each game the server returns.
                responseGame.CurrentPlayer.FastSolveBuffAmount = quickSolveBonusesInventoryItem.BonusAmount;
            }

            int locationId = Singleton<LocationService>.Instance.GetLocationIdForKey(locationKey);

            // The show is created before the progress manager, and the manager must be null at
            // this point, so ResetShow has to run between shows.
            Singleton<ShowService>.Instance.CreateSocialChallengeShow(responseGame, locationId, showName);
            WoFDebug.Assert(CurrentGameProgressManager == null, "GameProgressManager already exists!");
            CurrentGameProgressManager = new GameProgressManager(responseGame);

            // Only unfinished games are saved as the in-progress game that a later refresh may
            // forfeit.
            if (!responseGame.IsGameOver)
            {
                SaveSocialGameAsCurrent(responseGame);
            }
        }

        public static LocationInfo WinnersWheelLocation
        {
            get
            {
                return Singleton<InventoryManager>.Instance.GetLocationInfo(LocationKey.SocialChallenge);
            }
        }

        private void ClaimWinnersGiftBox(TurnBasedGame game, Action<Error, EndBonusRoundResponse> onComplete)
        {
            WoFDebug.Assert(game.IsGameOver, "Should be impossible to claim gift box when game isn't over!");

            // An H2H cash buff raises the multiplier by its percent over 100: a base of 1.0 with a
            // 25% buff gives 1.25.
            var rivalryScoreMultiplier = game.Config.RivalryScoreMultiplier;

            var h2HCashBonus = Singleton<BuffInventoryService>.Instance.FindUserBuffCommodity("H2HCashBonus") as H2HCashBonus;
            if (h2HCashBonus != null)
            {
                rivalryScoreMultiplier = rivalryScoreMultiplier + (h2HCashBonus.Percent / 100f);
            }

            TurnBasedPlayer player = GetDevicePlayer(game);
            // The prize is rounded up: a score of 1003 at 1.25 gives 1253.75, so 1254.
            var h2HCashPrize = Mathf.CeilToInt((player.Score * rivalryScoreMultiplier));

            List<Prize> rewards = new List<Prize>
            {
                new Prize("H2HCurrency", h2HCashPrize),
            };

            var request = WheelNetworkRequestFactory.RequestSocialChallengeGiftBox(game.GameId, rewards, response =>
            {
                if (response.Error != null)
                {
                    // The callback gets either the error or the response data, never both.
                    CoEx.SafeCall(onComplete, response.Error, null);
                }
                else
                {
                    CoEx.SafeCall(onComplete, null, response.Data);
                }
            }, NetworkRequestPriority.High);
            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void EndShow(TurnBasedGame game, bool matchOver, Action<Response<ShowEndResponseBase>> onComplete)
        {
            // The saved in-progress game is deleted before the show end is requested, so a failed
            // end request leaves nothing for the refresh to forfeit.
            DeleteCurrentSavedSocialGame();
            Singleton<ShowService>.Instance.EndShow(endShowResponse =>
            {
                // The caller's callback runs before the progress manager is dropped.
                CoEx.SafeCall(onComplete, endShowResponse);
                ResetShow();
            },
            false,
            NetworkRequestPriority.High);
        }

        private void ResetShow()
        {
            CurrentGameProgressManager = null;
        }

        public void AwardTurnPrize(Prize prize)
        {
            WoFDebug.Assert(CurrentGameProgressManager != null, "How are you playing a round turn when there is no Progress Manager?");
            CurrentGameProgressManager.AwardTurnPrize(prize);
        }

        public void EndRoundTurnModelUpdate(Turn turn)
        {
            WoFDebug.Assert(CurrentGameProgressManager != null, "How are you playing a round turn when there is no Progress Manager?");
            CurrentGameProgressManager.PlayTurn(turn);
            WoFDebug.Assert(Singleton<ShowService>.Instance.CurrentShow != null, "Show was somehow ended before player finished a turn!");
            // The show's game is replaced with the manager's updated game after each turn, so the
            // show and the manager stay in step.
            Singleton<ShowService>.Instance.CurrentShow.TurnBasedGame = CurrentGameProgressManager.CurrentGame;
        }

        public void EndPlayerTurnModelUpdate(int score)
        {
            // No null check on the progress manager here, so a call with no show in progress
            // throws.
            CurrentGameProgressManager.EndRound(score);
            WoFDebug.Assert(Singleton<ShowService>.Instance.CurrentShow != null, "Show was somehow ended before player finished a turn!");
            Singleton<ShowService>.Instance.CurrentShow.TurnBasedGame = CurrentGameProgressManager.CurrentGame;
        }

        public void EndPlayerTurn(Action<bool, Error> onComplete = null, bool delayTransition = false)
        {
            if (!delayTransition)
            {
                Singleton<UIService>.Instance.ShowActivityIndicator("Saving Round");
            }

            // Captured before the upload: whether the local game was already over when this final
            // turn was sent.
            var shouldEndPlayerTurn = CurrentGameProgressManager.CurrentGame.IsGameOver;
            var gameStartContext = CurrentGameProgressManager.CurrentGame.AnalyticsStartType;
            UploadProgressManagerCommands(false, CurrentGameProgressManager, (error, game) =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();

                var shouldContinue = true;

                // A GameNotPlayable error for a turn that ended the game is treated as success,
                // since the game has already ended.
                if (error != null && error.ErrorCode == Errors.Turns.GameNotPlayable.ErrorCode && shouldEndPlayerTurn)
                {
                    WoFDebug.LogWarningSelf(game, "EndPlayerTurn call for final player's turn somehow was already executed and the game is over.");
                }
                else if (error != null)
                {
                    shouldContinue = false;
                    // Other errors show the retry alert unless delayTransition is set, in which
                    // case the caller gets false and the error.
                    if (!delayTransition)
                    {
                        EndPlayerTurnFailed(error, onComplete);
                    }
                    else
                    {
                        CoEx.SafeCall(onComplete, false, error);
                    }
                }

                if (shouldContinue)
                {
                    if (error == null && game != null)
                    {
                        DomainEvents.Raise(new SocialChallengePlayed(game));
                    }
                    // On success the saved in-progress game is deleted, and onComplete gets true
                    // with the error, which may be the tolerated GameNotPlayable one.
                    DeleteCurrentSavedSocialGame();
                    CoEx.SafeCall(onComplete, true, error);
                }
            }, true, gameStartContext);
        }

        public void EndPlayerTurnFailed(Error error, Action<bool, Error> onComplete)
        {
            Singleton<AlertService>.Instance.AlertGenericNetworkErrorWithRetryDecision(error, (response) =>
            {
                if (response.ButtonTypePressed == AlertButtonType.Accept)
                {
                    // A retry calls EndPlayerTurn again with the default delayTransition of false.
                    EndPlayerTurn(onComplete);
                    return;
                }
                CoEx.SafeCall<bool, Error>(onComplete, false, error);
            });
        }

        private WheelNetworkRequest UploadProgressManagerCommands(
            bool incrementalProgress,
            GameProgressManager progressManager,
            Action<Error, TurnBasedGame> onComplete = null,
            bool updateCurrentGameCache = true,
            AnalyticsStartContext analyticsStartContext = AnalyticsStartContext.Undefined,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // The request takes the game id, version and last turn commands from the given
            // manager; every call in this class passes false for incremental progress.
            var turnRequestData = new TurnCreateRequest
            {
                GameId = progressManager.CurrentGame.GameId,
                Version = progressManager.CurrentGame.Version,
                Commands = progressManager.LastTurnCommands,
                IncrementalProgress = incrementalProgress,
            };
            var request = WheelNetworkRequestFactory.SocialChallengePlayRoundTurn(turnRequestData, response =>
            {
                if (response.Error != null)
                {
                    // An out-of-sync error that comes with server data lets the manager try to
                    // adopt that state, and the show is updated only if that works.
                    if (response.Error.ErrorCode == Errors.Turns.StateVersionOutOfSync.ErrorCode && response.Data != null)
                    {
                        TurnBasedGame turnBasedGame = response.Data;
                        if (progressManager.ResolveOutOfSyncGame(turnBasedGame))
                        {
                            UpdateShowTurnBasedGame(progressManager.CurrentGame, updateCurrentGameCache);
                        }
                    }
                    CoEx.SafeCall(onComplete, response.Error, response.Data);
                }
                else
                {
                    if (progressManager != null)
                    {
                        // Sent commands are cleared so they are not sent again; then the show gets
                        // the manager's game and, if asked, that game is saved as current.
                        progressManager.ResetCommands();
                        UpdateShowTurnBasedGame(progressManager.CurrentGame, updateCurrentGameCache);
                    }

                    var game = response.Data;

                    if (game != null)
                    {
                        game.AnalyticsStartType = analyticsStartContext;

                        var currentShow = Singleton<ShowService>.Instance.CurrentShow;

                        if (currentShow != null)
                        {
                            // The server's game then replaces the show's game, so the quick-solve
                            // buff is applied again to its current player.
                            currentShow.TurnBasedGame = game;

                            var bonusTime = Singleton<BuffInventoryService>.Instance.FindUserBuffCommodity("QuickSolveBonus") as QuickSolveBonus;

                            if (bonusTime != null)
                            {
                                currentShow.TurnBasedGame.CurrentPlayer.FastSolveBuffAmount = bonusTime.BonusAmount;
                            }
                        }

                        // The returned game updates the cached list, and a finished game raises
                        // SocialChallengeEnded.
                        UpdateCachedGameListItemForGame(game);

                        if (game.IsGameOver)
                        {
                            DomainEvents.Raise(new SocialChallengeEnded(game));
                        }
                    }
                    CoEx.SafeCall(onComplete, response.Error, game);
                }
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        private void UpdateShowTurnBasedGame(TurnBasedGame game, bool updateCurrentGameCache)
        {
            var currentShow = Singleton<ShowService>.Instance.CurrentShow;
            // Without a current show, nothing changes, and the in-progress game cache is not
            // written either.
            if (currentShow != null)
            {
                currentShow.TurnBasedGame = game;

                if (updateCurrentGameCache)
                {
                    SaveSocialGameAsCurrent(game);
                }
            }
        }

        public void ClaimHeadToHeadPrizes(TurnBasedGame currentGame, Action<bool, List<Prize>> onComplete)
        {
            ClaimWinnersGiftBox(currentGame, (error, response) =>
            {
                if (error != null)
                {
                    // On failure the user can retry, which calls this method again with the same
                    // arguments; declining reports false with no prizes.
                    Singleton<AlertService>.Instance.AlertGenericNetworkErrorWithRetryDecision(error, alertResponse =>
                    {
                        if (alertResponse.ButtonTypePressed == AlertButtonType.Accept)
                        {
                            ClaimHeadToHeadPrizes(currentGame, onComplete);
                        }
                        else
                        {
                            CoEx.SafeCall(onComplete, false, null);
                        }
                    });
                }
                else
                {
                    // Results are marked as shown both locally and on the server before the
                    // rewards are handed back.
                    MarkGameResultsAsShown(currentGame);
                    List<Prize> rewards = new List<Prize>();
                    if (response.PrizesWon != null)
                    {
                        rewards.AddRange(response.PrizesWon);
                    }
                    // A separate copy of the prize list is kept, so changes to the list passed to
                    // the caller do not touch the pending rewards.
                    PendingRewardsToShow = new KeyValuePair<TurnBasedGame, List<Prize>>(currentGame, new List<Prize>(rewards));
                    CoEx.SafeCall(onComplete, true, rewards);
                }
            });
        }

        public List<Prize> GetPendingRewardsToShowForGame(TurnBasedGame turnBasedGame)
        {
            // Null when nothing is pending or the pending rewards belong to another game; a match
            // returns a new copy.
            if (PendingRewardsToShow.Key == null)
            {
                return null;
            }
            if (PendingRewardsToShow.Key.GameId == turnBasedGame.GameId)
            {
                return new List<Prize>(PendingRewardsToShow.Value);
            }
            return null;
        }

        public void ClearPendingRewardsToShow()
        {
            // A default pair, whose null Key means "no rewards pending".
            PendingRewardsToShow = new KeyValuePair<TurnBasedGame, List<Prize>>();
        }

        private void UpdateCachedGameListItemForGame(TurnBasedGameListItem game)
        {
            // SaveGameListItems then replaces this entry with a trimmed list item if it is a full
            // game, and the event carries the refreshed state.
            GameListItems[game.GameId] = game;
            SaveGameListItems();
            DomainEvents.Raise(new SocialChallengeGameListStateModelUpdatedEvent(GetCurrentState()));
        }

        private void UpdateExistingGames(IEnumerable<TurnBasedGameListItem> showGames, List<string> serverHideGames)
        {
            foreach (var game in showGames)
            {
                var currentGameStatus = GameListItems.ContainsKey(game.GameId) ? GameListItems[game.GameId] : null;

                // For a game already cached as over, LastTurnDate is set to the cached EndDate, or
                // to the incoming EndDate when the cached one is empty.
                if (currentGameStatus != null && currentGameStatus.IsGameOver)
                {
                    game.LastTurnDate = currentGameStatus.EndDate.HasValue ? currentGameStatus.EndDate : game.EndDate;
                }

                // When a phantom invite has become a real game, the phantom profile for that
                // friend is removed.
                if (!game.IsPhantom && GameListItems.ContainsKey(game.GameId) && GameListItems[game.GameId].IsPhantom)
                {
                    RemovePhantomPlayer(GameListItems[game.GameId].PhantomUserId);
                }
                GameListItems[game.GameId] = game;
            }

            // Keeps at most ten finished or results-shown games: with thirteen, the three with the
            // oldest LastTurnDate are hidden and dropped.
            var gamesOverLimit = GameListItems.Values.Where(game => game.IsGameOverAndNotElegableForBonus() || game.ShowedGameResults).ToList().OrderBy(game => game.LastTurnDate).ToList();
            while (gamesOverLimit.Count > 10) // remove games over max limit
            {
                TurnBasedGameListItem oldestGame = gamesOverLimit[0];
                gamesOverLimit.RemoveAt(0);

                HideGame(oldestGame);
                // The caller's hide list is extended, so the loop below also clears
                // acknowledgements for these games.
                serverHideGames.Add(oldestGame.GameId);

                RemoveOpponent(oldestGame);
                GameListItems.Remove(oldestGame.GameId);
            }
            // Sends every queued hide, including any queued earlier by DeleteGame.
            FlushGameHideRequests();

            bool anythingModified = false;
            foreach (var gameId in serverHideGames)
            {
                GameListItems.Remove(gameId);
                if (YourTurnAcknowledgedGameIds.Remove(gameId))
                {
                    anythingModified = true;
                }
                // Called with a game id, so this removes a phantom entry only where that id is
                // also a key in the phantom map.
                RemovePhantomPlayer(gameId);
            }
            if (anythingModified)
            {
                SaveYourTurnAcknowledgedGameIds();
            }

            SaveGameListItems();
            DomainEvents.Raise(new SocialChallengeGameListStateModelUpdatedEvent(GetCurrentState()));
        }

        private void SaveGameListItems()
        {
            var gameListItemsToSave = new Dictionary<string, TurnBasedGameListItem>();
            foreach (var item in GameListItems)
            {
                // Only full TurnBasedGame values are rebuilt; list items that are already trimmed
                // stay as they are.
                var game = item.Value as TurnBasedGame;
                if (game != null)
                {
                    gameListItemsToSave[item.Key] = new TurnBasedGameListItem
                    {
                        PlayerIds = game.PlayerIds,
                        GameId = game.GameId,
                        CurrentTurn = game.CurrentTurn,
                        CurrentPlayerId = game.CurrentPlayerId,
                        StartContext = game.StartContext,
                        Status = game.Status,
                        StartDate = game.StartDate,
                        LastTurnDate = game.LastTurnDate,
                        ResigningPlayerId = game.ResigningPlayerId,
                        WinningPlayerId = game.WinningPlayerId,
                        EndDate = game.EndDate,
                        Version = game.Version,
                        TutorialType = game.TutorialType,
                        LastNudged = game.LastNudged,
                        PlayedBonusRound = game.PlayedBonusRound,
                        ShowedGameResults = game.ShowedGameResults,
                        PhantomUserType = game.PhantomUserType,
                        PhantomUserId = game.PhantomUserId,
                        IsMatchOfTheDay = game.IsMatchOfTheDay,
                        LastTurnDescription = game.LastTurnDescription,
                    };
                }
            }
            // Replacements are applied in a second loop, because assigning to the dictionary while
            // it is being enumerated throws InvalidOperationException.
            foreach (var item in gameListItemsToSave)
            {
                GameListItems[item.Key] = item.Value;
            }

            // After this, the entries are plain list items, so `as TurnBasedGame` gives null and
            // BeginShow fetches the full game again.
            DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.GameListItems, GameListItems);
        }

        private void SaveYourTurnAcknowledgedGameIds()
        {
            DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.YourTurnAcknowledgedGameIds, YourTurnAcknowledgedGameIds);
        }

        public void MarkGameResultsAsShown(TurnBasedGameListItem gameListItem, Action<Error> callback = null)
        {
            // The local flag and cache change at once; the server request follows, and callback
            // receives only its error.
            gameListItem.ShowedGameResults = true;
            UpdateCachedGameListItemForGame(gameListItem);

            var request = WheelNetworkRequestFactory.SocialChallengeMarkGameResultsAsShown(gameListItem.GameId, response =>
            {
                CoEx.SafeCall(callback, response.Error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }

        #region Message Counts

        /// <summary>
        /// A null dictionary (Reset passes null) is stored as an empty map, so the message
        /// handlers always have a non-null map.
        /// </summary>
        private void UpdateGameMessageCounts(Dictionary<int, int> messageCounts)
        {
            GameMessageCounts = messageCounts ?? new Dictionary<int, int>();
            DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.UnreadMessageCounts, GameMessageCounts);
            // The event carries the argument as passed, which may be null, while GameMessageCounts
            // is never null.
            DomainEvents.Raise(new MessageCountsReceivedEvent(messageCounts));
        }

        #endregion Message Counts

        #region Players

        private void AddPlayer(TurnBasedPlayer turnBasedPlayer)
        {
            // Builds a new Player from the turn-based player's fields, with the picture URL
            // resolved by the profile service.
            Player player = new Player
            {
                Money = turnBasedPlayer.Money,
                UserId = turnBasedPlayer.UserId,
                Name = turnBasedPlayer.Name,
                DisplayName = turnBasedPlayer.DisplayName,
                Level = turnBasedPlayer.Level,
                PlayerType = turnBasedPlayer.PlayerType,
                VanityItems = turnBasedPlayer.VanityItems,
                PictureUrl = Singleton<PlayerProfileService>.Instance.GetPlayerPictureUrl(turnBasedPlayer),
                TournamentMedal = turnBasedPlayer.TournamentMedal,
                Traits = turnBasedPlayer.Traits,
                WorldTourLeagueBadge = turnBasedPlayer.WorldTourLeagueBadge
            };

            if (Players.ContainsKey(player.UserId) && Players[player.UserId] == player)
            {
                return;
            }
            // Adds or replaces the entry for this user id and saves all players.
            Players[player.UserId] = player;
            SavePlayers();
        }

        private void AddPlayers(Dictionary<int, Player> players)
        {
            // Entries in the response replace or add profiles; cached players missing from it are
            // kept.
            foreach (var item in players)
            {
                Players[item.Key] = item.Value;
            }

            SavePlayers();
        }

        #endregion Players

        #region Phantom Players

        private void SavePhantomPlayers()
        {
            DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.PhantomPlayers, PhantomPlayerFacebookInfo);
        }

        private void RemovePhantomPlayer(string phantomId)
        {
            // Saves only when an entry was actually removed.
            if (PhantomPlayerFacebookInfo.Remove(phantomId))
            {
                SavePhantomPlayers();
            }
        }

        #endregion

        #region Other Players

        private bool IsTutorialTurnBasedGame(TurnBasedGameListItem game)
        {
            // A game counts as the tutorial game when its players include the stored fake player
            // id.
            return game.PlayerIds.Contains(TutorialFakePlayerId);
        }

        private TurnBasedPlayer ReplaceOpponentWithTutorialFakePlayer(TurnBasedPlayer botPlayer)
        {
            // The bot player is changed in place, taking the configured tutorial opponent's
            // display name and picture.
            Player fakeBot = TutorialSettings.Social.FakeGameOpponent;
            botPlayer.DisplayName = fakeBot.DisplayName;
            botPlayer.CachedProfilePicture = fakeBot.CachedProfilePicture;
            return botPlayer;
        }

        private void RemoveOpponent(TurnBasedGameListItem gameToRemove)
        {
            var opponentUserId = (gameToRemove != null) ? (int?)gameToRemove.GetOpponentPlayerId() : null;
            // The profile is kept while any listed game still includes that opponent, and also
            // when no game is given.
            if (!opponentUserId.HasValue || GameListItems.Values.Any(gameListItem => gameListItem.PlayerIds.Contains(opponentUserId.Value)))
            {
                return;
            }
            if (Players.Remove(opponentUserId.Value))
            {
                SavePlayers();
            }
        }

        private void RemovePhantomPlayer(TurnBasedGameListItem gameToRemove)
        {
            // Ignores null and non-phantom games; otherwise removes the entry under the game's
            // phantom user id.
            if (gameToRemove == null || !gameToRemove.IsPhantom)
            {
                return;
            }

            RemovePhantomPlayer(gameToRemove.PhantomUserId);
        }

        private void SavePlayers()
        {
            DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.Players, Players);
        }

        #endregion Other Players

        #region Current Game

        private void SaveSocialGameAsCurrent(TurnBasedGame game)
        {
            // Passing null stores null under the key and clears the field.
            DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.CurrentSocialGame, game);
            CurrentCachedSocialGame = game;
        }

        public bool HasCurrentSavedSocialGame(TurnBasedGameListItem game = null)
        {
            // With no argument, any saved game counts; with a game, only a saved game with the
            // same id counts.
            return CurrentCachedSocialGame != null && (game == null || game.GameId == CurrentCachedSocialGame.GameId);
        }

        public void DeleteCurrentSavedSocialGame()
        {
            // The disk entry is removed, not overwritten with null as
            // SaveSocialGameAsCurrent(null) does.
            DiskBasedCache.Remove(WheelCacheKeys.SocialChallenges.CurrentSocialGame);
            CurrentCachedSocialGame = null;
        }

        #endregion Current Game

        public void Handle(UserLoggedOutEvent evt)
        {
            Reset();
        }

        public void Handle(DidReceiveNotificationEvent evt)
        {
            WheelNotification wheelNotification = evt.Notification;

            // Only an account reset notification has an effect here: it refreshes the inventory.
            if (wheelNotification.NotificationType == NotificationType.AccountWasReset)
            {
                Singleton<InventoryService>.Instance.UpdateInventory();
            }
        }

        public void Handle(DidOpenNotificationEvent evt)
        {
            WheelNotification notification = evt.Notification;
            // Opening any notification other than a turn-based state update is ignored; otherwise
            // the game is fetched again and the list updated.
            if (!notification.IsTurnBasedGameStateUpdate())
            {
                return;
            }

            GetGame(notification.GameId, (error, game) =>
            {
                if (error == null)
                {
                    UpdateCachedGameListItemForGame(game);
                }
            });
        }

        public void Handle(MessagesReceivedEvent evt)
        {
            // A user without an entry starts at 0, so the first message gives a count of 1.
            if (!GameMessageCounts.ContainsKey(evt.UserId))
            {
                GameMessageCounts[evt.UserId] = 0;
            }
            GameMessageCounts[evt.UserId]++;
            DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.UnreadMessageCounts, GameMessageCounts);
        }

        public void Handle(MarkMessagesAsReadEvent evt)
        {
            // Sets the count to 0 even when the user had no entry before, then saves the map.
            GameMessageCounts[evt.UserId] = 0;
            DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.UnreadMessageCounts, GameMessageCounts);
        }
    }
}
