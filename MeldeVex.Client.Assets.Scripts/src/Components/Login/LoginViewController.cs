/*
 * Drives the login flow behind a login view. A button press raises LoginStarted, may show an
 * activity indicator, and dispatches to one of five login paths, each of which reports back to
 * LoginComplete. On success, DismissLogin either finishes at once or fetches the player profile,
 * then chooses between ending the login, pulling the Facebook picture, or opening name editing. On
 * failure, standard Facebook errors end the flow quietly, and every other error shows a connection
 * alert that does not raise LoginFinished. GooglePlayAttempt is set when a Google Play login
 * starts and is cleared only in FailDismiss.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Managers;
using static MeldeVex.Client.Assets.Scripts.Utilities.AndroidHelper;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Common.Constants;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.GameCenter;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Common.Models.Profiles;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
	public class LoginViewController : ViewController
	{
        #region Events
		public event EventHandler LoginStarted;
		public event EventHandler LoginFinished;
		#endregion Events
        
		#region ViewController
		protected override void ViewDidAppear()
		{
			WoFDebug.Log ("LoginViewController did appear");
			// Subscribed on appear and removed on disappear, so only presses made while the view
			// is visible start a login.
			GetView<LoginViewBase> ().LoginButtonPressed += LoginButtonPressedHandler;
		}
		
		protected override void ViewDidDisappear()
		{
			WoFDebug.Log ("LoginViewController did disappear");
			GetView<LoginViewBase> ().LoginButtonPressed -= LoginButtonPressedHandler;
		}
		#endregion ViewController

        #region Event Handling

        private bool GooglePlayAttempt {
            get;
            set;
        }
        
        private void LoginButtonPressedHandler (object sender, LoginButtonEventArgs eventArgs)
		{
			WoFDebug.Log("Login button pressed: " + eventArgs.LoginButtonType);
            // StartLogin runs before the switch, so LoginStarted fires for every press, including
            // NoThanks and any type the switch does not list.
            StartLogin ();
            
			
			switch (eventArgs.LoginButtonType)
			{
                case LoginButtonType.Facebook:
                    {
                       FacebookLogin();
                    }
                    break;
                case LoginButtonType.GameCenter:
                    {
                        GameCenterLogin();
                    }
                    break;
                case LoginButtonType.GooglePlay:
                    {
                        GooglePlayLogin();
                    }
                    break;
                case LoginButtonType.Guest:
                    {
                        GuestLogin();
                    }
                    break;
                case LoginButtonType.NoThanks:
                    {
                        NoThanks();
                    }
                    break;
			}
		}
		
			
		private void StartLogin()
		{
			WoFDebug.Log("Start login");
			LoginStarted.InvokeIfNotNull (this);
			
			// The activity indicator is skipped while the game is still in a state before the
			// world tour map.
			if (!GameManager.Instance.IsCurrentStateBeforeWorldTourMap)
			{
				UIService.Instance.ShowActivityIndicator("Logging You In");
			}
		}
		
        /// <summary>
        /// Overload for callbacks that pass only an Error; it treats the login as not being an
        /// account switch.
        /// </summary>
        private void LoginComplete(Error error)
        {
			LoginComplete(error, false);
		}

        private void LoginComplete(Error error, bool switchedAccounts)
        {
			WoFDebug.Log("Login complete");
            if (error == null)
            {
                DismissLogin(switchedAccounts);
            }
            else
            {
                // When HandleStandardFacebookErrors returns true, no connection alert is shown and
                // the flow still ends through EndLogin once the indicator hides.
                if (error.HandleStandardFacebookErrors())
                {
					UIService.Instance.HideActivityIndicator(EndLogin);
                    return;
                }
					
                ErrorAlert(error);
            }
        }
        private void ErrorAlert(Error error)
        {
            WoFDebug.LogCommonError(error);
            WoFDebug.RecordCustomStackTracePoint(error.MessageIfValid(), error);

            // The acknowledgment callback ignores the response and only hides the indicator
            // through FailDismiss, so LoginFinished is not raised on this path.
            AlertService.Instance.AlertUser(AlertType.Acknowledgment, "Connection Error", 
            "Could not login. Please check your connection and try again.", 
                response => FailDismiss(), error.ErrorCode, (int)error.StatusCode, AlertCategory.Normal);
        }

        private void FailDismiss()
        {
            WoFDebug.Log("Fail dismiss");
            // GooglePlayAttempt is cleared only here, after the indicator hides.
            UIService.Instance.HideActivityIndicator(() => GooglePlayAttempt = false);
        }
        
		private void DismissLogin(bool switchedAccounts)
        {
            WoFDebug.Log("Dismiss login");
			// Users who already have a custom name, or who switched accounts, skip the profile
			// fetch and the name flow entirely.
			if (UserService.Instance.User.HasCustomName || switchedAccounts)
            {
				WoFDebug.Log("Skipping name change");
                UIService.Instance.HideActivityIndicator(EndLogin);
            }
            else
            {
                // The profile response and error are both ignored; PostDismissLogin runs either
                // way.
                PlayerProfileService.Instance.GetPlayerProfile((response, error) => { PostDismissLogin(); });
            }
        }
		#endregion Event Handling
        #region Service Calls
		
		private void FacebookLogin()
		{
			WoFDebug.Log("Facebook login");
			FacebookService.Instance.LoginWithFacebook (LoginComplete);
		}
		
		private void GameCenterLogin()
		{
			WoFDebug.Log("GameCenter login");
			GameCenterService.Instance.Authenticate (true, LoginComplete);
		}
		
		private void GooglePlayLogin()
		{
            WoFDebug.Log(">>>>> GooglePlay login");
            // Google Play hides any indicator that StartLogin showed before it authenticates.
            UIService.Instance.HideActivityIndicator ();
            GooglePlayAttempt = true;
			AuthHelper.GoogleAuth.Authenticate (true, LoginComplete);
		}
		
		private void GuestLogin()
		{
			WoFDebug.Log("Guest login");
			UserService.Instance.Login(LoginComplete);
		}
		
		private void NoThanks()
		{
            WoFDebug.Log("No thanks login");

			// With no user logged in, "No thanks" still logs in as a guest. Otherwise it reports
			// UserCancelledOperation, which goes through the same Facebook-error check or
			// connection alert as a real failure.
			if (!UserService.Instance.IsLoggedIn)
			{
				GuestLogin();
			}
			else
			{
				LoginComplete(MeldeVex.Common.Constants.Errors.General.UserCancelledOperation);
			}
		}
        private void PostDismissLogin()
        {
			// The Facebook branch applies only when the edit-name tutorial is pending and Facebook
			// is connected. The picture is fetched in the background, and a valid Facebook first
			// name ends the login at once; an invalid one opens name editing without a close
			// button. Every other case opens name editing with the close button shown.
			if (ShowService.Instance.NeedShowEditPlayerNameTutorial && FacebookService.Instance.IsFacebookConnected)
			{
				SetupUserPictureFromFacebook ();
				string firstName = FacebookService.Instance.FacebookInfo.FirstName;
                if (UserService.IsDisplayNameValid(firstName))
                {
					UIService.Instance.HideActivityIndicator(() => 
						    {
							    EndLogin();
						    });
                }
                else
                {
					UIService.Instance.HideActivityIndicator(() => 
						    {
							    ShowNameChange(false);
						    });
                }
			}
			else
			{
				UIService.Instance.HideActivityIndicator(() => {
					ShowNameChange();
				});
			}
        }
		
		
		/// <summary>
		/// Each step of the chain (fetch the picture, equip FacebookAvatarKey, upload the texture)
		/// runs only if the previous one succeeded. A failed fetch stops silently, while equip and
		/// upload failures are logged. Login does not wait for any of these steps.
		/// </summary>
		private void SetupUserPictureFromFacebook()
		{
			FacebookService.Instance.GetFacebookPicture ((error, texture) => 
            {
                if (error != null || texture == null)
                {
                    return;
                }
                
                PlayerProfileService.Instance.EquipAvatar("FacebookAvatarKey", (equipError) => 
                {
                    if (equipError != null)
                    {
                        WoFDebug.LogCommonError(equipError);
                        return;
                    }
					
                    UserService.Instance.UpdateUserPicture (texture, (uploadError) => 
                    {
                        if (uploadError != null)
                        {
                            WoFDebug.LogCommonError (uploadError);
                        }
                    });
                });
            });		
		}
		
        private void ShowNameChange(bool closeButtonVisible = true)
        {
			WoFDebug.Log("Open player name editing");
			  
            // EndLogin is passed as the callback, so LoginFinished is raised when name editing
            // calls it.
            PlayerProfileManager.Instance.OpenPlayerNameEditing(EndLogin, true, false, closeButtonVisible, false,
                ConnectionInfo.FacebookConnectContext.EditNamePopup);
        }
        private void EndLogin()
        {
			WoFDebug.Log("End login");
            LoginFinished.InvokeIfNotNull(this);
        }
        #endregion Service Calls
	}
}
