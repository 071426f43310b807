using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Constants;
using Errors = MeldeVex.Common.Constants.Errors;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.Social;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
	public class FriendRequestResponseEventArgs : EventArgs
	{
        public FriendRequestResponseEventArgs(FriendRequest friendRequest, bool accepted)
		{
            FriendRequest = friendRequest;
			Accepted = accepted;
		}
		
		public FriendRequest FriendRequest { get; set; }
		public bool Accepted { get; private set; }
	}
	
	/// <summary>
	/// Controller for one friend request row. It loads the sender's profile, shows it, and reports
	/// accept or decline through PlayerRespondedToFriendRequest.
	/// </summary>
	public class InboxFriendRequestEntryViewController : ViewController
	{
		#region Events
        public event EventHandler<FriendRequestResponseEventArgs> PlayerRespondedToFriendRequest;
		#endregion
		#region Properties
        private FriendRequest FriendRequest { get; set; }
        private BasePlayer Player { get; set; }
        private PlayerViewController PlayerVC { get; set; }
        private LoadingAnimationViewController LoadingAnimationVC { get; set; }
		#endregion
		#region View Lifecycle
        protected override void ViewDidLoad()
		{
            InboxFriendRequestEntryView view = GetView<InboxFriendRequestEntryView>();
            // The loading wheel is created at load so that ViewDidAppear and the profile callback
            // can toggle it.
            LoadingAnimationVC = this.InstantiateChildUiViewController<LoadingAnimationViewController>(view.LoadingWheelObject.transform, true);
		}

        protected override void ViewDidAppear()
        {
            InboxFriendRequestEntryView view = GetView<InboxFriendRequestEntryView>();
            // Handlers are added on every appearance and never removed here, so a view that
            // appears more than once gets duplicate handlers.
            view.AcceptButtonPressed += AcceptButtonPressedHandler;
            view.DeclineButtonPressed += DeclineButtonPressedHandler;
            LoadingAnimationVC.SetViewIsVisible(true, true);
        }
		#endregion
        #region Button Callbacks
        private void AcceptButtonPressedHandler(object sender, EventArgs eventArgs)
		{
            // Checking locally first avoids a server round trip that would only fail with the
            // max-friends error.
            if (Singleton<FriendsService>.Instance.HasMaximumFriends())
            {
                // User is already at max friends. Cannot add more.
                Singleton<FriendsService>.Instance.ShowLocalUserHasMaxFriendsPrompt(null);
				return;
			}
            
			Singleton<UIService>.Instance.ShowActivityIndicator("Accepting friendship");
            Singleton<FriendsService>.Instance.AcceptFriend(FriendRequest.SenderUserId, (response, error) =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();
                
                bool success = false;
                if (error != null)
                {
                    // The server can still reject at max when the local count was stale; this
                    // shows the same message without raising the event.
                    if (error.ErrorCode == Errors.Social.CannotAcceptNewFriendsAtMax.ErrorCode)
                    {
                        // User is already at max friends. Cannot add more.
                        Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "MAXIMUM FRIENDS",
                            "You already have the maximum amount of friends. To add this Player as a Friend you need to remove another Friend.",
                            alertResponse => {}, 
                            0, 0, AlertCategory.Normal);
                        return;
                    }
                    else if (error.ErrorCode == Errors.Social.FriendRequestUpdateStateMismatch.ErrorCode)
                    {
                        // Already friends, so let that pass through as a success if we have this alert
                        Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "ALREADY FRIENDS", "You are already friends!", null, 0, 0, AlertCategory.Normal);
                        // A state mismatch means the request was already accepted, so the row is
                        // treated as resolved and removed like a success.
                        success = true;
                    }
                    else
                    {
                        Singleton<AlertService>.Instance.AlertUser(error, null, 0, 0, AlertCategory.Error);
						return;
                    }
                }

                // The event fires only on a successful response or a tolerated mismatch; any other
                // path has already returned.
                if ((response != null && response.IsSuccess) || success)
                {
                    PlayerRespondedToFriendRequest.InvokeIfNotNull(this, new FriendRequestResponseEventArgs(FriendRequest, true));
                }
            });
		}
        
        private void DeclineButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			var alertModel = new AlertModel(AlertType.Decision, "DECLINE FRIENDSHIP", "Are you sure?")
			{
				AcceptButtonText = "YES",
				CancelButtonText = "NO"
			};
            
		    // Declining asks for confirmation first. Only the Accept button sends the reject call,
		    // and any other button does nothing.
		    Singleton<AlertService>.Instance.AlertUser(alertModel, alertResponse =>
		    {
		        if (alertResponse.ButtonTypePressed == AlertButtonType.Accept)
		        {
					Singleton<UIService>.Instance.ShowActivityIndicator("Removing request");
            		Singleton<FriendsService>.Instance.RejectFriend(FriendRequest.SenderUserId, (response, error) =>
		        	{
                        Singleton<UIService>.Instance.HideActivityIndicator();
                        
		        		if (error != null)
		        		{
							Singleton<AlertService>.Instance.AlertUser(error, null, 0, 0, AlertCategory.Error);
                            return;
		        		}

                        if (response != null && response.IsSuccess)
		        		{
		                    PlayerRespondedToFriendRequest.InvokeIfNotNull(this, new FriendRequestResponseEventArgs(FriendRequest, false));
		        		}
		        	});
		        }
		    }, 0, 0, AlertCategory.Normal);
            
		}
		#endregion

		#region Public Methods
        /// <summary>
        /// Stores the request, builds the subtitle now, then fills the row once the sender profile
        /// arrives. On an error the row stays on its loading wheel.
        /// </summary>
        public void Init(FriendRequest friendRequest)
        {
            FriendRequest = friendRequest;
            string message = GetMessageForRequest(friendRequest);
           Singleton<PlayerProfileService>.Instance.GetPlayerProfile(friendRequest.SenderUserId, (response, error) =>
            {
                if (error != null)
                {
                    return;
                }
               
               Init(response.Player, message);
               LoadingAnimationVC.SetViewIsVisible(false, true);
            },
            true);
        }

		#endregion
		#region Private Methods
        /// <summary>
        /// The profile callback can arrive before the view has loaded, so the view work is deferred
        /// through ExecuteWhenLoaded.
        /// </summary>
        private void Init(BasePlayer player, string message)
		{
            Player = player;

            ExecuteWhenLoaded(() => 
            {
                InboxFriendRequestEntryView view = GetView<InboxFriendRequestEntryView>();

                PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerViewParent.transform);
                PlayerVC.Init(player, true, null, false, PlayerProfileInfo.OpenContext.Inbox);
                PlayerVC.AllowChat = true;
                
                view.Title = string.Format("{0}", player.TruncatedDisplayName());
                view.Subtitle = message;
            });
		}
        
        /// <summary>
        /// A known origin gets its own line. Otherwise the mutual friend count is used only when it
        /// is present and above zero, so a count of 3 gives "You have 3 mutual friends." while a
        /// null or 0 count gives the plain message.
        /// </summary>
        private string GetMessageForRequest(FriendRequest friendRequest)
        {
            switch (friendRequest.FriendRequestOrigin)
            {
            case FriendRequestOrigin.FastPlay:
                return "Sent you a friend request from Fast Play.";
            
            case FriendRequestOrigin.HeadToHead:
                return "Sent you a friend request from Head to Head.";
            
            case FriendRequestOrigin.Leaderboard:
                return "Sent you a friend request from Leaderboards.";
            
            case FriendRequestOrigin.Tournament:
                return "Sent you a friend request from Tournaments.";
            
            default:
                
                // User did not originate from a known source, try to check for mutual friends
                if (friendRequest.MutualFriendCount.HasValue)
                {
                    // Show number of mutual friends
                    if (friendRequest.MutualFriendCount.Value > 0)
                    {
                        return string.Format("Sent you a friend request. You have {0} mutual friends.", friendRequest.MutualFriendCount.Value);
                    }
                }
                
                return "Sent you a friend request.";
			}
		}
		#endregion
	}
}
