/*
 * Wraps calls into the Android Java side and runs Google Play sign-in for the game's user service.
 * Authenticate signs in to Google Play Games when needed and then asks a Java helper for an auth
 * code. The code comes back through _GooglePlayAuthCodeReceived, which either attaches it to the
 * logged-in user or logs in with it. When the server reports no account, a fresh code is
 * requested, and GoogleLoginActionType records whether _GooglePlayAuthTokenRefreshed should create
 * an account or update the Google info. Outcomes are reported by calling a completion handler with
 * an error, or null, and a switching-accounts flag.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Common;
using MeldeVex.Common.Net45Ports;
using TorneVik.Common;

/// <summary>
/// This class groups together all android methods and helper functions along with any event handlers required.
/// </summary>
namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public static class AndroidHelper
    {
        private const string UnityPlayerJavaClass = "com.unity3d.player.UnityPlayer";
        private const string CurrentActivityJavaObject = "currentActivity";

        static AndroidJavaClass _unityPlayer;
        /// <summary>
        /// Created on first use and cached, so the Java class handle is made once and then reused.
        /// </summary>
        public static AndroidJavaClass UnityPlayer
        {
            get
            {
                if (_unityPlayer == null)
                {
                    _unityPlayer = new AndroidJavaClass(UnityPlayerJavaClass);
                }

                return _unityPlayer;
            }
        }

        /// <summary>
        /// Not cached: the activity is read from the player class's static field on every access.
        /// </summary>
        public static AndroidJavaObject CurrentActivity
        {
            get
            {
                var unityPlayer = UnityPlayer;
                return unityPlayer.GetStatic<AndroidJavaObject>(CurrentActivityJavaObject);
            }
        }

        #region Authentication

        public static class AuthHelper
        {
            private const string GoogleAuthJavaClass = "com.cymetec.googleauth.UnityGoogleAuthHelper";
            private const string GoogleAuthGetTokenJavaMethod = "getToken";
            private const string GoogleAuthRefreshTokenJavaMethod = "refreshToken";

            static AndroidJavaClass _googleAuthHelper;
            /// <summary>
            /// Pending follow-up for the next refreshed code. It is shared by
            /// RefreshTokenAndDoAction, _GooglePlayAuthTokenRefreshed and HandleTokenRefresh, which
            /// resets it to None.
            /// </summary>
            static GoogleLoginActionType GoogleLoginActionType { get; set; }
            static AndroidJavaClass GoogleAuthHelper
            {
                get
                {
                    if (_googleAuthHelper == null)
                    {
                        _googleAuthHelper = new AndroidJavaClass(GoogleAuthJavaClass);
                    }

                    return _googleAuthHelper;
                }
            }

            public static class GoogleAuth
            {
                /// <summary>
                /// The caller's handler, stored by GetToken because the auth code comes back later
                /// through a separate entry point. A newer GetToken call replaces it.
                /// </summary>
                static Action<Error, bool> AuthenticationCompletionHandler { get; set; }

                /// <summary>
                /// Passing false for showUI makes the sign-in silent. A user who is already signed
                /// in skips straight to requesting a code.
                /// </summary>
                public static void Authenticate(bool showUI, Action<Error, bool> onFinishedCompletionHandler = null)
                {
                    WoFDebug.Log(">>>>> AndroidHelper.Authenticate");

                    // if already signed in, get the auth token immediately
                    if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
                    {
                        WoFDebug.Log(">>>>> AndroidHelper.Authenticate: already authenticated");

                        GetToken(onFinishedCompletionHandler);
                        return;
                    }

                    // if not current signed in, authenticate and get the auth token
                    WoFDebug.Log(">>>>> AndroidHelper.Authenticate: not yet authenticated, authenticating...");

                    // Activate the Google Play Games platform
                    GooglePlayGames.PlayGamesPlatform.Activate();

                    // Sign in to Google Play Games
                    GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) =>
                    {
                        WoFDebug.Log(">>>>> AndroidHelper.Authenticate: success=" + success);

                        if (success == true)
                        {
                            GetToken(onFinishedCompletionHandler);
                        }
                        else
                        {
                            // This failure goes to the handler that was passed in, since nothing
                            // has been stored yet at this point.
                            HandleError(onFinishedCompletionHandler, MeldeVex.Common.Constants.Errors.Users.GooglePlayUserAuthFailed);
                        }
                    }
                    , silent: !showUI);
                }

                static void GetToken(Action<Error, bool> onFinishedCompletionHandler)
                {
                    WoFDebug.Log(">>>>> AndroidHelper.GetToken");

                    try
                    {
                        // Stored before the Java call so the later code callback reports to this
                        // caller.
                        AuthenticationCompletionHandler = onFinishedCompletionHandler;

                        // make static call to grab the auth helper on the native code side.
                        GoogleAuthHelper.CallStatic(GoogleAuthGetTokenJavaMethod, CurrentActivity);
                    }
                    catch (Exception e)
                    {
                        // A failing Java call, such as one made against a missing class, is logged
                        // and reported as a token failure.
                        WoFDebug.LogException(e);
                        HandleError(onFinishedCompletionHandler, MeldeVex.Common.Constants.Errors.Users.GooglePlayUserTokenFailed);
                    }
                }

                static internal void _GooglePlayAuthCodeReceived(string authCode)
                {
                    WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthCodeReceived");

                    //
                    // received GooglePlay Auth Code
                    //
                    if (String45.IsNullOrWhiteSpace(authCode))
                    {
                        // A null, empty or whitespace-only code ends the flow with a token
                        // failure.
                        WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthCodeReceived: bad authCode (null, empty or whitespace)");

                        HandleError(AuthenticationCompletionHandler, MeldeVex.Common.Constants.Errors.Users.GooglePlayUserTokenFailed);
                        return;
                    }

                    // if game client is already logged in, assume they want to attach
                    if (Singleton<UserService>.Instance.IsLoggedIn)
                    {
                        WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthCodeReceived: user already logged in, calling UserService.Instance.AttachGooglePlay...");

                        // The first callback handles account-not-found by fetching a fresh code to
                        // update the Google info; the second forwards the error and the switching
                        // flag unchanged.
                        Singleton<UserService>.Instance.AttachGooglePlay(authCode
                            , () =>
                            {
                                WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthCodeReceived: account not found");

                                RefreshTokenAndDoAction(GoogleLoginActionType.UpdateGooglePlayInfo);
                            }
                            , (error, switchingAccounts) =>
                            {
                                WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthCodeReceived: account found, switching accounts");

                                HandleError(AuthenticationCompletionHandler, error, switchingAccounts);
                            });
                    }
                    else
                    {
                        WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthCodeReceived: user is not yet logged in, calling UserService.Instance.LoginWithGoogle...");

                        // A null error means success and is passed on as such. An
                        // account-not-found error instead starts account creation with a fresh
                        // code.
                        Singleton<UserService>.Instance.LoginWithGoogle(authCode, error =>
                        {
                            WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthCodeReceived: UserService.Instance.LoginWithGoogle success=" + (error == null));
                            if (error.IsAccountNotFoundError() == true)
                            {
                                WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthCodeReceived: AccountNotFoundError, refreshing the token and trying to create new account...");

                                RefreshTokenAndDoAction(GoogleLoginActionType.CreateNewAccount);
                            }
                            else
                            {
                                HandleError(AuthenticationCompletionHandler, error);
                            }
                        });
                    }
                }

                /// <summary>
                /// Requests a fresh code from the Java helper and records what
                /// _GooglePlayAuthTokenRefreshed must do with it.
                /// </summary>
                static void RefreshTokenAndDoAction(GoogleLoginActionType loginActionType)
                {
                    RefreshToken();
                    AuthHelper.GoogleLoginActionType = loginActionType;
                }

                static void RefreshToken()
                {
                    // make static call to grab the auth helper on the native code side.
                    GoogleAuthHelper.CallStatic(GoogleAuthRefreshTokenJavaMethod, CurrentActivity);
                }

                /// <summary>
                /// Dispatches on the pending action. With no pending action (None), it reports
                /// straight to the handler with no error.
                /// </summary>
                static internal void _GooglePlayAuthTokenRefreshed(string authCode)
                {
                    WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthTokenRefreshed");

                    //
                    // Received New AuthToken, do pending ops
                    //
                    if (AuthHelper.GoogleLoginActionType == GoogleLoginActionType.CreateNewAccount)
                    {
                        WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthTokenRefreshed: CreateNewAccount");

                        Singleton<UserService>.Instance.CreateWithGoogle(authCode, HandleTokenRefresh);
                    }
                    else if (AuthHelper.GoogleLoginActionType == GoogleLoginActionType.UpdateGooglePlayInfo)
                    {
                        WoFDebug.Log(">>>>> AndroidHelper._GooglePlayAuthTokenRefreshed: UpdateGooglePlayInfo");

                        Singleton<UserService>.Instance.UpdateGoogleInfo(authCode, HandleTokenRefresh);
                    }
                    else
                    {
                        HandleTokenRefresh();
                    }
                }

                /// <summary>
                /// Resets the pending action before reporting so a later refresh does not repeat
                /// the create or update step. The switching flag is always false on this path.
                /// </summary>
                static void HandleTokenRefresh(Error error = null)
                {
                    WoFDebug.Log(">>>>> AndroidHelper.HandleTokenRefresh");

                    // done doing pending ops, reset pending op
                    AuthHelper.GoogleLoginActionType = GoogleLoginActionType.None;

                    HandleError(AuthenticationCompletionHandler, error);
                }

                /// <summary>
                /// Logs only non-null errors; a null error flows through as success along with the
                /// switching flag.
                /// </summary>
                static void HandleError(Action<Error, bool> onFinishedCompletionHandler, Error error, bool switchingAccount = false)
                {
                    if (error != null)
                    {
                        WoFDebug.LogError(string.Format(">>>>> ErrorCode: {0}, ErrorMsg: {1} ", error.ErrorCode, error.Message));
                    }

                    onFinishedCompletionHandler.SafeCall(error, switchingAccount);
                }
            }
        }

        #endregion
    }
}
