/*
 * Shows one user's friends. Init stores the user id, which ViewDidLoad reads, so Init must be
 * called before the view loads. The header uses the cached profile when one exists and otherwise
 * fetches it. The cached friends list is turned into one FriendViewController child per friend
 * under the grid, most recently interacted first. A PlayerFriendsListUpdatedEvent for the same
 * user id rebuilds the list, and back closes the screen through PlayerProfileManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Social;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Common.Models.Profiles;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class FriendsScreenViewController : ViewController, 
        IDomainEventHandler,
        IDomainEventHandler<PlayerFriendsListUpdatedEvent>
    {
        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            // Requests a minimized navigation header while this screen has control.
            HeaderConfig config = HeaderConfig.Minimized();
            return new NavigationHeaderStateRequest(config, false);
        }

        private int CurrentUserId { get; set; }
        private List<SocialFriend> FriendsList { get; set; }
        private List<FriendViewController> FriendVCs { get; set; }

        #region Initialization/Cleanup

        public void Init(int userId)
        {
            CurrentUserId = userId;
        }

        protected override void ViewDidLoad()
        {
            var view = GetView<FriendsScreenView>();

            view.BasePanelDepth = UISettings.BaseDepths.PlayerProfileDepths.FriendsScreenPanelDepth;
            var cachedProfileResponse = PlayerProfileService.Instance.GetPlayerProfileCached(CurrentUserId);
            // With no cached profile, the header is set only if the fetch returns a profile; on
            // failure it stays unset.
            if (cachedProfileResponse == null)
            {
                PlayerProfileService.Instance.GetPlayerProfile(CurrentUserId, (GetPlayerProfileResponse profile, Error error) =>
                {
                    if (profile != null)
                    {
                        view.Header = string.Format("{0}'s FRIENDS", profile.Player.DisplayName);
                    }
                }, true);
            }
            else
            {
                view.Header = string.Format("{0}'s FRIENDS", cachedProfileResponse.Player.DisplayName);
            }

            var friends = FriendsService.Instance.GetCachedFriendsList(CurrentUserId);
            UpdateFriendsList(friends);
        }

        private void UpdateFriendsList(List<SocialFriend> friends)
        {
            var view = GetView<FriendsScreenView>();

            // Updates can arrive asynchronously through Handle, after this controller or its view
            // has been destroyed. Returning here avoids touching a dead view.
            if (this.IsInvalidOrDestroyed() || view.IsInvalidOrDestroyed())
            {
                return;
            }

            // The list is rebuilt from scratch on every update, so existing children are removed
            // first.
            ClearFriends();

            // Newest LastInteracted comes first. OrderByDescending is stable, so friends with
            // equal times keep their incoming order.
            FriendsList = friends.OrderByDescending(friend => friend.LastInteracted).ToList();

            foreach (var friend in FriendsList)
            {
                CreateFriend(friend.BasePlayer);
            }
            view.Reposition();
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<FriendsScreenView>();
            view.BackButtonPressed += BackButtonPressedHandler;
            view.ResetScrollPosition();
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<FriendsScreenView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
        }
        #endregion

        #region Friends Management
        /// <summary>
        /// Creates the list on first use, removes each existing child controller, then empties the
        /// list.
        /// </summary>
        private void ClearFriends()
        {
            if (FriendVCs == null)
            {
                FriendVCs = new List<FriendViewController>();
            }

            foreach (var friend in FriendVCs)
            {
                RemoveChild(friend);
            }

            FriendVCs.Clear();
        }

        private void CreateFriend(Common.Models.Game.BasePlayer friend)
        {
            var view = GetView<FriendsScreenView>();

            // Each cell is reparented into the grid and registered as a child before Init runs, so
            // Init's deferred setup works on an attached controller.
            var friendVC = ViewControllerExtensions.InstantiateUiViewController<FriendViewController>();
            friendVC.ResetTransformToNewParent(view.GridTransform);
            AddChild(friendVC, friendVC.transform);
            friendVC.Init(friend);
            FriendVCs.Add(friendVC);
        }
        #endregion

        #region View Events

        private void BackButtonPressedHandler(object sender, EventArgs args) {
            PlayerProfileManager.Instance.CloseFriendsScreen();
        }
       

        /// <summary>
        /// Updates for any other user id are ignored.
        /// </summary>
        public void Handle(PlayerFriendsListUpdatedEvent evt)
        {
            if (this.CurrentUserId == evt.UserId)
            {
                UpdateFriendsList(evt.Friends);
            }
        }
        #endregion
    }
}
