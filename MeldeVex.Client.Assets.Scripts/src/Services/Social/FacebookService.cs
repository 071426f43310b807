/*
 * Wraps the Facebook Unity SDK for the game client. It covers login with read and publish
 * permissions, tracking of granted permissions, a disk-cached friend list fetched through the game
 * server, invites, feed posts, display names and profile pictures, and deep-link and app-request
 * handling. Login runs from CheckPermissionsAndConnectToFacebook to ConnectToFacebook, then to the
 * SDK login calls, then to ConnectToFacebookFinalize. Finalize refreshes the granted permissions,
 * the app links and the /me profile before DoFacebookLoginCallback hands back the current access
 * token. The nested PermissionsService holds the granted permission flags, which login reads and
 * Logout resets. The nested AppLinksService stores link URLs, reads deep links at start and on
 * focus, and walks incoming app requests one at a time. Initialize has to run first, since it
 * calls FB.Init and only then sets up the app links.
 */
using Assets.Scripts.Utilities;
using Facebook.Unity;
using ProtoBuf;
using RestSharp.Contrib;
using Cymetec;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Friends;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using AnalyticsService = MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Services.Social
{
    /// <summary>
    /// Singleton entry point for all Facebook work. It also handles UserLoggedOutEvent, so a game
    /// logout can drop the Facebook session.
    /// </summary>
    public class FacebookService : Singleton<FacebookService>, IDomainEventHandler, IDomainEventHandler<UserLoggedOutEvent>
    {
        #region Constants

        /// <summary>
        /// Message text shown in the app request dialog that InviteFriends opens.
        /// </summary>
        private const string FriendInviteText = "Come play MeldeVex! It's your turn to spin."; 

        /// <summary>
        /// Filter passed to FB.AppRequest. It limits the friend selector to friends who do not yet
        /// use the app.
        /// </summary>
        private const string InviteFriendsFilter = "app_non_users";
        /// <summary>
        /// {0} is a user id or "me", and {1} is used for both width and height. For example, id
        /// "123" and size 200 give
        /// "/123/picture?width=200&amp;height=200&amp;type=square&amp;redirect=false". With
        /// redirect=false the Graph API returns JSON holding data.url instead of the image bytes,
        /// which is the shape GetProfilePictureUrlInternal parses.
        /// </summary>
        private const string ProfilePictureQueryFormat = "/{0}/picture?width={1}&height={1}&type=square&redirect=false";
        private const string DisplayNameQueryFormat = "/{0}?fields=name,first_name,last_name";
        /// <summary>
        /// Filled from the age_range object of the /me response, with "empty" for a missing bound.
        /// For example, min 21 and no max gives "min: 21, max: empty".
        /// </summary>
        private const string AgeRangeFormat = "min: {0}, max: {1}";

        #endregion
        /// <summary>
        /// Protobuf-serializable holder for a token string, stored as member 1.
        /// </summary>
        [ProtoContract]
        public class FacebookAccessTokenWrapper
        {
            [ProtoMember(1)]
            public string Token { get; set; }
        }

        #region Instance Property

        /// <summary>
        /// The Obsolete error flag makes any direct construction a compile error, so the instance
        /// comes only through Singleton. The constructor loads the cached friend list from disk,
        /// using an empty list when nothing is cached. It then registers for domain events so that
        /// UserLoggedOutEvent reaches Handle.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public FacebookService()
        {
            _facebookFriends = DiskBasedCache.Get<List<FacebookFriend>>(WheelCacheKeys.FacebookFriends) ?? new List<FacebookFriend>();

            DomainEvents.RegisterDomainEventHandler(this);
        }

        /// <summary>
        /// Shortcut to the nested permission tracker. Login, logout and
        /// HasFacebookFriendsPermission all share its granted flags.
        /// </summary>
        private static PermissionsService Permissions
        {
            get { return Singleton<PermissionsService>.Instance; }
        }

        /// <summary>
        /// Shortcut to the nested app link and deep link service. Initialize sets it up, and the
        /// login finalize step refreshes it.
        /// </summary>
        private static AppLinksService AppLinks
        {
            get { return Singleton<AppLinksService>.Instance; }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Multicast delegate collecting the callbacks of every ShowFBIncentivizeAlert call made
        /// while one incentive alert is open. When that alert resolves, all of them are invoked
        /// once and the delegate is cleared.
        /// </summary>
        private Action<Error, bool> IncentivizeAlertCallbacks { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Both the SDK login state and a non-empty token are required. FacebookAccessToken returns
        /// null for a missing or empty token string, so either one makes this false.
        /// </summary>
        public bool IsFacebookConnected
        {
            get
            {
                return FB.IsLoggedIn && FacebookAccessToken != null;
            }
        }

        /// <summary>
        /// Backing list for FacebookFriends. It can become null after Logout assigns null through
        /// the property.
        /// </summary>
        private List<FacebookFriend> _facebookFriends;

        /// <summary>
        /// Set only when a server friend fetch returned data. While it is true, GetFacebookFriends
        /// serves the cache unless forceUpdate is passed. Logout clears it, and so does a
        /// RequestAdditionalPermissions call that includes ReadFriends.
        /// </summary>
        private bool UpdatedFriendsList { get; set; }

        public List<FacebookFriend> FacebookFriends
        {
            get
            {
                return _facebookFriends;
            }
            // Writes through to the disk cache, so the constructor reloads the same list on the
            // next start. Logout stores null here.
            private set
            {
                _facebookFriends = value;

                DiskBasedCache.Set(WheelCacheKeys.FacebookFriends, value);
            }
        }

        /// <summary>
        /// Assigned only in ConnectToFacebookFinalize from the /me response. Logout does not clear
        /// it, and once it is set, later logins skip the /me request.
        /// </summary>
        public FacebookInfo FacebookInfo { get; private set; }

        /// <summary>
        /// Set at the start of a real login in LoginWithFacebook, and reset on every failure or
        /// completion branch of that flow. The early return for an already connected user leaves it
        /// untouched.
        /// </summary>
        public bool IsLoginInProgress { get; private set; }

        public string FacebookAccessToken {
            // Normalizes both "no current token" and "empty token string" to null, which is what
            // every null check on FacebookAccessToken in this class relies on.
            get { return AccessToken.CurrentAccessToken != null && !AccessToken.CurrentAccessToken.TokenString.NullOrEmpty() ? AccessToken.CurrentAccessToken.TokenString : null; }
        }

        public string GetAppLinkUrl(AppLinkType appLinkType)
        {
            return AppLinks.GetAppLinkUrl(appLinkType);
        }

        #endregion

        #region Public Methods

        private AlertViewController FacebookInvitationAlert { get; set; }

        /// <summary>
        /// FB.Init completes asynchronously. Only inside its callback are the app links set up
        /// (request handler registration, link fetch, deep link check), and only after that is
        /// onCompleted invoked.
        /// </summary>
        public void Initialize(Action onCompleted = null)
        {
            FB.Init(() =>
            {
                AppLinks.Initialize();
                onCompleted.SafeCall();
            });  
        }

        /// <summary>
        /// Reads the cached flags in PermissionsService, which are only as fresh as the last
        /// Permissions.Update or Logout.
        /// </summary>
        public bool HasFacebookFriendsPermission
        {
            get
            {
                return Permissions.HasPermission(LoginPermissions.ReadFriends);
            }
        }

        #region Friends

        /// <summary>
        /// Returns the cached list at once, while the callback can fire later. A null callback
        /// returns null and does nothing. With a token, and either no successful fetch yet or
        /// forceUpdate set, the request is queued on the network service. Without a token, the
        /// callback gets the cached list and DoesNotHaveAccessToken. With a token and an already
        /// updated list, the callback gets the cached list and a null error straight away.
        /// </summary>
        public List<FacebookFriend> GetFacebookFriends(Action<List<FacebookFriend>, Error> callback, bool forceUpdate = false)
        {
            if (callback == null)
                return null;

            if (FacebookAccessToken != null && (!UpdatedFriendsList || forceUpdate))
            {
                var request = WheelNetworkRequestFactory.GetFacebookFriends(FacebookAccessToken, response =>
                {
                    // A failed fetch keeps the previous cache and leaves UpdatedFriendsList false,
                    // so the next call tries the network again. The callback still receives the
                    // old list together with the response error.
                    if (response.Data != null)
                    {
                        FacebookFriends = response.Data.FacebookFriends;
                        UpdatedFriendsList = true;
                    }

                    callback(FacebookFriends, response.Error);
                });

                WheelNetworkService.QueueNetworkRequest(request);
            }
            else
            {
                // The else branch is also reached when a token exists but the list is already
                // fresh, which is why the error is null in that case.
                var error = FacebookAccessToken != null ? null : Errors.Facebook.DoesNotHaveAccessToken;

                // keep returning existing facebook friends when error is encountered
                callback(FacebookFriends, error);
            }

            return FacebookFriends;
        }

        #endregion

        #region Invite Friends

        /// <summary>
        /// When not connected, records the analytics context and routes through the incentive
        /// alert. The invite opens only if that login reports no error. On failure, onComplete
        /// receives null, whereas a cancelled or failed invite dialog passes an empty list.
        /// </summary>
        public void InviteFriendsIfConnected(Action<List<string>> onComplete, List<string> recipientFacebookIDs = null)
        {
            if (!IsFacebookConnected)
            {
                Singleton<AnalyticsService>.Instance.LastFacebookConnectContext = AnalyticModels.ConnectionInfo.FacebookConnectContext.SocialChallengeInvite;
                ShowFBIncentivizeAlert(
                (error, switchedAccounts) =>
                {
                    if (error == null)
                        InviteFriends(onComplete, recipientFacebookIDs);
                    else
                        onComplete.SafeCall(null);
                });
            }
            else
            {
                InviteFriends(onComplete, recipientFacebookIDs);
            }
        }

		/// <summary>
		/// Does nothing but call onComplete when not connected. A failed permission refresh shows a
		/// generic network alert, but onComplete still runs with no error information.
		/// </summary>
		public void RefreshPermissions(Action onComplete = null)
        {
            if (!IsFacebookConnected)
            {
                onComplete.SafeCall();
                return;
            }

            // Permissions.Update clears the granted flags before its request, so they stay Invalid
            // if this refresh fails.
            Permissions.Update(
                error =>
            {
                if (error != null)
                {
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                }

                onComplete.SafeCall();
            });
        }

        /// <summary>
        /// A null recipient list lets the user pick friends in the dialog. A given list becomes the
        /// preselected "to" array.
        /// </summary>
        private void InviteFriends(Action<List<string>> onComplete, List<string> recipientFacebookIDs = null)
        {
            var filters = new List<object> { InviteFriendsFilter };
            var options = recipientFacebookIDs == null ? null : recipientFacebookIDs.ToArray();

			// Arguments in SDK order: message, recipients, filters, no excluded ids, at most one
			// recipient, then empty data and empty title.
			FB.AppRequest(FriendInviteText, options, filters, null, 1, string.Empty, string.Empty, result =>
            {
                // The raw JSON is parsed once and the same dictionary is handed to both the
                // IsError and IsCanceled extension checks.
                var dict = result.RawResult.DeserializeJsonText();
                var isError = result.IsError(dict);
                var isCanceled = dict.IsCanceled();
                // Starts true, so the error and cancel paths count as "nothing sent" for the
                // failure alert check below.
                var isEmpty = true;

                if (!isError && !isCanceled)
                {
                    var recipientIds = dict.GetRecipientIds().ToList();
                    // On success onComplete gets the parsed id list, even when it is empty. The
                    // analytics event then records a count of 0 and a false success flag.
                    isEmpty = recipientIds.IsNullOrEmpty();
                    onComplete.SafeCall(recipientIds);
                    var count = isEmpty ? 0 : recipientIds.Count;
                    Singleton<AnalyticsService>.Instance.TrackViral(AnalyticModels.ViralType.FacebookInvite, count, !isEmpty);
                }
                else
                {
                    if (isError)
                    {
                        // Falls back to the stock FacebookError message when the SDK gives no
                        // error text.
                        DomainEvents.Raise(new NetworkRequestFailEvent((result.Error ?? Errors.Facebook.FacebookError.Message), Errors.Facebook.FacebookError));
                    }
                    // Error and cancel both report an empty list rather than null.
                    onComplete.SafeCall(new List<string>());
                }

                // The failure alert appears on any error, or when the dialog was not cancelled but
                // no recipient came back. A plain cancel shows nothing. For example,
                // isError=false, isCanceled=false and no ids gives isEmpty=true, so the alert is
                // shown.
                if ((!isCanceled && isEmpty) || isError)
                {
                    Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "INVITE FAILED", "Request wasn't sent", onAlertResponse: null);
                }
            });
        }

        #endregion

        #region Login

        /// <summary>
        /// Splits the requested flags into read flags and publish flags that are not yet granted.
        /// Both sets are computed from the granted flags held before any refresh here. When the SDK
        /// is already logged in, permissions are refreshed first, and if nothing is missing the
        /// callback finishes without a login dialog.
        /// </summary>
        private void CheckPermissionsAndConnectToFacebook(LoginPermissions loginScope, Action<string, Error> callback)
        {
            var readScope = Permissions.GetNonGrantedPermissions(loginScope, writePermissions: false);
            var writeScope = Permissions.GetNonGrantedPermissions(loginScope, writePermissions: true);

            if (FB.IsLoggedIn)
            {
                WoFDebug.LeaveBreadcrumb("Logging in to FB while already logged in - updating permissions. Currently=" + readScope);

                Permissions.Update(
                    error =>
                {
                    if (error == null)
                    {
                        // GetNonGrantedPermissions returns Invalid when it found no missing flag
                        // of that kind, so both being Invalid means nothing new has to be asked
                        // for. The callback reports UserCancelledOperation only if no token
                        // exists.
                        if (readScope == LoginPermissions.Invalid && writeScope == LoginPermissions.Invalid)
                        {
                            DoFacebookLoginCallback(
                                callback,
                                FacebookAccessToken != null ? null : Errors.General.UserCancelledOperation);
                            return;
                        }

                        ConnectToFacebook(readScope, writeScope, callback);
                    }
                    else
                    {
                        WoFDebug.RecordCustomStackTracePoint(error.MessageIfValid(), error);
                        // On a failed refresh the callback gets an empty string in the token slot
                        // together with the error.
                        callback.SafeCall(string.Empty, error);
                    }
                });
            }
            else
            {
                WoFDebug.LeaveBreadcrumb("Logging in to FB while not already logged in. Permissions="  + readScope);

                ConnectToFacebook(readScope, writeScope, callback);
            }
        }

        /// <summary>
        /// Maps a login result to three outcomes: an SDK error, not logged in (split into cancelled
        /// or other failure), or logged in. Only the logged-in path goes on to refresh permissions,
        /// app links and, if not cached yet, the profile. Every path ends in exactly one callback.
        /// </summary>
        private void ConnectToFacebookFinalize(ILoginResult response, Action<string, Error> callback)
        {
            WoFDebug.LeaveBreadcrumb("FB finalCallback");
            Error error = null;
            var responseDictionary = response.RawResult.DeserializeJsonText();
            // An SDK error wins over the login state, so an error result fails even if
            // FB.IsLoggedIn is true.
            if (response.IsError(responseDictionary))
            {
                error = Errors.Facebook.FacebookError;
                error.Message = "Unable to login to Facebook. It may be unavailable at this time.";
                WoFDebug.LeaveBreadcrumb("FB response error 1: " + response.GetErrorText());
                DoFacebookLoginCallback(callback, error);
            }
            else if (!FB.IsLoggedIn)
            {
                if (response.Cancelled)
                {
                    error = Errors.General.UserCancelledOperation;
                    WoFDebug.LeaveBreadcrumb("FB login cancelled");
                    DoFacebookLoginCallback(callback, error);
                }
                else
                {
                    error = Errors.Facebook.FacebookError;
                    error.Message = "Unable to login to Facebook. It may be unavailable at this time.";
                    WoFDebug.LeaveBreadcrumb("FB response error 2: " + error.Message);
                    DoFacebookLoginCallback(callback, error);
                }
            }
            else
            {
                WoFDebug.LeaveBreadcrumb("Preparing to fetch personal info");

                // After a successful login the granted flags are reloaded before anything else. If
                // the reload fails, the callback gets "Permissions Error" in the token slot and
                // the flow stops.
                Permissions.Update(permissionsError =>
                {
                    if (permissionsError != null)
                    {
                        WoFDebug.LogError("Permissions update failed: " + permissionsError.Message);

                        callback("Permissions Error", permissionsError);
                        return;
                    }

                    // Called without the initialize flag, so it also starts the cleanup of pending
                    // app requests.
                    AppLinks.Update();

                    // FacebookInfo is only fetched once. When it is already set, the else branch
                    // reports success with the still-null error.
                    if (FacebookInfo == null)
                    {
                        WoFDebug.LeaveBreadcrumb("FB /me");

                        FB.API("/me?fields=name,email,first_name,last_name,gender,age_range", HttpMethod.Get, (result) =>
                        {
                            var resultDictionary = result.ResultDictionary;
                            if (!result.IsError() && !resultDictionary.IsNullOrEmpty())
                            {
                                WoFDebug.LeaveBreadcrumb("Got FB details");

                                var ageRange = string.Empty;
                                var agePair = resultDictionary["age_range"] as Dictionary<string, object>;
                                if (agePair != null)
                                {
                                    ageRange = string.Format(FacebookService.AgeRangeFormat,
                                        agePair.ContainsKey("min")
                                            ? agePair["min"]
                                            : "empty",
                                        agePair.ContainsKey("max")
                                            ? agePair["max"]
                                            : "empty");
                                    ;
                                }

                                // FacebookId comes from the access token, not from the response.
                                // Email is optional and falls back to empty. The name and gender
                                // fields are read by direct index.
                                FacebookInfo = new FacebookInfo
                                {
                                    FacebookId = AccessToken.CurrentAccessToken.UserId,
                                    Email = resultDictionary.ContainsKey("email") ? resultDictionary["email"].ToString() : string.Empty,
                                    FirstName = resultDictionary["first_name"].ToString(),
                                    LastName = resultDictionary["last_name"].ToString(),
                                    Gender = resultDictionary["gender"].ToString(),
                                    AgeRange = ageRange
                                };
                            }
                            else
                            {
                                // Logs whether a dictionary came back and what it holds for email,
                                // then dumps the whole dictionary when it is not empty.
                                WoFDebug.LogError("invalid fb profile. Error:" + result.Error + "  resultDictionary:" + ((resultDictionary.IsNullOrEmpty()) ? "invalid" : "valid") + "  Email:" + ((resultDictionary.IsNullOrEmpty()) ? "invalid" : resultDictionary.ContainsKey("email") ? resultDictionary["email"] : "no email found"));
                                if (!resultDictionary.IsNullOrEmpty())
                                {
                                    WoFDebug.LogError("resultDictionary:");
                                    WoFDebug.LogDictionary(resultDictionary, null, LogType.Exception);
                                }

                                // A profile that cannot be read fails the whole login with a new
                                // Error built from FacebookError, even though the SDK login itself
                                // succeeded.
                                error = new Error(Errors.Facebook.FacebookError);
                            }
                            
                            DoFacebookLoginCallback(callback, error);
                        });
                    }
                    else
                    {
                        DoFacebookLoginCallback(callback, error);
                    }
                });
            }
        }

        /// <summary>
        /// Second step of a login that needs both kinds of scope. The publish login result, not the
        /// read result, is what the finalize step sees.
        /// </summary>
        private void ConnectToFacebookWritePermThenFinalize(List<string> writeScope, Action<string, Error> callback)
        {
            WoFDebug.LeaveBreadcrumb("FB.LogInWithPublishPermissions");

            FB.LogInWithPublishPermissions(writeScope, r =>
            {
                ConnectToFacebookFinalize(r, callback);
            });
        }

        /// <summary>
        /// Scope flags become SDK scope strings first. If any read scope is missing, the read login
        /// runs. When publish scopes are missing too, the handler is swapped so that the publish
        /// login follows, and only its result is finalized. If only publish scopes are missing, the
        /// publish login runs directly.
        /// </summary>
        private void ConnectToFacebook(LoginPermissions readLoginScope, LoginPermissions writeLoginPermissions, Action<string, Error> callback)
        {
            var readScopes = Permissions.GetLoginScopeString(readLoginScope);
            var writeScope = Permissions.GetLoginScopeString(writeLoginPermissions);

            if (readLoginScope != LoginPermissions.Invalid)
            {
                WoFDebug.LeaveBreadcrumb("LogInWithReadPermissions");

                FacebookDelegate<ILoginResult> handleAnswer = result =>
                {
                    ConnectToFacebookFinalize(result, callback);
                };

                if (writeLoginPermissions != LoginPermissions.Invalid)
                {
                    // The replacement handler ignores the read login result. Errors or
                    // cancellation in that step only surface through whatever the publish login
                    // then returns.
                    handleAnswer = result =>
                    {
                        ConnectToFacebookWritePermThenFinalize(writeScope, callback);
                    };
                }

                FB.LogInWithReadPermissions(readScopes, handleAnswer);

                // FB.LogInWithReadPermissions returns before the user answers. The result arrives
                // later through handleAnswer.
                WoFDebug.LeaveBreadcrumb("Post LogInWithReadPermissions");
            }
            else
            {
                WoFDebug.LeaveBreadcrumb("LogInWithPublishPermissions");

                FB.LogInWithPublishPermissions(writeScope, r =>
                {
                    ConnectToFacebookFinalize(r, callback);
                });
            }
        }

        /// <summary>
        /// Always passes the token as it is at call time (null if absent), so callers see the state
        /// after login rather than a value captured earlier.
        /// </summary>
        private void DoFacebookLoginCallback(Action<string, Error> callback, Error error)
        {
            WoFDebug.LeaveBreadcrumb("OnFacebookLoginCallback: " + (error == null ? " " : error.Message));

            callback.SafeCall(FacebookAccessToken, error);
        }

        /// <summary>
        /// Requests email and friends access. A connect error runs Logout and reports the error.
        /// Otherwise the token is attached to the game account through UserService.
        /// FacebookConnectedEvent is raised only when attaching succeeded without switching
        /// accounts. The bool passed to onComplete is switchedAccounts, and it is false on the
        /// early "already connected" return.
        /// </summary>
        public void LoginWithFacebook(Action<Error, bool> onComplete)
        {
            // if already logged in, don't trigger login event
            if (IsFacebookConnected)
            {
                onComplete.SafeCall(null, false);
                return;
            }

            IsLoginInProgress = true;

            CheckPermissionsAndConnectToFacebook(
                LoginPermissions.ReadEmail | LoginPermissions.ReadFriends,
                (accessToken, facebookConnectError) =>
                {
                    if (facebookConnectError != null)
                    {
                        // Logout clears the friend cache, the permission flags and the SDK token,
                        // so a half-finished login does not leave IsFacebookConnected true.
                        Logout();

                        IsLoginInProgress = false;

                        onComplete.SafeCall(facebookConnectError, false);

                        return;
                    }

                    Singleton<UserService>.Instance.AttachFacebookAccessToken(FacebookAccessToken, (attachTokenError, switchedAccounts) =>
                        {
                            if (attachTokenError != null)
                            {
                                // Attach failure also undoes the Facebook session, so the game
                                // account and the SDK state stay consistent.
                                Logout();
                                IsLoginInProgress = false;
                            }
                            else if (switchedAccounts)
                            {
                                IsLoginInProgress = false;
                            }
                            else
                            {
                                IsLoginInProgress = false;
                                DomainEvents.Raise(new FacebookConnectedEvent(FacebookInfo));
                            }

                            onComplete.SafeCall(attachTokenError, switchedAccounts);
                        });
                });
        }

        /// <summary>
        /// Only for an already connected user. The activity indicator shown here is hidden on every
        /// outcome. When the grant check after the connect step passes, the service waits, logs out
        /// and runs a full LoginWithFacebook. When it fails, the caller gets
        /// UserCancelledOperation.
        /// </summary>
        public void RequestAdditionalPermissions(LoginPermissions permissions, Action<Error, bool> onComplete)
        {
            if (!IsFacebookConnected)
            {
                WoFDebug.LogError("Can't request additional permissions if not logged in Facebook.");
                onComplete.SafeCall(Errors.Facebook.DoesNotHaveAccessToken, false);
                return;
            }

            Singleton<UIService>.Instance.ShowActivityIndicator("Loading", true, false);

            CheckPermissionsAndConnectToFacebook(permissions, (accessToken, error) =>
                {
                    if (error != null)
                    {
                        Singleton<UIService>.Instance.HideActivityIndicator();
                        Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                        onComplete.SafeCall(error, false);
                        return;
                    }

                    if (permissions.HasPermission(LoginPermissions.ReadFriends))
                    {
                        // Forces the next GetFacebookFriends call to go to the network, since the
                        // friend list can change with the new grant.
                        UpdatedFriendsList = false;
                    }

                    // True only when every requested bit is now in the granted flags.
                    if (Permissions.HasPermissions(permissions))
                    {
                        CoEx.WaitAndCallback(CoEx.Instance, 1f, () => 
                            {
                                Logout(); //log out, so next successful login will give us permissions
                                LoginWithFacebook((err, switchedAccounts) =>
                                    {
                                        Singleton<UIService>.Instance.HideActivityIndicator();
                                        // The generic alert is shown only when
                                        // HandleStandardFacebookErrors returns false for the
                                        // error.
                                        if (err != null && !err.HandleStandardFacebookErrors())
                                        {
                                            Singleton<AlertService>.Instance.AlertGenericNetworkError(err);
                                        }

                                        onComplete.SafeCall(err, switchedAccounts);
                                    });
                            });
                    }
                    else
                    {
                        Singleton<UIService>.Instance.HideActivityIndicator();
                        onComplete.SafeCall(Errors.General.UserCancelledOperation, false);
                    }
                });
        }

        /// <summary>
        /// Decision alert. Only the Accept button triggers the ReadFriends request. onComplete gets
        /// true only when that request ends with a null error, and any other button gives false.
        /// </summary>
        public void PromptForReadFriendsPermission(Action<bool> onComplete)
        {
            var builder = "Tap OK to authorize playing against your Facebook friends!";

            Singleton<AlertService>.Instance.AlertUser(AlertType.Decision, "FACEBOOK PERMISSION NEEDED", builder, response =>
                {
                    if (response.ButtonTypePressed == AlertButtonType.Accept)
                    {
                        RequestAdditionalPermissions(LoginPermissions.ReadFriends, (error, switchedAccounts) =>
                            {
                                onComplete.SafeCall(error == null);
                            });
                    }
                    else
                    {
                        onComplete.SafeCall(false);
                    }


                });
        }

        #endregion

        #region Pictures

        /// <summary>
        /// Asks the Graph API for name fields but only the "name" value is returned. An API error
        /// maps to ApiCallFail, and a missing name maps to MissingName, both with a null name.
        /// </summary>
        public void GetDisplayName(string facebookId, Action<string, Error> callback)
        {
            var apiQuery = string.Format(DisplayNameQueryFormat, facebookId);

            FB.API(apiQuery, HttpMethod.Get, result =>
                {
                    var responseDictionary = result.RawResult.DeserializeJsonText();

                    if (result.IsError(responseDictionary))
                    {
                        WoFDebug.LogError(result.Error);

                        callback.SafeCall(null, MeldeVex.Common.Constants.Errors.FacebookRequests.ApiCallFail);
                        return;
                    }

                    // Parses the same raw JSON a second time. The content matches
                    // responseDictionary.
                    var dataDict = result.RawResult.DeserializeJsonText();
                    object nameValue;
                    if (dataDict == null || !dataDict.TryGetValue("name", out nameValue))
                    {
                        WoFDebug.LogCommonError(MeldeVex.Common.Constants.Errors.FacebookRequests.MissingName);

                        callback.SafeCall(null, MeldeVex.Common.Constants.Errors.FacebookRequests.MissingName);
                        return;
                    }

                    callback.SafeCall(nameValue.ToString(), null);
                });
        }

        /// <summary>
        /// Fetches the current player's picture. On error it logs, shows a generic network alert,
        /// and still calls onComplete. The argument order is (error, texture), the reverse of the
        /// inner callback.
        /// </summary>
        public void GetFacebookPicture(Action<Error, Texture2D> onComplete = null)
        {
            GetDevicePlayerProfilePicture((texture, error) =>
                {
                    if (error != null)
                    {
                        WoFDebug.LogCommonError(error);
                        Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                    }

                    onComplete.SafeCall(error, texture);
                });
        }

        /// <summary>
        /// Uses "me" as the id, so the query targets whoever owns the current token.
        /// </summary>
        private static string GetDevicePlayerProfilePictureQuery(int size)
        {
            return string.Format(ProfilePictureQueryFormat, "me", size);
        }

        private static string GetProfilePictureQuery(string facebookId, int size)
        {
            return string.Format(ProfilePictureQueryFormat, facebookId, size);
        }

        /// <summary>
        /// Performs an stand-alone request to get the user's facebook profile picture from FB game graph.
        /// If you download the picture more than once, it will add another request on the networking load
        /// </summary>
        public void GetDevicePlayerProfilePicture(Action<Texture2D, Error> callback)
        {
            // The same configured size is used for width and height.
            string apiQuery = GetDevicePlayerProfilePictureQuery(Constants.FacebookSettings.RequestedAvatarSize);

            GetProfilePictureInternal(apiQuery, callback);
        }

        public void GetProfilePicture(string facebookId, Action<Texture2D, Error> callback)
        {
            string apiQuery = GetProfilePictureQuery(facebookId, Constants.FacebookSettings.RequestedAvatarSize);

            GetProfilePictureInternal(apiQuery, callback);
        }

        public void GetProfilePictureUrl(string facebookId, Action<string, Error> callback)
        {
            string apiQuery = GetProfilePictureQuery(facebookId, Constants.FacebookSettings.RequestedAvatarSize);

            GetProfilePictureUrlInternal(apiQuery, callback);
        }

        /// <summary>
        /// Two steps: resolve the picture URL through the Graph API, then download it. If no URL
        /// came back or an error is set, the callback gets a null texture and that error without
        /// any download.
        /// </summary>
        private void GetProfilePictureInternal(string query, Action<Texture2D, Error> callback)
        {
            GetProfilePictureUrlInternal(query, (url, error) =>
                {
                    if (!string.IsNullOrEmpty(url) && error == null)
                    {
                        DownloadProfilePictureImageFromUrl(url, callback);
                    }
                    else
                    {
                        callback.SafeCall(null, error);
                    }
                });
        }

        /// <summary>
        /// Expects JSON shaped like {"data": {"url": ...}} because of redirect=false. Each failure
        /// stage has its own error and an empty URL: request error gives ProfileRequestFailed, no
        /// "data" gives InvalidProfile, a non-dictionary "data" gives MissingPictureData, and no
        /// "url" gives MissingPictureUrl.
        /// </summary>
        private void GetProfilePictureUrlInternal(string query, Action<string, Error> callback)
        {
            FB.API(query, HttpMethod.Get, result =>
                {
                    var responseDictionary = result.RawResult.DeserializeJsonText();

                    if (result.IsError(responseDictionary))
                    {
                        WoFDebug.LogError(result.Error);

                        if (callback != null)
                        {
                            callback(string.Empty, MeldeVex.Common.Constants.Errors.FacebookRequests.ProfileRequestFailed);
                        }

                        return;
                    }

                    var dataDict = result.RawResult.DeserializeJsonText();
                    if (dataDict == null || !dataDict.ContainsKey("data"))
                    {
                        WoFDebug.LogCommonError(MeldeVex.Common.Constants.Errors.FacebookRequests.InvalidProfile);

                        callback.SafeCall(string.Empty, MeldeVex.Common.Constants.Errors.FacebookRequests.InvalidProfile);
                        return;
                    }

                    var pictureDict = dataDict["data"] as Dictionary<string, object>;
                    if (pictureDict == null)
                    {
                        WoFDebug.LogCommonError(MeldeVex.Common.Constants.Errors.FacebookRequests.MissingPictureData);

                        callback.SafeCall(string.Empty, MeldeVex.Common.Constants.Errors.FacebookRequests.MissingPictureData);
                        return;
                    }

                    if (!pictureDict.ContainsKey("url"))
                    {
                        WoFDebug.LogCommonError(MeldeVex.Common.Constants.Errors.FacebookRequests.MissingPictureUrl);

                        callback.SafeCall(string.Empty, MeldeVex.Common.Constants.Errors.FacebookRequests.MissingPictureUrl);
                        return;
                    }
                    
                    callback.SafeCall(pictureDict["url"].ToString(), null);
                });
        }

        /// <summary>
        /// The download runs as a coroutine on CoEx.Instance. A null texture from ImageService
        /// becomes PictureDownloadFailed, and a null callback is skipped in both branches.
        /// </summary>
        private void DownloadProfilePictureImageFromUrl(string url, Action<Texture2D, Error> callback)
        {
            CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(url, texture =>
                    {
                        if (texture == null)
                        {
                            WoFDebug.LogCommonError(MeldeVex.Common.Constants.Errors.Pictures.PictureDownloadFailed);

                            if (callback != null)
                            {
                                callback(null, MeldeVex.Common.Constants.Errors.Pictures.PictureDownloadFailed);
                            }

                            return;
                        }

                        if (callback != null)
                        {
                            callback(texture, null);
                        }
                    }));
        }

        #endregion

        #region Alert Methods

        /// <summary>
        /// Needs at least one entry in LoginAwards, because the first one builds the offer. For
        /// example, an award of 5 of a commodity named "Coins" gives the body "5 FREE Coins!" and
        /// that commodity's icon.
        /// </summary>
        private AlertModel GetFBIncentivizeAlertModel()
        {
            var firstLoginAward = GameConfigurations.Facebook.LoginAwards[0].ToReward();
            var body = string.Format(
                "{0} FREE {1}!",
                firstLoginAward.Count,
                firstLoginAward.Commodity.Name);

            return new AlertModel(AlertType.Decision, "Facebook", body)
            {
                DisplayTitle = false,
                ViewResourceName = "FBIncentivizeAlertView",
                AcceptButtonText = "LOGIN",
                SpriteNames = new List<string> { firstLoginAward.Commodity.IconName }
            };
        }

        /// <summary>
        /// Three paths. If the game account already has Facebook linked and forceAlert is false, it
        /// logs in with no alert. If no alert is open, it queues the callback and shows one.
        /// Otherwise it only queues the callback onto the open alert, so repeated calls share one
        /// popup and all their callbacks fire together.
        /// </summary>
        public void ShowFBIncentivizeAlert(Action<Error, bool> callback = null, bool forceAlert = false)
        {
            // Not having a callback could result in multiple popups if calling multiple times
            Singleton<TutorialService>.Instance.HidePrompt();

            if (Singleton<UserService>.Instance.User.HasConnectedFacebook && !forceAlert)
            {
                // Make our request for them FB authed already
                FBIncentivizeAlertLogin(callback);
            }
            else if (FacebookInvitationAlert == null)
            {
                // Queued before the alert is shown, so this caller is among those invoked when the
                // alert resolves.
                IncentivizeAlertCallbacks += callback;

                // Setup our offer
                var fbIncentiveAlert = GetFBIncentivizeAlertModel();

                FacebookInvitationAlert = Singleton<AlertService>.Instance.AlertUser(fbIncentiveAlert, response =>
                {
                    if (response.ButtonTypePressed == AlertButtonType.Accept)
                    {
                        // Input is blocked for 0.5 seconds before logging in. The queue and the
                        // alert reference are only cleared after login finishes, so callers
                        // arriving during login are also answered with its result.
                        UIService.BlockInputForSecondsAndCallback(0.5f, () =>
                        {
                            FBIncentivizeAlertLogin(
                                (error, switchedAccounts) =>
                                {
                                    IncentivizeAlertCallbacks.SafeCall(error, switchedAccounts);
                                    IncentivizeAlertCallbacks = null;
                                    FacebookInvitationAlert = null;
                                });
                        });
                    }
                    else
                    {
                        // Declining answers every queued caller with UserCancelledOperation and a
                        // false switchedAccounts.
                        IncentivizeAlertCallbacks.SafeCall(Errors.General.UserCancelledOperation, false);
                        IncentivizeAlertCallbacks = null;
                        FacebookInvitationAlert = null;
                    }
                });
            }
            else
            {
                // Alert for FB incentive already exists, so just add this guys callback
                IncentivizeAlertCallbacks += callback;
            }
        }

        /// <summary>
        /// Passes the error through HandleStandardFacebookErrors before forwarding it unchanged to
        /// the callback.
        /// </summary>
        private void FBIncentivizeAlertLogin(Action<Error, bool> callback)
        {
            LoginWithFacebook((error, switchedAccounts) =>
            {
                error.HandleStandardFacebookErrors();

                callback.SafeCall(error, switchedAccounts);
            });
        }

        #endregion

        #region Publish post methods

        /// <summary>
        /// The link is the stored app link URL, plus "?" and the query parameters when they are
        /// given. For example, app link L and params "id=7" give L + "?id=7". This depends on
        /// AppLinksService having fetched its links.
        /// </summary>
        public void PostToFeed(AppLinkType appLinkType, string linkName, string linkCaption, string linkDescription, string linkQueryParams = null, string imageUrl = null, Action<Error> onComplete = null)
        {
            var linkUrl = new Uri(AppLinks.GetAppLinkUrl(appLinkType) + (!string.IsNullOrEmpty(linkQueryParams) ? "?" + linkQueryParams : string.Empty));
            var imageUri = string.IsNullOrEmpty(imageUrl) ? null : new Uri(imageUrl);
            var mediaSource = string.Empty;

            // Result mapping: a cancel, or a non-error result without a post id, both give
            // UserCancelledOperation. An error gives FacebookError with a connect message. Only a
            // real post id gives a null error.
            FB.FeedShare(string.Empty, linkUrl, linkName, linkCaption ?? string.Empty, linkDescription ?? string.Empty, imageUri, mediaSource, result =>
            {
                if (result.Cancelled)
                {
                    onComplete.SafeCall(Errors.General.UserCancelledOperation);
                }
                else if (!result.IsError() && result.PostId.NullOrEmpty())
                {
                    onComplete.SafeCall(Errors.General.UserCancelledOperation);
                }
                else if (result.IsError())
                {
                    var error = Errors.Facebook.FacebookError;
                    error.Message = "Unable to connect to Facebook. It may be unavailable at this time.";
                    onComplete.SafeCall(error);
                }
                else
                {
                    onComplete.SafeCall(null);
                }
            });
        }

        #endregion

        /// <summary>
        /// Always clears the friend cache (writing null to disk), the update flag and the granted
        /// permission flags. It calls the SDK logout and clears the current token only when
        /// connected.
        /// </summary>
        public void Logout()
        {
			FacebookFriends = null;
            UpdatedFriendsList = false;

            Permissions.GrantedPermissions = LoginPermissions.Invalid;

            if (IsFacebookConnected)
            {
                FB.LogOut();

                // Clearing the token makes FacebookAccessToken and IsFacebookConnected report
                // disconnected right away.
                AccessToken.CurrentAccessToken = null;
            }
        }

        #endregion

        /// <summary>
        /// Logs out of Facebook only when it is connected and UserService says a Facebook account
        /// needs logging out.
        /// </summary>
        public void Handle(UserLoggedOutEvent evt)
        {
            if (IsFacebookConnected && Singleton<UserService>.Instance.NeedLogout(AccountType.Facebook))
            {
                Logout();
            }
        }

        #region Class AppLinksService

        /// <summary>
        /// Keeps app link URLs fetched from the Graph API and turns the launch deep link into
        /// feature navigation or app-request processing. It re-checks the deep link whenever the
        /// application regains focus.
        /// </summary>
        private class AppLinksService : Singleton<AppLinksService>, IDomainEventHandler, IDomainEventHandler<ApplicationGainedFocusEvent>, IDomainEventHandler<ApplicationFastGainedFocusEvent>
        {
            /// <summary>
            /// Link name that the app_link_hosts response is matched against for the SharedPuzzle
            /// link type.
            /// </summary>
            private const string SharedPuzzleDeepLink = "shared_puzzle";

            /// <summary>
            /// Registers for the domain events so the focus events reach the Handle methods below.
            /// </summary>
            [Obsolete("Use instance property to access singleton", true)]
            public AppLinksService()
            {
                DomainEvents.RegisterDomainEventHandler(this);
            }

            /// <summary>
            /// The link map starts empty and is filled asynchronously by GetAppLinks. The
            /// type-to-name map holds only SharedPuzzle, so other link types resolve to null.
            /// </summary>
            static AppLinksService()
            {
                AppLinks = new Dictionary<string, string>();

                AppLinkTypeToName = new Dictionary<AppLinkType, string>();
                AppLinkTypeToName.Add(AppLinkType.SharedPuzzle, SharedPuzzleDeepLink);
            }

            private static Dictionary<string, string> AppLinks { get; set; }
            private static Dictionary<AppLinkType, string> AppLinkTypeToName { get; set; }

            /// <summary>
            /// Multicast delegate. Each handler gets the request data plus a silent flag and
            /// returns whether it handled the request.
            /// </summary>
            public ProcessFacebookRequestDelegate ProcessFacebookRequest { get; set; }

            /// <summary>
            /// Registers the PuzzleShareService handler. It fetches links when already logged in
            /// (with no request cleanup), then always checks the launch deep link.
            /// </summary>
            public void Initialize()
            {
                ProcessFacebookRequest += Singleton<PuzzleShareService>.Instance.ProcessFacebookRequest;
                
                if (FB.IsLoggedIn)
                {
                    Update(true);
                }
                GetDeepLink();
            }

            /// <summary>
            /// With initialize true the request cleanup is skipped. During Initialize, GetDeepLink
            /// decides whether cleanup runs.
            /// </summary>
            public void Update(bool initialize = false)
            {
                GetAppLinks();

                if (!initialize)
                {
                    CleanUpAppRequests();
                }
            }

            /// <summary>
            /// Returns null when the type has no mapped name or the links have not arrived yet.
            /// </summary>
            public string GetAppLinkUrl(AppLinkType linkType)
            {
                string value = null;
                if (AppLinkTypeToName.ContainsKey(linkType))
                {
                    value = AppLinks.GetValueOrDefault(AppLinkTypeToName[linkType]);
                }

                return value;
            }

            /// <summary>
            /// The response holds a "data" list of {name, canonical_url} objects. Each one is
            /// stored by name, and a repeated name overwrites the earlier URL.
            /// </summary>
            private void GetAppLinks()
            {
                var query = "/app/app_link_hosts?fields=name,canonical_url";

                FB.API(query, HttpMethod.Get, result =>
                {
                    var dict = result.ResultDictionary;
                    if (!result.IsError() && !dict.IsNullOrEmpty() && dict.ContainsKey("data"))
                    {
                        var data = dict["data"] as List<object>;
                        if (!data.IsNullOrEmpty())
                        {
                            foreach (var pair in data)
                            {
                                var deepLink = pair as Dictionary<string, object>;
                                AppLinks[deepLink["name"].ToString()] = deepLink["canonical_url"].ToString();
                            }
                        }
                    }
                });
            }

            /// <summary>
            /// Reads the link the app was opened or resumed with. A "feature" query key opens a
            /// mapped feature URL. A "request_ids" key processes those requests. Any other case
            /// leaves the flag false, so pending requests are cleaned up when logged in.
            /// </summary>
            private void GetDeepLink()
            {
                FB.GetAppLink(result =>
                {
                    // True means the later cleanup of pending requests is skipped. It is set when
                    // a link was acted on, requests were processed, or the lookup failed.
                    var failDeepLinking = false;

                    if (result.Error == null)
                    {
                        WoFDebug.Log("Facebook GetDeepLink result: " + result.RawResult);
                        if (!String.IsNullOrEmpty(result.TargetUrl))
                        {
                            try
                            {
                                var deepLinkUri = new Uri(result.TargetUrl);
                                // Parses the query part with RestSharp's HttpUtility. A link with
                                // no query parameters ends up in the cleanup path.
                                var nameCollection = HttpUtility.ParseQueryString(deepLinkUri.Query);

                                //No parameters in the query portion of the url => most likely opened app manually, not from a deep link
                                if (nameCollection != null && !nameCollection.AllKeys.IsNullOrEmpty())
                                {
                                    //deep link from an ad
                                    if (nameCollection.AllKeys.Contains(Constants.DeepLinks.QueryKeys.Feature))
                                    {
                                        var featureName = nameCollection[Constants.DeepLinks.QueryKeys.Feature];
                                        Uri featureUrl;
                                        if (Constants.DeepLinks.FeatureDeepLinkDictionary.TryGetValue(featureName, out featureUrl))
                                        {
                                            // The original query string is appended to the mapped
                                            // URL. For example, feature URL F and query
                                            // "?feature=x&a=1" give F + "?feature=x&a=1", which
                                            // goes to the platform's open-URL handling.
                                            var url = featureUrl + deepLinkUri.Query;
                                            WoFDebug.Log("Facebook deep link: " + url);
                                            CymetecPlatform.Instance.HandleNativeOpenUrl(url);
                                            failDeepLinking = true;
                                        }
                                    }
                                        //deep link from a send friend request message
                                    else if (nameCollection.AllKeys.Contains("request_ids"))
                                    {
                                        var requestString = nameCollection["request_ids"];

                                        if (!string.IsNullOrEmpty(requestString))
                                        {
                                            // Splits on commas and drops empty entries, then
                                            // reverses the list. For example, "a,b,,c" becomes [c,
                                            // b, a], so the last id listed is processed first.
                                            var requestIds = requestString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                            requestIds.Reverse();
                                            WoFDebug.Log("Processing Facebook requests. Count: " + requestIds.Count);

                                            ProcessRequests(requestIds);
                                        }

                                        // Set even when the request_ids value is empty, so that
                                        // case also skips cleanup.
                                        failDeepLinking = true;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                WoFDebug.LogWarning("Facebook: Deep links are not supported on this platform");
                                // Any exception while parsing the link, such as a malformed URI,
                                // is logged and also skips cleanup.
                                failDeepLinking = true;
                            }
                        }
                    }
                    else
                    {
                        WoFDebug.LogError("Facebook deep link error: " + result.GetErrorText());
                        failDeepLinking = true;
                    }

                    if (!failDeepLinking && FB.IsLoggedIn)
                    {
                        CleanUpAppRequests();
                    }
                });
            }

            /// <summary>
            /// Fetches the user's pending app requests. DeleteRequestsCallback then processes each
            /// one silently, and each is deleted as the walk moves past it.
            /// </summary>
            private void CleanUpAppRequests()
            {
                FB.API("/me/apprequests", HttpMethod.Get, DeleteRequestsCallback);
            }

            /// <summary>
            /// Starts the chain with no previous id, so nothing is deleted before the first
            /// request.
            /// </summary>
            private void ProcessRequests(List<string> requestIds, bool silently = false)
            {
                if (requestIds.IsNullOrEmpty())
                {
                    return;
                }

                IterateRequests(null, requestIds.GetEnumerator(), silently);
            }

            /// <summary>
            /// Asynchronous loop. Each step deletes the previous request (only when logged in),
            /// then advances. List&lt;T&gt;.Enumerator is a struct, so the position carries forward
            /// only because each step hands the advanced copy to the next call. Passing an older
            /// copy would repeat requests.
            /// </summary>
            private void IterateRequests(string prevRequestId,
                        List<string>.Enumerator requestsEnumerator, bool silently = false)
            {
                if (!string.IsNullOrEmpty(prevRequestId) && FB.IsLoggedIn)
                {
                    DeleteRequest(prevRequestId);
                }

                if (requestsEnumerator.MoveNext())
                {
                    ProcessRequest(requestsEnumerator, silently);
                }
            }

            /// <summary>
            /// Reads the current id. When logged in, it fetches the request's data and offers it to
            /// every registered handler in order. Once any handler returns true, the silent flag
            /// stays true for the remaining handlers and for all later requests in this walk.
            /// </summary>
            private void ProcessRequest(List<string>.Enumerator requestsEnumerator, bool silently = false)
            {
                var requestId = requestsEnumerator.Current;

                if (!string.IsNullOrEmpty(requestId) && FB.IsLoggedIn)
                {
                    FB.API(requestId + "?fields=data", HttpMethod.Get,
                        result => 
                        {
                            WoFDebug.LeaveBreadcrumb("Facebook ProcessRequest result: " + result.RawResult);

                            var dict = result.ResultDictionary;
                            if (!result.IsError() && !dict.IsNullOrEmpty() && dict.ContainsKey("data"))
                            {
                                // The "data" field holds a JSON string, so it is parsed a second
                                // time into a dictionary for the handlers.
                                var requestDataDict = dict["data"].ToString().DeserializeJsonText();

                                if (ProcessFacebookRequest != null)
                                {
                                    var delegateList = ProcessFacebookRequest.GetInvocationList();

                                    foreach (var item in delegateList)
                                    {
                                        var callback = item as ProcessFacebookRequestDelegate;
                                        var handled = callback(requestDataDict, silently);

                                        if (handled)
                                        {
                                            silently = true;
                                        }
                                    }
                                }
                            }

                            // The walk continues after every response, successful or not, so one
                            // bad request does not stop the rest.
                            IterateRequests(requestId, requestsEnumerator, silently);
                        });
                    return;
                }

                // With an empty id or no login, the fetch is skipped and the walk moves on. The
                // deletion inside IterateRequests is also skipped when not logged in.
                IterateRequests(requestId, requestsEnumerator, silently);
            }

            private void DeleteRequest(string requestId)
            {
                // Fire-and-forget delete with no callback, so a failed delete goes unreported.
                FB.API(requestId, HttpMethod.Delete, null);
            }

            /// <summary>
            /// Each request id arrives with an underscore suffix, and only the part before the
            /// first '_' is kept. For example, "111_222" gives "111". Entries that lack an id are
            /// skipped.
            /// </summary>
            private void DeleteRequestsCallback(IGraphResult result)
            {
                var dict = result.ResultDictionary;
                if (!result.IsError() && !dict.IsNullOrEmpty() && dict.ContainsKey("data"))
                {
                    var data = dict["data"] as List<object>;
                    if (!data.IsNullOrEmpty())
                    {
                        var requestIds = new List<string>();

                        foreach (var item in data)
                        {
                            var request = item as Dictionary<string, object>;
                            if (!request.IsNullOrEmpty() && request.ContainsKey("id"))
                            {
                                var ids = request["id"].ToString().Split('_');
                                if (!ids.IsNullOrEmpty() && !string.IsNullOrEmpty(ids.First()))
                                {
                                    requestIds.Add(ids.First());
                                }
                            }
                        }

                        // Requests found by the cleanup are always processed with silently true.
                        ProcessRequests(requestIds, silently:true);
                    }
                }
            }

            /// <summary>
            /// Full focus gain defers the deep link check to the end of the next frame, while a
            /// fast focus gain checks at once.
            /// </summary>
            public void Handle(ApplicationGainedFocusEvent evt)
            {
                GameManager.Instance.DeferToEndOfNextFrame(() => GetDeepLink());
            }

            public void Handle(ApplicationFastGainedFocusEvent evt)
            {
                GetDeepLink();
            }
        }

        #endregion


        #region IPermissions

        /// <summary>
        /// Maps LoginPermissions flags to Graph scope strings and tracks which flags the current
        /// token was granted. The bool in each mapping marks publish scopes.
        /// </summary>
        private class PermissionsService : Singleton<PermissionsService>
        {
            #region Constants

            private const string LoginReadEmailScope = "email";
            private const string LoginReadFriendsScope = "user_friends";
            private const string LoginReadPhotosScope = "user_photos";
            private const string LoginPublishActionsScope = "publish_actions";

            #endregion

            #region Private Data

            /// <summary>
            /// Backing field for GrantedPermissions. Writes go through the property so each change
            /// is logged.
            /// </summary>
            private LoginPermissions _grantedPermissions;

            #endregion

            #region Helpers

            [Obsolete("Use instance property to access singleton", true)]
            public PermissionsService()
            {
            }

            static PermissionsService()
            {
                // Each value pairs the scope string with true for a publish scope. The reverse map
                // built below turns strings from /me/permissions back into flags, and a repeated
                // scope string would make Add throw.
                LoginPermissionsToStringValue = new Dictionary<LoginPermissions, KeyValuePair<string, bool>>();
                LoginPermissionsToStringValue.Add(LoginPermissions.ReadEmail, new KeyValuePair<string, bool>(LoginReadEmailScope, false));
                LoginPermissionsToStringValue.Add(LoginPermissions.ReadFriends, new KeyValuePair<string, bool>(LoginReadFriendsScope, false));
                LoginPermissionsToStringValue.Add(LoginPermissions.ReadPhotos, new KeyValuePair<string, bool>(LoginReadPhotosScope, false));
                LoginPermissionsToStringValue.Add(LoginPermissions.PublishActions, new KeyValuePair<string, bool>(LoginPublishActionsScope, true)); //writeScope

                LoginPermissionsFromStringValue = new Dictionary<string, LoginPermissions>();
                foreach (var pair in LoginPermissionsToStringValue)
                {
                    LoginPermissionsFromStringValue.Add(pair.Value.Key, pair.Key);
                }
            }

            private static Dictionary<LoginPermissions, KeyValuePair<string, bool>> LoginPermissionsToStringValue { get; set; }
            private static Dictionary<string, LoginPermissions> LoginPermissionsFromStringValue { get; set; }

            /// <summary>
            /// Every assignment, including resets to Invalid, logs the resulting grant list.
            /// </summary>
            public LoginPermissions GrantedPermissions
            {
                get { return _grantedPermissions; }
                set
                {
                    _grantedPermissions = value;

                    LogGrantedPermissions();
                }
            }

            public bool HasPermission(LoginPermissions permission)
            {
                return GrantedPermissions.HasPermission(permission);
            }

            /// <summary>
            /// Walks every enum value and keeps the flags that are requested, not granted, present
            /// in the map, and of the wanted kind. For example, a request of
            /// ReadEmail|ReadFriends|PublishActions with ReadEmail granted gives ReadFriends for
            /// read and PublishActions for write.
            /// </summary>
            public LoginPermissions GetNonGrantedPermissions(LoginPermissions requestedPermissions, bool writePermissions)
            {
                var result = LoginPermissions.Invalid;
                foreach (LoginPermissions enumPermission in Enum.GetValues(typeof(LoginPermissions)))
                {
                    if (requestedPermissions.HasPermission(enumPermission) && !HasPermission(enumPermission) && LoginPermissionsToStringValue.ContainsKey(enumPermission))
                    {
                        var value = LoginPermissionsToStringValue[enumPermission];
                        if (value.Value == writePermissions)
                        {
                            result |= enumPermission;
                        }
                    }
                }

                return result;
            }

            public bool HasPermissions(LoginPermissions permissionsToCheck)
            {
                // Masks out the granted bits. A zero remainder means every requested flag is held.
                // For example, requested ReadFriends with granted ReadEmail|ReadFriends leaves
                // nothing, so the result is true.
                return (permissionsToCheck & ~GrantedPermissions) == 0;
            }

            /// <summary>
            /// Produces scope strings in enum declaration order. Flags without a mapping, such as
            /// Invalid, are skipped.
            /// </summary>
            public List<string> GetLoginScopeString(LoginPermissions loginScope)
            {
                var result = new List<string>();

                foreach (LoginPermissions enumPermission in Enum.GetValues(typeof(LoginPermissions)))
                {
                    KeyValuePair<string, bool> value;
                    if (loginScope.HasPermission(enumPermission) && LoginPermissionsToStringValue.TryGetValue(enumPermission, out value))
                    {
                        result.Add(value.Key);
                    }
                }

                return result;
            }

            /// <summary>
            /// Resets the granted flags before the request, so they read Invalid while it is in
            /// flight and stay Invalid on any failure. Success needs a non-empty "data" array. Only
            /// entries with status "granted" and a known scope string are OR-ed in, and unknown
            /// scopes are ignored.
            /// </summary>
            public void Update(Action<Error> onComplete = null)
            {
                GrantedPermissions = LoginPermissions.Invalid;

                FB.API("/me/permissions", HttpMethod.Get, result =>
                {
                    var dict = result.RawResult.DeserializeJsonText();
                    if (!result.IsError(dict))
                    {
                        if (!dict.IsNullOrEmpty() && dict.ContainsKey("data"))
                        {
                            var data = dict["data"] as Dictionary<string, object>[];
                            if (!data.IsNullOrEmpty())
                            {
                                var permission = LoginPermissions.Invalid;
                                foreach (var pair in data)
                                {
                                    // An entry counts only if it has a "permission" key and its
                                    // "status" value is the string "granted".
                                    if (!pair.IsNullOrEmpty() && pair.ContainsKey("permission") && pair["status"].ToString() == "granted")
                                    {
                                        LoginPermissions permissionItem;
                                        if (LoginPermissionsFromStringValue.TryGetValue(pair["permission"].ToString(), out permissionItem))
                                        {
                                            permission |= permissionItem;
                                        }
                                    }
                                }

                                GrantedPermissions = permission;

                                onComplete.SafeCall(null);
                                return;
                            }
                        }

                        // Reached when the response parsed without error but carried no usable
                        // data. The caller then gets FacebookError.
                        WoFDebug.LogError("It is weird. App was not granted any permissions at all. Even default ones");
                    }
                    else
                    {
                        WoFDebug.LogError("Failed to receive app permissions. " + result.GetErrorText());
                    }

                    onComplete.SafeCall(Errors.Facebook.FacebookError);
                });
            }

            /// <summary>
            /// Returns null rather than an empty list when nothing is granted. Otherwise it returns
            /// the scope strings of the granted flags that have a mapping.
            /// </summary>
            private List<string> GetListForGrantedPermissions()
            {
                List<string> grantedPermisionList = null;
                if (GrantedPermissions != LoginPermissions.Invalid)
                {
                    grantedPermisionList = new List<string>();
                    foreach (LoginPermissions enumPermission in Enum.GetValues(typeof(LoginPermissions)))
                    {
                        KeyValuePair<string, bool> value;
                        if (enumPermission != LoginPermissions.Invalid && HasPermission(enumPermission) && LoginPermissionsToStringValue.TryGetValue(enumPermission, out value))
                        {
                            grantedPermisionList.Add(value.Key);
                        }
                    }
                }

                return grantedPermisionList;
            }

            /// <summary>
            /// Builds a line such as "Granted permissions: email user_friends", or "Granted
            /// permissions: none" when the list is null or empty.
            /// </summary>
            private void LogGrantedPermissions()
            {
                var permissions = "Granted permissions:";
                var grantedPermissionsList = GetListForGrantedPermissions();
                if (grantedPermissionsList.IsNullOrEmpty())
                {
                    permissions += " none";
                }
                else
                {
                    foreach (var permission in grantedPermissionsList)
                    {
                        permissions += ' ' + permission;
                    }
                }

                WoFDebug.Log(permissions);
            }

            #endregion
        }

        #endregion
    }
}
