/*
 * Manages the client side of puzzle sharing. It queues server requests to create, update, delete,
 * fetch, complete and invite friends to shared puzzles, and keeps the fetched playlists and clue
 * lists on the singleton. It also counts how many fetched puzzles the user has not yet viewed.
 * Responses arrive in request-factory callbacks, which fill PuzzlePlays, PuzzlePlaysCreatedByMe
 * and Clues; a successful playlist fetch also raises PuzzleSharePlayListUpdatedEvent.
 * Viewed-puzzle ids and a first-show flag are stored through DiskBasedCache and loaded in the
 * constructor. Incoming Facebook app requests can add a puzzle to the playlist and then open a
 * find-puzzle deep link, and outgoing ones turn the chosen Facebook ids into user ids before
 * sending invitations.
 */
using Cymetec;
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using AnalyticsService = MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.NativeShare;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Models.Friends;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Shows;
using TorneVik.Client.Services;
using TorneVik.Common;
using ProtoBuf;
using Facebook.Unity;
using JsonFx.Json;
using System.Linq;
using QueryKeys = MeldeVex.Client.Assets.Scripts.Constants.DeepLinks.QueryKeys;
using FeatureName = MeldeVex.Client.Assets.Scripts.Constants.DeepLinks.FeatureName;

namespace MeldeVex.Client.Assets.Scripts.Services.PuzzleShare
{
    using Show = MeldeVex.Common.Models.Shows.Show;
    /// <summary>
    /// The constructor registers this instance with DomainEvents, which is how notification and
    /// list-downloaded events reach the two Handle methods below.
    /// </summary>
    public class PuzzleShareService : Singleton<PuzzleShareService>, IDomainEventHandler, IDomainEventHandler<DidReceiveNotificationEvent>, IDomainEventHandler<SharedPuzzlesListDownloadedEvent>
    {
        #region Properties and Fields

        /// <summary>
        /// Backing field for PatDefaultPlayer; it stays null until the property is first read, and
        /// is then built once and reused.
        /// </summary>
        private MeldeVex.Common.Models.Game.Player _patDefaultPlayer;

        /// <summary>
        /// Read and then always cleared by Handle(SharedPuzzlesListDownloadedEvent), so each time
        /// it is set to true, at most one menu-entry analytics event is tracked.
        /// </summary>
        public bool IsWaitingForPuzzlesListToTrackMenuEnterance { get; set; }

        /// <summary>
        /// Id of the built-in sample puzzle. IsPuzzleFake compares against it,
        /// GetShowForFakePuzzlePlay requests it, and fetched copies without a creator get
        /// PatDefaultPlayer.
        /// </summary>
        private const string FakeSharedPuzzleId = "pat1";

        /// <summary>
        /// Last successfully fetched playlist with puzzles from blocked creators removed. It is
        /// null until the first success, and a failed fetch keeps the previous list.
        /// </summary>
        public List<SharedPuzzle> PuzzlePlays { get; private set; }

        /// <summary>
        /// Last successfully fetched list of the user's own puzzles; a failed fetch keeps the
        /// previous value.
        /// </summary>
        public List<SharedPuzzle> PuzzlePlaysCreatedByMe { get; private set; }

        /// <summary>
        /// Filled by the first successful GetClues response; once set, GetClues never asks the
        /// server again.
        /// </summary>
        public ClueListsResponse Clues { get; private set; }

        /// <summary>
        /// Count of puzzles in PuzzlePlays whose ids are not in ViewedPendingPuzzles. It is
        /// recomputed after each successful fetch that returns a non-empty list, and
        /// SetPendingPuzzlesAsViewed sets it to zero.
        /// </summary>
        public int NewPendingPuzzlesCount { get; private set; }

        /// <summary>
        /// Ids the user has already seen, oldest first, stored on disk under
        /// PuzzleShareViewedPendingPuzzlesList; the constructor substitutes an empty list when
        /// nothing is cached.
        /// </summary>
        private List<string> ViewedPendingPuzzles { get; set; }

        /// <summary>
        /// Protobuf contract so the flag can go through DiskBasedCache; member number 1 is the
        /// stored field tag, and changing it would stop already-cached values from reading back.
        /// </summary>
        [ProtoContract]
        public class FirstPuzzleShareShowWrapper
        {
            [ProtoMember(1)]
            public bool IsFirstPuzzleShareShow { get; set; }
        }

        /// <summary>
        /// Null only when nothing was cached, in which case the constructor sets the flag to true.
        /// </summary>
        private FirstPuzzleShareShowWrapper _isFirstPuzzleShareShowWrapper;

        /// <summary>
        /// The getter reads only memory, while the setter writes to disk on every assignment, so
        /// the value survives restarts.
        /// </summary>
        public bool IsFirstPuzzleShareShow
        {
            get
            {
                return _isFirstPuzzleShareShowWrapper.IsFirstPuzzleShareShow;
            }
            set
            {
                // A fresh wrapper is made instead of changing the old one, so the setter also
                // works while the field is still null, as when the constructor calls it on first
                // run.
                _isFirstPuzzleShareShowWrapper = new FirstPuzzleShareShowWrapper();
                _isFirstPuzzleShareShowWrapper.IsFirstPuzzleShareShow = value;
                DiskBasedCache.Set(WheelCacheKeys.FirstPuzzleShareShow, _isFirstPuzzleShareShowWrapper);
            }
        }

        /// <summary>
        /// Lazily built creator given to the sample puzzle when the server sends it without a
        /// Creator. Its frame comes from GameConfigurations and its picture from ImageService.
        /// </summary>
        private MeldeVex.Common.Models.Game.Player PatDefaultPlayer
        {
            get
            {
                if (_patDefaultPlayer == null)
                {
                    VanityItems patsVanityItems = new VanityItems();
                    patsVanityItems.VanityFrameCommodityKey = GameConfigurations.PuzzleShare.PatDefaultVanityFrameKey;

                    _patDefaultPlayer = new MeldeVex.Common.Models.Game.Player
                    {
                        Name = "Pat",
                        DisplayName = "Pat",
                        VanityItems = patsVanityItems,
                        CachedProfilePicture = ImageService.GetFakeProfilePngPic(FakeAvatarType.Pat)
                    };
                }

                return _patDefaultPlayer;
            }
        }

        #endregion

        #region Construction / Initialization / Cleanup

        /// <summary>
        /// The true argument makes any direct construction a compile error, so the singleton is
        /// reached through its Instance property.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public PuzzleShareService()
        {
            NewPendingPuzzlesCount = 0;
            _isFirstPuzzleShareShowWrapper = DiskBasedCache.Get<FirstPuzzleShareShowWrapper>(WheelCacheKeys.FirstPuzzleShareShow);
            // Falling back to an empty list lets later Contains, Count and Add calls on this list
            // run without null checks.
            ViewedPendingPuzzles = DiskBasedCache.Get<List<string>>(WheelCacheKeys.PuzzleShareViewedPendingPuzzlesList) ?? new List<string>();

            if (_isFirstPuzzleShareShowWrapper == null)
            {
                // Goes through the property setter, so on first run the true value is also written
                // to disk.
                IsFirstPuzzleShareShow = true;
            }

            // Registered last, so events are handled only after the cached state above has been
            // loaded.
            DomainEvents.RegisterDomainEventHandler(this);
        }

        #endregion

        #region API

        /// <summary>
        /// Builds a fixed share text that includes the puzzle Id as the code, and passes it with
        /// the image bytes to NativeShareService.SendMMS; usePicker is passed through unchanged.
        /// </summary>
        public void SendThroughNativeServices(SharedPuzzle sharedPuzzle, byte[] pictureForSharing, bool usePicker = false)
        {
            string deepLink = "http://share.example/WheelFreePlay";
            string message = string.Format("Solve the puzzle I made on MeldeVex Free Play!\nPUZZLE CODE: {0}", sharedPuzzle.Id) + "\n\n";
            string messageTitle = "PUZZLE MAKER";
            string imageName = "puzzlesharepic.png";

            NativeShareService.Instance.SendMMS(deepLink, message, messageTitle, imageName, pictureForSharing, usePicker);
        }

        public void GetPuzzlePlayList(Action<List<SharedPuzzle>, Error> onComplete = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // When offline, no request is queued and onComplete gets a null list and the
            // networking error.
            if (!AlertService.Instance.CheckForNetworkConnectivityAndShowAlert())
            {
                onComplete.SafeCall(null, Errors.General.NetworkingError);
                return;
            }

            // Everything in this lambda runs when the queued request completes, not during this
            // call.
            var request = WheelNetworkRequestFactory.GetPuzzlePlayList((response) =>
            {
                if (response.Error != null)
                {
                    WoFDebug.LogCommonError(response.Error);
                }
                if (response.IsSuccess)
                {
                    PuzzlePlays = response.Data;
                    if (!PuzzlePlays.IsNullOrEmpty())
                    {
                        // Fills in the sample puzzle's missing creator before Creator.UserId is
                        // read, then drops every puzzle whose creator the user has blocked.
                        PuzzlePlays.RemoveAll(sharedPuzzle =>
                        {
                            if (IsPuzzleFake(sharedPuzzle) && sharedPuzzle.Creator == null)
                            {
                                sharedPuzzle.Creator = PatDefaultPlayer;
                            }

                            return FriendsService.Instance.IsUserBlocked(sharedPuzzle.Creator.UserId);
                        });

                        // With no viewed ids, every fetched puzzle counts as new (5 fetched gives
                        // 5). Otherwise only unseen ids count: fetched a, b, c with b viewed gives
                        // 2.
                        if (ViewedPendingPuzzles == null || ViewedPendingPuzzles.Count == 0)
                        {
                            NewPendingPuzzlesCount = PuzzlePlays.Count;
                        }
                        else
                        {
                            NewPendingPuzzlesCount = 0;
                            foreach (SharedPuzzle playList in PuzzlePlays)
                            {
                                if (!ViewedPendingPuzzles.Contains(playList.Id))
                                {
                                    NewPendingPuzzlesCount++;
                                }
                            }
                        }

                        // Raised only when the server returned a non-empty list; empty or failed
                        // fetches raise nothing.
                        DomainEvents.Raise(new PuzzleSharePlayListUpdatedEvent());
                    }
                }

                // Called on success and on failure; on failure it receives the previously cached
                // PuzzlePlays together with the error.
                onComplete.SafeCall(PuzzlePlays, response.Error);
            },
            priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Makes no connectivity check. If two calls arrive before the first response, each one
        /// queues its own request.
        /// </summary>
        public void GetClues(Action<ClueListsResponse> callback = null)
        {
            if (Clues == null)
            {
                var request = WheelNetworkRequestFactory.GetPuzzleShareClues((response) =>
                {
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                    }
                    if (response.IsSuccess)
                    {
                        Clues = response.Data;
                    }

                    // On failure Clues is still null here, unless an earlier call already cached
                    // it.
                    callback.SafeCall(Clues);
                });

                WheelNetworkService.QueueNetworkRequest(request);
            }
            else
            {
                // The cached clues are returned at once, inside this call, with no network round
                // trip.
                callback.SafeCall(Clues);
            }
        }

        public void CreateSharedPuzzle(string clue, string answer, int[] boardTilesPerRow, byte[] boardImage, Action<SharedPuzzle, Error> callback = null)
        {
            // Every field of the create request is required; the message names the request for the
            // log.
            WoFDebug.Assert(!String.IsNullOrEmpty(clue) && !String.IsNullOrEmpty(answer) && !boardTilesPerRow.IsNullOrEmpty() && !boardImage.IsNullOrEmpty(), "Data for CreateSharedPuzzle request is incomplete.");

            var request = WheelNetworkRequestFactory.CreateSharedPuzzle(
                new CreateSharedPuzzleRequest
                {
                    Clue = clue,
                    Answer = answer,
                    BoardTilesPerRow = boardTilesPerRow,
                    BoardImage = boardImage
                },
                (response) =>
                {
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                    }

                    // Data and Error are passed on as they are; PuzzlePlaysCreatedByMe is not
                    // updated, so callers refetch with GetPuzzlesCreatedByMe.
                    callback.SafeCall(response.Data, response.Error);
                });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void UpdateSharedPuzzle(string id, string clue, string answer, int[] boardTilesPerRow, byte[] boardImage, Action<SharedPuzzle, Error> callback = null)
        {
            // Same checks as CreateSharedPuzzle, plus the id of the puzzle being replaced.
            WoFDebug.Assert(!String.IsNullOrEmpty(id) && !String.IsNullOrEmpty(clue) && !String.IsNullOrEmpty(answer) && !boardTilesPerRow.IsNullOrEmpty() && !boardImage.IsNullOrEmpty(), "Data for UpdateSharedPuzzle request is incomplete.");

            var request = WheelNetworkRequestFactory.UpdateSharedPuzzle(
                new UpdateSharedPuzzleRequest
                {
                    Id = id,
                    Clue = clue,
                    Answer = answer,
                    BoardTilesPerRow = boardTilesPerRow,
                    BoardImage = boardImage
                },
                (response) =>
                {
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                    }

                    callback.SafeCall(response.Data, response.Error);
                });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void DeleteSharedPuzzle(string id, Action<Error> callback = null)
        {
            WoFDebug.Assert(!String.IsNullOrEmpty(id), "Data for DeleteSharedPuzzle is incomplete.");

            // The delete call reuses SharedPuzzleInviteRequest with only SharedPuzzleId set;
            // cached lists are left unchanged.
            var request = WheelNetworkRequestFactory.DeleteSharedPuzzle(
                new SharedPuzzleInviteRequest
                {
                    SharedPuzzleId = id
                },
                (response) =>
                {
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                    }

                    callback.SafeCall(response.Error);
                });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void InvitePlayersToPlayPuzzle(string sharedPuzzleId, List<int> invitedUsersIds, Action<Error> callback = null)
        {
            WoFDebug.Assert(!String.IsNullOrEmpty(sharedPuzzleId), "Shared puzzle ID is null or empty.");
            WoFDebug.Assert(!invitedUsersIds.IsNullOrEmpty(), "Invited userIDs are null or empty.");

            // The user ids go out as an array built from the list.
            var request = WheelNetworkRequestFactory.InvitePlayersToPlayPuzzle(
                new SharedPuzzleInviteRequest
                {
                    UserIds = invitedUsersIds.ToArray(),
                    SharedPuzzleId = sharedPuzzleId
                },
                (response) =>
                {
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                    }

                    callback.SafeCall(response.Error);
                });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Follows GetPuzzlePlayList for the connectivity check and the callback, but does no
        /// blocked-creator filtering, no new-count update and raises no event.
        /// </summary>
        public void GetPuzzlesCreatedByMe(Action<List<SharedPuzzle>, Error> onComplete = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            if (!AlertService.Instance.CheckForNetworkConnectivityAndShowAlert())
            {
                onComplete.SafeCall(null, Errors.General.NetworkingError);
                return;
            }

            var request = WheelNetworkRequestFactory.GetMyPuzzleList((response) =>
            {
                if (response.Error != null)
                {
                    WoFDebug.LogCommonError(response.Error);
                }
                if (response.IsSuccess)
                {
                    PuzzlePlaysCreatedByMe = response.Data;
                }

                onComplete.SafeCall(PuzzlePlaysCreatedByMe, response.Error);
            },
            priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void GetShowForPuzzlePlay(string sharedPuzzleId, Action<SharedPuzzle, Show, Error> callback = null)
        {
            WoFDebug.Assert(!String.IsNullOrEmpty(sharedPuzzleId), "Shared puzzle ID is null or empty.");

            if (!AlertService.Instance.CheckForNetworkConnectivityAndShowAlert())
            {
                callback.SafeCall(null, null, Errors.General.NetworkingError);
                return;
            }

            var request = WheelNetworkRequestFactory.GetShowForSharedPuzzle(sharedPuzzleId,
                (response) =>
                {
                    // On error the callback gets null for both puzzle and show, so the success
                    // branch below is the only one that reads response.Data.
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                        callback.SafeCall(null, null, response.Error);
                    }
                    else
                    {
                        // The same sample-creator fill-in as the playlist fetch, so the sample
                        // puzzle always shows a creator.
                        if (IsPuzzleFake(response.Data.SharedPuzzle) && response.Data.SharedPuzzle.Creator == null)
                        {
                            response.Data.SharedPuzzle.Creator = PatDefaultPlayer;
                        }

                        callback.SafeCall(response.Data.SharedPuzzle, response.Data.Show, null);
                    }
                },
                NetworkRequestPriority.High);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// PuzzlePlays is not updated here; the added puzzle only reaches the caller through the
        /// callback.
        /// </summary>
        public void AddPuzzleToPlaylist(string sharedPuzzleId, Action<SharedPuzzle, Error> callback = null)
        {
            WoFDebug.Assert(!String.IsNullOrEmpty(sharedPuzzleId), "Shared puzzle ID is null or empty.");

            var request = WheelNetworkRequestFactory.AddPuzzleToPlaylist(
                new SharedPuzzleInviteRequest { SharedPuzzleId = sharedPuzzleId },
                (response) =>
                {
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                    }

                    callback.SafeCall(response.Data, response.Error);
                });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void GetShowForFakePuzzlePlay(Action<SharedPuzzle, Show, Error> callback = null)
        {
            GetShowForPuzzlePlay(FakeSharedPuzzleId, callback);
        }

        public bool IsPuzzleFake(SharedPuzzle puzzle)
        {
            // A null puzzle is not fake, and the id match ignores letter case.
            return puzzle != null && puzzle.Id.Equals(FakeSharedPuzzleId, StringComparison.OrdinalIgnoreCase);
        }

        public void CompleteSharedPuzzle(string sharedPuzzleId, float timeToSolve, Action<SharedPuzzle, Error> callback = null)
        {
            WoFDebug.Assert(!String.IsNullOrEmpty(sharedPuzzleId), "Shared puzzle ID is null or empty.");

            var request = WheelNetworkRequestFactory.CompleteSharedPuzzle(
                new CompleteSharedPuzzleRequest
                {
                    SharedPuzzleId = sharedPuzzleId,
                    TimeToSolve = timeToSolve
                },
                (response) =>
                {
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                        // On error the callback gets a null puzzle; on success it gets the puzzle
                        // from the response.
                        callback.SafeCall(null, response.Error);
                    }
                    else
                    {
                        callback.SafeCall(response.Data.SharedPuzzle, null);
                    }
                });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public bool ProcessFacebookRequest(Dictionary<string, object> requestData, bool silently)
        {
            // Returns false, after leaving a breadcrumb, when the data is empty or its feature key
            // is not puzzle sharing. Otherwise it returns true, even when no puzzle id is present.
            if (requestData.IsNullOrEmpty() || !requestData.ContainsKey(QueryKeys.Feature) ||
                requestData[QueryKeys.Feature].ToString() != FeatureName.PuzzleShare)
            {
                WoFDebug.LeaveBreadcrumb("Puzzle Share: Processing Facebook request. Request data is empty or feature keyword doesn't match.");
                return false;
            }

            string sharedPuzzleId = string.Empty;

            if (requestData.ContainsKey(QueryKeys.SharedPuzzleId))
            {
                sharedPuzzleId = requestData[QueryKeys.SharedPuzzleId].ToString();
            }

            // silently only skips opening the deep link; the puzzle is still added to the
            // playlist.
            Action triggerDeepLink = () =>
            {
                if (!silently)
                {
                    TriggerFindPuzzleDeepLink(sharedPuzzleId);
                }
            };

            WoFDebug.LeaveBreadcrumb("Puzzle Share: Processing Facebook request. Adding a puzzle to play list. Puzzle id = " + sharedPuzzleId);
            if (!String.IsNullOrEmpty(sharedPuzzleId))
            {
                // Adds the puzzle only when it is not already in the cached playlist, which
                // includes the case where no list has been fetched yet. The deep link opens after
                // the add completes, whether it succeeded or failed.
                if (PuzzlePlays.IsNullOrEmpty() || !PuzzlePlays.Exists((puzzle) => puzzle.Id == sharedPuzzleId))
                {
                    AddPuzzleToPlaylist(
                        sharedPuzzleId,
                        (puzzle, error) =>
                        {
                            triggerDeepLink.SafeCall();
                        });
                }
                else
                {
                    triggerDeepLink.SafeCall();
                }
            }
            else
            {
                // Without a puzzle id the deep link opens with no query string.
                triggerDeepLink.SafeCall();
            }

            return true;
        }

        private void TriggerFindPuzzleDeepLink(string sharedPuzzleId)
        {
            // With an id, the link becomes the base link followed by ?, the SharedPuzzleId query
            // key, = and the id.
            string findPuzzleDeepLink = DeepLinks.FindSharedPuzzleFBApp.ToString();
            if (!String.IsNullOrEmpty(sharedPuzzleId))
            {
                findPuzzleDeepLink += String.Format("?{0}={1}", QueryKeys.SharedPuzzleId, sharedPuzzleId);
            }

            WoFDebug.LeaveBreadcrumb("Puzzle Share: Processing Facebook request. Deep link: " + findPuzzleDeepLink);
            CymetecPlatform.Instance.HandleNativeOpenUrl(findPuzzleDeepLink);
        }

        public void SendFacebookPuzzleRequest(string puzzleCode, string title, string description, Action<Error> onComplete)
        {
            // The callback gets ParameterValidationFailed and nothing is sent if any text argument
            // is null or empty.
            if (String.IsNullOrEmpty(puzzleCode) || String.IsNullOrEmpty(title) || String.IsNullOrEmpty(description))
            {
                onComplete.SafeCall(Errors.General.ParameterValidationFailed);
                return;
            }

            // This payload carries the same Feature and SharedPuzzleId keys that
            // ProcessFacebookRequest checks, so the receiving client can recognise it.
            var data = new Dictionary<string, object>();
            data.Add(QueryKeys.SharedPuzzleId, puzzleCode);
            data.Add(QueryKeys.Feature, FeatureName.PuzzleShare);

            string jsonRequestData = JsonWriter.Serialize(data);

            FB.AppRequest(
                message: description,
                data: jsonRequestData,
                title: title,
                callback: (appRequestResult) =>
                {
                    if (appRequestResult.IsError())
                    {
                        // The generic Facebook error is given a user-facing message before it is
                        // returned.
                        var error = Errors.Facebook.FacebookError;
                        error.Message = "Unable to connect to Facebook. It may be unavailable at this time.";
                        onComplete.SafeCall(error);
                        return;
                    }

                    List<string> friendsIds = null;
                    if (appRequestResult.To != null)
                    {
                        // Blank recipient ids are dropped before the checks below.
                        friendsIds = new List<string>(appRequestResult.To).FindAll(id => !string.IsNullOrEmpty(id));
                    }

                    // A request sent to no one is reported as a cancellation.
                    if (appRequestResult.Cancelled || friendsIds.IsNullOrEmpty())
                    {
                        onComplete.SafeCall(Errors.General.UserCancelledOperation);
                        return;
                    }

                    // Turns the chosen Facebook ids into game user ids by searching the friend
                    // list, skipping ids not found. With 3 chosen and 2 matched, 2 user ids are
                    // invited; with none matched, onComplete gets null and no invitation is sent.
                    FacebookService.Instance.GetFacebookFriends((friends, friendsError) =>
                    {
                        if (friendsError != null)
                        {
                            onComplete.SafeCall(friendsError);
                            return;
                        }

                        var friendsIdsList = new List<int>();

                        if (!friends.IsNullOrEmpty())
                        {
                            foreach (string friendId in friendsIds)
                            {
                                var friend = friends.Find((f) =>
                                {
                                    return f.FacebookUid.ToString() == friendId;
                                });

                                if (friend != null)
                                    friendsIdsList.Add(friend.Player.UserId);
                            }
                        }

                        if (!friendsIdsList.IsNullOrEmpty())
                        {
                            InvitePlayersToPlayPuzzle(puzzleCode, friendsIdsList, onComplete);
                        }
                        else
                        {
                            onComplete.SafeCall(null);
                        }

                    }, true);
                }
            );
        }

        /// <summary>
        /// The analytics event uses whatever PuzzlePlays and PuzzlePlaysCreatedByMe hold when the
        /// event arrives.
        /// </summary>
        public void Handle(SharedPuzzlesListDownloadedEvent evt)
        {
            if (IsWaitingForPuzzlesListToTrackMenuEnterance)
            {
                AnalyticsService.Instance.TrackPuzzleShareEvent(
                    new PuzzleShareInfo(PuzzleShareInfo.ActionType.Enter, PuzzleShareInfo.PageType.MainMenu, null, PuzzleShareInfo.SharingType.TextMessage, null, false, null, PuzzlePlays, PuzzlePlaysCreatedByMe));
            }
            IsWaitingForPuzzlesListToTrackMenuEnterance = false;
        }

        public void Handle(DidReceiveNotificationEvent evt)
        {
            // Only puzzle-share notifications trigger a refetch, which runs with default priority
            // and no callback.
            if (evt.Notification.NotificationType == MeldeVex.Common.Models.Notifications.NotificationType.PuzzleShare)
            {
                GetPuzzlePlayList();
            }
        }

        /// <summary>
        /// The count is cleared first, even when there is no playlist to record.
        /// </summary>
        public void SetPendingPuzzlesAsViewed()
        {
            NewPendingPuzzlesCount = 0;

            if (PuzzlePlays.IsNullOrEmpty())
            {
                return;
            }

            var isPendingPuzzleAdded = false;
            foreach (SharedPuzzle playList in PuzzlePlays)
            {
                if (!ViewedPendingPuzzles.Contains(playList.Id))
                {
                    // Dropping index 0 before adding keeps the list at 20 or fewer; with 20 stored
                    // and 3 unseen, the 3 oldest ids are dropped.
                    if (ViewedPendingPuzzles.Count == 20)  //store 20 most recent ids
                    {
                        ViewedPendingPuzzles.RemoveAt(0);
                    }
                    ViewedPendingPuzzles.Add(playList.Id);

                    if (!isPendingPuzzleAdded)
                        isPendingPuzzleAdded = true;
                }
            }

            // Writes to disk only when at least one new id was added.
            if(isPendingPuzzleAdded)
                DiskBasedCache.Set(WheelCacheKeys.PuzzleShareViewedPendingPuzzlesList, ViewedPendingPuzzles);
        }

        #endregion
    }
}
