/*
 * Wraps Game Center sign-in for the game. Native code calls back through static methods marked for
 * AOT, so the caller's completion handler is kept in a static property that they can reach. A
 * successful native result becomes a GameCenterAuthRequest that either logs the user in or
 * attaches Game Center to the current account, and every path ends by passing an error and a
 * switchedAccounts flag to the stored handler.
 */
using System;
using System.Runtime.InteropServices;
using TorneVik.Common;
using MeldeVex.Common.Constants;
using Errors = MeldeVex.Common.Constants.Errors;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using UnityEngine.SocialPlatforms.GameCenter;

namespace MeldeVex.Client.Assets.Scripts.Services.GameCenter {

    public class GameCenterService : Singleton<GameCenterService>
	{
		[Obsolete("Use instance property to access singleton", true)]
		public GameCenterService()
		{
            var platform = new GameCenterPlatform();
            platform = null;
		}

		/// <summary>
		/// Resolved from "__Internal", meaning code linked statically into the app rather than a
		/// separate library.
		/// </summary>
		[DllImport("__Internal")]
		public static extern bool IsAuthenticated();

		static Action<Error, bool> AuthenticationCompletionHandler { get; set; }

		/// <summary>
		/// Only one handler is held; a second call before completion replaces the first, and only
		/// the later caller is notified.
		/// </summary>
		public void Authenticate(bool showUi, Action<Error,bool> completionHandler = null)
		{
			AuthenticationCompletionHandler = completionHandler;
		}

		[AOT.MonoPInvokeCallback(typeof(AuthenticationFailedHandler))]
		static void OnAuthenticationFailed(string error)
		{
			// The native failure text is put onto the error's Message, so the handler sees the
			// platform's reason.
			Error er = Errors.Users.GameCenterLoginFailed;
			er.Message = error;
			AuthenticationFinished(er);
		}

		[AOT.MonoPInvokeCallback(typeof(AuthenticationSuccessHandler))]
		static void OnAuthenticationSuccess(string playerId, string playerName, string publicKey, string bundleId, string signature, string salt, long timestamp)
		{
			AuthenticationSuccess(new GameCenterAuthRequest(publicKey, playerId, playerName, bundleId, signature, salt, timestamp));
		}

		static void AuthenticationSuccess(GameCenterAuthRequest gameCenterAuthRequest)
		{
			// An anonymous session logs in with the Game Center identity; a logged-in one links
			// Game Center to the current account.
			if(UserService.Instance.IsLoggedIn == false)
			{
				UserService.Instance.Login( gameCenterAuthRequest,
                    AuthenticationFinished); 
			}
			else
			{
				UserService.Instance.AttachGameCenter(gameCenterAuthRequest, AuthenticationFinished);
			}
		}
		
		static void AuthenticationFinished(Error error)
		{
			// Paths that go through this overload always report switchedAccounts as false.
			AuthenticationFinished(error, false);
		}
		
		static void AuthenticationFinished(Error error, bool switchedAccounts)
		{
			AuthenticationCompletionHandler.SafeCall(error, switchedAccounts);
		}
    }
}
