/*
 * Turns game, store, social and tutorial activity into analytics records. Each record is built as
 * a string-to-object property dictionary and sent through the base manager's
 * ValidateAndTrackCustomEvent, or directly through CymetecPlatform, Cymetec.AnalyticsService or
 * LeanplumService. Callers use the shared Instance. Most methods read the current user, show,
 * tournament, location and inventory from other singleton services rather than from their
 * arguments. Three pieces of state link calls: gift box purchase properties that TrackGiftBoxOpen
 * keeps for the next gift box OutOfItemPopup, a disk-cached friend info that supplies the friend
 * count, and a static opponent saved at show start or end that RoundEnd reuses. For social games,
 * a show start or show end event for that game must therefore run before TrackRoundEnd.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Cymetec;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Rounds;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnBasedChallenge;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Constants.Analytics;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Common.Models.Achievements;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using MeldeVex.Common.Models.Friends;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.HeadToHead;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Notifications;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Social;
using MeldeVex.Common.Models.SuggestedUsers;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.TurnBasedAsync;
using ShowType = MeldeVex.Common.Enums.ShowType;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    /// <summary>
    /// Most events end in ValidateAndTrackCustomEvent from AnalyticsBaseManager, with a dictionary
    /// whose keys are the exact property names that get reported. Renaming a key or changing its
    /// letter case changes the reported data, and keys differ in case between events, such as
    /// LocationID, LocationId and locationid.
    /// </summary>
    public class AnalyticsGameInfoManager : AnalyticsBaseManager
    {
        public AnalyticsGameInfoManager()
        {
        }

        /// <summary>
        /// All callers share this one instance, so the gift box and friend caches kept by the
        /// manager are seen by every caller. The public constructor does not stop other instances
        /// from being created.
        /// </summary>
        public static readonly AnalyticsGameInfoManager Instance = new AnalyticsGameInfoManager();

        /// <summary>
        /// Sends no event. It only sets the TrackIapWithMat flag of the attribution wrapper's
        /// shared instance to false.
        /// </summary>
        public void Intialize()
        {
            Cymetec.AttributionWrapper.Instance.TrackIapWithMat = false;
        }

        /// <summary>
        /// Written by TrackGiftBoxOpen when a box has a cost, then read and set back to null by
        /// TrackOutOfItemPopup. Unlike the friend info below, it lives only in this instance's
        /// memory.
        /// </summary>
        private Dictionary<string, object> LastGiftBoxPurchaseAnalyticsInfo { get; set; }

        /// <summary>
        /// Stored under a social challenge cache key through DiskBasedCache. GetOrCreate is given a
        /// factory for a new empty info object, so the getter returns that object when nothing is
        /// stored under the key. The setter replaces the stored value as a whole.
        /// </summary>
        internal SocialSuiteFriendAnalyticsInfo LastSocialSuiteFriendAnalyticsInfo
        {
            get
            {
                return DiskBasedCache.GetOrCreate<SocialSuiteFriendAnalyticsInfo>(WheelCacheKeys.SocialChallenges.SocialSuiteFriendAnalyticsInfo, () => new SocialSuiteFriendAnalyticsInfo());
            }
            set
            {
                DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.SocialSuiteFriendAnalyticsInfo, value);
            }
        }

        /// <summary>
        /// Read by TrackAppLaunch for the Friends property and by TrackFriendList for
        /// number_of_friends.
        /// </summary>
        private int FriendsCount
        {
            get
            {
                List<SocialFriend> friends = FriendsService.Instance.Friends;
                // An empty or null friend list falls back to the count cached on disk, so an event
                // sent before friends load still reports the last known number.
                return friends.IsNullOrEmpty() ? LastSocialSuiteFriendAnalyticsInfo.LastFriendsCount : friends.Count;
            }
        }

        #region Event Tracking

        //Sent whenever a client opens the game and registers their device.
        public void SetDeviceInfo()
        {
            //Set network state
            switch (NetworkService.NetworkStatus)
            {
                // LAN reachability is reported as Wifi and carrier data as WWAN. NotReachable and
                // any other reachability value fall through to Offline. The store is then set from
                // NativeInfo.GetStore through the string overload of SetStore.
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    SetNetworkState("Wifi");
                    break;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    SetNetworkState("WWAN");
                    break;
                case NetworkReachability.NotReachable:
                default:
                    SetNetworkState("Offline");
                    break;
            }

            //Set store
            SetStore(NativeInfo.GetStore());
        }

        /// <summary>
        /// Builds the AppOpen properties and sends is_guest and subscription_status as separate
        /// device properties first. It then adds balance info and hands the dictionary to
        /// CymetecPlatform.TrackAppOpen, not to the custom-event path. NewUser is true whenever no
        /// user is logged in when this runs.
        /// </summary>
        public void TrackAppLaunch(WheelNotification notification = null)
        {
            //Start with general app analytcs info
            bool newUser = !UserService.Instance.IsLoggedIn;
            // Stays "none" when the app is opened without a notification. TicketRefill is the only
            // type labelled "local".
            string notificationType = "none";
            if (notification != null)
            {
                switch (notification.NotificationType)
                {
                    case NotificationType.TicketRefill:
                        notificationType = "local";
                        break;
                    default:
                        // Every notification type whose numeric value lies between GameTurn and
                        // LeagueUpdate (the first and last platform kinds), inclusive, counts as
                        // remote_cymetec. This depends on the enum order, so a new type placed
                        // inside that range changes its label. All other types are labelled
                        // remote_leanplum.
                        if ((int) notification.NotificationType >= (int) NotificationType.GameTurn &&
                            (int) notification.NotificationType <= (int) NotificationType.LeagueUpdate)
                            notificationType = "remote_cymetec";
                        else
                            notificationType = "remote_leanplum";
                        break;
                }
            }


            // FacebookConnected only tests that an access token object exists. Friends comes from
            // FriendsCount, so it may be the count cached on disk.
            var extras = new Dictionary<string, object>
                {
                    {"NewUser", newUser},
                    {"FacebookConnected", FacebookService.Instance.FacebookAccessToken != null},
                    {"AppOpen_Prompt", notificationType},
                    {"Friends", FriendsCount}
                };

            // IsGuest comes from the base manager. The event name and the property name are both
            // is_guest.
            Cymetec.AnalyticsService.Instance.TrackEvent(AnalyticsEventType.DeviceProperty, "is_guest", AnalyticsEventPriority.High, "is_guest", IsGuest);

            //Track subscription status
            bool hasSubscription = SubscriptionsService.Instance.GetActiveUserSubscription() != null;
            // The value is true when GetActiveUserSubscription returns any subscription and false
            // when it returns null.
            Cymetec.AnalyticsService.Instance.TrackEvent(AnalyticsEventType.DeviceProperty, "subscription_status", AnalyticsEventPriority.High, "subscription_status", hasSubscription);

            //Track balance info
            AddBalanceInfoToExtras(extras);

            //Send event
            CymetecPlatform.Instance.TrackAppOpen(extras);
            // Logs the same dictionary that was handed to TrackAppOpen, balance keys included.
            AnalyticsBaseManager.DebugLogExtras("AppOpen", extras);
        }

        //Sent when a player gets an in-app achievement while playing the game
        public void TrackAchievement(Achievement achievement)
        {
            // The id is sent twice: as a number under achievement_id in the extras, and as a
            // string in the first argument of CymetecPlatform.TrackAchievement.
            var extras = new Dictionary<string, object>
                {
                    {"achievement_id", achievement.Id},
                    {"Metric", achievement.Metric},
                    {"MetricThreshold", achievement.MetricQuantity}
                };

            var id = achievement.Id.ToString();
            var title = achievement.Title;

            //Add Balance Info
            AddBalanceInfoToExtras(extras);

            //Track event
            CymetecPlatform.Instance.TrackAchievement(id, title, string.Empty, extras);

            // Only the id and title are logged here. The extras with their balance keys are not.
            DebugLogParameters("Achievement", "id", id, "title", title);
        }

        /// <summary>
        /// The context enum name is passed through ToLowerWithUnderscore, so the way the member is
        /// spelled in code decides the reported value.
        /// </summary>
        public void TrackChatOpen(int recipientUserId, AnalyticModels.SocialSuiteInfo.ChatContext context)
        {
            var extras = new Dictionary<string, object>
            {
                {
                    "User_Id", recipientUserId
                },
                {
                    "Context", context.ToString().ToLowerWithUnderscore()
                }
            };

            // The event name chat_open is lower case with an underscore, while TrackChatMessage
            // below uses ChatMessage.
            ValidateAndTrackCustomEvent("chat_open", extras);
        }

        /// <summary>
        /// Reports the name given by the caller under PlayerName. No other property is added.
        /// </summary>
        public void TrackChatMessage(string name)
        {
            var extras = new Dictionary<string, object>()
            {
                { "PlayerName", name }
            };

            ValidateAndTrackCustomEvent("ChatMessage", extras);
        }

        //Sent when a player claims a reward for an in-app achievement
        public void TrackClaimAchievement(Achievement achievement)
        {
            // Uses different key names from TrackAchievement (AchievementID rather than
            // achievement_id), adds the achievement scope as Type, and carries no balance info.
            var extras = new Dictionary<string, object>
                {
                    {"AchievementID", achievement.Id},
                    {"Metric", achievement.Metric},
                    {"MetricThreshold", achievement.MetricQuantity},
                    {"Type", achievement.Scope.ToString()}
                };

            ValidateAndTrackCustomEvent("AchievementClaimed", extras);
        }
        
        public void TrackSocialChallengeMenuOpen(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen context)
        {
            // ToString on the enum gives the member name, so this context is sent without any case
            // conversion.
            string analyticsContext = context.ToString();

            var extras = new Dictionary<string, object>()
            {
                { "Context", analyticsContext }
            };

            ValidateAndTrackCustomEvent("SocialChallengeOpen", extras);
        }

        public void TrackSocialChallengeToastClose(SocialChallengeMenuSettings.AnalyticsToastClose context)
        {
            // The ToastClose event name is also used by TrackAchievementToastClosed, which sends a
            // different kind of context value under the same Context key.
            string analyticsContext = context.ToString();

            var extras = new Dictionary<string, object>()
            {
                { "Context", analyticsContext }
            };

            ValidateAndTrackCustomEvent("ToastClose", extras);
        }

        public void TrackSocialChallengeNudge()
        {
            // Passes null in place of a property dictionary, as TrackOpenAchievementsMenu also
            // does.
            ValidateAndTrackCustomEvent("SocialChallengeNudge", null);
        }

        internal void TrackSocialChallengeRankChange(SocialChallengeLeaderboardRank rank)
        {
            // This cached status can be null, for example before it has loaded. In that case Score
            // is sent as 0.
            MetaGameStatusResponse cachedMetaGameStatus = SocialChallengeLeaderboardsService.Instance.LocalCachedMetaGameStatusResponse;
            // The direction compares the numbers only. With a last rank of 5, a new rank of 7
            // gives "Up", 5 gives "None" and 3 gives "Down".
            int lastRank = SocialChallengeLeaderboardsService.Instance.LocalPlayerLastChangedRank;

            //Check if player went up or down the ranks
            string direction = rank.Rank > lastRank ? "Up" : rank.Rank == lastRank ? "None" : "Down";

            // Goal is taken from the rank's Challenge, and Score from the player's CycleEarnings
            // in the cached status.
            var extras = new Dictionary<string, object>
            {
                { "NewRank", rank.Rank },
                { "RankChange", direction },
                { "Goal", rank.Challenge },
                { "Score", cachedMetaGameStatus == null ? 0 : cachedMetaGameStatus.PlayerStatus.CycleEarnings }
            };

            ValidateAndTrackCustomEvent("SocialRankChange", extras);
        }

        /// <summary>
        /// The Context is fixed to WorldTour for every call.
        /// </summary>
        public void TrackMainTournamentHubEntry()
        {
            var extras = new Dictionary<string, object>
            {
                { "Context", "WorldTour" }
            };

            ValidateAndTrackCustomEvent("MainTournamentHubEntry", extras);
        }

        public void TrackOpenAchievementsMenu()
        {
            ValidateAndTrackCustomEvent("AchievementMenuOpen", null);
        }

        public void TrackShowEnd(Response<ShowEndResponseBase> showEndResponse, ShowModel show, DateTime lastShowStartTime)
        {
            // A failed show end sends only ShowEndError and skips ShowEnd, including for
            // tutorials.
            if (!showEndResponse.IsSuccess)
            {
                //On failed showEnds, we just send a showEndErrorEvent
                var extras = new Dictionary<string, object>
                    {
                        {"Error", showEndResponse.Error.Message},
                        {"ErrorCode", showEndResponse.Error.ErrorCode},
                        {"ShowType", GetShowType(show)},
                        {"ShowID", show.Show.ShowId}
                    };

                ValidateAndTrackCustomEvent("ShowEndError", extras);
                return;
            }

            //Do not send showEnd events in tutorial
            if (show.ShowType != ShowType.Tutorial)
            {
                // Stays null for a show without a tournament id, and ShowEnd then writes no
                // tournament keys.
                GetTournamentResponse tournament = null;

                if (!String.IsNullOrEmpty(show.TournamentId))
                {
                    // The indexer is used without a ContainsKey check, unlike in
                    // TrackTournamentLeaderboardShow.
                    tournament = TournamentService.Instance.Tournaments[show.TournamentId];
                }

                // lastShowStartTime is passed on so that ShowEnd can measure the show duration
                // against the current UTC time.
                ShowEnd(show, showEndResponse.Data, tournament, lastShowStartTime);
            }
        }

        /// <summary>
        /// roundtype is written as Standard on every call, whatever the round is. change_streak
        /// comes from CategoryBoostCount, and changecost is the price given by the caller.
        /// </summary>
        public void TrackCategoryChanged(ShowModel showModel, int cost)
        {
            //In case of deleted locations, we fallback on unknown/None locationKey
            LocationKey locationKey = GetLocationKeyForId(showModel.Show.LocationId);
            

            // The lowercase key spelling here (locationid, showid, puzzleid) differs from
            // ShowStart and RoundEnd, so each event keeps its own key set.
            var extras = new Dictionary<string, object>
                {
                    {"locationid", showModel.Show.LocationId},
                    {"showtype", GetShowType(showModel)},
                    {"showid", showModel.Show.ShowId},
                    {"roundtype", RoundType.Standard.ToString()},
                    {"roundid", showModel.CurrentRound.RoundId},
                    {"puzzleid", showModel.CurrentRound.Puzzle.PuzzleId},
                    {"puzzlecategory", showModel.CurrentRound.Puzzle.Category},
                    {"puzzlelength", showModel.CurrentRound.Puzzle.Answer.Length},
                    {"changecost", cost},
                    {"locationkey", locationKey.Value},
                    {"change_streak", showModel.CategoryBoostCount}
                };

            if (!String.IsNullOrEmpty(showModel.TournamentId))
            {
                // A missing cache entry is checked for null here before use, while
                // TrackShowCreated reads the tournament header without that check.
                GetTournamentResponse tournament = TournamentService.Instance.Tournaments[showModel.TournamentId];

                // Tournament fields are added only when a cached tournament is found.
                if (tournament != null)
                {
                    extras["tournamenttype"] = tournament.TournamentHeader.Type.ToString();
                    extras["tournamentid"] = tournament.TournamentHeader.Id;
                }
            }
            
            ValidateAndTrackCustomEvent("puzzlechange", extras);
        }

        /// <summary>
        /// isCrash is reported as is_kill, and dateCreated is passed through as the caller's string
        /// without parsing.
        /// </summary>
        public void TrackClientError(string identifier, string bundleVersion, string bundleShortVersionString, string osVersion, string osBuildVersion, bool isCrash, string dateCreated)
        {
            var extras = new Dictionary<string, object>
                {
                    {"incident_identifier", identifier},
                    {"is_kill", isCrash}
                };

            // When bundleVersion is null, none of the five version keys are written, even if other
            // arguments are set. When it is set, all five are written, including any that are
            // null.
            if (bundleVersion != null)
            {
                extras["BundleVersion"] = bundleVersion;
                extras["BundleShortVersionString"] = bundleShortVersionString;
                extras["OsVersion"] = osVersion;
                extras["OsBuildVersion"] = osBuildVersion;
                extras["DateCreated"] = dateCreated;
            }

            ValidateAndTrackCustomEvent("client_crash", extras);
        }

        /// <summary>
        /// A missing cumulative score or rank is sent as 0L, so a real value of 0 cannot be told
        /// apart from a missing one.
        /// </summary>
        public void TrackTournamentHubEntry(GetTournamentResponse Tournament)
        {
            Dictionary<string, object> extras = new Dictionary<string, object>
                {
                    { "TournamentID", Tournament.TournamentHeader.Id },
                    { "TournamentType", Tournament.TournamentHeader.Type.ToString() },
                    { "TotalScore", Tournament.TournamentPlayer.CumulativeScore ?? 0L },
                    { "PlayerRank", Tournament.TournamentPlayer.Rank ?? 0L }
                };

            // This adds one key per score, numbered from 1. For example, three scores produce
            // Show1Score, Show2Score and Show3Score.
            if (Tournament.TournamentPlayer.Scores != null)
            {
                for (int i = 0; i < Tournament.TournamentPlayer.Scores.Count; i++)
                {
                    // Keys are assigned through the indexer, so a repeated name would overwrite
                    // the earlier value rather than throw.
                    extras[string.Format("Show{0}Score", i + 1)] = Tournament.TournamentPlayer.Scores[i];
                }
            }

            ValidateAndTrackCustomEvent("TournamentHubEntry", extras);
        }

        public void TrackTournamentLeaderboardShow(string tournamentId)
        {
            // TournamentHeaders is indexed directly, so the header must already be cached for this
            // id.
            TournamentHeader tournamentHeader = TournamentService.Instance.TournamentHeaders[tournamentId];

            // Declared as long to match the nullable rank from the tournament response, which
            // falls back to 0.
            long playerRank = 0;

            GetTournamentResponse tournament;
            // Rank stays 0 when the tournament has not been loaded yet.
            if (TournamentService.Instance.Tournaments.ContainsKey(tournamentId))
            {
                tournament = TournamentService.Instance.Tournaments[tournamentId];
                playerRank = tournament.TournamentPlayer.Rank ?? 0;
            }

            Dictionary<string, object> extras = new Dictionary<string, object>
                {
                    { "TournamentID", tournamentHeader.Id },
                    { "TournamentType", tournamentHeader.Type.ToString() },
                    { "PlayerRank", playerRank }
                };

            ValidateAndTrackCustomEvent("TournamentLeaderboardShow", extras);
        }

        /// <summary>
        /// The channel id is sent unchanged as channel_id, including when it is null.
        /// </summary>
        public void TrackUrbanAirship(string channelId)
        {
            var extras = new Dictionary<string, object>();
            extras["channel_id"] = channelId;
            ValidateAndTrackCustomEvent("sys.airship_register", extras);
        }

        #endregion

        #region Events

        /// <summary>
        /// The location is set on the profile only when the response carries one. The user id is
        /// refreshed from UserService every time.
        /// </summary>
        public void TrackAppOpenFinished(AppOpenEvent evt)
        {
            //Important for analytics to have these always up to date to track properly.
            if (evt.Response.GeoLocation != null)
            {
                SetLatLng(evt.Response.GeoLocation.Lat, evt.Response.GeoLocation.Lng);
            }

            // UserService.Instance.User must be set by now, because its Id is read without a
            // check.
            SetUserId(UserService.Instance.User.Id.ToString());
        }

        public void TrackUserLoggedIn(UserLoggedInEvent evt)
        {
            var reg = new AnalyticModels.RegistrationInfo();
            var connection = new ConnectionArgs();

            DeviceUserDto user = UserService.Instance.User;
            // A null email becomes empty. SetPlayerEmail in TrackRegistration then skips it, so no
            // email property is sent for that user.
            reg.Email = user.Email ?? String.Empty;

            //Figure out which type of connection we based our login on
            if (user.GameCenterUserId != null)
            {
                // The login type is chosen in this order: Game Center id, then Facebook, then
                // Google Play, then guest. For example, a user who has both a Game Center id and
                // Facebook is reported as GameCenter.
                connection.ConnectionType = ConnectionInfo.ConnectionType.GameCenter;
                reg.Type = AnalyticModels.RegistrationInfo.RegistrationType.GameCenter;
            }
            else if (FacebookService.Instance.IsFacebookConnected)
            {
                connection.ConnectionType = ConnectionInfo.ConnectionType.Facebook;
                reg.Type = AnalyticModels.RegistrationInfo.RegistrationType.Facebook;
            }
            else
            {
                connection.ConnectionType = ConnectionInfo.ConnectionType.None;
                reg.Type = AnalyticModels.RegistrationInfo.RegistrationType.Guest;
                //If android and google plus is ok
                if (DeviceManagement.Instance.IsGooglePlayAuthenticated)
                {
                    connection.ConnectionType = ConnectionInfo.ConnectionType.GooglePlus;
                    reg.Type = AnalyticModels.RegistrationInfo.RegistrationType.GooglePlus;
                }
            }

            // isNew comes from the login event, while Status and Error below are set as Success
            // and "None" for every call.
            reg.isNew = evt.IsNewUser;

            //Set analytics userId
            int id = user.Id;
            SetUserId(id.ToString());

            //Track registration
            reg.Error = "None";
            // The registration is sent after the user id has been set on the profile.
            reg.Status = AnalyticModels.RegistrationInfo.RegistrationStatus.Success;
            TrackRegistration(reg);

            //Only different form cymetec, so that we don't double send connection events.
            if (connection.ConnectionType != ConnectionInfo.ConnectionType.Facebook && connection.ConnectionType != ConnectionInfo.ConnectionType.None)
            {
                //Track connection as an additional event
                var extraConnectionInfo = new ConnectionInfo
                {
                    Type = connection.ConnectionType,
                };

                // Only GameCenter connections carry an id. A GooglePlus connection is sent with no
                // id.
                if (connection.ConnectionType == ConnectionInfo.ConnectionType.GameCenter)
                {
                    extraConnectionInfo.Id = user.GameCenterUserId;
                }

                TrackConnect(extraConnectionInfo);
            }
        }

        public void TrackFacebookConnected(FacebookConnectedEvent evt, ConnectionInfo.FacebookConnectContext facebookConnectContext)
        {
            // A null FacebookInfo stops here. Otherwise the profile fields are copied into a
            // ConnectionInfo, and gender is chosen by an exact match on "male". Any other string,
            // null or "Male" included, takes the second value.
            if (evt.FacebookInfo == null)
            {
                WoFDebug.LogError("TrackFacebookConnected: Got invalid FacebookInfo. Dismiss tracking.");
                return;
            }
                
            //Track connection as an additional event
            var con = new ConnectionInfo()
            {
                Id = evt.FacebookInfo.FacebookId,
                FirstName = evt.FacebookInfo.FirstName,
                LastName = evt.FacebookInfo.LastName,
                Gender = (Gender)(evt.FacebookInfo.Gender == "male" ? 1 : 2),
                Type = ConnectionInfo.ConnectionType.Facebook,
                Email = evt.FacebookInfo.Email,
                AgeRange = evt.FacebookInfo.AgeRange,
                Context = facebookConnectContext.ToString()
            };

            // TrackConnect also sets the profile email from the Facebook info when that email is
            // not empty.
            TrackConnect(con);
        }
        
        /// <summary>
        /// The event argument is not read. The prompt state comes from NotificationService.
        /// </summary>
        public void TrackDisplayedNativeNotificationPrompt(DisplayedNativeNotificationPromptEvent evt)
        {
           TrackiOSNotificationRegistration(NotificationService.Instance.NotificationInfo);
        }

        /// <summary>
        /// Tutorial shows send nothing. Location values fall back to 0 when the lookup returns
        /// null, so a missing location is reported as id 0, cost 0 and key 0.
        /// </summary>
        public void TrackShowCreated(ShowModel show)
        {
            if (show.ShowType != ShowType.Tutorial)
            {
                // true is passed as the second argument of GetLocation.
                Location location = LocationService.Instance.GetLocation(show.Show.LocationId, true);
                var extras = new Dictionary<string, object>
                    {
                        {"ShowID", show.Show.ShowId},
                        {"ShowType", GetShowType(show)},
                        {"ShowRoundNumber", show.TotalRoundNumber},
                        {"ShowTicketEntryCost", location == null ? 0 : location.EnergyCost},
                        {"LocationID", location == null ? 0 : location.Id},
                        {"LocationKey",
                         location == null ? 0 : location.Key.Value},
                        {"StreakLevel", show.Show.StreakLevel},
                        {"upgrades", BuffInventoryService.Instance.ActiveUserBuffsToString()}
                    };

                // Runs before the social block, so SocialChallenge shows get opponent1userid from
                // the turn-based game and not from the show's player list.
                AddOpponentUserIdsFormatted(extras, show);

                if (show.ShowType == ShowType.SocialChallenge)
                {
                    TurnBasedGame game = show.TurnBasedGame;

                    WoFDebug.Assert(game != null);

                    // The player index is zero-based, so one is added to report position 1 or 2.
                    extras["SocialPlayerNumber"] = game.GetPlayerIndex(game.CurrentPlayerId) + 1;
                    // The start type is sent as its enum name.
                    extras["SocialStartContext"] = game.AnalyticsStartType.ToString();

                    // MatchTrait is sent only for games with an Unknown start context.
                    if (game.AnalyticsStartType == MeldeVex.Common.Enums.AnalyticsStartContext.Undefined)
                        extras["MatchTrait"] = AnalyticsGameInfoManager.GetPlayerTraits(SocialChallengeGamesService.Instance.PreviousSuggestedUser);
                    
                    // Saves the game's opponent in LastSocialOpponentPlayer, which RoundEnd reads
                    // later for the same game.
                    AddFriendGameOpponentPlayerType(extras, game);
                }

                if (!String.IsNullOrEmpty(show.TournamentId))
                {
                    // Indexed without a check, so a tournament show must have its tournament
                    // cached before it starts.
                    GetTournamentResponse tournament = TournamentService.Instance.Tournaments[show.TournamentId];

                    extras["TournamentId"] = show.TournamentId;
                    extras["TournamentType"] = tournament.TournamentHeader.Type.ToString();
                    extras["TournamentTotalScore"] = tournament.TournamentPlayer.CumulativeScore ?? 0L;
                    // ShowHardCurrencyEntryCost is the quantity of the tournament's ShowEntryFee,
                    // sent as it is.
                    extras["ShowHardCurrencyEntryCost"] = tournament.ShowEntryFee.CommodityQuantity;
                }

                // league is added to ShowStart, ShowEnd and RoundEnd alike, whenever a league name
                // is known.
                if (WorldTourLeaderboardsService.Instance.LeagueName != null)
                {
                    extras["league"] = WorldTourLeaderboardsService.Instance.LeagueName;
                }

                ValidateAndTrackCustomEvent("ShowStart", extras);
            }
        }

        /// <summary>
        /// This method checks IsTutorial, while TrackShowCreated and TrackShowEnd check ShowType.
        /// The round that is read is whatever CurrentRound holds at call time.
        /// </summary>
        public void TrackRoundEnd(ShowModel show)
        {
            //Sanity checks
            WoFDebug.Assert(show != null && show.CurrentRound != null, "TrackRoundEnd given a null round!");

            //Do not send roundEnd's in tutorial (show is in tutorial mode)
            if (!show.IsTutorial)
            {
                // The round is captured before the tournament lookup and passed on, so RoundEnd
                // reports this round even though it also reads other show fields.
                RoundBase roundBase = show.CurrentRound;
                GetTournamentResponse tournament = null;

                if (!String.IsNullOrEmpty(show.TournamentId))
                {
                    tournament = TournamentService.Instance.Tournaments[show.TournamentId];
                }

                RoundEnd(show, roundBase, tournament);
            }
        }

        /// <summary>
        /// Both contexts are sent as their enum names.
        /// </summary>
        public void TrackPurchaseInitiated(StoreListingSku initiatedStoreListingSku, StoreEnterInfo.StoreEnterContext storeOpenningContext, TransactionInfo.TransactionContext transactionContext)
        {
            // Only listings priced in US dollars are tracked. Other denominations send nothing.
            if (!initiatedStoreListingSku.IsDenominationUSP)
                return;

            // Only a credited item keyed "Diamonds" counts as hard currency. A listing without one
            // reports 0.
            LineItemAdjustmentDto creditedDiamonds = initiatedStoreListingSku.FindCreditedItem("Diamonds");

            var extras = new Dictionary<string, object>
                {
                    { "PriceInCents", initiatedStoreListingSku.Cost.Quantity },
                    { "game_sku", initiatedStoreListingSku.IapSku },
                    { "PaymentHardCurrency", creditedDiamonds != null ? creditedDiamonds.Quantity : 0 },
                    { "Context", storeOpenningContext.ToString() },
                    { "PaymentTransactionLocationContext", transactionContext.ToString() },
                    { "Storefront_listing", initiatedStoreListingSku.Name},
                    { "Storefront_name", PurchaseService.Instance.GetStoreFrontName(initiatedStoreListingSku.StoreFrontContext) }
                };

            ValidateAndTrackCustomEvent("payment_initiated", extras);
        }

        /// <summary>
        /// The store and transaction contexts are the last ones recorded by the caller, not values
        /// carried by the purchase event.
        /// </summary>
        public void TrackPurchaseCompleted(PurchaseCompleteEvent evt, StoreEnterInfo.StoreEnterContext lastStoreOpenningContext, TransactionInfo.TransactionContext lastTransactionContext)
        {
            // Only listings priced in US dollars are tracked. A purchase with a null listing is
            // ignored.
            if (evt.PurchasedStoreListing == null || !evt.PurchasedStoreListing.IsDenominationUSP)
                return;

            LineItemAdjustmentDto creditedDiamonds = evt.PurchasedStoreListing.FindCreditedItem("Diamonds");
            var hardCurrency = creditedDiamonds != null ? creditedDiamonds.Quantity : 0;
            // LocalizedPrice may be null. LocalCurrencyType is then null and AmountLocal is 0.
            // ShowId is empty when no show is running.
            LocalizedPrice localizedPrice = evt.PurchasedStoreListing.LocalizedPrice;

            // AmountLocal multiplies the local price by 100 and truncates toward zero, so 2.50
            // becomes 250. GameSku and StoreSku both hold IapSku, and Quantity is always 1.
            var payment = new PaymentInfo
            {
                Success = true,
                Name = evt.PurchasedStoreListing.Name,
                LocalCurrencyType = localizedPrice != null ? localizedPrice.CurrencyCode : null,
                ShowId = ShowService.Instance.CurrentShow == null
                             ? String.Empty
                             : ShowService.Instance.CurrentShow.Show.ShowId,
                Result = "Success",
                AmountUSCents = evt.PurchasedStoreListing.Cost.Quantity,
                AmountLocal = (int) ((localizedPrice != null ? localizedPrice.PriceInLocalCurrency : 0.0)*100),
                GameSku = evt.PurchasedStoreListing.IapSku,
                StoreSku = evt.PurchasedStoreListing.IapSku,
                HardCurrency = hardCurrency,
                Quantity = 1,

                StoreFrontName = PurchaseService.Instance.GetStoreFrontName(evt.PurchasedStoreListing.StoreFrontContext),
                StoreListingName = evt.PurchasedStoreListing.Name,
                Store = NativeInfo.GetStore().ToString(),
                Context = lastStoreOpenningContext.ToString(),
                TransactionLocationContext = lastTransactionContext.ToString(),
                
                StoreBundleType = evt.PurchasedStoreListing.GetBundleType(),
            };

            // Ends in TrackPayment, which adds balance info and records the purchase time in help
            // metadata before sending.
            TrackPayment(payment);
        }

        /// <summary>
        /// A missing listing is logged as an error and sends nothing.
        /// </summary>
        public void TrackPurchaseFailed(PurchaseFailedEvent evt, StoreEnterInfo.StoreEnterContext lastStoreEnterContext, TransactionInfo.TransactionContext lastTransactionContext)
        {
            if (evt.StoreListingSku == null)
            {
                WoFDebug.LogError("Last bought commodity is null");
                return;
            }

            // Failures are tracked only for the "DiamondStore" storefront.
            if (evt.StoreListingSku.StoreFrontContext != "DiamondStore")
                return;

            // Fields left unset, such as amounts, SKUs, HardCurrency and storefront names, reach
            // TrackPayment with their default values.
            var payment = new PaymentInfo
                {
                    Success = false,
                    Store = NativeInfo.GetStore().ToString(),
                    ShowId = ShowService.Instance.CurrentShow == null
                                 ? String.Empty
                                 : ShowService.Instance.CurrentShow.Show.ShowId,
                    Result = "Failed, Error: " + evt.Error.Message,
                    Error = evt.Error.Message,
                    Context = lastStoreEnterContext.ToString(),
                    TransactionLocationContext = lastTransactionContext.ToString()
                };

            TrackPayment(payment);
        }

        /// <summary>
        /// The step name is stored under ForcedPrompts or UnforcedPrompts depending on Forced, so
        /// each event carries only one of the two keys.
        /// </summary>
        public void TrackTutorialProgressMade(TutorialAnalyticInfo analyticInfo)
        {
            bool stepComplete = analyticInfo.Complete;
            int duration = analyticInfo.Duration;
            string stepName = analyticInfo.StepName;
            bool forced = analyticInfo.Forced;

            // Balance keys are added to this same dictionary before it is sent as the custom
            // pairs.
            var customPairs = new Dictionary<string, object>
            {
                { forced ? "ForcedPrompts" : "UnforcedPrompts" , stepName },
            };

            AddBalanceInfoToExtras(customPairs);

            // The step number is always sent as 0 and skipped as false. Only completion and
            // duration vary.
            CymetecPlatform.Instance.TrackFteFlow(
                0,
                stepComplete,
                false, //Skipped
                duration,
                customPairs);

            // The log shows the same fixed step 0 that is sent.
            DebugLogExtras(string.Format("TrackFirstTimeExperience\nstep:{0}, complete{1}, duration{2}", 0, stepComplete, duration), customPairs);
        }

        #endregion

        #region Sends
        
        /// <summary>
        /// StoreTriggerSource is sent as its enum name, and it also decides whether gift box
        /// purchase data is merged in.
        /// </summary>
        public void TrackOutOfItemPopup(string priceCommodityKey, StoreSettings.OutOfItemPopupContext context, PurchaseInfo.StoreTriggerSource storeTriggerSource)
        {
            Dictionary<string, object> lastAnalyticsInfo = new Dictionary<string, object>
            {
                { "PriceCategory", priceCommodityKey },
                { "Context", context.ToString() },
                { "StoreTriggerSource", storeTriggerSource.ToString() }
            };

            // This merges the properties kept by the last gift box purchase, skipping
            // CollectibleKeys and BoxQuantity. The saved info is then cleared so it is used for
            // one popup at most. Dictionary.Add throws if a kept key matches one of the three keys
            // above.
            if (storeTriggerSource == PurchaseInfo.StoreTriggerSource.GiftBoxPurchase && LastGiftBoxPurchaseAnalyticsInfo != null)
            {
                foreach (KeyValuePair<string, object> analyticsField in LastGiftBoxPurchaseAnalyticsInfo)
                {
                    if (analyticsField.Key.EqualsAny<string>("CollectibleKeys", "BoxQuantity"))
                        continue;

                    lastAnalyticsInfo.Add(analyticsField.Key, analyticsField.Value);
                }

                LastGiftBoxPurchaseAnalyticsInfo = null;
            }
            
            ValidateAndTrackCustomEvent("OutOfItemPopup", lastAnalyticsInfo);
        }

        /// <summary>
        /// newFrame must be non-null, because its Key is read. A null oldFrame counts as a change
        /// and is sent as an empty OldFrame.
        /// </summary>
        internal void TrackVanityFrameChanged(VanityFrame oldFrame, VanityFrame newFrame, VanityFrameChangeContext context)
        {
            //If they re-equipped the same frame, don't bother with the analytics
            if (oldFrame != null && oldFrame.Key == newFrame.Key)
                return;

            // EquipContext is the enum member name of the context.
            var extras = new Dictionary<string, object>
                {
                    { "OldFrame", oldFrame == null ? string.Empty : oldFrame.Key },
                    { "NewFrame", newFrame.Key },
                    { "EquipContext", context.ToString() }
                };

            ValidateAndTrackCustomEvent("ChangeFrame", extras);
        }

        /// <summary>
        /// The avatar key is sent as new_photo, unchanged.
        /// </summary>
        internal void TrackAvatarChanged(string avatarKey)
        {
            Dictionary<string, object> extras = new Dictionary<string, object>
                {
                    { "new_photo", avatarKey }
                };

            ValidateAndTrackCustomEvent("change_photo", extras);
        }

        /// <summary>
        /// The season fields are always present. award_claim and league_update add their own keys,
        /// and any other notif_type sends only the common set.
        /// </summary>
        public void TrackWorldTourNotification(WorldTourNotificationAnalyticInfo wtnAnalyticInfo)
        {
            // In the MM/dd/yy HH:mm:ss pattern, the slash and colon are the current culture's date
            // and time separators, so the output can differ between device locales. action is
            // lower-cased with the current culture.
            var extras = new Dictionary<string, object>
                {
                    { "notif_type", wtnAnalyticInfo.NotificationType },
                    { "action", wtnAnalyticInfo.Action.ToString().ToLower() },
                    { "season_start", wtnAnalyticInfo.SeasonStart.ToString("MM/dd/yy HH:mm:ss") },
                    { "season_end", wtnAnalyticInfo.SeasonEnd.ToString("MM/dd/yy HH:mm:ss") },
                    { "season_id", wtnAnalyticInfo.SeasonId },
                    { "season_level", wtnAnalyticInfo.SeasonLevel }
                };

            // Uses Add rather than the indexer, so a key already in the common set would throw.
            switch (wtnAnalyticInfo.NotificationType)
            {
                case "award_claim":
                    extras.Add("leaderboard", wtnAnalyticInfo.Leaderboard.ToString().ToLower());
                    // These Value reads throw if an award_claim notification has no rank or final
                    // balance.
                    extras.Add("rank", wtnAnalyticInfo.Rank.Value);
                    // The award type and amount are added only when both are present.
                    if (!string.IsNullOrEmpty(wtnAnalyticInfo.AwardType) && wtnAnalyticInfo.AwardAmount.HasValue)
                    {
                        extras.Add("award_type", wtnAnalyticInfo.AwardType);
                        extras.Add("award_amt", wtnAnalyticInfo.AwardAmount.Value);
                    }
                    extras.Add("final_balance", wtnAnalyticInfo.FinalBalance.Value);
                    break;

                case "league_update":
                    // The league movement enum name is lower-cased before it is sent.
                    extras.Add("league_movement", wtnAnalyticInfo.LeagueMovement.ToString().ToLower());
                    break;
            }

            ValidateAndTrackCustomEvent("worldtour_notif", extras);
        }
        
        /// <summary>
        /// page and balance come straight from the info object.
        /// </summary>
        public void TrackWorldTourLeaderboards(WorldTourLeaderboardsAnalyticInfo wtlAnalyticInfo)
        {
            // The dates use the same culture-dependent pattern as worldtour_notif.
            var extras = new Dictionary<string, object>
            {
                    { "page", wtlAnalyticInfo.Page },
                    { "balance", wtlAnalyticInfo.Balance },
                    { "season_start", wtlAnalyticInfo.SeasonStart.ToString("MM/dd/yy HH:mm:ss") },
                    { "season_end", wtlAnalyticInfo.SeasonEnd.ToString("MM/dd/yy HH:mm:ss") },
                    { "season_id", wtlAnalyticInfo.SeasonId },
                    { "season_level", wtlAnalyticInfo.SeasonLevel }
            };

            // Every page except "rewards" must carry a rank, because Value throws when the rank is
            // null.
            if (wtlAnalyticInfo.Page != "rewards")
            {
                extras.Add("rank", wtlAnalyticInfo.Rank.Value);
            }

            ValidateAndTrackCustomEvent("worldtour", extras);
        }

        #region Hints

        /// <summary>
        /// A null guessedLetter means the hint was cancelled. The action is then Cancel and
        /// hint_letter is empty.
        /// </summary>
        internal void TrackHintsUse(ShowModel show, List<Letter> lettersGuessedWrongByPlayer, List<Letter> lettersGuessedCorrectByPlayer, Letter? guessedLetter)
        {
            RoundBase round = show.CurrentRound;

            // A location id of 0 gives LocationKey.Unknown through GetLocationKeyForId.
            LocationKey locationKey = GetLocationKeyForId(show.Show.LocationId);

            var extras = new Dictionary<string, object>
            {
                { "action", guessedLetter != null ? "UseHint" : "Cancel" },
                { "hint_letter", guessedLetter != null ? guessedLetter.ToString() : String.Empty },

                { "locationid", show.Show.LocationId },
                { "locationkey", locationKey.Value },
                { "showtype", GetShowType(show) },
                { "puzzleid", round.Puzzle.PuzzleId },
                { "puzzlecategory", round.Puzzle.Category },
            };

            // wheelspins is added for any StandardRoundModelBase, while roundtype, roundscore and
            // roundtime need the concrete StandardRoundModel or BonusModel.
            StandardRoundModelBase standardRound = round as StandardRoundModelBase;
            if (standardRound != null)
            {
                extras.Add("wheelspins", standardRound.GetEventCount(StandardRoundEvent.WheelSpin));
            }

            StandardRoundModel standardRoundModel = round as StandardRoundModel;
            if (standardRoundModel != null)
            {
                extras.Add("roundtype", RoundType.Standard.ToString());
                // The round score is the money gained since the round started.
                extras.Add("roundscore", show.Show.DevicePlayer.Money - standardRoundModel.ScoreAtRoundStarted);
                // RoundDuration is cast to int here, dropping any fraction, while the bonus branch
                // sends it unchanged.
                extras.Add("roundtime", (int) standardRoundModel.RoundDuration);
            }

            BonusModel bonusRoundModel = round as BonusModel;
            if (bonusRoundModel != null)
            {
                extras.Add("roundtype", RoundType.Bonus.ToString());
                // A round that is neither type gets no roundtype or roundtime key.
                extras.Add("roundtime", bonusRoundModel.RoundDuration);
            }

            // Each string stays null when no letter of that kind was guessed, so those keys are
            // sent with null values.
            string correctConsentants = null;
            string correctVowels = null;
            string incorrectConsonants = null;
            string incorrectVowles = null;

            // Letters are appended in list order using their string form. Appending to a null
            // string starts from empty. For example, correct guesses R, E and S give consonants
            // "RS" and vowels "E".
            foreach (Letter l in lettersGuessedCorrectByPlayer)
            {
                if (l.IsVowel())
                {
                    correctVowels += l;
                }
                else
                {
                    correctConsentants += l;
                }
            }

            foreach (Letter l in lettersGuessedWrongByPlayer)
            {
                if (l.IsVowel())
                {
                    incorrectVowles += l;
                }
                else
                {
                    incorrectConsonants += l;
                }
            }

            // The streak level is read from the show at the time the hint is used.
            int streakCount = show.Show.StreakLevel;

            extras.Add("player_correct_consonants", correctConsentants);
            extras.Add("player_incorrect_consonants", incorrectConsonants);
            extras.Add("player_correct_vowels", correctVowels);
            extras.Add("player_incorrect_vowels", incorrectVowles);
            extras.Add("StreakLevel", streakCount);
            ValidateAndTrackCustomEvent("hint_use", extras);
        }

        #endregion

        /// <summary>
        /// Sent as a device property rather than a custom event. The event and property names are
        /// both PlayerLevel.
        /// </summary>
        internal void TrackPlayerLevel(int level)
        {
            Cymetec.AnalyticsService.Instance.TrackEvent(AnalyticsEventType.DeviceProperty, "PlayerLevel", AnalyticsEventPriority.High, "PlayerLevel", level);

            DebugLogParameters("TrackPlayerLevel", "playerlevel", level);
        }

        /// <summary>
        /// The ad location is sent as its enum name.
        /// </summary>
        internal void TrackIncentAd(AnalyticModels.AdInfo.AdLocation location)
        {
            var extras = new Dictionary<string, object>
                {
                    {"Location", location.ToString()}
                };

            ValidateAndTrackCustomEvent("IncentAd", extras);
        }

        /// <summary>
        /// The action name comes from AnalyticSettings.GetAnalyticsProperName rather than ToString.
        /// </summary>
        internal void TrackOfferWallAd(AnalyticModels.AdInfo.AdLocation location, AnalyticModels.AdInfo.WallAdAction action)
        {
            var extras = new Dictionary
                <string, object>
                {
                    {"Location", location.ToString()},
                    {"Action", AnalyticSettings.GetAnalyticsProperName(action)}
                };
            ValidateAndTrackCustomEvent("OfferWallAd", extras);
        }

        /// <summary>
        /// Personal takes precedence over Friend. Friend status is checked only against Facebook
        /// friends, and only while Facebook is connected, so every other player is Other.
        /// </summary>
        internal void TrackOpenPlayerProfile(int userId, AnalyticModels.PlayerProfileInfo.OpenContext openContext)
        {
            AnalyticModels.PlayerProfileInfo.ProfileType profileType = AnalyticModels.PlayerProfileInfo.ProfileType.Other;

            //Check if it's me
            if (userId == UserService.Instance.DeviceUserDtoId)
            {
                profileType = AnalyticModels.PlayerProfileInfo.ProfileType.Personal;
            }
            else
            {
                List<FacebookFriend> facebookFriends = FacebookService.Instance.FacebookFriends;

                //Check if friend
                if (FacebookService.Instance.IsFacebookConnected && facebookFriends != null)
                {
                    // The loop stops at the first friend whose player id matches.
                    foreach (FacebookFriend friend in facebookFriends)
                        if (userId == friend.Player.UserId)
                        {
                            profileType = AnalyticModels.PlayerProfileInfo.ProfileType.Friend;
                            break;
                        }
                }
            }

            // ProfileType and OpenContext are both enum names.
            var extras = new Dictionary<string, object>
                {
                    {"ProfileType", profileType.ToString()},
                    {"OpenContext", openContext.ToString()}
                };

            ValidateAndTrackCustomEvent("OpenPlayerProfile", extras);
        }

        /// <summary>
        /// Goes through CymetecPlatform.TrackViral with the viral type name, not the custom-event
        /// path.
        /// </summary>
        internal void TrackViral(AnalyticModels.ViralType type, int count, bool incentivized)
        {
            // Time uses the R pattern, the RFC1123 form of the current UTC time.
            var extras = new Dictionary
                <string, object>
                {
                    {"Time", DateTime.UtcNow.ToString("R")},
                    {"Count", count},
                    {"Incentivized", incentivized}
                };

            //Add Balance Info
            AddBalanceInfoToExtras(extras);

            // Balance keys were added to the extras above, before this call.
            CymetecPlatform.Instance.TrackViral(type.ToString(), extras);
            AnalyticsBaseManager.DebugLogExtras("TrackViral", extras);
        }

        /// <summary>
        /// Action is Enter on every call, and the caller's path is sent as Path.
        /// </summary>
        internal void TrackEventLobbyEnter(AnalyticModels.EventLobby.Path path)
        {
            var extras = new Dictionary
                <string, object>
                {
                    {"Action", AnalyticModels.EventLobby.Action.Enter.ToString()},
                    {"Page", AnalyticModels.EventLobby.Path.TodayProgramming.ToString()},
                    {"Path", path.ToString()}
                };

            ValidateAndTrackCustomEvent("LiveEventHub", extras);
        }

        /// <summary>
        /// A null event sends nothing. Without a deep link, the tile title is the Page and the
        /// action is Visit.
        /// </summary>
        internal void TrackEventTileOpen(EventModel evt, AnalyticModels.EventLobby.Path path)
        {
            if (evt != null)
            {
                // page and action are replaced below when a deep link is present.
                string page = evt.Title;
                string action = AnalyticModels.EventLobby.Action.Visit.ToString();

                //If the tile contains a deeplink, we track it a bit differently
                if (!String.IsNullOrEmpty(evt.DeepLinkUrl))
                {
                    // new Uri throws on a link that is not an absolute URI.
                    var deeplinkUri = new Uri(evt.DeepLinkUrl);

                    // Only the host and path are kept, so the scheme, query and fragment are
                    // dropped from Page. The full link still appears inside Memo.
                    page = deeplinkUri.Host + deeplinkUri.AbsolutePath;
                    action = AnalyticModels.EventLobby.Action.Engage.ToString();
                }

                // StartSin and EndSin are the default string forms of the start and end times.
                var extras = new Dictionary
                    <string, object>
                    {
                        {"Page", page},
                        {"Path", path.ToString()},
                        {"Action", action},
                        {"StartSin", evt.StartTime.ToString()},
                        {"EndSin", evt.EndTime.ToString()},
                        {"Memo", String.Format("Title: {0}. Subtitle: {1}. DeepLink: {2}", evt.Title, evt.Subtitle, evt.DeepLinkUrl)}
                    };

                ValidateAndTrackCustomEvent("LiveEventHub", extras);
            }
        }

        internal void TrackMarqueeOpen(MarqueeModel marquee, AnalyticModels.EventLobby.Path path)
        {
            if (marquee != null)
            {
                // A marquee is mapped onto an EventModel so that it is tracked exactly like an
                // event tile.
                EventModel evt = new EventModel
                {
                    Title = marquee.Title,
                    Subtitle = marquee.Subtitle,
                    DeepLinkUrl = marquee.DeepLinkUrl,
                    StartTime = marquee.StartTime,
                    EndTime = marquee.EndTime,
                };

                TrackEventTileOpen(evt, path);
            }
        }

        /// <summary>
        /// A null entry sends nothing. RewardItemMeta is sent exactly as stored in Metadata.
        /// </summary>
        internal void TrackEventRewardClaim(RewardInboxEntryModel rewardInboxItem)
        {
            if (rewardInboxItem != null)
            {
                var extras = new Dictionary
                    <string, object>
                    {
                        {"Action", AnalyticModels.EventLobby.Action.Claim.ToString()},
                        {"Page", AnalyticModels.EventLobby.Path.Result.ToString()},
                        {"RewardTitle", rewardInboxItem.Title},
                        {"RewardItemType", rewardInboxItem.ItemType.ToString()},
                        {"RewardItemMeta", rewardInboxItem.Metadata}
                    };

                // The first reward uses unsuffixed keys, and later rewards are suffixed from 1.
                // For example, three rewards produce RewardCommodityKey, RewardCommodityKey1 and
                // RewardCommodityKey2.
                if (!rewardInboxItem.Rewards.IsNullOrEmpty())
                {
                    extras.Add("RewardCommodityKey", rewardInboxItem.Rewards[0].CommodityKey);
                    extras.Add("RewardQuantity", rewardInboxItem.Rewards[0].Quantity);

                    for (int i = 1; i < rewardInboxItem.Rewards.Count; i++)
                    {
                        extras.Add(string.Format("RewardCommodityKey{0}", i), rewardInboxItem.Rewards[i].CommodityKey);
                        extras.Add(string.Format("RewardQuantity{0}", i), rewardInboxItem.Rewards[i].Quantity);
                    }
                }

                ValidateAndTrackCustomEvent("LiveEventHub", extras);
            }
        }

        /// <summary>
        /// Context is an enum name. The diamond store name and banner are sent as given, null
        /// included.
        /// </summary>
        internal void TrackEventOpenStore(StoreEnterInfo storeEnterInfo)
        {
            var extras = new Dictionary
                <string, object>
                {
                    {"Context", storeEnterInfo.Context.ToString()},
                    {"Diamondstore_name", storeEnterInfo.DiamondStoreName},
                    {"Banner", storeEnterInfo.Banner}
                };
            ValidateAndTrackCustomEvent("store_shown", extras);
        }

        /// <summary>
        /// Keys vary by case. Pending data appears only on MainMenu, MyPuzzlesCount on MainMenu and
        /// FindPuzzle, the code whenever one exists, creation details for Create, and the channel
        /// for Share.
        /// </summary>
        internal void TrackPuzzleShareEvent(PuzzleShareInfo info)
        {
            Dictionary<string, object> extras = new Dictionary<string, object>()
            {
                { "Action", info.Action.ToString().ToLower() },
                { "Page", info.Page.ToString().ToLower() }
            };

            if (info.Page == PuzzleShareInfo.PageType.MainMenu)
            {
                List<SharedPuzzle> pendingPuzzles = info.PendingPuzzles;
                int pendingCount = 0;

                // Pending ids are joined by single spaces, so ids a, b and c give "a b c". With
                // none pending, the count is 0 and the ids are empty.
                string pendingIds = string.Empty;

                //If there are pending puzzles, then we track the pending count info
                if (!pendingPuzzles.IsNullOrEmpty())
                {
                    pendingCount = pendingPuzzles.Count;
                    pendingIds = pendingPuzzles[0].Id;

                    for (int i = 1; i < pendingCount; i++)
                    {
                        pendingIds = pendingIds + " " + pendingPuzzles[i].Id;
                    }
                }

                extras.Add("PendingCount", pendingCount);
                extras.Add("PendingIds", pendingIds);
            }

            if (info.Page == PuzzleShareInfo.PageType.MainMenu || info.Page == PuzzleShareInfo.PageType.FindPuzzle)
            {
                List<SharedPuzzle> myPuzzles = info.MyPuzzles;
                // A null list counts as 0.
                int myPuzzlesCount = myPuzzles == null ? 0 : myPuzzles.Count;
                extras.Add("MyPuzzlesCount", myPuzzlesCount);
            }

            if (info.PuzzleCode != null)
            {
                extras.Add("PuzzleShareCode", info.PuzzleCode);
            }

            if (info.Action == PuzzleShareInfo.ActionType.Create)
            {
                extras.Add("PuzzleCategory", info.PuzzleCategory);
                // Sent as 1 or 0 rather than as a boolean.
                extras.Add("PopularPuzzleCategory", info.IsCategoryPopular ? 1 : 0);
                extras.Add("Puzzle", info.PuzzleAnswer);
            }

            if (info.Action == PuzzleShareInfo.ActionType.Share)
            {
                // The channel enum name is lower-cased.
                extras.Add("Channel", info.Channel.ToString().ToLower());
            }

            ValidateAndTrackCustomEvent("puzzleshare", extras);
        }

        #endregion

        #region Data Functions

        #region App Performance
        /// <summary>
        /// startTime and duration are sent exactly as given, with no unit conversion.
        /// </summary>
        public void TrackAppPerformance(AnalyticModels.AppPerformance.Metric metric, double startTime, double duration)
        {
            var extras = new Dictionary<string, object>
            {
                { "Metric", metric.ToString() },
                { "StartTime", startTime },
                { "Duration", duration }
            };

            ValidateAndTrackCustomEvent("AppPerformance", extras);
        }
        #endregion

        #region network errors
        /// <summary>
        /// All three values are passed through unchanged.
        /// </summary>
        public void TrackNetworkError(string message, int errorCode, int statusCode)
        {
            Dictionary<string, object> extras = new Dictionary<string, object>
            {
                { "Message", message },
                { "ErrorCode", errorCode },
                { "StatusCode", statusCode }
            };

            ValidateAndTrackCustomEvent("NetworkError", extras);
        }
        #endregion

        #region network retry
        /// <summary>
        /// A null error is reported as message Unknown with both codes 0, so the retry is still
        /// sent.
        /// </summary>
        public void TrackNetworkRetry(Error error, string methodName, int retriesLeft)
        {
            string message = error == null ? "Unknown" : error.Message;
            int errorCode = error == null ? 0 : error.ErrorCode;
            // StatusCode is cast to int where it is added below.
            var statusCode = error == null ? 0 : error.StatusCode;

            Dictionary<string, object> extras = new Dictionary<string, object>
            {
                { "Method", methodName },
                { "Message", message },
                { "ErrorCode", errorCode },
                { "StatusCode", (int) statusCode },
                { "RetriesLeft", retriesLeft }
            };

            ValidateAndTrackCustomEvent("NetworkRetry", extras);
        }
        #endregion

        /// <summary>
        /// Sends GiftBox with collection state for the box's location. A box with a cost is also
        /// kept for OutOfItemPopup, and a failed purchase is kept but not sent.
        /// </summary>
        internal void TrackGiftBoxOpen(string giftBoxCommodityKey, IEnumerable<Prize> prizes, int locationId, ShowModel show = null, Cost cost = null, bool purchaseSucceed = true)
        {
            int prizeCount = 0;

            var boxContents = new StringBuilder();

            if (prizes != null)
            {
                foreach (Prize prize in prizes)
                {
                    // BoxQuantity sums the prize quantities rather than counting the prizes. Each
                    // key appears once per prize with a trailing space.
                    prizeCount += prize.Quantity;
                    boxContents.Append(prize.CommodityKey + " ");
                }
            }

            // For example, prizes of 2 of key X and 3 of key Y give BoxQuantity 5 and
            // CollectibleKeys "X Y ".
            string contentsStr = boxContents.ToString();

            //Get streak count for current location
            int streakCount = GameManager.Instance.IsInSpecialDestination
                ? AnalyticsService.Instance.LastStreakLevels.GetSpecialDestinationStreakLevel()
                : AnalyticsService.Instance.LastStreakLevels.GetWorldTourStreakLevel();

            // The streak level above is the last stored one for special destinations or for the
            // world tour, chosen by where the player is now.
            LocationKey locationKey = LocationService.Instance.GetLocationKeyForId(locationId);
            var starTier = CollectionRewardsHelper.Instance.GetNumberCompletions(locationKey);
            CollectibleCollection collection = InventoryManager.Instance.GetCollectibleCollection(locationKey);
            // Collection_Tier is sent one higher than the helper's current tier, as
            // GetCollectionTier adds 1.
            int tier = GetCollectionTier(locationKey);
            // Prior_Balance is the owned count toward progress, read when the event is built.
            int ownedCount = collection.GetOwnedCountTowardsProgress();
            int total = collection.GetTotalQuantityCount();

            var properties = new Dictionary<string, object>();
            properties["BoxType"] = giftBoxCommodityKey;
            properties["StreakLevel"] = streakCount;
            properties["BoxQuantity"] = prizeCount;
            properties["LocationId"] = locationId;
            properties["LocationKey"] = locationKey.Value;
            properties["CollectibleKeys"] = contentsStr;

            //Collection Analytics properties
            properties["Prior_Balance"] = ownedCount;
            properties["Collection_Quantity"] = total;
            properties["Collection_Count"] = starTier;
            properties["Collection_Tier"] = tier;

            // Without a show, StreakLevel is the stored value and no BonusAccessContext is
            // written.
            if (show != null)
            {
                // If they solved their bonus round, they've already incremented their streak
                if (show.DeviceBonusRecord != null && show.DeviceBonusRecord.Solved)
                    properties["StreakLevel"] = streakCount + 1;

                properties["BonusAccessContext"] = show.EnteredBonusRound.ToString();
            }

            // A cost marks a purchased box. Its properties are kept so that a later OutOfItemPopup
            // with a GiftBoxPurchase trigger can reuse them, and a failed purchase stops here
            // without sending a GiftBox event.
            if (cost != null)
            {
                // BoxCost is added before the dictionary is kept, so the kept info includes the
                // cost.
                properties["BoxCost"] = cost.Quantity;

                LastGiftBoxPurchaseAnalyticsInfo = properties;

                if (!purchaseSucceed)
                    return;
            }

            // Sent for boxes without a cost, and for purchased boxes whose purchase succeeded.
            ValidateAndTrackCustomEvent("GiftBox", properties);
        }

        /// <summary>
        /// Collection keys are added only when a location key is given.
        /// </summary>
        internal void TrackGiftboxGifting(string boxCommodityKey, List<int> playerIds, SocialSuiteInfo.GiftAction action, LocationKey locationKey = null)
        {
            // Prior_Balance is the count of this box type currently in the inventory.
            int priorBalance = InventoryService.Instance.GetGiftBoxesCount(boxCommodityKey);
           
            StringBuilder senderIdsBuilder = new StringBuilder();
            // Player ids are joined with ", ". For example, 3, 7 and 9 give "3, 7, 9".
            for (int i = 0; i < playerIds.Count; i++)
            {
                if (i > 0)
                {
                    senderIdsBuilder.Append(@", ");
                }
                senderIdsBuilder.Append(playerIds[i]);
            }

            var senderIds = senderIdsBuilder.ToString();

            Dictionary<string, object> baseChallengeSentEventProperties = new Dictionary<string, object>
            {
                { "BoxType", boxCommodityKey },
                { "Prior_Balance", priorBalance },
                { "Action", action.ToString().ToLowerWithUnderscore() },
                { "Number_of_Players", playerIds.Count },
                { "Sender_Ids", senderIds },
            };

            // The location id is looked up from the key, the reverse of the gift box open lookup.
            if (locationKey != null)
            {
                int locationId = LocationService.Instance.GetLocationIdForKey(locationKey);
                int starTier = CollectionRewardsHelper.Instance.GetNumberCompletions(locationKey);
                CollectibleCollection collection = InventoryManager.Instance.GetCollectibleCollection(locationKey);
                int total = collection.GetTotalQuantityCount();

                baseChallengeSentEventProperties.Add("Collection_Quantity", total);
                baseChallengeSentEventProperties.Add("Collection_Count", starTier);
                baseChallengeSentEventProperties.Add("LocationId", locationId);
                baseChallengeSentEventProperties.Add("LocationKey", locationKey.Value);
            }

            ValidateAndTrackCustomEvent("giftbox_gifting", baseChallengeSentEventProperties);
        }

        /// <summary>
        /// Keys are lowercase (locationid, collection_quantity), unlike the capitalised keys of the
        /// gift box events.
        /// </summary>
        internal void TrackCollectionRedeem(CollectibleCollection collection)
        {
            LocationKey locationKey = collection.LocationKey;
            int locationId = LocationService.Instance.GetLocationIdForKey(locationKey);
            int total = collection.GetTotalQuantityCount();
            int starTier = CollectionRewardsHelper.Instance.GetNumberCompletions(locationKey);

            // collection_count is the number of completions from CollectionRewardsHelper.
            var collectionProperties = new Dictionary<string, object>
            {
                { "locationid", locationId },
                { "locationKey", locationKey.Value },
                { "collection_quantity", total },
                { "collection_count", starTier }
            };

            ValidateAndTrackCustomEvent("collection", collectionProperties);
        }

        /// <summary>
        /// A show without a current round sends nothing.
        /// </summary>
        internal void TrackPuzzleVote(PuzzleVoteType vote, ShowModel show)
        {
            if (show == null || show.CurrentRound == null)
                return; // puzzle has not been set yet, cannot track analytics

            // Any vote other than ThumbUp is reported as dislike. The context reflects only
            // whether the player solved the puzzle.
            string action = vote == PuzzleVoteType.ThumbUp ? "like" : "dislike";
            string context = show.CurrentRound.PlayerSolvedPuzzle ? "CorrectSolve" : "FailedSolve";
            int puzzleId = show.CurrentRound.Puzzle.PuzzleId;
            string puzzleCategory = show.CurrentRound.Puzzle.Category;
            int locationId = show.Show.LocationId;
            LocationKey locationKey = GetLocationKeyForId(show.Show.LocationId);
            string showType = GetShowType(show);
            // roundtype here is the puzzle's PuzzleType name, not a RoundType value.
            string roundType = show.CurrentRound.Puzzle.PuzzleType.ToString();
            int hintsUsed = show.CurrentRound.HintsUsed;
            int streak = show.Show.StreakLevel;

            var extras = new Dictionary<string, object>
            {
                { "action", action },
                { "roundfinishcontext", context },
                { "puzzleid", puzzleId},
                { "puzzlecategory", puzzleCategory },
                { "locationid", locationId },
                { "locationkey", locationKey.Value },
                { "showtype", showType },
                { "roundtype", roundType },
                { "hints_used", hintsUsed },
                { "prior_streaklevel", streak }
            };

            ValidateAndTrackCustomEvent("PuzzleVote", extras);
        }

        internal void SetInstallDate(int appOpens)
        {
            // The install date is set only on the first app open, when appOpens is 0.
            if (appOpens == 0)
            {
                // ToShortDateString uses the current culture's short date pattern, so the stored
                // form depends on the device locale.
                string installDate = DateTime.UtcNow.ToShortDateString();
                CymetecPlatform.Instance.SetProfileCustomProperty("Install_Date", installDate, false);
                DebugLogParameters("SetInstallDate", "InstallDate", installDate);
            }
        }

        /// <summary>
        /// The email is set as a profile property before update_email is sent. An empty email skips
        /// the property, but the event is still sent.
        /// </summary>
        internal void TrackUpdateEmail(string email)
        {
            Dictionary<string, object> extras = new Dictionary<string, object>
                {
                    {"Email", email}
                };

            SetPlayerEmail(email);


            ValidateAndTrackCustomEvent("update_email", extras);
        }

        /// <summary>
        /// Shares the ToastClose event name with TrackSocialChallengeToastClose. The context name
        /// comes from GetAnalyticsProperName.
        /// </summary>
        internal void TrackAchievementToastClosed(AnalyticModels.AchievementToastCloseContext context)
        {
            ValidateAndTrackCustomEvent("ToastClose", new Dictionary<string, object>()
            {
                { "Context", AnalyticSettings.GetAnalyticsProperName(context) }
            });
        }

        /// <summary>
        /// Builds the same property set as TrackGiftBoxStoreView and differs only in the event
        /// name.
        /// </summary>
        internal void TrackSouvenirCollectionView(int locationId, int selectedCollectionPageIndex)
        {
            var locationKey = LocationService.Instance.GetLocationKeyForId(locationId);
            var starTier = CollectionRewardsHelper.Instance.GetNumberCompletions(locationKey);
            CollectibleCollection collection = InventoryManager.Instance.GetCollectibleCollection(locationKey);
            int ownedCount = collection.GetOwnedCountTowardsProgress();
            int total = collection.GetTotalQuantityCount();
            int panelTier = GetPanelTier(selectedCollectionPageIndex);

            var properties = new Dictionary<string, object>();
            properties["LocationId"] = locationId;
            properties["LocationKey"] = locationKey.Value;
            properties["Prior_Balance"] = ownedCount;
            properties["Collection_Quantity"] = total;
            properties["Collection_Count"] = starTier;
            properties["Panel_Tier"] = panelTier;

            ValidateAndTrackCustomEvent("view_collection", properties);
        }
            
        /// <summary>
        /// Panel_Tier is the selected page index plus 1, so the first page is reported as 1.
        /// </summary>
        internal void TrackGiftBoxStoreView(int locationId, int selectedCollectionPageIndex)
        {
            var locationKey = LocationService.Instance.GetLocationKeyForId(locationId);
            var starTier = CollectionRewardsHelper.Instance.GetNumberCompletions(locationKey);
            CollectibleCollection collection = InventoryManager.Instance.GetCollectibleCollection(locationKey);
            int ownedCount = collection.GetOwnedCountTowardsProgress();
            int total = collection.GetTotalQuantityCount();
            int panelTier = GetPanelTier(selectedCollectionPageIndex);

            var properties = new Dictionary<string, object>();
            properties["LocationId"] = locationId;
            properties["LocationKey"] = locationKey.Value;
            properties["Prior_Balance"] = ownedCount;
            properties["Collection_Quantity"] = total;
            properties["Collection_Count"] = starTier;
            properties["Panel_Tier"] = panelTier;

            ValidateAndTrackCustomEvent("giftbox_purchase_view", properties);
        }

        /// <summary>
        /// amount_us converts cents to dollars, so 499 becomes 4.99.
        /// </summary>
        internal void TrackStarterPackPopup(bool isAccepted, StoreListingSku sku)
        {
            var priceExists = sku.LocalizedPrice != null;
            // Without a localized price, amount_local is 0.0 and local_currency_type is empty.
            var extras = new Dictionary<string, object>
            {
                {"accept", isAccepted},
                {"store_sku",
                 sku.IapSku},
                {"amount_us",
                 (sku.Cost.Quantity)/100.0},
                {"storefront_listing",
                 sku.Name},
                {"storefront_name",
                 PurchaseService.Instance.GetStoreFrontName(sku.StoreFrontContext)},
                {"amount_local", priceExists ? sku.LocalizedPrice.PriceInLocalCurrency : 0.0},
                {"local_currency_type", priceExists ? sku.LocalizedPrice.CurrencyCode : String.Empty}
            };

            ValidateAndTrackCustomEvent("starter_pack_popup", extras);
        }

        /// <summary>
        /// The page name is passed through ToLowerWithUnderscore, while the context stays as its
        /// enum name.
        /// </summary>
        internal void TrackSocialPageOpen(SocialSuiteInfo.OpenContext context, SocialSuiteInfo.Page page)
        {
            string openPage = page.ToString().ToLowerWithUnderscore();
            Dictionary<string, object> extras = new Dictionary
                <string, object>
                {
                    {"Context", context.ToString()},
                    {"Page", openPage}
                };

            ValidateAndTrackCustomEvent("social_page", extras);
        }

        /// <summary>
        /// The searched user's id is sent as user_id.
        /// </summary>
        internal void TrackFriendSearch(int userid)
        {
            var extras = new Dictionary
                <string, object>
                {
                    {"user_id", userid}
                };

            ValidateAndTrackCustomEvent("friend_search", extras);
        }

        /// <summary>
        /// number_of_friends comes from FriendsCount, so it may be the count cached on disk.
        /// </summary>
        internal void TrackFriendList(int userId, SocialSuiteInfo.Action action, SocialSuiteInfo.FriendContext context)
        {
            var extras = new Dictionary
                <string, object>
                {
                    {"user_id", userId},
                    {"action", action.ToString()},
                    {"context", context.ToString()},
                    {"number_of_friends", FriendsCount}
                };

            ValidateAndTrackCustomEvent("friend_list", extras);
        }

        /// <summary>
        /// The context is sent as its enum name.
        /// </summary>
        internal void TrackInboxOpen(SocialSuiteInfo.OpenContext context)
        {
            var extras = new Dictionary<string, object>
            {
                { "context", context.ToString() }
            };

            ValidateAndTrackCustomEvent("inbox", extras);
        }
        
        /// <summary>
        /// The crafting gacha context is sent as its enum name.
        /// </summary>
        internal void TrackCraftingGachaStoreOpen(CraftingGachaContext openContext)
        {
            Dictionary<string, object> extras = new Dictionary<string, object>
            {
                { "Context", openContext.ToString() }
            };

            ValidateAndTrackCustomEvent("gacha_store", extras);
        }

        /// <summary>
        /// A null subscription sends nothing.
        /// </summary>
        internal void TrackSubscription(Subscription subscription, SubscriptionInfo.Status status)
        {
            if (subscription == null)
                return;

            // Listings are searched in the Subscriptions storefront by the subscription's
            // commodity key.
            var storeListings = PurchaseService.Instance.FindStoreListingSkus("Subscriptions", subscription.CommodityKey);

            // time_left is the Days part of Duration, so 2 days and 20 hours is sent as 2.
            var extras = new Dictionary<string, object>
            {
                { "status", status.ToString().ToLowerWithUnderscore() },
                { "time_left", subscription.Duration.Days }
            };

            // The SKU and storefront come from the first matching listing and are omitted when
            // none is found.
            if (!storeListings.IsNullOrEmpty())
            {
                extras.Add("store_sku", storeListings[0].IapSku);
                extras.Add("storefront_listing", storeListings[0].StoreFrontContext);
            }

            ValidateAndTrackCustomEvent("subscription", extras);
        }
        #endregion

        #region setup

        //Sets the store the device is from.
        private void SetStore(Cymetec.Store store)
        {
            // The cast maps enum values by number, so Cymetec.Store and the platform Store enum
            // must keep matching values.
            CymetecPlatform.Instance.SetProfileStore((CymetecPlatformEnums.Store) store);
            DebugLogParameters("SetStore", "Store", store);
        }

        private void SetStore(string store)
        {
            Cymetec.Store enumStore;

            // Any store string other than "itunes" or "amazon", including null, maps to Google.
            if (store == "itunes")
            {
                enumStore = Cymetec.Store.Apple;
            }
            else if (store == "amazon")
            {
                enumStore = Cymetec.Store.Amazon;
            }
            else
            {
                enumStore = Cymetec.Store.Google;
            }

            SetStore(enumStore);
        }

        /// <summary>
        /// Clears the store from the profile.
        /// </summary>
        private void RemoveStore()
        {
            CymetecPlatform.Instance.RemoveProfileStore();
        }

        //Sets the user's connection type.
        private void SetNetworkState(string state)
        {
            // NetworkState is a custom profile property, written with false as the third argument,
            // as in SetInstallDate.
            CymetecPlatform.Instance.SetProfileCustomProperty("NetworkState", state, false);
            DebugLogParameters("SetNetworkState", "NetworkState", state);
        }

        private void RemoveNetworkState()
        {
            CymetecPlatform.Instance.RemoveProfileCustomProperty("NetworkState");
        }

        //Sets lat/lng of the user
        private void SetLatLng(double lat, double lng)
        {
            // Called from TrackAppOpenFinished with the server's geolocation.
            CymetecPlatform.Instance.SetProfileLocation(lat, lng, 0);
            DebugLogParameters("SetLocation", "LatLng", lat, lng);
        }

        private void RemoveLatLng()
        {
            CymetecPlatform.Instance.RemoveProfileLocation();
        }

        //Sets the age of the user
        private void SetAge(int age)
        {
            CymetecPlatform.Instance.SetProfileAge(age);
            DebugLogParameters("SetAge", "Age", age);
        }

        private void RemoveAge()
        {
            CymetecPlatform.Instance.RemoveProfileAge();
        }

        //Sets the gender of the user
        private void SetGender(Gender gender)
        {
            // Like SetStore, the cast relies on both Gender enums having matching numeric values.
            CymetecPlatform.Instance.SetProfileGender((CymetecPlatformEnums.Gender) gender);
            DebugLogParameters("SetGender", "Gender", gender);
        }

        private void RemoveGender()
        {
            CymetecPlatform.Instance.RemoveProfileGender();
        }

        /// <summary>
        /// Called on app open and on login with the numeric user id as a string.
        /// </summary>
        private void SetUserId(string id)
        {
            CymetecPlatform.Instance.SetProfileUserId(id);
            DebugLogParameters("SetUserId", "userId", id);
        }

        private void RemoveUserId()
        {
            CymetecPlatform.Instance.RemoveProfileUserId();
        }

        /// <summary>
        /// The token is passed unchanged to the profile and logged.
        /// </summary>
        private void SetPushToken(string token)
        {
            CymetecPlatform.Instance.SetProfilePushToken(token);
            DebugLogParameters("SetPushToken", "Token", token);
        }

        private void RemovePushToken()
        {
            CymetecPlatform.Instance.RemoveProfilePushToken();
        }

        #endregion

        #region events

        /// <summary>
        /// The profile email is set first when present. The connection is then sent with its birth
        /// date split into year, month and day.
        /// </summary>
        private void TrackConnect(ConnectionInfo connection)
        {
            Dictionary<string, object> extras = new Dictionary<string, object>
                {
                    {"fb_age_range", connection.AgeRange},
                    {"context", connection.Context}
                };
                
            // An empty email is skipped by SetPlayerEmail, but the connection itself is still sent
            // with it.
            SetPlayerEmail(connection.Email);

            //Add balance vars to extras
            AddBalanceInfoToExtras(extras);

            // The gender cast relies on matching numeric values between the two enums.
            CymetecPlatform.Instance.TrackConnect(connection.Type.ToString(),
                                                  connection.FirstName,
                                                  connection.LastName,
                                                  (CymetecPlatformEnums.Gender) connection.Gender,
                                                  connection.DateOfBirth.Year,
                                                  connection.DateOfBirth.Month,
                                                  connection.DateOfBirth.Day,
                                                  connection.Id,
                                                  connection.Email,
                                                  extras);

            DebugLogParameters("UserConnect",
                               "Id", connection.Id, "firstName", connection.FirstName, "lastName", connection.LastName, "Type",
                               connection.Type, "Gender", connection.Gender.ToString(), "Email", connection.Email,
                               "Age Range", connection.AgeRange, "Context", connection.Context
                );
        }

        /// <summary>
        /// RegistrationStatus is true only when the status is Success.
        /// </summary>
        private void TrackRegistration(AnalyticModels.RegistrationInfo reg)
        {
            // Balance keys are added to this dictionary before it is sent.
            Dictionary<string, object> extras = new Dictionary<string, object>
                {
                    {
                        "RegistrationStatus", reg.Status == AnalyticModels.RegistrationInfo.RegistrationStatus.Success
                    }
                };
            
            SetPlayerEmail(reg.Email);

            //Add balance vars to extras
            AddBalanceInfoToExtras(extras);

            CymetecPlatform.Instance.TrackRegistration(reg.Email, reg.Type.ToString(), reg.Error, reg.isNew, extras);

            DebugLogParameters("UserRegistration",
                               "Email", reg.Email, "Type", reg.Type.ToString(), "IsNew", reg.isNew.ToString(),
                               "Status", reg.Status.ToString(), "Error", reg.Error);
        }

        /// <summary>
        /// Action is Accept when ShowediOSPrompt is true and NotNow otherwise.
        /// </summary>
        private void TrackiOSNotificationRegistration(NotificationInfo notificationInfo)
        {
            Dictionary<string, object> extras = new Dictionary<string, object>();

            // The count of "not now" clicks is sent only when the prompt was declined.
            if (!notificationInfo.ShowediOSPrompt)
            {
                extras.Add("TimesUserClickedNotNow", notificationInfo.NumTimesPrompted);
            }

            extras.Add("Action", notificationInfo.ShowediOSPrompt ? "Accept" : "NotNow");

            ValidateAndTrackCustomEvent("NotificationRegistrationPrompted", extras);
        }

        /// <summary>
        /// Builds ShowEnd from the finished show, then overrides Score and EnteredBonusRound for
        /// social shows and adds tournament, opponent-type and league keys when they apply.
        /// </summary>
        private void ShowEnd(ShowModel show, ShowEndResponseBase showEndResponse, GetTournamentResponse tournament, DateTime lastShowStartTime)
        {
            //Base information
            string showId = show.Show.ShowId;
            string showType = GetShowType(show);
            bool enteredBonusRound = show.EnteredBonusRound;
            ShowModel.BonusRoundEntry purchasedBonusRound = show.PurchasedBonusRound;
            int locationId = show.Show.LocationId;
            LocationKey locationKey = GetLocationKeyForId(show.Show.LocationId);
            // The score is the device player's money in the show result clone.
            int score = show.ShowResult.DevicePlayerClone.Money;
            // DevicePlayerRank is zero-based, so one is added. For example, a value of 0 is sent
            // as "1".
            string rank = (show.ShowResult.DevicePlayerRank + 1).ToString();
            // lastShowStartTime must be in UTC, because it is subtracted from DateTime.UtcNow. If
            // a show started 3 minutes 25 seconds ago, the duration is sent as about 00:03:25 plus
            // a fraction of a second.
            TimeSpan showDuration = DateTime.UtcNow.Subtract(lastShowStartTime);

            var extras = new Dictionary<string, object>
                {
                    {"ShowID", showId},
                    {"ShowType", showType},
                    {"EnteredBonusRound", enteredBonusRound.ToString()},
                    {"BonusRoundEntry", purchasedBonusRound.ToString()},
                    {"StreakLevel", show.Show.StreakLevel},
                    {"upgrades", BuffInventoryService.Instance.ActiveUserBuffsToString()}
                };

            AddOpponentUserIdsFormatted(extras, show);

            extras.AddIfNotNull("LocationID", locationId);
            extras.AddIfNotNull("LocationKey", locationKey.Value);
            extras.Add("Score", score);
            extras.Add("Rank", rank);
            extras.Add("ShowDuration", showDuration.ToString());
            // Only the first opponent's money is reported, through GetOpponentMoney(1).
            extras.Add("Opponent1Score", show.GetOpponentMoney(1));

            // This adds one key per round, numbered from 1, such as "Round 1 PuzzleType".
            for (int i = 0; i < show.RoundPuzzleTypes.Length; i++)
            {
                extras.Add("Round " + (i + 1) + " PuzzleType", show.RoundPuzzleTypes[i]);
            }

            // TournamentTotalScore is added only when the cumulative score is not null.
            if (tournament != null)
            {
                extras["TournamentID"] = tournament.TournamentHeader.Id;
                extras["TournamentType"] = tournament.TournamentHeader.Type.ToString();
                extras.AddIfNotNull("TournamentTotalScore", tournament.TournamentPlayer.CumulativeScore);
            }
            
            // For any turn-based game, this refreshes LastSocialOpponentPlayer before adding
            // opponent_player_type.
            if (show.TurnBasedGame != null)
            {
                AddFriendGameOpponentPlayerType(extras, show.TurnBasedGame);
            }

            if (show.ShowType == ShowType.SocialChallenge)
            {
                // The game is read again through GetTurnBasedGame, which asserts that it is not
                // null.
                TurnBasedGame game = GetTurnBasedGame(show);

                extras["SocialStartContext"] = game.AnalyticsStartType.ToString();
                // Social shows report the device player's live score in place of the money score
                // set above.
                extras["Score"] = game.Players[game.GetDevicePlayerIndex()].LiveScore;
              
                // For social shows, EnteredBonusRound is true only when the bonus round was
                // entered through a paid entry. None and Incentivized both count as false, which
                // overwrites the value set above.
                extras["EnteredBonusRound"] = (purchasedBonusRound != ShowModel.BonusRoundEntry.Skipped && purchasedBonusRound != ShowModel.BonusRoundEntry.Incentivized).ToString();
            }

            if (WorldTourLeaderboardsService.Instance.LeagueName != null)
            {
                extras["league"] = WorldTourLeaderboardsService.Instance.LeagueName;
            }

            ValidateAndTrackCustomEvent("ShowEnd", extras);
        }

        /// <summary>
        /// The FastTournament flag takes precedence, and otherwise the ShowType enum name is used.
        /// </summary>
        private string GetShowType(ShowModel show)
        {
            return show.IsFastTournament ? "FastTournament" : show.ShowType.ToString();
        }

        /// <summary>
        /// Builds RoundEnd from the round just played. Keys are added step by step by round kind,
        /// social state, turn-based score, shared puzzle and league, and later steps overwrite
        /// RoundType, ShowScore and PuzzleID.
        /// </summary>
        private void RoundEnd(ShowModel show, RoundBase roundBase, GetTournamentResponse tournament)
        {
            LocationKey locationKey = GetLocationKeyForId(show.Show.LocationId);

            var extras = new Dictionary<string, object>
                {
                    {"ShowID", show.Show.ShowId},
                    {"ShowType", GetShowType(show)},
                    {"ShowCurrentRoundNumber", show.CurrentRoundNumber},
                    {"ShowScore", show.ShowResult.DevicePlayerClone.Money},
                    { "LocationID", show.Show.LocationId },
                    { "LocationKey", locationKey.Value },
                    {"RoundID", roundBase.RoundId},
                    { "RoundFinishContext", GetRoundFinishResult(roundBase).ToString() },
                    {"PuzzleID", roundBase.Puzzle.PuzzleId.ToString()},
                    {"PuzzleCategory", roundBase.Puzzle.Category},
                    { "QuickSpins", roundBase.QuickSpins },
                    { "hints_used", roundBase.HintsUsed },
                    {"StreakLevel", show.Show.StreakLevel},
                    {"upgrades", BuffInventoryService.Instance.ActiveUserBuffsToString()}
                };

            // Letters are joined in list order without separators, so R, S and T give "RST".
            StringBuilder playerLettersGuessed = new StringBuilder();
            StringBuilder overallLettersGuessed = new StringBuilder();

            foreach (Letter l in show.LettersGuessedAtRoundEnd)
            {
                overallLettersGuessed.Append(l);
            }

            foreach (Letter l in show.LettersGuessedByPlayerAtRoundEnd)
            {
                playerLettersGuessed.Append(l);
            }

            extras.Add("Player_LettersGuessed", playerLettersGuessed.ToString());
            extras.Add("Overall_LettersGuessed", overallLettersGuessed.ToString());

            // This opponent id writing uses the indexer, while the shared puzzle step below uses
            // Add.
            AddOpponentUserIdsFormatted(extras, show);

            // The money gained this round is the device player's money minus ScoreAtRoundStarted.
            StandardRoundModel standardRoundModel = roundBase as StandardRoundModel;
            if (standardRoundModel != null)
            {
                extras.Add("RoundType", RoundType.Standard.ToString());
                extras.Add("RoundScore", show.Show.DevicePlayer.Money - standardRoundModel.ScoreAtRoundStarted);
                extras.Add("RoundWheelID", standardRoundModel.Wheel.Id.ToString());
                extras.Add("RoundTime", (int) standardRoundModel.RoundDuration);
                extras.Add("RoundFinishPosition", standardRoundModel.RoundFinishPosition.ToString());
            }

            BonusModel bonusRoundModel = roundBase as BonusModel;
            if (bonusRoundModel != null)
            {
                extras.Add("RoundType", RoundType.Bonus.ToString());
                // A bonus round without a wheel sends a null RoundWheelID.
                extras.Add("RoundWheelID", bonusRoundModel.Wheel == null ? null : bonusRoundModel.Wheel.Id.ToString());
                extras.Add("RoundTime", bonusRoundModel.RoundDuration);
                extras.Add("BonusRetryCount", bonusRoundModel.BonusRetryCount);
                extras.Add("BonusAccessContext", show.PurchasedBonusRound.ToString());
                extras.Add("PlayerIncorrectSolves", bonusRoundModel.IncorrectSolveAttempts);

                //Adding some extra events here for social social_step=3
                if (show.ShowType == ShowType.SocialChallenge)
                {
                    // Bonus rounds in social shows are social_step 3, after the two standard steps
                    // set below.
                    extras["social_step"] = 3;
                    extras["social_position"] = GetSocialPosition(show);
                }
            }

            if (tournament != null)
            {
                extras["TournamentID"] = tournament.TournamentHeader.Id;
                extras["TournamentType"] = tournament.TournamentHeader.Type.ToString();
            }

            // Only a challenge round in a social show takes the following branch.
            TurnBasedChallengeRoundModel challengeRoundModel = roundBase as TurnBasedChallengeRoundModel;

            if (show.ShowType == ShowType.SocialChallenge && challengeRoundModel != null)
            {
                TurnBasedGame game = GetTurnBasedGame(show);

                AddFriendGameOpponentPlayerType(extras, game, true);
                //Turns 1 and 2 belong to round 1, later turns to round 2
                extras["social_step"] = (game.CurrentTurn <= 2 ? 1 : 2);
                extras["social_position"] = GetSocialPosition(show);
                extras["SocialStartContext"] = game.AnalyticsStartType.ToString();
                extras["RoundTime"] = (int) challengeRoundModel.RoundDuration;
                extras["RoundType"] = RoundType.Standard.ToString();
            }

            // For turn-based games, ShowScore is replaced by the current player's round score, and
            // SocialBonus is sent only when it is positive.
            if (show.TurnBasedGame != null && show.TurnBasedGame.CurrentPlayer.Round != null)
            {
                // Only the current player's round is used, whichever player that is.
                var player = show.TurnBasedGame.CurrentPlayer;
                
                int bonus = player.GetBonusForRound();
                
                if (bonus > 0)
                {
                    extras["SocialBonus"] = bonus;
                }

                extras["ShowScore"] = player.Round.Score;
            }

            // These counts come from the round's event tally and are added whenever the round is a
            // StandardRoundModelBase.
            StandardRoundModelBase standardModel = roundBase as StandardRoundModelBase;
            if (standardModel != null)
            {
                extras.Add("WheelSpins", standardModel.GetEventCount(StandardRoundEvent.WheelSpin));
                
                extras.Add("PlayerConsonants", standardModel.GetEventCount(StandardRoundEvent.GuessConsonant));
                extras.Add("PlayerConsonantsCorrect", standardModel.GetEventCount(StandardRoundEvent.GuessConsonantCorrect));
                extras.Add("PlayerVowels", standardModel.GetEventCount(StandardRoundEvent.BuyVowel));
                extras.Add("PlayerVowelsCorrect", standardModel.GetEventCount(StandardRoundEvent.BuyCorrectVowel));
                extras.Add("PlayerBankrupts", standardModel.GetEventCount(StandardRoundEvent.Bankrupt));
                extras.Add("PlayerTurnLoss", standardModel.GetEventCount(StandardRoundEvent.TurnLoss));
                extras.Add("PlayerIncorrectSolves", standardModel.GetEventCount(StandardRoundEvent.IncorrectSolve));
                extras.Add("NumberofTurnsTimedOut", standardModel.GetEventCount(StandardRoundEvent.TurnTimedOut));

                extras.Add("StandardRoundPrizeWedges", standardModel.GetEventCount(StandardRoundEvent.StandardRoundPrizeWedgeLanded));
                extras.Add("StandardRoundPrizeWedgesEarned", standardModel.GetEventCount(StandardRoundEvent.StandardRoundPrizeWedgeEarned));
            }

            // For puzzle-share shows, RoundType and PuzzleID are overwritten with the shared
            // puzzle's values. Opponent1UserId uses Add and throws if AddOpponentUserIdsFormatted
            // already wrote that exact key.
            if (show.ShowType == ShowType.PuzzleShareTossUp && show.CurrentSharedPuzzle != null)
            {
                extras["RoundType"] = "PuzzleShare";
                extras["PuzzleID"] = show.CurrentSharedPuzzle.Id;

                if (show.CurrentSharedPuzzle.Creator != null)
                {
                    extras.Add("Opponent1UserId", show.CurrentSharedPuzzle.Creator.UserId);
                }
            }

            if(WorldTourLeaderboardsService.Instance.LeagueName != null)
            {
                extras["league"] = WorldTourLeaderboardsService.Instance.LeagueName;
            }

            ValidateAndTrackCustomEvent("RoundEnd", extras);
        }
        
        /// <summary>
        /// Trait behaviors are joined with single spaces, so two traits give "A B". With no traits
        /// the result is empty.
        /// </summary>
        private static string GetPlayerTraits(BasePlayer player)
        {
            StringBuilder traits = new StringBuilder();
            if (!player.Traits.IsNullOrEmpty())
            {
                foreach (var t in player.Traits)
                {
                    if (traits.Length > 0) traits.Append(" ");
                    traits.Append(t.Behavior);
                }
            }

            return traits.ToString();
        }

        /// <summary>
        /// The device player is Sender when it is player one, and Receiver otherwise.
        /// </summary>
        private static string GetSocialPosition(ShowModel show)
        {
            return GetTurnBasedGame(show).IsPlayerOneDevicePlayer() ? "Sender" : "Receiver";
        }

        /// <summary>
        /// Used by the social branches of ShowEnd and RoundEnd.
        /// </summary>
        private static TurnBasedGame GetTurnBasedGame(ShowModel show)
        {
            TurnBasedGame game = show.TurnBasedGame;
            WoFDebug.Assert(game != null, "The round model cannot be null since we already in Show.");
            return game;
        }

        private static void AddFriendGameOpponentPlayerType(Dictionary<string, object> extras, TurnBasedGame game, bool isRoundEnd = false)
        {
            // At round end the opponent saved at show start is reused rather than read again from
            // the game. RoundEnd therefore needs AddFriendGameOpponentPlayerType to have run first
            // for this game, or LastSocialOpponentPlayer may be null or stale.
            if (!isRoundEnd)
            {
                // The opponent is saved in a static property, so it is shared by all callers until
                // the next show start replaces it.
                LastSocialOpponentPlayer = game.Players[game.GetOpponentPlayerIndex()];
            }

            extras["opponent_player_type"] = LastSocialOpponentPlayer.PlayerType.ToString();
        }

        /// <summary>
        /// Read by AddFriendGameOpponentPlayerType when isRoundEnd is true, and written otherwise.
        /// </summary>
        private static BasePlayer LastSocialOpponentPlayer { get; set; }

        /// <summary>
        /// Opponent keys are numbered from 1 in player order and skip the device user. For example,
        /// with players A, device and B, the keys are opponent1userid=A and opponent2userid=B.
        /// Social shows write only opponent1userid, and tutorials write nothing.
        /// </summary>
        private static void AddOpponentUserIdsFormatted(Dictionary<string, object> extras, ShowModel show)
        {
            switch (show.ShowType)
            {
                default:
                    // The counter advances only for players that are written, so skipping the
                    // device player leaves no gap in the numbering.
                    int boltCounter = 1;

                    foreach (Player playerModel in show.Show.Players)
                    {
                        if (playerModel.UserId == UserService.Instance.DeviceUserDtoId)
                            continue;

                        extras[string.Format("opponent{0}userid",
                                             boltCounter)] = playerModel.UserId;
                        boltCounter++;
                    }
                    break;

                // Social shows take the opponent id from the turn-based game, not from the show's
                // player list.
                case ShowType.SocialChallenge:
                    extras[string.Format("opponent{0}userid",
                     1)] = show.TurnBasedGame.GetOpponentPlayerId();
                    break;

                case ShowType.Tutorial:
                    break;
            }
        }

        /// <summary>
        /// A give-up is checked before the solve state, so a round that ended in a give-up reports
        /// GiveUp even if the puzzle was solved. Rounds that are neither standard nor bonus report
        /// None.
        /// </summary>
        private static RoundFinishResult GetRoundFinishResult(RoundBase roundbase)
        {
            if (roundbase is StandardRoundModelBase)
            {
                StandardRoundModelBase standardModel = roundbase as StandardRoundModelBase;
                if (standardModel.EndedWithGiveup)
                    return RoundFinishResult.GiveUp;

                //Standard round model
                if (standardModel.PlayerSolvedPuzzle)
                    return RoundFinishResult.CorrectSolve;

                if (!standardModel.PlayerSolvedPuzzle)
                    return RoundFinishResult.FailedSolve;

                return RoundFinishResult.None;
            }
            
            if (roundbase is BonusModel)
            {
                BonusModel bonusModel = roundbase as BonusModel;
                if (bonusModel.EndedWithGiveup) 
                    return RoundFinishResult.GiveUp;
                if (bonusModel.PlayerSolvedPuzzle)
                    return RoundFinishResult.CorrectSolve;

                if (!bonusModel.PlayerSolvedPuzzle)
                    return RoundFinishResult.FailedSolve;

                return RoundFinishResult.TimeExpired;
            }

            return RoundFinishResult.None;
        }

        /// <summary>
        /// Sends the payment through CymetecPlatform.TrackPayment with a Storefront and Payment
        /// property set. Both successful and failed purchases come through here.
        /// </summary>
        private static void TrackPayment(PaymentInfo payment)
        {
            // HardCurrency is formatted with the invariant culture, so its digits do not depend on
            // the locale. Fields the caller left unset, such as SaleId, are passed as they are.
            Dictionary<string, object> extras = new Dictionary<string, object>
                {
                    { "Storefront_name", payment.StoreFrontName },
                    { "Storefront_listing", payment.StoreListingName },
                    {
                        "PaymentTransactionLocationContext", payment.TransactionLocationContext
                    },
                    {"PaymentTransactionContext", payment.TransactionContext},
                    {"PaymentBiller", payment.Store},
                    {
                        "PaymentHardCurrency",
                        payment.HardCurrency.ToString(CultureInfo.InvariantCulture)
                    },
                    {"PaymentResult", payment.Result},
                    {"PaymentSaleId", payment.SaleId},
                    {"PaymentShowId", payment.ShowId},
                    {"PaymentContext", payment.Context.ToString()},
                    {"PaymentSuccess", payment.Success.ToString()},
                    {"PaymentError", payment.Error},
                    {"Bundle_Type", payment.StoreBundleType.ToString().ToLowerWithUnderscore() }
                };
            
            //Add balance vars to extras
            AddBalanceInfoToExtras(extras);

            // This records the time of every tracked payment, failures included, as the last
            // purchase date.
            CymetecPlatform.Instance.AddCustomHelpMetadata(HelpShiftSettings.DateOfLastPurchase, DateTime.UtcNow.ToString());

            // The local currency type is converted with SafeToString, and the context is sent both
            // as an argument and inside the extras.
            CymetecPlatform.Instance.TrackPayment(payment.Success, payment.Error, payment.AmountLocal, payment.AmountUSCents,
                                                  payment.LocalCurrencyType.SafeToString(CultureInfo.InvariantCulture), payment.Special,
                                                  payment.SpecialId, payment.StoreSku, payment.GameSku, payment.SaleId,
                                                  payment.Context.ToString(), extras);

            // The log repeats the payment arguments together with the extras.
            AnalyticsBaseManager.DebugLogExtras(string.Format(
                    "Purchase{0}\n\tAmountLocal: {1}\n\tAmountUSCents: {2}\n\tLocalCurrenyType: {3}\n\tSpecial: {4}\n\tSpecialId: {5}\n\tStoreSku: {6}\n\tGameSku: {7}\n\tStoreListingName: {8}\n\tStoreFrontName: {9}\n\tSaleId: {10}",
                    payment.Success ? "Success" : "Fail", payment.AmountLocal, payment.AmountUSCents,
                    payment.LocalCurrencyType.SafeToString(CultureInfo.InvariantCulture), payment.Special, payment.SpecialId,
                    payment.StoreSku, payment.GameSku, payment.StoreListingName, payment.StoreFrontName,
                    payment.SaleId), extras);
        }
        
        private LocationKey GetLocationKeyForId(int locationId)
        {
            // A location id of 0 maps to LocationKey.Unknown without a service lookup. This also
            // covers locations that have been deleted.
            return locationId == 0
                ? LocationKey.Unknown
                : LocationService.Instance.GetLocationKeyForId(locationId);
        }

        private void SetPlayerEmail(string email)
        {
            // Null or empty emails are never sent, so an existing profile email is kept.
            if (!string.IsNullOrEmpty(email))
                Cymetec.AnalyticsService.Instance.TrackEvent(AnalyticsEventType.DeviceProperty, "sys.email", AnalyticsEventPriority.High, "sys.email", email);
        }

        private int GetCollectionTier(LocationKey locationKey)
        {
            //Collection tiers are 0 indexed, analytics expects them to start at 1
            return CollectionRewardsHelper.Instance.GetCurrentCollectionTier(locationKey) + 1;
        }

        private int GetPanelTier(int selectedCollectionPageIndex)
        {
            //Page indices are 0 indexed, analytics expects them to start at 1
            return selectedCollectionPageIndex + 1;
        }

        #endregion

        #region Leanplum Events
        /// <summary>
        /// Both events go to LeanplumService rather than the custom-event path.
        /// </summary>
        public void TrackLeftStore(bool madePurchase)
        {
            LeanplumService.Instance.Track("LeftStore");
            // LeftStore is always sent. The second event is sent in addition when nothing was
            // bought.
            if (!madePurchase)
            {
                LeanplumService.Instance.Track("left_store_without_purchase");
            }
        }

        /// <summary>
        /// title must be non-null, because ToLower is called on it.
        /// </summary>
        public void TrackAppAlert(string title, AlertCategory alertCategory, string message)
        {
            // The title is lower-cased and stripped of all whitespace. For example, "No Coins"
            // becomes "nocoins".
            string titleText = title.ToLower().RemoveAllWhiteSpace();
            // The alert category enum name is lower-cased.
            string type = alertCategory.ToString().ToLower();

            Dictionary<string, object> extraParams = new Dictionary<string, object>
            {
                { "title", titleText },
                { "type", type },
                { "condition", message }
            };

            ValidateAndTrackCustomEvent("app_alert", extraParams);
        }

        #region Crafting

        /// <summary>
        /// Both strings are sent as given by the caller.
        /// </summary>
        public void TrackCraftingScreen(string sectionOpened, string openContext)
        {
            Dictionary<string, object> extras = new Dictionary<string, object>
            {
                { "Context", openContext },
                { "section", sectionOpened }
            };

            // The event name comes from the AnalyticEvents constants rather than from a literal
            // string.
            ValidateAndTrackCustomEvent(AnalyticEvents.CraftingScreen, extras);
        }

        #endregion

        #endregion
    }
}
